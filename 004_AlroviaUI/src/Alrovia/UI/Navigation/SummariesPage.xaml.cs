/*
 * Runs the route summary page shown during a trip: a pivot with a list of turn segments and a list
 * of traffic segments, above a map of the current route. All data comes from the
 * SummariesViewModel created in the constructor. OnLoadContent draws the route with its origin and
 * destination markers and picks the pivot tab; on a new navigation it also fetches the route
 * summary and, when online, the traffic summary. Tapping a list row stores the selection in the
 * view model and opens a detail page, while app bar buttons start voice commands, search along the
 * route, return to navigation or end the trip. Ending the trip goes through a confirmation popup
 * with ID 16.
 */
using System;
using System.Device.Location;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Alrovia.Service;
using Alrovia.Service.Map;
using Alrovia.Service.Search;
using Alrovia.Service.User;
using Alrovia.UI.Application;
using Alrovia.UI.Controls;
using Alrovia.UI.Home;
using Alrovia.UI.Map;
using Alrovia.UI.Purchase;
using Alrovia.UI.Settings;
using Alrovia.Foundation;
using Alrovia.Foundation.Network;
using Microsoft.Phone.Tasks;
using Alrovia.UI.Speech;
using KontagentLib;

namespace Alrovia.UI.Navigation
{
    public partial class SummariesPage : AlroviaPhonePage
    {
        public const short ONE_BOX_SEARCH_HEIGHT = 72;
        /// <summary>
        /// Height in pixels kept out of the separator's height: with a layout height of 800, the
        /// separator gets 800 - 108 = 692.
        /// </summary>
        public const short HOME_PAGE_SHRINKED_MAP_HEIGHT = 108;

        // Fields
        private Alrovia.UI.Navigation.SummariesViewModel _viewModel;
        private SwipeDownAnimationHelper _swipDownAnimate;
        /// <summary>
        /// Index of the route row highlighted last, or -1 when none is highlighted; used to put
        /// that row back to its normal colors on the next tap.
        /// </summary>
        private int _lastSelectedRouteIndex = -1;
        /// <summary>
        /// Same as _lastSelectedRouteIndex, but for the traffic list.
        /// </summary>
        private int _lastSelectedTrafficIndex = -1;
        /// <summary>
        /// Map overlay created in InitializeMap; the swipe animation handlers also use it to switch
        /// the top line.
        /// </summary>
        private Alrovia.UI.Map.CommonMapOverlap _mapOverlap;
        private Alrovia.Service.Map.MapAnnotation _originAnno;
        private Alrovia.Service.Map.MapAnnotation _destinationAnno;

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public SummariesPage()
        {
            InitializeComponent();

            this.RouteSummaryTxb.Text = StringResource.GetString("IDS_ROUTE_SUMMARY_UPPER");
            this.TurnsTxb.Text = StringResource.GetString("IDS_TURNS_LOWER");
            this.TrafficTxb.Text = StringResource.GetString("IDS_TRAFFIC_LOWER");
            this.MinimizeBtn.Content = StringResource.GetString("IDS_MINIMIZE_DELAY");
            // The view model backs both lists, the map route and the addresses, and is shared by
            // every handler on this page.
            this._viewModel = new SummariesViewModel();
            this.DataContext = this._viewModel;
            this.RouteSummaryLbx.DataContext = this._viewModel.RouteSummaryInfoList;
            this.TrafficSummaryLbx.DataContext = this._viewModel.TrafficSummaryInfoList;
            this._lastSelectedRouteIndex = this._lastSelectedTrafficIndex = -1;
            // The helper slides MainCanvas up and down and raises ShownCompleted or
            // HiddenCompleted when each slide ends.
            this._swipDownAnimate = new SwipeDownAnimationHelper(this.MainCanvas, this.ImageDown, this.SeperatorBorder);
            _swipDownAnimate.ShownCompleted += new EventHandler(OnShownCompleted);
            _swipDownAnimate.HiddenCompleted += new EventHandler(OnHiddenCompleted);

            this.LayoutUpdated += new EventHandler(this.OnPage_LayoutUpdated);
            this._viewModel.NavgationDeviationUpdated += new System.EventHandler(this.OnNavgationDeviationUpdated);
            this._viewModel.Arrived += new EventHandler(OnArrived);
            // With the fastest route style the pivot starts locked, so the user cannot swipe to
            // the traffic tab.
            if (RouteStyle.UI_ROUTE_FASTEST == User.Current.Preferences.RouteStyle)
            {
                this.SummaryPivot.IsLocked = true;
            }
            // Builds the app bar once; the navigate button's text and icon depend on whether a
            // navigation session is active.
            this.UpdateAppBarIconText(NavigationSession.Current.IsNavigating);

            _viewModel.SelectedRouteSegmentIndex = -1;
            // Gives the base page the grid that hosts the map.
            this.MainMapPanel = this.MapGrid;
        }

