/*
 * Drives a category browser for nearby place search. On a New navigation it takes the starting
 * category from the current SearchSession, or from the Id and Title query values when IsPintoStart
 * is set, and asks CategoryListViewModel to load its items. Typing in the search box swaps the
 * category tree for a filtered list. Tapping an item either drills into its subcategories through
 * the view model or fills the shared SearchSession with the category and a nearby point and starts
 * it. Enter runs a keyword search instead, and the back key lets the view model step up a layer
 * before the page is left.
 */
using Microsoft.Phone.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using Alrovia.Service;
using Alrovia.Foundation.Primitives;
using Alrovia.UI;
using Alrovia.UI.Application;
using System.Windows.Controls.Primitives;
using Alrovia.UI.Controls;
using Alrovia.Service.Search;
using System.ComponentModel;
using Alrovia.UI.Addressing;
namespace Alrovia.UI.Search
{
    public partial class ScoutCategoryListPage : AlroviaPhonePage
    {
        private CategoryListViewModel _viewModel = null;
        /// <summary>
        /// Index of the last tapped item in the tree list, kept apart from the search-list index
        /// below so CategoryListTap can pass the one matching the list that was tapped.
        /// </summary>
        private int _selectedTreeIndex = 0;
        private int _selectedSearchIndex = 0;
        /// <summary>
        /// Category whose children are loaded; set in OnLoadContent before LoadCategoryList runs,
        /// and left null if neither the session nor the query string supplied one.
        /// </summary>
        private POICategory _category = null;
        /// <summary>
        /// Item last tapped in either list, read by CategoryListTap.
        /// </summary>
        private CategoryItem _selectedListItem = null;
        public ScoutCategoryListPage()
        {
            InitializeComponent();
            CateorySearchBox.HintText = StringResource.GetString("IDS_FIND");
            this._viewModel = new CategoryListViewModel();
            this.DataContext = this._viewModel;
            SecondTitleTxb.Text = StringResource.GetString("IDS_NEARBY").ToUpper();
        }

        /// <summary>
        /// Being async void, callers do not wait; the loading popup stays up until LoadItems
        /// completes, and the root visual's current render width is handed to the view model first
        /// so items are sized to the screen.
        /// </summary>
        private async void LoadCategoryList()
        {
            this.ShowLoadingPopup("", true);
            this._viewModel.ListItemWidth = System.Windows.Application.Current.RootVisual.RenderSize.Width;
            await this._viewModel.LoadItems(this._category);
            this.HideLoadingPopup();
        }

        private async void OnCatInput_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The filtered list replaces the tree only while IsUserInputting is true and the text
            // is non-empty; any other change, such as clearing the box, brings the tree back.
            if (CateorySearchBox.IsUserInputting && CateorySearchBox.Text.Length > 0)
            {
                await this._viewModel.SearchCategory(CateorySearchBox.Text);
                this.lstCategoryTree.Visibility = System.Windows.Visibility.Collapsed;
                this.lstSearchedCategory.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.lstCategoryTree.Visibility = System.Windows.Visibility.Visible;
                this.lstSearchedCategory.Visibility = System.Windows.Visibility.Collapsed;
                // Guarded because the collection is null until a search has run and again after
                // each reset here.
                if (this._viewModel.SearchedCategoryItems != null)
                {
                    this._viewModel.SearchedCategoryItems.Clear();
                    this._viewModel.SearchedCategoryItems = null;
                }
            }
        }

        private void TextKeyWord_LostFocus(object sender, RoutedEventArgs e)
        {
            // Text equal to the hint counts as empty, so leaving an unfilled box restores the
            // tree, while real search text keeps the filtered list showing.
            if (CateorySearchBox.Text.Length == 0 || CateorySearchBox.Text == CateorySearchBox.HintText)
            {
                this.lstCategoryTree.Visibility = System.Windows.Visibility.Visible;
                this.lstSearchedCategory.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
       
        // When user selects categories
        private void OnCategoryTreeList_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // A tap that leaves nothing selected gives a null item and is ignored.
            this._selectedListItem = (sender as ListBox).SelectedItem as CategoryItem;
            this._selectedTreeIndex = (sender as ListBox).SelectedIndex;
            if (this._selectedListItem != null)
            {
                CategoryListTap(true);
            }
        }

        private void OnSearchedCategoryList_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            this._selectedListItem = (sender as ListBox).SelectedItem as CategoryItem;
            this._selectedSearchIndex = (sender as ListBox).SelectedIndex;
            if (this._selectedListItem != null)
            {
                CategoryListTap(false);
            }
        }

