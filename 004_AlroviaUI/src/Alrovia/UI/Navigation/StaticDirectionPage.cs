/*
 * Shows a map together with a selectable list of route directions, built on
 * StaticDirectionViewModel and the shared navigation model. The constructor creates the view model
 * and app bar. OnLoadContent then fills the direction rows before InitilizeMap adds annotations
 * and the route and selects a segment, so the list already has rows when its selection is set.
 * Choosing a row zooms the map to that turn and replays its audio prompt. Ending the trip, from
 * the exit button or the back key, goes through a confirmation popup with ID 16, which
 * OnMessagePopupHiddenCompleted handles.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.ComponentModel;
using Alrovia.UI.Application;
using Alrovia.Foundation.Primitives;
using Alrovia.UI.Map;
using Alrovia.Service.Navigation;
using Alrovia.Service.Map;
using Microsoft.Phone.Controls;
using Alrovia.UI.Controls;
using System.Windows.Input;
using Alrovia.Service.User;
using Microsoft.Phone.Shell;
using KontagentLib;
using Alrovia.UI.Purchase;
using Alrovia.UI.Speech;
using System.Device.Location;

namespace Alrovia.UI.Navigation
{
    public partial class StaticDirectionPage : AlroviaPhonePage
    {
        /// <summary>
        /// Also used as the page's DataContext; its rows feed SegmentInfoList.
        /// </summary>
        private StaticDirectionViewModel _viewModel;
        /// <summary>
        /// Index of the list row last handled; -1 means none yet. The selection handler skips a row
        /// that matches it, and the location button uses it to pick a turn to recenter on.
        /// </summary>
        private int _lastSelectedItemIndex;
        /// <summary>
        /// Copy of the segment index saved in the model, read once in InitilizeMap; -1 means no
        /// saved selection.
        /// </summary>
        private int _selectedSegmentIndex;
        /// <summary>
        /// Overlay placed on the map; it supplies the back-to-current-location image whose tap is
        /// handled here.
        /// </summary>
        private StaticNavMapOverlap _mapOptions;
        /// <summary>
        /// Non-null only while the back-key confirmation popup is showing. OnBackKeyPress uses it
        /// to close that popup instead of opening another.
        /// </summary>
        private CustomMessagePopupParams _popupParam;

        // Constructors
        public StaticDirectionPage()
        {
            InitializeComponent();
            this._viewModel = new StaticDirectionViewModel();
            this.DataContext = this._viewModel;
            // The list gets the rows collection itself as its DataContext, not the whole view
            // model.
            this.SegmentInfoList.DataContext = this._viewModel.StaticSegmentInfoItems;
            this._lastSelectedItemIndex = -1;
            this._selectedSegmentIndex = -1;
            // Marks the shared model as navigating as soon as the page is created; confirming exit
            // sets it back to false.
            this._viewModel.IsInNavigationStatus = true;

            // When the page was opened from the summary, it shows no app bar and the back key
            // leaves without a confirmation popup.
            if (_viewModel.IsFromSummary == false)
            {
                this.InitializeAppBarIcon();
            }
            else
            {
                ApplicationBar.IsVisible = false;
            }

            // Hands the map grid to the base page as its main map panel.
            this.MainMapPanel = MapGrid;
        }

        /// <summary>
        /// The voice button is added only when the user's language is English, so the bar holds
        /// three or four buttons depending on that setting.
        /// </summary>
        private void InitializeAppBarIcon()
        {
            ApplicationBarIconButton voiceBtn = new ApplicationBarIconButton(new Uri("/Assets/Images/appbarIcons/microphone.rest.png", UriKind.Relative));
            voiceBtn.Text = StringResource.GetString("IDS_VOICE_LOWER");
            voiceBtn.Click += this.OnDSRAppbarBtn_Click;

            ApplicationBarIconButton routeSummaryBtn = new ApplicationBarIconButton(new Uri("/Assets/Images/appbarIcons/summary.png", UriKind.Relative));
            routeSummaryBtn.Text = StringResource.GetString("IDS_ROUTE_LOWER");
            routeSummaryBtn.Click += this.OnRouteSummaryAppbarBtn_Click;

            ApplicationBarIconButton searchAlongBtn = new ApplicationBarIconButton(new Uri("/Assets/Images/appbarIcons/search_along.png", UriKind.Relative));
            searchAlongBtn.Text = StringResource.GetString("IDS_SEARCH").ToLower();
            searchAlongBtn.Click += this.OnSearchAlongAppbarBtn_Click;

            ApplicationBarIconButton exitNavBtn = new ApplicationBarIconButton(new Uri("/Assets/Images/appbarIcons/close.rest.png", UriKind.Relative));
            // The exit label depends on IsScout; the confirmation popups use the same choice of
            // text.
            exitNavBtn.Text = AlroviaApplication.Current.IsScout ? StringResource.GetString("IDS_STOP_NAV") : StringResource.GetString("IDS_EXIT");
            exitNavBtn.Click += this.OnExitNavigationAppbarBtn_Click;

            if(Alrovia.Service.User.User.Current.Preferences.Language == Service.User.Language.English)
            {
                this.ApplicationBar.Buttons.Add(voiceBtn);
            }
            this.ApplicationBar.Buttons.Add(routeSummaryBtn);
            this.ApplicationBar.Buttons.Add(searchAlongBtn);
            this.ApplicationBar.Buttons.Add(exitNavBtn);

            // Refreshes which buttons are enabled for the current network state; the network
            // handlers below repeat this.
            UIHelper.UpdateNetworkFeatureButtonStatus(this);
        }

        #region event handlers
        /// <summary>
        /// Recenters the map on the turn location of the last handled segment. The outer condition
        /// already covers the null-route and empty-segment cases that the first inner check
        /// repeats.
        /// </summary>
        private void OnCurrentLocationImg_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            if (this._viewModel.CurrentRoute != null && this._viewModel.CurrentRoute.RouteSegments.Count > 0
                && this._lastSelectedItemIndex < this._viewModel.CurrentRoute.RouteSegments.Count)
            {
                if(this._viewModel.CurrentRoute == null || this._viewModel.CurrentRoute.RouteSegments.Count <= 0)
                {
                    return;
                }

                if(this._viewModel.CurrentRoute.RouteSegments[this._lastSelectedItemIndex] == null)
                {
                    return;
                }
                
                this.MainMapControl.LookAtViewpoint(this._viewModel.CurrentRoute.RouteSegments[this._lastSelectedItemIndex].TurnLocation, 0.0);
            }
        }

        /// <summary>
        /// Without the voice-command feature, this opens an upsell page for that purchase type.
        /// With it, a speech session starts with this page, the current route and both addresses.
        /// </summary>
        private void OnDSRAppbarBtn_Click(object sender, EventArgs e)
        {
            if (!User.Current.IsFeatureAvailable(Alrovia.Service.User.PremiumFeature.VoiceCommand))
            {
                PurchaseSession.Current = new PurchaseSession();
                PurchaseSession.Current.Type = PurchaseType.VOICECOMMAND_PURCHASE;
                PurchaseSession.Current.NavigationService = this.NavigationService;
                PurchaseSession.Current.ShowUpsellPage();
            }
            else
            {
                SpeechSession session = new SpeechSession();
                session.BasePage = this;
                session.CurrentRoute = this._viewModel.CurrentRoute;
                session.Origin = this._viewModel.OriginAddress;
                session.Destination = this._viewModel.DestinationAddress;
                session.Start();
            }
        }

        /// <summary>
        /// Sets the summary flag before navigating to the summaries page, then clears
        /// IsFromNavigation on the shared model.
        /// </summary>
        private void OnRouteSummaryAppbarBtn_Click(object sender, EventArgs e)
        {
            this._viewModel.IsRouteSummary = true;
            this.NavigationService.Navigate(new Uri(PageUri.SummariesPage, UriKind.RelativeOrAbsolute));
            this._viewModel.IsFromNavigation = false;
        }

        /// <summary>
        /// Records an analytics event and lets the model open the search-along page, then marks the
        /// shared model as coming from navigation.
        /// </summary>
        private void OnSearchAlongAppbarBtn_Click(object sender, EventArgs e)
        {
            Kontagent.CustomEvent("Nearby_Clicked", "Navigation", 1);
            this._viewModel.GotoSearchAlongPage();
            this._viewModel.IsFromNavigation = true;
        }

        /// <summary>
        /// Shows the end-trip confirmation with ID 16. The params object here is not stored in
        /// _popupParam; OnMessagePopupHiddenCompleted handles the result by ID.
        /// </summary>
        private void OnExitNavigationAppbarBtn_Click(object sender, EventArgs e)
        {
            ShowMessagePopup(
                StringResource.GetString("IDS_END_TRIP"),
                AlroviaApplication.Current.IsScout ? StringResource.GetString("IDS_STOP_NAV") : StringResource.GetString("IDS_EXIT"),
                new CustomMessagePopupParams()
                {
                    ID = 16,
                    LeftButtonContent = StringResource.GetString("IDS_OK"),
                    IsLeftButtonEnabled = true,
                    RightButtonContent = StringResource.GetString("IDS_CANCEL"),
                    IsRightButtonEnabled = true
                });
        }

        /// <summary>
        /// Handles only a real selection (index 0 or above) that differs from the last handled row,
        /// so setting the same index again does nothing.
        /// </summary>
        private void OnSegment_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.SegmentInfoList.SelectedIndex >= 0 && this.SegmentInfoList.SelectedIndex != this._lastSelectedItemIndex)
            {
                this._lastSelectedItemIndex = this.SegmentInfoList.SelectedIndex;
                // Saves the choice in the shared model so InitilizeMap can restore it when the
                // page is loaded again.
                this._viewModel.SelectedRouteSegmentIndex = this.SegmentInfoList.SelectedIndex;

                // List row i and route segment i share an index. The map hides all turn markers,
                // shows only the selected one and centers on it at zoom level 2.
                if (this._viewModel.CurrentRoute.RouteSegments.Count > 0 && this._viewModel.CurrentRoute.RouteSegments.Count > this.SegmentInfoList.SelectedIndex)
                {
                    this.MainMapControl.ZoomLevel = 2.0f;
                    this.MainMapControl.HideRouteTurns(this._viewModel.CurrentRoute);
                    this.MainMapControl.ShowRouteTurn(this._viewModel.CurrentRoute, this.SegmentInfoList.SelectedIndex);
                    this.MainMapControl.LookAtViewpoint(this._viewModel.CurrentRoute.RouteSegments[this.SegmentInfoList.SelectedIndex].TurnLocation, 0.0);
                }

                // Row 0 is the start point and has no audio prompt. Row i replays prompt i - 1;
                // for example, row 3 replays prompt 2.
                if(this.SegmentInfoList.SelectedIndex > 0)
                {
                    this._viewModel.NavigationAudioRepeat(true, (uint)(this.SegmentInfoList.SelectedIndex - 1));
                }
            }
        }
        #endregion

        #region others

        /// <summary>
        /// Sets up the overlay, map layers and annotations, adds the route, and then selects a
        /// segment.
        /// </summary>
        private void InitilizeMap()
        {
            this._mapOptions = new StaticNavMapOverlap(this.MainMapControl, 0);

            this._mapOptions.BackToCurrentImg.Tap += this.OnCurrentLocationImg_Tap;
            this.MainMapControl.Overlap = this._mapOptions;
            this.MainMapControl.IsAerialViewEnabled = false;
            this.MainMapControl.IsTrafficCameraEnabled = User.Current.Preferences.IsTrafficCameraEnabled;
            // Speed traps appear only if the user enables them and the app is neither the IsATTNav
            // nor the IsYND variant.
            this.MainMapControl.IsSpeedTrapEnabled = !AlroviaApplication.Current.IsATTNav && !AlroviaApplication.Current.IsYND && User.Current.Preferences.IsSpeedTrapEnabled;
            this.MainMapControl.IsTrafficIncidentsEnabled = User.Current.Preferences.IsTrafficIncidentEnabled;
            // General traffic display follows the traffic-incident preference, not a separate
            // setting.
            this.MainMapControl.IsTrafficEnabled = User.Current.Preferences.IsTrafficIncidentEnabled;
            this.MainMapControl.ZoomLevel = 2.0f;

            // If the origin's location is unknown, the last known device position is used when one
            // exists. If there is none, the unknown location is kept.
            if (_viewModel.OriginAddress != null)
            {
                var location = _viewModel.OriginAddress.Address.Location;
                if (!location.IsUnknown)
                {
                    location = _viewModel.OriginAddress.Address.Location;
                }
                else
                {
                    var geoPosition = GetLastknownLocation();
                    if (geoPosition != null)
                    {
                        location = geoPosition.Location;
                    }
                }
                var originAnno = MapAnnotaionHelper.CreateOriginationAnnotation();
                originAnno.Location = location;
                originAnno.ZOrder = MapAnnotationDisplayOrder.NavgationAnoZOrder;
                this.MainMapControl.AddAnnotation(originAnno);
            }

            // The destination annotation takes the address location as stored, with no fallback.
            if (this._viewModel.DestinationAddress != null)
            {
                var destAnnoLocation = this._viewModel.DestinationAddress.Address.Location;
                var destAnno = MapAnnotaionHelper.CreateDestinationAnnotation();
                destAnno.Location = destAnnoLocation;
                destAnno.ZOrder = MapAnnotationDisplayOrder.NavgationAnoZOrder;
                this.MainMapControl.AddAnnotation(destAnno);
            }

            if (this._viewModel.CurrentRoute != null)
            {
                this.MainMapControl.AddRoute(this._viewModel.CurrentRoute);
            }

            this.SegmentInfoList.Width = System.Windows.Application.Current.Host.Content.ActualWidth;
            this._selectedSegmentIndex = this._viewModel.SelectedRouteSegmentIndex;

            // With no saved selection, the first segment is shown and row 0 is selected.
            if(-1 == this._selectedSegmentIndex)
            {
                if (this._viewModel.CurrentRoute != null && this._viewModel.CurrentRoute.RouteSegments != null && this._viewModel.CurrentRoute.RouteSegments.Count > 0)
                {
                    this.MainMapControl.HideRouteTurns(this._viewModel.CurrentRoute);            
                    this.MainMapControl.ShowRouteTurn(this._viewModel.CurrentRoute, 0);
                    this.MainMapControl.LookAtViewpoint(this._viewModel.CurrentRoute.RouteSegments[0].TurnLocation, 0.0);
                    this.SegmentInfoList.SelectedIndex = 0;
                    this._lastSelectedItemIndex = this.SegmentInfoList.SelectedIndex;
                }
            }
            else
            {
                if (this._viewModel.CurrentRoute != null && this._viewModel.CurrentRoute.RouteSegments != null && this._viewModel.CurrentRoute.RouteSegments.Count > 0)
                {
                    this.MainMapControl.HideRouteTurns(this._viewModel.CurrentRoute);
                    this.MainMapControl.ShowRouteTurn(this._viewModel.CurrentRoute, this._selectedSegmentIndex);
                    this.MainMapControl.LookAtViewpoint(this._viewModel.CurrentRoute.RouteSegments[this._selectedSegmentIndex].TurnLocation, 0.0);
                    // Layout is updated before ScrollIntoView so the list can bring the restored
                    // row into view. _lastSelectedItemIndex is then synced so selecting that row
                    // again is ignored.
                    this.SegmentInfoList.SelectedIndex = this._selectedSegmentIndex;
                    this.SegmentInfoList.UpdateLayout();
                    this.SegmentInfoList.ScrollIntoView(this.SegmentInfoList.SelectedItem);
                    this._lastSelectedItemIndex = this.SegmentInfoList.SelectedIndex;
                }
            }
        }
        #endregion

        protected override void OnPageLoaded(object sender, RoutedEventArgs e)
        {
            base.OnPageLoaded(sender, e);
        }

        /// <summary>
        /// Order matters: rows are built first, then the map selects a row from them, and only then
        /// is the shared model marked as coming from navigation.
        /// </summary>
        public override void OnLoadContent(NavigationEventArgs e)
        {
            base.OnLoadContent(e);
            this._viewModel.GetStaticSegmentInfo();
            this.InitilizeMap();
            this._viewModel.IsFromNavigation = true;
        }

        /// <summary>
        /// Handles only popups with ID 16, the end-trip confirmation. The app bar is shown again
        /// after every popup, whatever its ID or result.
        /// </summary>
        public override void OnMessagePopupHiddenCompleted(Object sender, DismissedEventArgs e)
        {
            var messageBoxEx = sender as CustomMessageBoxEx;
            if (null != messageBoxEx)
            {
                if (messageBoxEx.ID == 16)
                {
                    switch(e.Result)
                    {
                        // OK stops navigation, clears the back stack and ends the navigation
                        // session. It then closes the app if it was launched from Bing Maps or
                        // S4A, and otherwise goes to the home page.
                        case CustomMessageBoxResult.LeftButton:
                            _popupParam = null;

                            this._viewModel.IsInNavigationStatus = false;
                            this._viewModel.ExitStaticDirection();
                            this.RemoveAllBackEntry();

                            if (NavigationSession.Current != null)
                            {
                                // Route planning settings are updated only when a navigation
                                // session exists; the session is then cleared.
                                Settings.SettingsUtil.UpdateRoutePlanningSettings();
                                NavigationSession.Current = null;
                            }
                         
                            if (AlroviaApplication.Current.EntryPath.Invoker == AppEntryPath.AppInvoker.BingMaps || AlroviaApplication.Current.EntryPath.Invoker == AppEntryPath.AppInvoker.S4A)
                            {
                                TerminateApplication();
                            }
                            else
                            {
                                NavigationService.Navigate(new Uri(PageUri.HomePage, UriKind.RelativeOrAbsolute));
                            }

                            break;
                        // Cancel closes the popup and leaves navigation running.
                        case CustomMessageBoxResult.RightButton:
                            _popupParam = null;
                            PopupManager.CloseMeAsPopup(this);
                            break;
                    }
                }
            }

            this.ShowApplicationBar();
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
        }

        /// <summary>
        /// If the back-key confirmation popup is open, it is closed and the key is passed on to the
        /// base page.
        /// </summary>
        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            if(_popupParam != null)
            {
                PopupManager.CloseMeAsPopup(this);
                _popupParam = null;
                base.OnBackKeyPress(e);
                return;
            }

            // When the page was not opened from the summary, leaving is cancelled and the end-trip
            // confirmation is queued on the dispatcher, after the key press has been handled. From
            // the summary, the key is passed straight to the base page.
            if(this._viewModel.IsFromSummary == false)
            {
                e.Cancel = true;

                Action popupAction = () =>
                {
                    _popupParam = new CustomMessagePopupParams();
                    _popupParam.ID = 16;
                    _popupParam.LeftButtonContent = StringResource.GetString("IDS_OK");
                    _popupParam.IsLeftButtonEnabled = true;
                    _popupParam.RightButtonContent = StringResource.GetString("IDS_CANCEL");
                    _popupParam.IsRightButtonEnabled = true;
                    ShowMessagePopup(
                        StringResource.GetString("IDS_END_TRIP"),
                        AlroviaApplication.Current.IsScout ? StringResource.GetString("IDS_STOP_NAV") : StringResource.GetString("IDS_EXIT"),
                        _popupParam);
                };
                Deployment.Current.Dispatcher.BeginInvoke(popupAction);
                return;
            }
            
            base.OnBackKeyPress(e);          
        }

        /// <summary>
        /// When network access changes, the base handler runs first and then network-dependent
        /// buttons are re-enabled or disabled.
        /// </summary>
        public override void OnGotNetWork(object sender, EventArgs e)
        {
            base.OnGotNetWork(sender, e);
            UIHelper.UpdateNetworkFeatureButtonStatus(this);
        }
    
        public override void OnLostNetwork(object sender, EventArgs e)
        {
            base.OnLostNetwork(sender, e);
            UIHelper.UpdateNetworkFeatureButtonStatus(this);
        }
    }
}