        private void OnShownCompleted(object sender, EventArgs e)
        {
            // The overlay's top line is shown only for Scout and only while the panel is slid
            // down.
            _mapOverlap.IsTopLineEnabled = AlroviaApplication.Current.IsScout && _swipDownAnimate.IsShown;
        }

        private void OnHiddenCompleted(object sender, EventArgs e)
        {
            _mapOverlap.IsTopLineEnabled = AlroviaApplication.Current.IsScout && _swipDownAnimate.IsShown;
        }

        private void OnPage_LayoutUpdated(object sender, EventArgs e)
        {
            // The check keeps the separator height positive: at 108 or less, 108 would be
            // subtracted to zero or below.
            if (this.LayoutRoot.ActualHeight > SummariesPage.HOME_PAGE_SHRINKED_MAP_HEIGHT)
            {
                this.MainCanvas.Height = this.LayoutRoot.ActualHeight;
                this.SeperatorBorder.Height = this.LayoutRoot.ActualHeight - HOME_PAGE_SHRINKED_MAP_HEIGHT;
            }
        }

        /// <summary>
        /// To get route summary information.
        /// </summary>
        private async Task GetRouteSummaryAsync()
        {
            // The info list is built only after the fetch has completed.
            await this._viewModel.GetRouteSummaryAsync();
            this._viewModel.GetRouteSummaryInfo();
        }

        private async Task GetTrafficSummaryAsync()
        {
            await this._viewModel.GetTrafficSummaryAsync();
            this._viewModel.GetTrafficSegmentInfo();
        }

        void OnNavgationDeviationUpdated(object sender, System.EventArgs e)
        {
            // A route deviation sends the user back to the previous page, if there is one.
            if (this.NavigationService.CanGoBack)
            {
                this.NavigationService.GoBack();
            }
        }

        private void OnSelectSegmentItemLbx_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected, and then no highlight, selection or
            // navigation happens.
            if (this.RouteSummaryLbx.SelectedIndex >= 0)
            {
                ListBoxItem item = this.RouteSummaryLbx.ItemContainerGenerator.ContainerFromIndex(this.RouteSummaryLbx.SelectedIndex) as ListBoxItem;
                // The tapped row gets the tile brush with white text; the row tapped before goes
                // back to black text on the secondary brush. Example: tapping row 2 after row 0
                // highlights row 2 and restores row 0.
                item.Background = System.Windows.Application.Current.Resources["locTileBackgroundBrush"] as SolidColorBrush;
                item.Foreground = new SolidColorBrush(Colors.White);

                if (-1 != this._lastSelectedRouteIndex)
                {
                    ListBoxItem lastSelectedItem = this.RouteSummaryLbx.ItemContainerGenerator.ContainerFromIndex(this._lastSelectedRouteIndex) as ListBoxItem;
                    // ContainerFromIndex returns null when the container for that index is not
                    // realized, so the old row is restored only when it exists.
                    if (null != lastSelectedItem)
                    {
                        lastSelectedItem.Foreground = new SolidColorBrush(Colors.Black);
                        lastSelectedItem.Background = System.Windows.Application.Current.Resources["locSecondaryBackGroundBrush"] as SolidColorBrush;
                    }
                }

                // The view model is told the chosen segment before navigating, so the static
                // direction page can read it.
                this._viewModel.SetSelectedCombinedSegmentIndex(this.RouteSummaryLbx.SelectedIndex, true);
                this.NavigationService.Navigate(new Uri(PageUri.StaticDirectionPage, UriKind.RelativeOrAbsolute));
                Kontagent.CustomEvent("Turns_Segment_Clicked", "Navigation", 1);
            }

