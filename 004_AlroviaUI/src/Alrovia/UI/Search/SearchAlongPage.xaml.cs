/*
 * Code-behind for a search page used alongside route navigation. It lists hot categories from a
 * view model and starts a search through the shared SearchSession when one is tapped. It adapts
 * its title and application bar to the page type stored in that session. Application-bar buttons
 * offer voice commands (behind a purchase check), returning to the map, the route summary, and
 * leaving navigation, and all of these work by walking or trimming the navigation back stack.
 * State passes between pages through the static SearchSession, PurchaseSession and
 * NavigationSession objects.
 */
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using Alrovia.UI.Purchase;
using Alrovia.UI.Speech;
using Alrovia.UI.Addressing;
using Alrovia.Service.User;
using Alrovia.Service.Search;
using Alrovia.UI.Settings;
using Alrovia.UI.Application;
using Alrovia.UI.Navigation;

namespace Alrovia.UI.Search
{
    public partial class SearchAlongPage : AlroviaPhonePage
    {
        /// <summary>
        /// Created once per page instance and also used as the DataContext, so bindings and the
        /// load check in the Loaded handler share the same item list.
        /// </summary>
        private PlacesHomeViewModel _viewModel;
        public SearchAlongPage()
        {
            InitializeComponent();
          
            // The bar is built once here; OnNavigatedTo may hide it afterwards, depending on the
            // page type.
            BuildLocalizedApplicationBar();
            OneboxSearch.SearchHintText = StringResource.GetString("IDS_SEARCH_HINTTEXT");
            this._viewModel = new PlacesHomeViewModel();
            this.DataContext = this._viewModel;

            // Category loading waits for Loaded rather than running in the constructor.
            this.Loaded += SearchAlongPage_Loaded;
            OneboxSearch.ParentPage = this;
        }

        private void BuildLocalizedApplicationBar()
        {
            ApplicationBar = new ApplicationBar
            {
                IsVisible = true,
                Opacity = 1.0,
                BackgroundColor = (Color)System.Windows.Application.Current.Resources["locAppBarBackgroundColor"],
                ForegroundColor = (Color)System.Windows.Application.Current.Resources["locAppBarForegroundColor"]
            };


            ApplicationBarIconButton voiceCommandButtonBtn = new ApplicationBarIconButton(new Uri("/Assets/Images/appbarIcons/microphone.rest.png", UriKind.Relative));
            voiceCommandButtonBtn.Text = StringResource.GetString("IDS_VOICE_LOWER");
            voiceCommandButtonBtn.Click += new EventHandler(OnDSRAppBtn_Click);

            ApplicationBarIconButton driveToButton = new ApplicationBarIconButton(new Uri("/Assets/Images/appbarIcons/driveto.png", UriKind.Relative));
            driveToButton.Text = StringResource.GetString("IDS_DRIVE_TO");
            driveToButton.Click += new EventHandler(OnDriveToAppBtn_Click);

            ApplicationBarIconButton summaryButton = new ApplicationBarIconButton(new Uri("/Assets/Images/appbarIcons/summary.png", UriKind.Relative));
            summaryButton.Text = StringResource.GetString("IDS_ROUTE_LOWER");
            summaryButton.Click += OnSummaryAppBtn_Clilck;

            ApplicationBarIconButton exitNavigationButton = new ApplicationBarIconButton(new Uri("/Assets/Images/appbarIcons/close.rest.png", UriKind.Relative));
            // The label depends on the IsScout flag; the exit confirmation popup uses the same
            // choice.
            exitNavigationButton.Text = Application.AlroviaApplication.Current.IsScout ? StringResource.GetString("IDS_STOP_NAV") : StringResource.GetString("IDS_EXIT");
            exitNavigationButton.Click += OnExitNavAppBtn_Click;

            // The voice button is added only for the en_US language, so the bar has four buttons
            // in that case and three otherwise.
            if (Service.User.User.Current.Preferences.Language == Service.User.Language.en_US)
            {
                ApplicationBar.Buttons.Add(voiceCommandButtonBtn);
            }
            ApplicationBar.Buttons.Add(driveToButton);
            ApplicationBar.Buttons.Add(summaryButton);
            ApplicationBar.Buttons.Add(exitNavigationButton);
        }

        /// <summary>
        /// Loads only while the list is empty, so a page instance that already holds items does not
        /// reload them when it is loaded again.
        /// </summary>
        void SearchAlongPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (this._viewModel.Items.Count == 0)
            {
                this._viewModel.LoadHotCategoriesAsync();
            }
        }


