/*
 * Shows a two-layer category browser: one list walks a category tree and the other shows
 * categories matching the search box, with only one of the two visible at a time. The root
 * category comes from SearchSession.Current, or from the "Id" and "Title" query values when the
 * session's IsPintoStart flag is set. CategoryListViewModel loads and searches the items and moves
 * between layers. Tapping a category that has sub-categories opens the next layer. Tapping one
 * without them, or pressing Enter with text in the box, fills in the shared SearchSession and
 * starts a nearby POI search that leads to the POI list page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Device.Location;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Alrovia.Foundation.Network;
using Alrovia.Foundation.Primitives;
using Alrovia.UI.Application;
using Alrovia.UI.Controls;
using Alrovia.Service;
using Alrovia.Service.Search;
using Alrovia.UI.Addressing;

namespace Alrovia.UI.Search
{
    /// <summary>
    ///          CategoryListPage
    /// </summary>
    public partial class CategoryListPage : AlroviaPhoneEntryPage
    {
        #region Private fields

        private CategoryListViewModel _viewModel;
        /// <summary>
        /// Index of the last tapped row in the tree list, passed to SelectListItem with the tree
        /// flag set.
        /// </summary>
        private int _selectedTreeIndex;
        /// <summary>
        /// Index of the last tapped row in the searched list, passed to SelectListItem with the
        /// tree flag cleared.
        /// </summary>
        private int _selectedSearchIndex;
        /// <summary>
        /// Root category handed to LoadItems; it stays null when the session has no category and
        /// IsPintoStart is not set.
        /// </summary>
        private POICategory _category;
        private CategoryItem _selectedListItem;
        /// <summary>
        /// Set once the first load has been started; while false, OnPageLoaded shows the loading
        /// popup.
        /// </summary>
        private bool _isContentLoaded;
        /// <summary>
        /// Set when a load ends in NetworkAbortError, so the next non-New entry to the page loads
        /// the list again.
        /// </summary>
        private bool _isNetworkAbort;

        #endregion

        #region Constructor

        /// <summary>
        ///         Constructor
        /// </summary>
        public CategoryListPage()
        {
            InitializeComponent();
            // The hint text comes from a resource string; TextKeyWord_LostFocus compares against
            // it to tell a hint from a typed keyword.
            CateorySearchBox.HintText = StringResource.GetString("IDS_FIND");
            // Initialize the view model and register its data context.
            this._viewModel = new CategoryListViewModel();
            DataContext = this._viewModel;

            // Set the NetworkAbort flag default value.
            _isNetworkAbort = false;
        }

        #endregion

        #region Private functons

        /// <summary>
        /// Display the Category List
        /// </summary>
        private async void LoadCategoryList()
        {
            // The popup stays up until the awaited load below returns, whatever its outcome.
            this.ShowLoadingPopup(string.Empty, true);
            // Rows are sized to the width of the application's root visual.
            this._viewModel.ListItemWidth = System.Windows.Application.Current.RootVisual.RenderSize.Width;   // Set the category item width

            // A null result is ignored. A network abort is only recorded so the load can be
            // retried later. Any other unsuccessful result goes to AsyncOperationCompleted.
            AsyncOperationResult result = await _viewModel.LoadItems(this._category);
            if (result != null)
            {
                if (result.Error is NetworkAbortError)
                {
                    _isNetworkAbort = true;     // Get and storage the NetworkAbort flag.
                }
                else
                {
                    if (!result.IsSuccessful)
                    {
                        this.AsyncOperationCompleted(result);
                    }
                }
            }

            this.HideLoadingPopup();
        }

        /// <summary>
        /// Event handler for "Searched Category"(for Search Category text box) text changed event
        /// </summary>
        /// <param name="sender">Message sender</param>
        /// <param name="e">Event arguments</param>
        private async void OnCatInput_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Searches only while the user is typing into a non-empty box; a cleared box or a
            // change made by code brings back the tree and drops the previous search results.
            if (CateorySearchBox.IsUserInputting && CateorySearchBox.Text.Length > 0)
            {
                await SearchCategoryAsnc(CateorySearchBox.Text);
            }
            else
            {
                this.lstCategoryTree.Visibility = Visibility.Visible;
                this.lstSearchedCategory.Visibility = Visibility.Collapsed;

                if (null != this._viewModel.SearchedCategoryItems)
                {
                    this._viewModel.SearchedCategoryItems.Clear();
                    // The collection is emptied before the property is set to null, so any view
                    // still holding the old collection also sees it empty.
                    this._viewModel.SearchedCategoryItems = null;
                }
            }
        }

        /// <summary>
        /// Get and insert the searched category list into CatrgoryListControl
        /// </summary>
        /// <param name="text">Key text</param>
        private async Task SearchCategoryAsnc(string text)
        {
            await this._viewModel.SearchCategory(text);
            // The lists are swapped only after the search has finished, so the tree stays visible
            // while the search runs.
            this.lstCategoryTree.Visibility = Visibility.Collapsed;
            this.lstSearchedCategory.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Event handler for text keyword get lost focus.
        /// </summary>
        /// <param name="sender">Message sender</param>
        /// <param name="e">Event arguments</param>
        private void TextKeyWord_LostFocus(object sender, RoutedEventArgs e)
        {
            // An empty box, or one showing only the hint text, counts as no search, so the tree is
            // shown again; real text keeps the searched list visible.
            if ((CateorySearchBox.Text.Length == 0) ||
                (CateorySearchBox.Text == CateorySearchBox.HintText))
            {
                this.lstCategoryTree.Visibility = Visibility.Visible;
                this.lstSearchedCategory.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Event handler for text keyword get focus.
        /// </summary>
        /// <param name="sender">Message sender</param>
        /// <param name="e">Event arguments</param>
        private async void TextKeyWord_GetFocus(object sender, RoutedEventArgs e)
        {
            // Refocusing a box that still holds text runs the search again and shows its results.
            if (0 < CateorySearchBox.Text.Length)
            {
                await this.SearchCategoryAsnc(CateorySearchBox.Text);
            }
        }

        /// <summary>
        /// Event handler for "Category Tree" list tap.
        /// </summary>
        /// <param name="sender">Message sender</param>
        /// <param name="e">Event arguments</param>
        private void OnCategoryTreeList_Tap(object sender, GestureEventArgs e)
        {
            // Item and index are stored in fields because CategoryListTap reads them from there; a
            // tap that leaves no selected CategoryItem does nothing.
            this._selectedListItem = ((ListBox)sender).SelectedItem as CategoryItem;
            this._selectedTreeIndex = ((ListBox)sender).SelectedIndex;
            if (this._selectedListItem != null)
            {
                this.CategoryListTap(true);
            }
        }

        /// <summary>
        /// Event handler for "Searched Category" list tap.
        /// </summary>
        /// <param name="sender">Message sender</param>
        /// <param name="e">Event arguments</param>
        private void OnSearchedCategoryList_Tap(object sender, GestureEventArgs e)
        {
            this._selectedListItem = ((ListBox)sender).SelectedItem as CategoryItem;
            this._selectedSearchIndex = ((ListBox)sender).SelectedIndex;
            if (this._selectedListItem != null)
            {
                this.CategoryListTap(false);
            }
        }

        /// <summary>
        /// Handler the Category List tap event
        /// </summary>
        /// <param name="bIsCategroyTree"></param>
        private void CategoryListTap(bool bIsCategroyTree)
        {
            // A visible sub-category marker means the row has children, so the view model opens
            // the next layer using the index from the list that was tapped.
            if (this._selectedListItem != null)
            {
                if (this._selectedListItem.SubCategoryImageVisible == Visibility.Visible)  // Category list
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
                else    // Category without sub categories
                {
                    if (null != SearchSession.Current)
                    {
                        SearchSession session = SearchSession.Current;
                        // The session gets a new POICategory holding only the name and id, not the
                        // list item's own category object.
                        session.Category = new POICategory { Name = this._selectedListItem.Category.Name, Id = this._selectedListItem.Category.Id };
                        session.HasResult = false;
                        session.LinkedPageName = PageUri.POIListPage;                   // Set the LinkedPage to POI list.
                        // Without a usable nearby point, the map center is used, except in
                        // search-along mode, where the existing value is kept. If the map center
                        // is unavailable, the point is an empty Address.
                        if ((null == session.NearbyPOI) || (session.NearbyPOI.Address.Location.IsUnknown))
                        {
                            if (session.SearchAlongPageType != SearchAlongPageType.SearchAlong)
                            {
                                session.NearbyPOI = new POI { Address = new Address() };
                                if (null != MapCenter.Default && null != MapCenter.Default.MapCenterLocation)
                                {
                                    session.NearbyPOI.Address.Location = MapCenter.Default.MapCenterLocation;
                                }
                            }
                        }

                        // A new popup and service are created for each search before Start runs
                        // it.
                        session.SearchingPop = new SearchingPopup();
                        session.SearchSvr = new SearchService();
                        session.Start();                                                // Start to search the nearby POI.
                    }
                }
            }
        }

        /// <summary>
        /// Post operation to remove CategoryListPage backward entry.
        /// </summary>
        private void PostRemoveCategoryListBackEntry()
        {
            // RemoveBackEntry drops the newest journal entry. It is called only on forward (New)
            // navigation away from this page.
            NavigationService.RemoveBackEntry();
        }

        /// <summary>
        /// Enter with text in the box runs a keyword search around the map center rather than a
        /// category search. base.OnKeyDown runs for every key.
        /// </summary>
        protected override async void OnKeyDown(KeyEventArgs e)
        {
            if (Key.Enter == e.Key)
            {
                if ((null != CateorySearchBox.Text) && (CateorySearchBox.Text.Length > 0))
                {
                    if (null != SearchSession.Current)
                    {
                        SearchSession session = SearchSession.Current;
                        session.SearchSvr = new SearchService();
                        session.SearchingPop = new SearchingPopup();
                        session.SearchKey = CateorySearchBox.Text;
                        session.LinkedPageName = PageUri.POIListPage;

                        POI currentLocation = new POI();
                        currentLocation.Address.Location = MapCenter.Default.MapCenterLocation;
                        session.NearbyPOI = currentLocation;

                        // The search result is awaited and then handed to AsyncOperationCompleted,
                        // the same handler used for failed category loads.
                        SearchResult result = await session.SearchingPop.SearchAsync();
                        AsyncOperationCompleted(result);
                    }

                    // Hide keyboard
                    this.lstSearchedCategory.Focus();
                }
            }

            base.OnKeyDown(e);
        }

        /// <summary>
        /// Event handler for navigate to another page.
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            if (e.NavigationMode == NavigationMode.New)
            {
                PostRemoveCategoryListBackEntry();
            }
        }
        #endregion

        #region Override functions

        /// <summary>
        /// Event handler for web service return succeed result.
        /// </summary>
        /// <param name="sender">Message sender</param>
        /// <param name="e">Event arguments</param>
        public override void OnServiceSucceed(object sender, AsyncOperationResult e)
        {
            // A successful result restarts the current search session; unsuccessful results are
            // ignored here.
            if (e.IsSuccessful)
            {
                if (null != SearchSession.Current)
                {
                    SearchSession.Current.Start();
                }
            }
        }

        /// <summary>
        /// Errors get only the base page's handling.
        /// </summary>
        public override void OnServiceErrorOccurred(object sender, AsyncOperationResult e)
        {
            base.OnServiceErrorOccurred(sender, e);
        }

        /// <summary>
        /// Event handler for page loaded event.
        /// </summary>
        /// <param name="sender">Message sender</param>
        /// <param name="e">Event arguments</param>
        protected override void OnPageLoaded(object sender, RoutedEventArgs e)
        {
            base.OnPageLoaded(sender, e);

            // Covers the time between the page loading and the entry completing; LoadCategoryList
            // hides the popup when its load finishes.
            if (!this._isContentLoaded)
            {
                this.ShowLoadingPopup(string.Empty, true);
            }
        }

        /// <summary>
        /// Event handler for entry page application completed.
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void OnEntryApplicationCompleted(NavigationEventArgs e)
        {
            // Only a fresh (New) entry sets up the category and loads; returning to the page
            // reloads only after a network abort.
            if (NavigationMode.New == e.NavigationMode)
            {                
                if ((null != SearchSession.Current) && (null != SearchSession.Current.Category))
                {
                    this._category = SearchSession.Current.Category;
                    this._viewModel.CurrentCategoryName = SearchSession.Current.Category.Name;
                }


                if (null != SearchSession.Current)
                {
                    if (SearchSession.Current.IsPintoStart)
                    {
                        // For the IsPintoStart case, the category comes from the query string and
                        // replaces any session category; a missing key leaves that field null. The
                        // back entry is removed and the flag is cleared so later entries use the
                        // session category.
                        this._category = new POICategory();
                        string id;
                        NavigationContext.QueryString.TryGetValue("Id", out id);
                        this._category.Id = id;
                        string name;
                        NavigationContext.QueryString.TryGetValue("Title", out name);
                        this._category.Name = name;
                        this._viewModel.CurrentCategoryName = name;
                       
                        NavigationService.RemoveBackEntry();
                        SearchSession.Current.IsPintoStart = false;
                    }
                }

                // LoadCategoryList is async void and is not awaited, so _isContentLoaded becomes
                // true as soon as the load starts, not when it finishes.
                LoadCategoryList();
                this._isContentLoaded = true;
            }
            else
            {
                if (this._isNetworkAbort)
                {
                    this._isNetworkAbort = false;
                    LoadCategoryList();
                }
            }

            // Runs on every entry, whatever the navigation mode.
            this.CheckPushNotificationService();
        }

        /// <summary>
        /// Event handler for handling the back key press event.
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            bool bIsCategroyTree = false;
            // The visible list tells the view model which layer stack to step back in.
            if (this.lstCategoryTree.Visibility == Visibility.Visible)
            {
                bIsCategroyTree = true;
            }

            // When the view model could move up a layer, the back press is cancelled and the page
            // stays open; otherwise the base page handles it.
            if (this._viewModel.BackToLastLayer(bIsCategroyTree))
            {
                this.HideLoadingPopup();
                e.Cancel = true;
            }
            else
            {
                this.HideLoadingPopup();
                base.OnBackKeyPress(e);
            }

            // e.Cancel is checked after the base call, so AddressSelectMediator.Last runs only
            // when the page is really leaving.
            if (!e.Cancel)
            {
                AddressSelectMediator.Last();                
            }
        }

        /// <summary>
        /// Event handler for being removed from journal.
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void OnRemovedFromJournal(JournalEntryRemovedEventArgs e)
        {
            // Adds nothing to the base page's behavior.
            base.OnRemovedFromJournal(e);            
        }
        #endregion
    }
}