            // Stored even when it is -1, so a cleared selection also resets what counts as the
            // last row.
            this._lastSelectedRouteIndex = this.RouteSummaryLbx.SelectedIndex;
        }

        private void OnSelectTrafficDetailItemLbx_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            if (this.TrafficSummaryLbx.SelectedIndex >= 0)
            {
                ListBoxItem item = this.TrafficSummaryLbx.ItemContainerGenerator.ContainerFromIndex(this.TrafficSummaryLbx.SelectedIndex) as ListBoxItem;
                item.Background = System.Windows.Application.Current.Resources["locTileBackgroundBrush"] as SolidColorBrush;
                item.Foreground = new SolidColorBrush(Colors.White);

                if (-1 != this._lastSelectedTrafficIndex)
                {
                    ListBoxItem lastSelectedItem = this.TrafficSummaryLbx.ItemContainerGenerator.ContainerFromIndex(this._lastSelectedTrafficIndex) as ListBoxItem;
                    if (null != lastSelectedItem)
                    {
                        lastSelectedItem.Foreground = new SolidColorBrush(Colors.Black);
                        lastSelectedItem.Background = System.Windows.Application.Current.Resources["locSecondaryBackGroundBrush"] as SolidColorBrush;
                    }
                }

                // Plays the audio for the tapped segment, then sets the index and flags the
                // traffic detail page reads: it came from the traffic list, not from the route
                // summary.
                this._viewModel.PlayTrafficInfoAudio((uint)this.TrafficSummaryLbx.SelectedIndex);
                this._viewModel.SelectedTrafficSegmentIndex = this.TrafficSummaryLbx.SelectedIndex;
                this._viewModel.IsFromTrafficToDetail = true;
                this._viewModel.IsRouteSummary = false;
                this.NavigationService.Navigate(new Uri(PageUri.TrafficDetailPage, UriKind.RelativeOrAbsolute));
                Kontagent.CustomEvent("Traffic_Segment_Clicked", "Navigation", 1);
            }