        /// <summary>
        /// Only forward navigations to a new page trim the most recent back-stack entry; back
        /// navigations leave the stack alone.
        /// </summary>
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);

            if (e.NavigationMode == NavigationMode.New)
            {
                NavigationService.RemoveBackEntry();
            }
        }

        /// <summary>
        /// Reads the ListBox's current selection; each tap gives the session a new SearchService
        /// and SearchingPopup and clears HasResult before Start runs. Nothing happens when no
        /// HotCategoryItem is selected or no session exists.
        /// </summary>
        private void OnListBox_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            ListBox listBox = sender as ListBox;
            HotCategoryItem item = listBox.SelectedItem as HotCategoryItem;
            if (item != null && SearchSession.Current != null)
            {
                SearchSession.Current.LinkedPageName = item.LinkedPageName;
                SearchSession.Current.SearchSvr = new SearchService();
                SearchSession.Current.HasResult = false;
                SearchSession.Current.Category = item.Category;
                SearchSession.Current.SearchingPop = new SearchingPopup();
                SearchSession.Current.Start();
            }
        }

        /// <summary>
        /// Without the voice feature, this opens the upsell page and stops; after a successful
        /// purchase, OnNavigatedTo continues to the voice command.
        /// </summary>
        private void OnDSRAppBtn_Click(object sender, EventArgs e)
        {
            if (!User.Current.IsFeatureAvailable(PremiumFeature.VoiceCommand))
            {
                PurchaseSession.Current = new PurchaseSession();
                PurchaseSession.Current.Type = PurchaseType.VOICECOMMAND_PURCHASE;
                PurchaseSession.Current.NavigationService = NavigationService;
                PurchaseSession.Current.ShowUpsellPage();
                return;
            }

            SpeechSession speechSession = new SpeechSession();
            speechSession.BasePage = this;
            // Route, origin and destination are copied only when a search session exists;
            // otherwise the speech session starts without them.
            if (SearchSession.Current != null)
            {
                speechSession.CurrentRoute = SearchSession.Current.SearchAlongRoute;
                speechSession.Origin = SearchSession.Current.SearchAlongOri;
                speechSession.Destination = SearchSession.Current.SearchAlongDes;
            }
            speechSession.Start();
        }

        /// <summary>
        /// Acts only during an active navigation session. If the summaries page is anywhere in the
        /// back stack, the newest back entry is removed before going back.
        /// </summary>
        private void OnDriveToAppBtn_Click(object sender, EventArgs e)
        {
            if (null != NavigationSession.Current)
            {                
                var haveSummaryPage = false;                
                    foreach (JournalEntry entry in NavigationService.BackStack)
                    {
                        string pageUri = entry.Source.ToString();
                        if (pageUri == PageUri.SummariesPage)
                        {
                            haveSummaryPage = true;
                            break;
                        }
                    }
                    
                    if (haveSummaryPage)
                    {
                        //this will avoid a bug for summarypage that swipe and click map icon
                        NavigationService.RemoveBackEntry();
                    }

                if (NavigationService.CanGoBack)
                { 
                    //goback to Map. there should not be any chance to goback to summary page here.
                    NavigationService.GoBack();
                }
            }
        }

        /// <summary>
        /// Goes back when the summaries page is in the back stack and going back is possible, and
        /// navigates to it fresh otherwise; it does nothing without a navigation session.
        /// </summary>
        private void OnSummaryAppBtn_Clilck(object sender, EventArgs e)
        {
            var isGoBackSummaryPage = false;
            if (null != NavigationSession.Current)
            {
                foreach (JournalEntry entry in NavigationService.BackStack)
                {
                    var pageUri = entry.Source.ToString(); 
                    if (pageUri == PageUri.SummariesPage)
                    {
                        isGoBackSummaryPage = true;
                        break;
                    }
                }               
                if (isGoBackSummaryPage && NavigationService.CanGoBack)
                {   NavigationService.GoBack();
                    
                }
                else
                {
                    NavigationService.Navigate(new Uri(PageUri.SummariesPage, UriKind.RelativeOrAbsolute));
                }
            }
        }

        private void OnExitNavAppBtn_Click(object sender, EventArgs e)
        {
            #region Show Confirmation
            // ID 16 ties this popup to the check in OnMessagePopupHiddenCompleted.
            ShowMessagePopup(StringResource.GetString("IDS_EXIT_NAVIGATION"), Application.AlroviaApplication.Current.IsScout ? StringResource.GetString("IDS_STOP_NAV") : StringResource.GetString("IDS_EXIT"),
                new Controls.CustomMessagePopupParams()
                {
                    ID = 16,
                    LeftButtonContent = StringResource.GetString("IDS_YES"),
                    IsLeftButtonEnabled = true,
                    RightButtonContent = StringResource.GetString("IDS_NO"),
                    IsRightButtonEnabled = true
                });
            #endregion
        }

        /// <summary>
        /// Runs only when popup 16 is dismissed with the left (Yes) button. It empties the whole
        /// back stack, saves route-planning settings, ends the navigation session if there is one,
        /// and opens the home page; the base handler runs for every popup.
        /// </summary>
        public override void OnMessagePopupHiddenCompleted(Object sender, DismissedEventArgs e)
        {
            Controls.CustomMessageBoxEx popup = sender as Controls.CustomMessageBoxEx;
            if (popup.ID == 16 && e.Result == Microsoft.Phone.Controls.CustomMessageBoxResult.LeftButton)
            {
                while (NavigationService.CanGoBack)
                {
                    NavigationService.RemoveBackEntry();
                }
                if (null != NavigationSession.Current)
                {
                    SettingsUtil.UpdateRoutePlanningSettings();
                    NavigationSession.Current = null;
                }
                NavigationService.Navigate(new Uri(PageUri.HomePage, UriKind.RelativeOrAbsolute));
            }
            base.OnMessagePopupHiddenCompleted(sender, e);
        }

        /// <summary>
        /// SearchNearby and SearchPlaces hide the application bar; SearchPlaces also stores the
        /// title in the view model's SearchCategory. The purchase session is cleared before the
        /// voice command opens, so a later visit does not repeat it.
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            if (SearchSession.Current != null)
            {
                if (SearchSession.Current.SearchAlongPageType == SearchAlongPageType.SearchAlong)
                {
                    this.SearchCategory.Text = StringResource.GetString("IDS_SEARCH_ALONG");
                }
                else if (SearchSession.Current.SearchAlongPageType == SearchAlongPageType.SearchNearby)
                {
                    this.SearchCategory.Text = StringResource.GetString("IDS_SEARCH_NEARBY");
                    ApplicationBar.IsVisible = false;
                }
                else if (SearchSession.Current.SearchAlongPageType == SearchAlongPageType.SearchPlaces)
                {
                    if (Application.AlroviaApplication.Current.IsScout)
                    {
                        this.SearchCategory.Text = this._viewModel.SearchCategory = StringResource.GetString("IDS_NEARBY").ToLower();
                    }
                    else
                    {
                        this.SearchCategory.Text = this._viewModel.SearchCategory = StringResource.GetString("IDS_PLACES_LOWCASE");
                    }
                    ApplicationBar.IsVisible = false;
                }
            }
            if ((PurchaseSession.Current != null) && (PurchaseSession.Current.PurchaseSuccess))
            {
                if (PurchaseType.VOICECOMMAND_PURCHASE.Equals(PurchaseSession.Current.Type))
                {
                    PurchaseSession.Current = null;
                    OneboxSearch.NavToVoiceCommand();
                }
            }
            UIHelper.SetSearchBoxHintText(OneboxSearch);
            base.OnNavigatedTo(e);
        }


        /// <summary>
        /// The base runs first so that e.Cancel reflects its decision; the search is marked
        /// canceled either way, but AddressSelectMediator.Last runs only when the back navigation
        /// goes ahead.
        /// </summary>
        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            base.OnBackKeyPress(e);
            if (SearchSession.Current != null)
            {
                SearchSession.Current.IsSearchCanceled = true;
            }
            if (!e.Cancel)
            {
                AddressSelectMediator.Last();
            }
        }

        /// <summary>
        /// The hint text is refreshed before the base handling when the network is lost, and again
        /// when it returns.
        /// </summary>
        public override void OnLostNetwork(object sender, EventArgs e)
        {

            UIHelper.SetSearchBoxHintText(OneboxSearch);
            base.OnLostNetwork(sender, e);
        }

        public override void OnGotNetWork(object sender, EventArgs e)
        {
            UIHelper.SetSearchBoxHintText(OneboxSearch);
            base.OnGotNetWork(sender, e);
        }
    }
}