        /// <summary>
        /// bIsCategroyTree tells which list was tapped and so which stored index goes to the view
        /// model.
        /// </summary>
        private void CategoryListTap(bool bIsCategroyTree)
        {
            if (this._selectedListItem != null)
            {
                // A visible subcategory marker means the item has children, so the view model
                // drills into them instead of a search being started.
                if (this._selectedListItem.SubCategoryImageVisible == System.Windows.Visibility.Visible)
                {
                    if (bIsCategroyTree)
                    {
                        this._viewModel.SelectListItem(this._selectedListItem, this._selectedTreeIndex, true);
                    }
                    else
                    {
                        this._viewModel.SelectListItem(this._selectedListItem, this._selectedSearchIndex, false);
                    }
                }
                else
                {
                    // Leaf item: with no current SearchSession the tap does nothing.
                    if (SearchSession.Current != null)
                    {
                        SearchSession session = SearchSession.Current;
                        // Only Name and Id are copied into a fresh POICategory for the session.
                        var category = new POICategory() { Name = this._selectedListItem.Category.Name, Id = this._selectedListItem.Category.Id };
                        session.Category = category;
                        session.HasResult = false;
                        session.LinkedPageName = PageUri.POIListPage;
                        // A nearby point is built only when the session has none or its location
                        // is unknown; it takes the map centre when one exists and otherwise keeps
                        // an empty Address.
                        if(session.NearbyPOI == null || session.NearbyPOI.Address.Location.IsUnknown)
                        {
                            var nearbyPoi = new POI();
                            nearbyPoi.Address = new Alrovia.Foundation.Primitives.Address();
                            if(MapCenter.Default != null && MapCenter.Default.MapCenterLocation != null)
                            {
                                nearbyPoi.Address.Location = MapCenter.Default.MapCenterLocation;
                            }   
                            session.NearbyPOI = nearbyPoi;
                        }
                        // A new popup and service are attached on every start, and LinkedPageName
                        // above sends results to the POI list page.
                        session.SearchingPop = new SearchingPopup();
                        session.SearchSvr = new SearchService();
                        session.Start();
                    }
                }
            }
        }

        

        private void PostRemoveCategoryListBackEntry()
        {
            this.NavigationService.RemoveBackEntry();
        }

        protected async override void OnKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            // Enter with non-empty text searches by keyword rather than by category.
            if (e.Key == System.Windows.Input.Key.Enter
                && this.CateorySearchBox.Text != null
                && this.CateorySearchBox.Text.Length > 0)
            {
                if (SearchSession.Current != null)
                  {
                    var session = SearchSession.Current;
                    session.SearchSvr = new SearchService();
                    session.SearchingPop = new SearchingPopup();
                    session.SearchKey = this.CateorySearchBox.Text;
                    session.LinkedPageName = PageUri.POIListPage;
                    // Unlike the category path, the nearby point here is always replaced with one
                    // at the map centre.
                    var nearby = new POI();
                    nearby.Address.Location = MapCenter.Default.MapCenterLocation;
                    session.NearbyPOI = nearby;
                    // The popup runs the search; the as-cast yields null for any result that is
                    // not a SearchResult, and that value goes to AsyncOperationCompleted either
                    // way.
                    var searchresult = await session.SearchingPop.SearchAsync();
                    var result = searchresult as SearchResult;
                    this.AsyncOperationCompleted(result);
                }
                ((Control)this.lstSearchedCategory).Focus();
            }
            // The base handler runs for every key, after any Enter handling above.
            base.OnKeyDown(e);
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            // Only forward (New) navigations away remove a back entry; going back leaves the
            // journal as it is.
            if (e.NavigationMode == NavigationMode.New)
            {
                this.PostRemoveCategoryListBackEntry();
            }
        }

        public override void OnServiceSucceed(object sender, AsyncOperationResult e)
        {
            // The current session is restarted only when the operation succeeded and a session
            // still exists.
            if (e.IsSuccessful && SearchSession.Current != null)
            {
                SearchSession.Current.Start();
            }
        }

        public override void OnServiceErrorOccurred(object sender, AsyncOperationResult e)
        {
            base.OnServiceErrorOccurred(sender, e);
        }

        public override void OnLoadContent(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnLoadContent(e);
            // Setup runs only on New navigations, so returning to the page keeps the list at
            // whatever layer it was left.
            if (e.NavigationMode == NavigationMode.New)
            {
                if (SearchSession.Current != null && SearchSession.Current.Category != null)
                {
                    this._category = SearchSession.Current.Category;
                    // A category whose lowercased name equals the IDS_SEEALL string is titled with
                    // IDS_ALL_CATEGORIES instead.
                    this._viewModel.CurrentCategoryName = SearchSession.Current.Category.Name.ToLower() == StringResource.GetString("IDS_SEEALL") ? StringResource.GetString("IDS_ALL_CATEGORIES") : SearchSession.Current.Category.Name;
                }
                // With IsPintoStart set, the Id and Title query values override the session
                // category, the previous back entry is removed, and the flag is cleared so later
                // visits use the session category again.
                if (SearchSession.Current != null && SearchSession.Current.IsPintoStart)
                {
                    this._category = new POICategory();

                    string categoryId;
                    this.NavigationContext.QueryString.TryGetValue("Id", out categoryId);
                    this._category.Id = categoryId;

                    string categoryName;
                    this.NavigationContext.QueryString.TryGetValue("Title", out categoryName);
                    this._category.Name = categoryName;
                    this._viewModel.CurrentCategoryName = categoryName.ToLower() == StringResource.GetString("IDS_SEEALL") ? StringResource.GetString("IDS_ALL_CATEGORIES") : categoryName;
                    this.NavigationService.RemoveBackEntry();

                    SearchSession.Current.IsPintoStart = false;
                }
                LoadCategoryList();
            }
        }

        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            // BackToLastLayer is told whether the tree is showing; true means it stepped up a
            // layer, so the back navigation is cancelled and the page stays.
            bool flag = this._viewModel.BackToLastLayer(this.lstCategoryTree.Visibility == System.Windows.Visibility.Visible);
            this.HideLoadingPopup();
            if (flag)
            {
                e.Cancel = true;
            }
            else
            {
              base.OnBackKeyPress(e);
            }

            // AddressSelectMediator.Last runs only when nothing cancelled the back navigation,
            // that is when the page is really being left.
            if(!e.Cancel)
            {
            	AddressSelectMediator.Last();
            }
        }


        protected override void OnRemovedFromJournal(JournalEntryRemovedEventArgs e)
        {
            base.OnRemovedFromJournal(e);
        }


    }
}