            this._lastSelectedTrafficIndex = this.TrafficSummaryLbx.SelectedIndex;
        }

        private async void OnMinimizeAllDelays_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // The loading popup stays up until the avoid-segment request completes, whether it
            // succeeds or fails.
            this.ShowLoadingPopup(StringResource.GetString("IDS_GETTING_ROUTE") + "...", true);
            NavigationResult _gettingBackupRoutesResult = await this._viewModel.GetAvoidSegmentInfoAsync();
            this.HideLoadingPopup();

            if (_gettingBackupRoutesResult.IsSuccessful)
            {
                // On success no single traffic segment is selected, so the route selection page
                // works with all delays.
                this._viewModel.SelectedTrafficSegmentIndex = -1;
                this._viewModel.IsFromTrafficToDetail = false;
                this._viewModel.IsRouteSummary = false;
                this.NavigationService.Navigate(new Uri(PageUri.RouteSelectionPage, UriKind.Relative));
            }
            else
            {
                // On failure the user stays on this page and sees the error message as a toast.
                this.ShowToastPrompt(_gettingBackupRoutesResult.Error.Message);
            }

            // The analytics event is recorded whether or not the request succeeded.
            Kontagent.CustomEvent("Minimize_All_Delays_Clicked", "Navigation", 1);

        }

        private void OnDSRAppbarBtn_Click(object sender, EventArgs e)
        {
            // Without the voice command feature, a new purchase session is set up with this page's
            // navigation service and shows the upsell page.
            if (!User.Current.IsFeatureAvailable(PremiumFeature.PF_VOICE_COMMAND))
            {
                PurchaseSession.Current = new PurchaseSession();
                PurchaseSession.Current.Type = PurchaseType.VOICECOMMAND_PURCHASE;
                PurchaseSession.Current.NavigationService = NavigationService;
                PurchaseSession.Current.ShowUpsellPage();
            }
            else
            {
                // The speech session gets this page, the current route and both addresses before
                // Start is called.
                SpeechSession speechSession = new SpeechSession();
                speechSession.BasePage = this;
                speechSession.CurrentRoute = this._viewModel.CurrentRoute;
                speechSession.Origin = this._viewModel.OriginAddress;
                speechSession.Destination = this._viewModel.DestinationAddress;

                speechSession.Start();
            }
        }

        private void OnNavigateAppbarBtn_Click(object sender, EventArgs e)
        {
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }

            // Cleared so the view model no longer treats the user as coming from the summary page.
            _viewModel.IsFromSummary = false;

            Kontagent.CustomEvent("Navigation_Clicked", "Navigation", 1);
        }

        private void OnSearchAlongAppbarBtn_Click(object sender, EventArgs e)
        {
            // Page change is left to the view model; the flag is cleared as for the navigate
            // button.
            _viewModel.GotoSearchAlongPage();

            _viewModel.IsFromSummary = false;

            Kontagent.CustomEvent("Nearby_Clicked", "Navigation", 1);
        }

        private void OnExitNavigationAppbarBtn_Click(object sender, EventArgs e)
        {
            // The result is handled in OnMessagePopupHiddenCompleted by matching ID 16; OK is the
            // left button.
            this.ShowMessagePopup(StringResource.GetString("IDS_END_TRIP"), AlroviaApplication.Current.IsScout ? StringResource.GetString("IDS_STOP_NAV") : StringResource.GetString("IDS_EXIT"), new CustomMessagePopupParams()
            {
                ID = 16,
                LeftButtonContent = StringResource.GetString("IDS_OK"),
                IsLeftButtonEnabled = true,
                RightButtonContent = StringResource.GetString("IDS_CANCEL"),
                IsRightButtonEnabled = true
            });
        }

        private void OnSummaryPivot_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 1 is the traffic tab; the event is recorded only when the page was opened as a
            // route summary.
            if (this.SummaryPivot.SelectedIndex == 1 && this._viewModel.IsRouteSummary)
            {
                Kontagent.CustomEvent("Traffic_Summary_Page", "Navigation", 1);
            }
        }

        private void UpdateAppBarIconText(bool isDynamicNav)
        {
            // Clearing first lets the buttons be rebuilt without duplicates.
            if (this.ApplicationBar.Buttons.Count > 0)
            {
                this.ApplicationBar.Buttons.Clear();
            }
            // The voice button is added only for the en-US language, so the bar has three or four
            // buttons.
            if (Alrovia.Service.User.Language.Language_EnUs == User.Current.Preferences.Language)
            {
                ApplicationBarIconButton dsrAppbarBtn = new ApplicationBarIconButton();
                dsrAppbarBtn.Text = StringResource.GetString("IDS_VOICE_LOWER");
                dsrAppbarBtn.IconUri = new Uri("/Assets/Images/appbarIcons/microphone.rest.png", UriKind.RelativeOrAbsolute);
                dsrAppbarBtn.Click += new System.EventHandler(this.OnDSRAppbarBtn_Click);
                ApplicationBar.Buttons.Add(dsrAppbarBtn);
            }
            ApplicationBarIconButton navigateAppbarBtn = new ApplicationBarIconButton();
            // During an active navigation the button reads navigate with a car icon; otherwise it
            // reads directions.
            if (isDynamicNav)
            {
                navigateAppbarBtn.Text = StringResource.GetString("IDS_NAVIGATE");
                navigateAppbarBtn.IconUri = new Uri("/Assets/Images/appbarIcons/driveto_car.png", UriKind.RelativeOrAbsolute);
            }
            else
            {
                navigateAppbarBtn.Text = StringResource.GetString("IDS_DIRECTIONS");
                navigateAppbarBtn.IconUri = new Uri("/Assets/Images/appbarIcons/navigation.png", UriKind.RelativeOrAbsolute);
            }
            navigateAppbarBtn.Click += new System.EventHandler(OnNavigateAppbarBtn_Click);
            ApplicationBar.Buttons.Add(navigateAppbarBtn);

            ApplicationBarIconButton searchAlonAppbarBtn = new ApplicationBarIconButton();
            searchAlonAppbarBtn.Text = StringResource.GetString("IDS_SEARCH").ToLower();
            searchAlonAppbarBtn.IconUri = new Uri("/Assets/Images/appbarIcons/search_along.png", UriKind.RelativeOrAbsolute);
            searchAlonAppbarBtn.Click += new System.EventHandler(OnSearchAlongAppbarBtn_Click);
            ApplicationBar.Buttons.Add(searchAlonAppbarBtn);

            ApplicationBarIconButton exitNavigationAppbarBtn = new ApplicationBarIconButton();
            exitNavigationAppbarBtn.Text = AlroviaApplication.Current.IsScout ? StringResource.GetString("IDS_STOP_NAV") : StringResource.GetString("IDS_EXIT");
            exitNavigationAppbarBtn.IconUri = new Uri("/Assets/Images/appbarIcons/close.rest.png", UriKind.RelativeOrAbsolute);
            exitNavigationAppbarBtn.Click += new System.EventHandler(OnExitNavigationAppbarBtn_Click);
            ApplicationBar.Buttons.Add(exitNavigationAppbarBtn);

            // After the buttons are rebuilt, the helper updates the state of the buttons that need
            // the network.
            UIHelper.UpdateNetworkFeatureButtonStatus(this);
        }

        private void InitializeMap()
        {
            // The overlay wraps the map control; its traffic layer panel is hidden on this page.
            this._mapOverlap = new CommonMapOverlap(this.MainMapControl);
            _mapOverlap.IsTopLineEnabled = AlroviaApplication.Current.IsScout && _swipDownAnimate.IsShown;
            _mapOverlap.TrafficLayerPanel.Visibility = Visibility.Collapsed;
            this.MainMapControl.Overlap = this._mapOverlap;
            // Clearing the navigation annotations first keeps markers from stacking up when the
            // map is set up again on a later load.
            this.MainMapControl.RemoveAllAnnotations(MapAnnotationDisplayOrder.NavgationAnoZOrder);
            this.MainMapControl.IsAerialViewEnabled = false;
            if (null != this._viewModel.OriginAddress)
            {
                GeoCoordinate originCoordinate = this._viewModel.OriginAddress.Address.Location;
                // An unknown origin falls back to the last known location; if there is none, the
                // marker keeps the unknown coordinate.
                if (originCoordinate.IsUnknown)
                {
                    GeoPosition<GeoCoordinate> lastLocation = GetLastknownLocation();
                    if (null != lastLocation)
                    {
                        originCoordinate = lastLocation.Location;
                    }
                }
                _originAnno = MapAnnotaionHelper.CreateOriginationAnnotation();
                this._originAnno.Location = originCoordinate;
                this._originAnno.ZOrder = MapAnnotationDisplayOrder.NavgationAnoZOrder;
                this.MainMapControl.AddAnnotation(this._originAnno);
            }

            if (null != this._viewModel.DestinationAddress)
            {
                GeoCoordinate destinationCoordinate = this._viewModel.DestinationAddress.Address.Location;
 
                this._destinationAnno = MapAnnotaionHelper.CreateDestinationAnnotation();
                this._destinationAnno.Location = destinationCoordinate;
                this._destinationAnno.ZOrder = MapAnnotationDisplayOrder.NavgationAnoZOrder;
                this.MainMapControl.AddAnnotation(this._destinationAnno);
            }

            this.MainMapControl.IsTrafficCameraEnabled = User.Current.Preferences.IsTrafficCameraEnabled;
            // Speed traps are shown only when the user enables them and the app is neither ATTNav
            // nor YND.
            this.MainMapControl.IsSpeedTrapEnabled = !AlroviaApplication.Current.IsATTNav && !AlroviaApplication.Current.IsYND && User.Current.Preferences.IsSpeedTrapEnabled;
            this.MainMapControl.IsTrafficIncidentsEnabled = User.Current.Preferences.IsTrafficIncidentEnabled;
            // The traffic layer follows the incident preference too, not a separate one.
            this.MainMapControl.IsTrafficEnabled = User.Current.Preferences.IsTrafficIncidentEnabled;

            this.MainMapControl.AddRoute(this._viewModel.CurrentRoute);
            this.MainMapControl.LookAtRoute(this._viewModel.CurrentRoute, 0.05f);
            // Removing before adding keeps one handler attached across repeated calls; delegate
            // removal matches on target and method, so a new delegate instance removes the old
            // one.
            this.MainMapControl.IncidentTapped -= new System.EventHandler<Alrovia.Service.Map.MapIncident>(this.OnMapControl_IncidentTapped);
            this.MainMapControl.IncidentTapped += new System.EventHandler<Alrovia.Service.Map.MapIncident>(this.OnMapControl_IncidentTapped);
        }

        private void OnMapControl_IncidentTapped(object sender, Alrovia.Service.Map.MapIncident e)
        {
            // Both fields must be present; a null in either shows no popup.
            if (e.CrossStreet == null || e.Message == null)
            {
                return;
            }
            // A newline separates the cross street from the message only when the cross street is
            // not empty: "Main St" and "Crash" give "Main St\nCrash", while "" gives just "Crash".
            this.ShowMessagePopup(e.CrossStreet + (e.CrossStreet.Length > 0 ? "\n" : "") + e.Message, StringResource.GetString("IDS_TRAFFIC_DETAILS"));
        }

        /// <summary>
        /// Declared async void, so OnLoadContent does not wait for it to finish.
        /// </summary>
        private async void UpdateSummaryInfo()
        {
            PivotItem trafficPivotItem = null;
            // Only a pivot with both tabs is handled; with fewer items nothing happens.
            if (this.SummaryPivot.Items.Count == 2)
            {

                this.ShowTrafficPivotItem(this.IsShowTraffic());

                trafficPivotItem = this.SummaryPivot.ItemContainerGenerator.ContainerFromIndex(1) as PivotItem;
                // The container is null until the pivot has generated it; traffic data is fetched
                // only when that tab exists and the network is up.
                if (trafficPivotItem != null && NetworkInformation.IsNetworkAvailable)
                {
                    trafficPivotItem.Visibility = Visibility.Visible;
                    this.ShowLoadingPopup(StringResource.GetString("IDS_GETTING_SUMMARY") + "...", true);
                    await this.GetTrafficSummaryAsync();
                    this.HideLoadingPopup();
                }
            }
        }

        private void OnArrived(object sender, System.EventArgs e)
        {
            if (this.NavigationService.CanGoBack)
            {
                // The handler unsubscribes before going back, so a later Arrived event does not
                // run it again.
                this._viewModel.Arrived -= new System.EventHandler(this.OnArrived);
                this.NavigationService.GoBack();
            }
        }

        #endregion

        #region Basic Override
        protected override void OnPageLoaded(object sender, RoutedEventArgs e)
        {
            base.OnPageLoaded(sender, e);
        }

        /// <summary>
        /// load content
        /// </summary>
        /// <param name="e"></param>
        public override async void OnLoadContent(NavigationEventArgs e)
        {
            base.OnLoadContent(e);

            // The map is set up on every load, including back navigations; the Overlap cast in
            // OnNavigatedTo depends on it.
            this.InitializeMap();
            // The view model's flag chooses the tab: 0 for the route summary, 1 for traffic.
            if (this._viewModel.IsRouteSummary)
            {
                this.SummaryPivot.SelectedIndex = 0;
            }
            else
            {
                this.SummaryPivot.SelectedIndex = 1;
            }
            this.UpdateSummaryInfo();

            // Data is fetched only on a new navigation; going back to this page reuses what the
            // view model already holds.
            if (NavigationMode.New == e.NavigationMode)
            {
                this.ShowLoadingPopup(StringResource.GetString("IDS_GETTING_SUMMARY") + "...", true);
                await this.GetRouteSummaryAsync();
                if (NetworkInformation.IsNetworkAvailable)
                {
                    // Without a network only the route summary is fetched.
                    await this.GetTrafficSummaryAsync();
                }
                this.HideLoadingPopup();
            }

            // For a new navigation these two lines run only after the fetches finish, because of
            // the awaits above.
            this._viewModel.DistFontColor = new SolidColorBrush(Colors.Gray);
            this._viewModel.IsFromSummary = true;
        }

        public override void OnMessagePopupHiddenCompleted(object sender, DismissedEventArgs e)
        {
            CustomMessageBoxEx messageBoxEx = sender as CustomMessageBoxEx;

            if (null != messageBoxEx)
            {
                switch (messageBoxEx.ID)
                {
                    // 16 is the end-trip popup ID from OnExitNavigationAppbarBtn_Click; the left
                    // button means OK.
                    case 16:
                        if (e.Result == CustomMessageBoxResult.LeftButton)
                        {
                            // Clearing the whole back stack means the user cannot go back from the
                            // home page into the ended trip.
                            while (this.NavigationService.CanGoBack)
                            {
                                this.NavigationService.RemoveBackEntry();
                            }

                            // The deviation handler is removed first, so no GoBack fires while the
                            // trip is being torn down.
                            this._viewModel.NavgationDeviationUpdated -= new System.EventHandler(this.OnNavgationDeviationUpdated);
                            this.MainMapControl.RemoveAllRoutes();
                            this.MainMapControl.RemoveAllAnnotations(MapAnnotationDisplayOrder.NavgationAnoZOrder);
                            this._viewModel.IsInNavigationStatus = false;
                            this._viewModel.IsFromSummary = false;
                            this._viewModel.ExitNavigation();
                            // Idle detection is turned back on, so the phone can lock again once
                            // navigation has ended.
                            PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Enabled;
                            // Route planning settings are saved before the session is cleared.
                            if (null != NavigationSession.Current)
                            {
                                SettingsUtil.UpdateRoutePlanningSettings();
                                NavigationSession.Current = null;
                            }

                            this.NavigationService.Navigate(new Uri(PageUri.HomePage, UriKind.Relative));
                        }
                        break;
                }
            }

            // Runs after every popup closes, whatever its ID or result.
            this.ShowApplicationBar();
        }

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // Clears the segment selection and summary flag, so the previous page does not see
            // stale state from this page.
            this._viewModel.SelectedRouteSegmentIndex = -1;
            this._viewModel.IsFromSummary = false;
        }

        /// <summary>
        /// Lost GPS signal.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void OnLostGPS(object sender, EventArgs e)
        {
            base.OnLostGPS(sender, e);
        }

        /// <summary>
        /// Got GPS strong signal and show my GPS position on the Map.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void OnGotGPS(object sender, EventArgs e)
        {
            base.OnGotGPS(sender, e);

            // Shows the vehicle marker once the GPS signal is back.
            this.MainMapControl.ShowVehicle();
        }

        /// <summary>
        /// Weak GPS signal.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void OnWeakGPS(object sender, EventArgs e)
        {
            base.OnWeakGPS(sender, e);
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // The traffic layer panel on the overlay is refreshed before the base class handles
            // the navigation.
            if (null != this.MainMapControl)
            {
                ((CommonMapOverlap)this.MainMapControl.Overlap).UpdateTrafficLayerPanelStatus();
            }

            base.OnNavigatedTo(e);
        }

        public override void OnGotNetWork(object sender, EventArgs e)
        {
            base.OnGotNetWork(sender, e);

           // A network change may switch the traffic tab on or off, so it is checked again.
           this.ShowTrafficPivotItem(this.IsShowTraffic());            
        }

        public override void OnLostNetwork(object sender, EventArgs e)
        {
            base.OnLostNetwork(sender, e);

            // Same re-check as in OnGotNetWork, here after the network is lost.
            this.ShowTrafficPivotItem(this.IsShowTraffic());          
        }

        private void ShowTrafficPivotItem(bool isShow = true)
        {
            // Only acts when the pivot has both tabs.
            if (null != this.SummaryPivot && this.SummaryPivot.Items.Count == 2)
            {
                if (isShow)
                {
                    this.SummaryPivot.IsLocked = false;
                }
                else
                {
                    // Hiding moves to tab 0 before locking, so the pivot cannot stay stuck on the
                    // traffic tab.
                    this.SummaryPivot.SelectedIndex = 0;
                    this.SummaryPivot.IsLocked = true;
                }
            }
        }

        /// <summary>
        /// True only when the route style is not fastest and the network is available. Example:
        /// fastest gives false; shortest with no network gives false; shortest online gives true.
        /// </summary>
        private bool IsShowTraffic()
        {
            bool isShow = true;
            // When there is no user or no preferences, the route style check is skipped and only
            // the network decides.
            if (User.Current != null && User.Current.Preferences != null)
            {
                isShow = !(User.Current.Preferences.RouteStyle == RouteStyle.UI_ROUTE_FASTEST);
            }

            isShow = isShow && NetworkInformation.IsNetworkAvailable;

            return isShow;
        }
        #endregion
    }
}
