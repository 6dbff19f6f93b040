/*
 * Drives the turn-by-turn navigation screen: it builds an orientation-dependent info bar bound to
 * DynamicNavigationViewModel, keeps the map control in navigation style, and reacts to the view
 * model's status, deviation, lane-assist and incident events. The map switches between 2D and 3D
 * around maneuvers on its own, and remembers the earlier choice so it can be restored afterwards.
 * A billboard banner is polled, shown, expanded and hidden through a chain of one-shot timers, and
 * each stage is logged. Every delay and the polling run through RunAfter and RunEvery, which keep
 * one DispatcherTimer per handler, so scheduling a handler again restarts its countdown.
 * StopNavigation must run before the page is left for good, so that events are detached, timers
 * stopped and the session cleared.
 */
using Microsoft.Phone.Shell;
using System;
using System.Collections.Generic;
using System.Device.Location;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using System.Windows.Shapes;
using System.Windows.Threading;
using Microsoft.Phone.Controls;
using Alrovia.Service.Logging;
using Alrovia.Foundation.Locationing;
using Alrovia.Foundation.Media;
using Alrovia.Service.User;
using Alrovia.Foundation.Network;
using Alrovia.Service.Advertising;
using Alrovia.Service.Map;
using Alrovia.Service.Navigation;
using Alrovia.UI.Controls;
using Alrovia.UI.Navigation;
using Alrovia.UI.Map;
using Alrovia.UI.Speech;
using KontagentLib;
using System.Windows.Media.Imaging;
using Alrovia.UI.Application;
using Alrovia.UI.Settings;
using Alrovia.Service;
using Alrovia.Foundation.IO;
using GestureEventArgs = System.Windows.Input.GestureEventArgs;

namespace Alrovia.UI.Navigation
{
    public partial class DynamicNavigationPage : AlroviaPhonePage
    {
        #region Fields - private members
        /// <summary>
        /// Zoom level restored whenever the map is refreshed or the route is redrawn after a
        /// deviation; the distance-based mode change uses level 2 instead.
        /// </summary>
        private const int NAV_ZOOM_LEVEL = 1;
        /// <summary>
        /// Vertical offset applied to the map during navigation, in both 2D and 3D; ResetMap puts
        /// it back to 0 when the page is left.
        /// </summary>
        private const float NAV_VERTICAL_OFFSET = (float)-0.6;
        /// <summary>
        /// Turn index last drawn on the map. A value of -1 forces the next status update to redraw
        /// the turn, so it is set again after each refresh and route load.
        /// </summary>
        private int _previousNextTurnIndex = -1;
        /// <summary>
        /// Created once on arrival, so later arrival updates find it non-null and do not add a
        /// second feedback menu entry.
        /// </summary>
        private ApplicationBarMenuItem _feedbackMenuItem;
        /// <summary>
        /// Milliseconds since the banner was first shown, which OnVBBManuplationStarted compares
        /// against the elapsed view time.
        /// </summary>
        private const int NoActionTimeOutTime = 7000;

        private DynamicNavigationViewModel _viewModel;
        /// <summary>
        /// Map overlay holding the recentre, mode switch, share ETA and zoom controls. It is
        /// recreated on every RefreshNavigationMap, so its tap handlers are hooked onto each new
        /// instance.
        /// </summary>
        private DynamicNavMapOverlap _mapOptions;
        /// <summary>
        /// Guards InitializeNavigationMapMode so the stored map style preference is read only on
        /// the first load; later loads keep whatever mode is current.
        /// </summary>
        private Boolean _isNavigationMapInitialized;
        /// <summary>
        /// Mirrors whether the overlay options are shown, which lets ShowMapOptions and
        /// HideMapOptionsHandler skip redundant updates.
        /// </summary>
        private Boolean _isShowMapOptions;
        /// <summary>
        /// Ensures the 60-second arrival exit timer is scheduled only once, even though status
        /// updates keep arriving after arrival.
        /// </summary>
        private Boolean _isArrivedTimerStarted;
        /// <summary>
        /// Set when the user leaves through a banner button. OnLoadContent reads both flags on
        /// return to log the exit and restart the hide timer, then clears them.
        /// </summary>
        private Boolean _isClickedVBBInfoBtn=false;
        private Boolean _isClickedVBBDriveBtn=false;
        /// <summary>
        /// True while the banner's detail panel is collapsed. The show and hide animation
        /// completion handlers flip it, and it selects which log type and which view time each
        /// banner step uses.
        /// </summary>
        private bool _isVBBDetailNotShown = true;

        /// <summary>
        /// Set when HideVBBView collapses an open detail panel, so the following HideVBBView call
        /// logs the banner exit under the detail ad type.
        /// </summary>
        private Boolean _isFromDetailToIntialExit;
        /// <summary>
        /// True while the map is in the forced 2D, zoom 2 mode entered when the view model asks for
        /// a mode change; the next field holds whether 3D was on, so it can be restored when that
        /// mode ends.
        /// </summary>
        private Boolean _isChangedModeByDistance;
        private Boolean _is3DBeforeChangedModeByDistance;
        /// <summary>
        /// Mode to return to after the ADI line is turned off. It is taken from the preference at
        /// start and from the current mode each time a maneuver forces 2D.
        /// </summary>
        private Boolean _recoverMap3DFromADI;
        /// <summary>
        /// One DispatcherTimer per handler, shared by RunAfter and RunEvery. Delegates built from
        /// the same method on the same page compare equal and hash alike, so passing HideVBBView
        /// again finds the existing entry and replaces its timer.
        /// </summary>
        private Dictionary<EventHandler, DispatcherTimer> dictionary_handler = new Dictionary<EventHandler, DispatcherTimer>();
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public DynamicNavigationPage()
        {
            InitializeComponent();
            InitializeAppBarIcon();
            
            MainMapPanel = MapGrid;
            // disable current location vehicle indicator
            MainMapVehicleEnable = false;

            // Button captions and the speed limit label come from string resources.
            VBBInfoBtn.Content = StringResource.GetString("IDS_VBB_INFO");
            VBBDriveBtn.Content = StringResource.GetString("IDS_VBB_DRIVE");
            SpeedLimitLabel.Text = StringResource.GetString("IDS_SPEED_LIMIT");

            // The view model must exist before InitializeNavInfoColumnComponent runs, because
            // every binding it creates uses _viewModel as its source.
            _viewModel = new DynamicNavigationViewModel();
            DataContext = _viewModel;
            InitializeNavInfoColumnComponent();
            // StopNavigation later detaches the lane assist, status, deviation and incident
            // handlers attached here.
            _viewModel.LaneAssistInfoUpdated += OnLaneAssistInfoUpdated;
            _viewModel.CurrentNavigationStatusUpdated += OnCurrentNavigationStatusUpdated;
            _viewModel.NavigationDeviationUpdated += OnNavigationDeviationUpdated;
            _viewModel.RouteLoadFinished += OnRouteLoadFinished;
            _viewModel.DeviationFailed += OnDeviationFailed;
            _viewModel.TrafficIncidentsAheadUpdated += OnTrafficIncidentsAheadUpdated;

            // The speed trap report menu item is offered only when IsGallaTo is false;
            // RefreshNavigationMap applies the same check to the speed trap layer.
            if(!AlroviaApplication.Current.IsGallaTo)
            {
                ApplicationBarMenuItem reportPoliceSpeedTrapMenuItem = new ApplicationBarMenuItem();
                reportPoliceSpeedTrapMenuItem.Text = StringResource.GetString("IDS_REPORT_POLICE_SPEED_TRAP");
                reportPoliceSpeedTrapMenuItem.Click += ReportPoliceSpeedTrapClick;
                ApplicationBar.MenuItems.Add(reportPoliceSpeedTrapMenuItem);
            }

            // In Scout mode the turn icon scales uniformly within its box; the exit button caption
            // also differs in this mode.
            if (AlroviaApplication.Current.IsScout)
            {
                TurnIconsImg.Stretch = Stretch.Uniform;
            }

            // Starts in the not-arrived state, so taps show map options and the exit button asks
            // for confirmation until the view model reports arrival.
            _viewModel.IsArrived = false;

            RemoveBackEntriesOnNextPage = true;
        }
        #endregion

        #region Private members - Initialization
        /// <summary>
        /// Rebuilds the info bar from scratch for the current orientation. It runs at construction
        /// and on every orientation change, so it first clears old children and rows. Landscape
        /// uses one row of three star columns; portrait uses two rows.
        /// </summary>
        private void InitializeNavInfoColumnComponent()
        {
            //Clear previous children
            NavInfoColumn.Children.Clear();
            NavInfoColumn.RowDefinitions.Clear();

            // The plain Landscape value is tested as well as the two specific sides.
            if(Orientation == PageOrientation.Landscape || Orientation == PageOrientation.LandscapeLeft || Orientation == PageOrientation.LandscapeRight)
            {
                NavInfoGrid.Height = 90;
                Grid infoGrid = new Grid();
                infoGrid.VerticalAlignment = VerticalAlignment.Center;
                ColumnDefinition landscapeColumn1 = new ColumnDefinition();
                // Star widths 120:310:130 split the row into about 21%, 55% and 23% of its width;
                // the street name in the middle gets 310/560 of it.
                landscapeColumn1.Width = new GridLength(120, GridUnitType.Star);
                ColumnDefinition landscapeColumn2 = new ColumnDefinition();
                landscapeColumn2.Width = new GridLength(310, GridUnitType.Star);
                ColumnDefinition landscapeColumn3 = new ColumnDefinition();
                landscapeColumn3.Width = new GridLength(130, GridUnitType.Star);
                infoGrid.ColumnDefinitions.Add(landscapeColumn1);
                infoGrid.ColumnDefinitions.Add(landscapeColumn2);
                infoGrid.ColumnDefinitions.Add(landscapeColumn3);

                infoGrid.Margin = new Thickness(5, 0, 0, 0);

                StackPanel landscapeRemainDistComponent = CreateRemainDistComponent();
                landscapeRemainDistComponent.Margin = new Thickness(0, 0, 0, 11);

                Marquee nextStreetName = CreateNextStreetNameComponent();
                nextStreetName.Margin = new Thickness(10, 11, 0, 0);

                TextBlock landscapeArrivalTxb = CreateArrivalTxb();
                landscapeArrivalTxb.Margin = new Thickness(0, 0, 0, -10);
                landscapeArrivalTxb.HorizontalAlignment = HorizontalAlignment.Center;

                StackPanel landscapeETATimeComponent = CreateETATimeComponent();
                landscapeETATimeComponent.Margin = new Thickness(0, 0, 0, 8);

                // Stacks the arrival label above the ETA time in the third column.
                StackPanel ETAPanel = new StackPanel();
                ETAPanel.Orientation = System.Windows.Controls.Orientation.Vertical;
                ETAPanel.HorizontalAlignment = HorizontalAlignment.Center;
                ETAPanel.VerticalAlignment = VerticalAlignment.Bottom;
                ETAPanel.Children.Add(landscapeArrivalTxb);
                ETAPanel.Children.Add(landscapeETATimeComponent);

                Grid.SetColumn(landscapeRemainDistComponent, 0);
                Grid.SetColumn(nextStreetName, 1);
                Grid.SetColumn(ETAPanel, 2);
                infoGrid.Children.Add(landscapeRemainDistComponent);
                infoGrid.Children.Add(nextStreetName);
                infoGrid.Children.Add(ETAPanel);

                NavInfoColumn.Children.Add(infoGrid);
                // Returns so the portrait layout below is not appended to the landscape grid.
                return;
            }
            NavInfoGrid.Height = 120;
            RowDefinition row1 = new RowDefinition();
            // The rows split the column height 52:68, about 43% for the street name and 57% for
            // the distance, arrival and ETA row.
            row1.Height = new GridLength(52, GridUnitType.Star);
            RowDefinition row2 = new RowDefinition();
            row2.Height = new GridLength(68, GridUnitType.Star);
            NavInfoColumn.RowDefinitions.Add(row1);
            NavInfoColumn.RowDefinitions.Add(row2);

            Grid streetInfoRow = new Grid();
            Grid infoRow = new Grid();
            infoRow.VerticalAlignment = VerticalAlignment.Bottom;

            ColumnDefinition column1 = new ColumnDefinition();
            column1.Width = new GridLength(121, GridUnitType.Star);
            ColumnDefinition column2 = new ColumnDefinition();
            column2.Width = new GridLength(95, GridUnitType.Star);
            ColumnDefinition column3 = new ColumnDefinition();
            // The ETA column takes its content's width; the remaining width is shared 121:95
            // between the distance and the arrival text.
            column3.Width = GridLength.Auto;
            infoRow.ColumnDefinitions.Add(column1);
            infoRow.ColumnDefinitions.Add(column2);
            infoRow.ColumnDefinitions.Add(column3);


            Grid.SetRow(streetInfoRow, 0);
            Grid.SetRow(infoRow, 1);

            NavInfoColumn.Children.Add(streetInfoRow);
            NavInfoColumn.Children.Add(infoRow);

            Marquee nameComponent = CreateNextStreetNameComponent();
            nameComponent.Margin = new Thickness(10, 9, 0, 0);

            streetInfoRow.Children.Add(nameComponent);

            StackPanel remainDistComponent = CreateRemainDistComponent();
            remainDistComponent.Margin = new Thickness(10, 0, 0, 11);

            TextBlock arrivalTxb = CreateArrivalTxb();
            arrivalTxb.Margin = new Thickness(0, 0, 0, 17);

            StackPanel ETATimeComponent = CreateETATimeComponent();
            ETATimeComponent.Margin = new Thickness(0, 0, 21, 14);

            Grid.SetRow(remainDistComponent, 1);
            Grid.SetColumn(remainDistComponent, 0);

            Grid.SetColumn(arrivalTxb, 1);
            Grid.SetColumn(ETATimeComponent, 2);
            infoRow.Children.Add(remainDistComponent);
            infoRow.Children.Add(arrivalTxb);
            infoRow.Children.Add(ETATimeComponent);
        }

        /// <summary>
        /// Wraps the street name text, bound to the view model's NextStreetName, in a Marquee.
        /// </summary>
        private Marquee CreateNextStreetNameComponent()
        {
            TextBlockEx textBlock = new TextBlockEx();
            textBlock.SetBinding(TextBlockEx.TextProperty, new Binding { Source = _viewModel, Path = new PropertyPath("NextStreetName") });
            // Font sizes come from application resources, and the cast requires each key to hold a
            // double.
            textBlock.FontSize = (double)System.Windows.Application.Current.Resources["PhoneFontSizeLarge"];
            textBlock.FontWeight = FontWeights.SemiBold;
            textBlock.VerticalAlignment = VerticalAlignment.Bottom;
            textBlock.HorizontalAlignment = HorizontalAlignment.Left;
            // create component
            Marquee marquee = new Marquee();
            marquee.Content = textBlock;
            return marquee;
        }

        /// <summary>
        /// Builds the distance to the next turn followed by its unit, both bound to the view model.
        /// Left-to-right flow keeps the number before the unit whatever the page flow is.
        /// </summary>
        private StackPanel CreateRemainDistComponent()
        {
            // create distance to next turn component
            TextBlock distanceTxb = new TextBlock();
            distanceTxb.Name = "RemainDistTxb";
            distanceTxb.FontSize = (double)System.Windows.Application.Current.Resources["PhoneFontSizeExtraLarge"];
            distanceTxb.FontWeight = FontWeights.SemiBold;
            distanceTxb.HorizontalAlignment = HorizontalAlignment.Left;
            distanceTxb.VerticalAlignment = VerticalAlignment.Bottom;
            distanceTxb.SetBinding(TextBlock.TextProperty, new Binding { Source = _viewModel, Path = new PropertyPath("DistToNextTurn") });

            //create distance unit component
            TextBlock unitTxb = new TextBlock();
            unitTxb.Name = "DistUnitTxb";
            unitTxb.FontSize = (double)System.Windows.Application.Current.Resources["FontSizeMediumLarge"];
            unitTxb.FontWeight = FontWeights.SemiBold;
            unitTxb.HorizontalAlignment = HorizontalAlignment.Left;
            unitTxb.VerticalAlignment = VerticalAlignment.Bottom;
            unitTxb.Margin = new Thickness(0, 0, 0, 4);
            unitTxb.SetBinding(TextBlock.TextProperty, new Binding { Source = _viewModel, Path = new PropertyPath("DistUnit") });

            StackPanel remainDistComponent = new StackPanel();
            remainDistComponent.Orientation = System.Windows.Controls.Orientation.Horizontal;
            remainDistComponent.FlowDirection = FlowDirection.LeftToRight;
            remainDistComponent.VerticalAlignment = VerticalAlignment.Bottom;
            remainDistComponent.Children.Add(distanceTxb);
            remainDistComponent.Children.Add(unitTxb);

            return remainDistComponent;
        }

        /// <summary>
        /// Arrival label bound to ArrivalText; callers set its margin and alignment for each
        /// layout.
        /// </summary>
        private TextBlock CreateArrivalTxb()
        {
            TextBlock textBlock = new TextBlock();
            textBlock.Name = "ArrivalTxb";
            textBlock.FontSize = (double)System.Windows.Application.Current.Resources["FontSizeSmall"];
            textBlock.FontWeight = FontWeights.SemiBold;
            textBlock.HorizontalAlignment = HorizontalAlignment.Left;
            textBlock.VerticalAlignment = VerticalAlignment.Bottom;
            textBlock.SetBinding(TextBlock.TextProperty, new Binding { Source = _viewModel, Path = new PropertyPath("ArrivalText") });

            return textBlock;
        }

        /// <summary>
        /// Builds the ETA time followed by its AM/PM suffix, both bound to the view model, in
        /// left-to-right order.
        /// </summary>
        private StackPanel CreateETATimeComponent()
        {
            // construct time needed to next destination component
            TextBlock durationTxb = new TextBlock();
            durationTxb.Name = "ETATimeTxb";
            durationTxb.FontSize = (double)System.Windows.Application.Current.Resources["FontSizeLarge"];
            durationTxb.FontWeight = FontWeights.SemiBold;
            durationTxb.HorizontalAlignment = HorizontalAlignment.Left;
            durationTxb.VerticalAlignment = VerticalAlignment.Bottom;
            durationTxb.SetBinding(TextBlock.TextProperty, new Binding { Source = _viewModel, Path = new PropertyPath("ETATime") });

            //create  suffix component
            TextBlock suffixTxb = new TextBlock();
            suffixTxb.Name = "AMorPMTxb";
            suffixTxb.FontSize = (double)System.Windows.Application.Current.Resources["FontSizeSmall"];
            suffixTxb.FontWeight = FontWeights.SemiBold;
            suffixTxb.VerticalAlignment = VerticalAlignment.Bottom;
            suffixTxb.HorizontalAlignment = HorizontalAlignment.Left;
            suffixTxb.Margin = new Thickness(5, 0, 0, 3);
            suffixTxb.SetBinding(TextBlock.TextProperty, new Binding { Source = _viewModel, Path = new PropertyPath("AMorPM") });

            StackPanel ETATimeComponent = new StackPanel();
            ETATimeComponent.FlowDirection = FlowDirection.LeftToRight;
            ETATimeComponent.Orientation = System.Windows.Controls.Orientation.Horizontal;
            ETATimeComponent.HorizontalAlignment = HorizontalAlignment.Left;
            ETATimeComponent.VerticalAlignment = VerticalAlignment.Bottom;
            ETATimeComponent.Children.Add(durationTxb);
            ETATimeComponent.Children.Add(suffixTxb);

            return ETATimeComponent;
        }

        /// <summary>
        /// Reads the stored map style. The result also seeds _recoverMap3DFromADI, so a user who
        /// prefers 3D returns to 3D after the first maneuver.
        /// </summary>
        private void InitializeNavigationMapMode()
        {
            Boolean isMap3D; 
            
            isMap3D = User.Current.Preferences.NavigationMapStyle == MapStyle.Map3D;

            _recoverMap3DFromADI = isMap3D;

            UpdateNavigationMapMode(isMap3D);
        }

        /// <summary>
        /// Single place that applies a 2D/3D choice: it sets the view model flag, the overlay
        /// switch icon, the rendering mode and the vertical offset, then redraws the vehicle. User
        /// taps and automatic changes both go through here.
        /// </summary>
        private void UpdateNavigationMapMode(Boolean isMap3D)
        {
            _viewModel.IsMap3D = isMap3D;

            if (_mapOptions != null)
            {
                _mapOptions.UpdateSwitchMapModeStatus(isMap3D);
            }

            if (MainMapControl != null)
            {
                MainMapControl.RenderingMode = isMap3D ? MapRenderingMode.Map3D : MapRenderingMode.Map2D;
                MainMapControl.VerticalOffset = isMap3D ? NAV_VERTICAL_OFFSET : NAV_VERTICAL_OFFSET;
            }

            // The vehicle is shown only when locationing is neither closed nor disabled; the
            // second argument passes the current weak GPS state.
            if (LocationProvider.Default.Status != LocationingStatus.Close && LocationProvider.Default.Status != LocationingStatus.Disable
                    && MainMapControl != null)
            {
                MainMapControl.ShowVehicle(true, _viewModel.IsGPSWeak);
            }
        }

        /// <summary>
        /// Redraws the map for navigation each time the page loads or rotates. It creates a new
        /// overlay with its tap handlers, applies layer settings from preferences, and adds the
        /// route, the destination marker, the zoom and vehicle follow. It does nothing when no map
        /// control exists.
        /// </summary>
        private void RefreshNavigationMap()
        {
            if (MainMapControl == null)
            {
                return;
            }

            _mapOptions = new DynamicNavMapOverlap(MainMapControl, 0);
            _mapOptions.BackToCurrentImg.Tap += OnCurrentLocationImgTap;
            _mapOptions.ImgSwitchMapMode.Tap += OnImgSwitchMapModeTap;
            MainMapControl.Overlap = _mapOptions;
            
            MainMapControl.IsAerialViewEnabled = false;
            MainMapControl.IsTrafficCameraEnabled = User.Current.Preferences.IsTrafficCameraEnabled;
            // Speed traps are shown only when IsGallaTo and IsYND are both false and the user
            // preference is on.
            MainMapControl.IsSpeedTrapEnabled = !AlroviaApplication.Current.IsGallaTo && !AlroviaApplication.Current.IsYND && User.Current.Preferences.IsSpeedTrapEnabled;

            _mapOptions.ShareETAImg.Tap += OnShareETAImgTap;
            // The share ETA control reflects the network state at refresh time; the network
            // handlers update it later.
            _mapOptions.UpdateShareETAStatus(!NetworkInformation.IsNetworkAvailable);

            MainMapControl.IsTrafficIncidentsEnabled = User.Current.Preferences.IsTrafficIncidentEnabled;
            // Both the incident layer and the traffic layer follow the same traffic incident
            // preference.
            MainMapControl.IsTrafficEnabled = User.Current.Preferences.IsTrafficIncidentEnabled;
            
            if (MainMapControl.IsADILineEnabled)
            {
                MainMapControl.IsAerialViewEnabled = false;
            }

            // Reapplies the current mode to the new overlay and map, rather than reading the
            // preference again.
            UpdateNavigationMapMode(_viewModel.IsMap3D);

            if (_viewModel.CurrentRoute != null)
            {
                MainMapControl.AddRoute(_viewModel.CurrentRoute);
            }

            MainMapControl.ZoomLevel = NAV_ZOOM_LEVEL;
            MainMapControl.FollowVehicle(0f); 
            // Reset so the next status update redraws the next turn on the refreshed map.
            _previousNextTurnIndex = -1;

            // Removes only the annotations at the navigation z-order before adding a single
            // destination marker, so repeated refreshes do not stack markers.
            MainMapControl.RemoveAllAnnotations(MapAnnotationDisplayOrder.NavgationAnoZOrder);
            if (_viewModel.DestinationAddress != null)
            {
                GeoCoordinate location = _viewModel.DestinationAddress.Address.Location;
                MapAnnotation annotation = MapAnnotaionHelper.CreateDestinationAnnotation();
                annotation.Location = location;
                annotation.ZOrder = MapAnnotationDisplayOrder.NavgationAnoZOrder;
                
                MainMapControl.AddAnnotation(annotation);
            }

            // Cleared before ShowMapOptions so the new overlay is told to show its options even if
            // the old one was showing; after arrival the options stay hidden.
            _isShowMapOptions = false;
            if (!_viewModel.IsArrived)
            {
                ShowMapOptions();
            }
            else
            {
                HideMapOptions();
            }
            
        }

        /// <summary>
        /// reset map to normal mode while back to retail page
        /// </summary>
        private void ResetMap()
        {
            if (MainMapControl != null)
            {
                // An offset of 0 undoes NAV_VERTICAL_OFFSET.
                MainMapControl.VerticalOffset = 0.0F;

                // reset ADI status
                if (MainMapControl.IsADILineEnabled)
                {
                    MainMapControl.IsADILineEnabled = false;
                }
            }
        }

        /// <summary>
        /// Builds the app bar buttons. The voice button is added only for English, so the bar holds
        /// three or four buttons. The exit button is the one DisableApplicationBar leaves enabled,
        /// identified by its close.rest.png icon.
        /// </summary>
        private void InitializeAppBarIcon()
        {
            ApplicationBarIconButton micButton = new ApplicationBarIconButton(new System.Uri("/Assets/Images/appbarIcons/microphone.rest.png", UriKind.Relative));
            micButton.Text = StringResource.GetString("IDS_VOICE_LOWER");
            micButton.Click += OnDSRAppbarBtnClick;

            ApplicationBarIconButton routeSummaryButton = new ApplicationBarIconButton(new System.Uri("/Assets/Images/appbarIcons/summary.png", UriKind.Relative));
            routeSummaryButton.Text = StringResource.GetString("IDS_ROUTE_LOWER");
            routeSummaryButton.Click += OnRouteSummaryAppbarBtnClick;

            ApplicationBarIconButton searchAlongButton = new ApplicationBarIconButton(new System.Uri("/Assets/Images/appbarIcons/search_along.png", UriKind.Relative));
            searchAlongButton.Text = StringResource.GetString("IDS_SEARCH").ToLower();
            searchAlongButton.Click += OnSearchAlongAppbarBtnClick;

            ApplicationBarIconButton exitButton = new ApplicationBarIconButton(new System.Uri("/Assets/Images/appbarIcons/close.rest.png", UriKind.Relative));
            exitButton.Text = AlroviaApplication.Current.IsScout ? StringResource.GetString("IDS_STOP_NAV") : StringResource.GetString("IDS_EXIT");
            exitButton.Click += OnExitNavigationAppbarBtnClick;

            if (User.Current.Preferences.Language == Alrovia.Service.User.Language.English)
            {
                ApplicationBar.Buttons.Add(micButton);
            }            
            ApplicationBar.Buttons.Add(routeSummaryButton);                       
            ApplicationBar.Buttons.Add(searchAlongButton);
            ApplicationBar.Buttons.Add(exitButton);
            // Network-dependent buttons are then enabled or disabled for the current connection.
            UIHelper.UpdateNetworkFeatureButtonStatus(this);
        }
        #endregion

        #region Private members - Event handlers
        /// <summary>
        /// Checks connectivity again at tap time, so a tap with no network does nothing.
        /// </summary>
        private void OnShareETAImgTap(object sender, EventArgs e)
        {
            if (NetworkInformation.IsNetworkAvailable)
            {
                _viewModel.ShareETA();
            }
        }

        /// <summary>
        /// Replays guidance only before arrival, and calls the repeat only when the audio player
        /// status is anything other than PlayFinished. It also shows the map options, which pushes
        /// their hide timer back by 10 seconds.
        /// </summary>
        private void OnNavigationAudioRepeatTap(object sender, GestureEventArgs e)
        {
            if (!_viewModel.IsArrived)
            {
                ShowMapOptions();

                if (AudioPlayer.Current.GetAudioStatus() != AudioPlayerStatus.PlayFinished)
                {
                    _viewModel.NavigationAudioRepeat(false, 0u);
                }
            }
            //Kontagent
            Kontagent.CustomEvent("Replay_Guidance_Clicked", "Navigation", 1);
        }

        /// <summary>
        /// Before arrival, any map tap shows the options. Every tap schedules the map to recentre
        /// on the vehicle 5 seconds later, and a new tap within that time restarts the 5 seconds.
        /// </summary>
        private void OnNavigationMapTap(object sender, GestureEventArgs e)
        {
            if (!_viewModel.IsArrived)
            {
                ShowMapOptions();
            }

            RestoreCurrentLocationLater();
        }

        /// <summary>
        /// Panning or zooming the map while the banner is up closes the banner at once and logs the
        /// exit as map zoomed out. The log uses the navigation type if the detail was collapsed and
        /// the ad type if it was open.
        /// </summary>
        private void OnNavigationMapManupulationStarted(object sender, ManipulationStartedEventArgs e)
        {
            if (VBBGrid.Visibility == Visibility.Visible)
            {
                if (_isVBBDetailNotShown)
                {
                    MISLogService.ReportVBBMislogEnd(MISLogType.Navigation_Type, _viewModel.BillBoardAdResult, BillboardExitType.MapZoomedOut, _viewModel.VBBHideTime - _viewModel.VBBStartShowTime);
                }
                else 
                {
                    MISLogService.ReportVBBMislogEnd(MISLogType.BillBoardAd_NavigationType, _viewModel.BillBoardAdResult, BillboardExitType.MapZoomedOut, _viewModel.VBBHideTime - _viewModel.VBBStartShowTime);                    
                }

                VBBArrow.Source = new BitmapImage(new Uri("/Assets/Images/navIcons/vbb_arrow_down.png", UriKind.Relative));
                VBBDetailGrid.Height = 0;
                VBBGridBorder.Visibility = Visibility.Collapsed;
                VBBGrid.Visibility = Visibility.Collapsed;
                // Resets the detail state so the next banner starts collapsed.
                _isVBBDetailNotShown = true;
            }

            if (!_viewModel.IsArrived)
            {
                ShowMapOptions();
            }

            RestoreCurrentLocationLater();
        }

        /// <summary>
        /// The favorite icon path doubles as the state. The remove icon means the destination is
        /// already a favorite, so a tap removes it and swaps in the add icon; otherwise the tap
        /// adds it and shows the remove icon.
        /// </summary>
        private void OnDestinationToFavoriteTap(object sender, GestureEventArgs e)
        {
            RestoreCurrentLocationLater();

            if ("/Assets/Images/navIcons/nav_favorites_remove_icon_focused.png" == _viewModel.DestinationToFavorite)
            {
                UIHelper.RemoveFavorite(_viewModel.DestinationAddress);
                _viewModel.DestinationToFavorite = "/Assets/Images/navIcons/nav_favorites_add_icon_unfocused.png";
            }
            else
            {
                User.Current.Favorites.AddFavorite(_viewModel.DestinationAddress);
                _viewModel.DestinationToFavorite = "/Assets/Images/navIcons/nav_favorites_remove_icon_focused.png";
                //Kontagent
                Kontagent.CustomEvent("Arrival_Add_Clicked", "Navigation", 1);
            }
        }

        /// <summary>
        /// Toggles 2D/3D only while the ADI line is off; during a maneuver
        /// OnCurrentNavigationStatusUpdated drives the mode.
        /// </summary>
        private void OnImgSwitchMapModeTap(object sender, GestureEventArgs e)
        {
            if (!MainMapControl.IsADILineEnabled)
            {
                UpdateNavigationMapMode(!_viewModel.IsMap3D);
            }
        }

        /// <summary>
        /// Starts a voice session with this page as its base and the current route, origin and
        /// destination.
        /// </summary>
        private void OnDSRAppbarBtnClick(object sender, EventArgs e)
        {
            SpeechSession session = new SpeechSession();
            session.BasePage = this;
            session.CurrentRoute = _viewModel.CurrentRoute;
            session.Origin = _viewModel.OriginAddress;
            session.Destination = _viewModel.DestinationAddress;
            session.Start();
        }

        /// <summary>
        /// Marks navigation as ongoing and selects the route summary view before opening the
        /// summaries page; OnTrafficSummaryImgTap opens the same page with IsRouteSummary false.
        /// </summary>
        private void OnRouteSummaryAppbarBtnClick(object sender, EventArgs e)
        {
            NavigationSession.Current.IsNavigating = true;
            _viewModel.IsRouteSummary = true;
            //Kontagent
            Kontagent.CustomEvent("Route_Summary_Clicked", "Navigation", 1);
            NavigationService.Navigate(new Uri(PageUri.SummariesPage, UriKind.Relative));
        }

        /// <summary>
        /// Turns off the camera and speed trap layers before leaving for the search page;
        /// RefreshNavigationMap sets them from preferences again when the page loads.
        /// </summary>
        private void OnSearchAlongAppbarBtnClick(object sender, EventArgs e)
        {
            //Kontagent
            Kontagent.CustomEvent("Nearby_Clicked", "Navigation", 1);

            //HIDE Camera icons
            MainMapControl.IsTrafficCameraEnabled = false;
            MainMapControl.IsSpeedTrapEnabled = false;

            _viewModel.GotoSearchAlongPage();
            _viewModel.IsFromNavigation = true;
        }

        private void OnExitNavigationAppbarBtnClick(object sender, EventArgs e)
        {
            HandleUserStopsNavigation();
        }

        /// <summary>
        /// After arrival the exit is immediate. Before it, a confirmation popup with ID 16 is
        /// shown, and OnMessagePopupHiddenCompleted performs the stop when the left button is
        /// chosen.
        /// </summary>
        private void HandleUserStopsNavigation()
        {
            if (_viewModel.IsArrived)
            {
                StopNavigation();
                TerminateOrGoHome();
            }
            else
            {
                CustomMessagePopupParams popupParams = new CustomMessagePopupParams();
                popupParams.ID = 16;
                popupParams.LeftButtonContent = StringResource.GetString("IDS_OK");
                popupParams.IsLeftButtonEnabled = true;
                popupParams.RightButtonContent = StringResource.GetString("IDS_CANCEL");
                popupParams.IsRightButtonEnabled = true;
                ShowMessagePopup(StringResource.GetString("IDS_END_TRIP"), AlroviaApplication.Current.IsScout ? StringResource.GetString("IDS_STOP_NAV") : StringResource.GetString("IDS_EXIT"), popupParams);
            }
        }

        private void ReportPoliceSpeedTrapClick(object sender, EventArgs e)
        {
            _viewModel.ReportSpeedTrap();
        }

        /// <summary>
        /// Opens the store review, then records that rating is done, writing and saving the cache
        /// only if the flag is not already set.
        /// </summary>
        private void OnRateMeNowButtonTap(object sender, GestureEventArgs e)
        {
            Microsoft.Phone.Tasks.MarketplaceReviewTask marketplaceReviewTask = new Microsoft.Phone.Tasks.MarketplaceReviewTask();
            marketplaceReviewTask.Show();

            if (!UIHelper.ReadObjectFromIsolatedCache<Boolean>("KEY_NAVIGATION_RATE_ME_FINISHED"))
            {
                UIHelper.AddObjectToIsolatedCache<Boolean>("KEY_NAVIGATION_RATE_ME_FINISHED", true);
                UIHelper.SaveIsolatedStorageSettings();
            }
        }

        /// <summary>
        /// Clears the finished flag, zeroes the three stored navigation times and saves them, so
        /// the rating prompt starts counting over.
        /// </summary>
        private void OnRemindMeLaterButtonTap(object sender, GestureEventArgs e)
        {
            UIHelper.AddObjectToIsolatedCache<Boolean>("KEY_NAVIGATION_RATE_ME_FINISHED", false);
            UIHelper.AddObjectToIsolatedCache<Int64>("KEY_NAVIGATION_FIRST_NAV_TIME", 0);
            UIHelper.AddObjectToIsolatedCache<Int64>("KEY_NAVIGATION_SECOND_NAV_TIME", 0);
            UIHelper.AddObjectToIsolatedCache<Int64>("KEY_NAVIGATION_THIRD_NAV_TIME", 0);
            UIHelper.SaveIsolatedStorageSettings();
        }

        /// <summary>
        /// Marks rating as finished, which stops the arrival logic from saving session times for
        /// it.
        /// </summary>
        private void OnRefuseButtonTap(object sender, GestureEventArgs e)
        {
            UIHelper.AddObjectToIsolatedCache<Boolean>("KEY_NAVIGATION_RATE_ME_FINISHED", true);
            UIHelper.SaveIsolatedStorageSettings();
        }

        /// <summary>
        /// Timer handler polled by RunEvery, skipped after arrival. The construct start time is
        /// stamped after the fetch completes, and the result is then passed to
        /// AsyncOperationCompleted.
        /// </summary>
        private async void GetBillBoardAds(Object sender, EventArgs arg)
        {
            if (_viewModel.IsArrived) return;
            BillBoardAdsResult result = await _viewModel.GetBillBoardAdsAsync();
            _viewModel.ConstructStartTime = TimestampHelper.ConvertDateTime2TimestampMS(DateTime.Now);
            AsyncOperationCompleted(result);
        }

        /// <summary>
        /// Timeout step for the banner. With the detail collapsed it hides the whole banner and
        /// logs an ad timeout. With the detail open it first collapses it and reschedules itself
        /// after DetailViewTime, so the banner leaves in two stages. VBBHideTime is stamped on
        /// every call, and the logged duration is the hide time minus the start time.
        /// </summary>
        private void HideVBBView(Object sender, EventArgs e)
        {
            _viewModel.VBBHideTime = TimestampHelper.ConvertDateTime2TimestampMS(DateTime.Now);

            if (_isVBBDetailNotShown)
            {
                if (VBBGrid.Visibility == Visibility.Visible)
                {
                    VBBArrow.Source = new BitmapImage(new Uri("/Assets/Images/navIcons/vbb_arrow_down.png", UriKind.Relative));
                    VBBDetailGrid.Height = 0;
                    VBBGridBorder.Visibility = Visibility.Collapsed;
                    VBBGrid.Visibility = Visibility.Collapsed;

                    // Uses the ad type when the collapse came from an open detail, then clears the
                    // flag for the next banner.
                    if (_isFromDetailToIntialExit)
                    {
                        _isFromDetailToIntialExit = false;
                        MISLogService.ReportVBBMislogEnd(MISLogType.BillBoardAd_NavigationType, _viewModel.BillBoardAdResult, BillboardExitType.AdTimeout, _viewModel.VBBHideTime - _viewModel.VBBStartShowTime);
                    }
                    else
                    {
                        MISLogService.ReportVBBMislogEnd(MISLogType.Navigation_Type, _viewModel.BillBoardAdResult, BillboardExitType.AdTimeout, _viewModel.VBBHideTime - _viewModel.VBBStartShowTime);
                    }
                }
            }
            else
            {
                if (VBBGrid.Visibility == Visibility.Visible)
                {
                    _isFromDetailToIntialExit=true;
                    PlayHideVBBDetailAnimation();
                    // For example, with DetailViewTime 5000 the banner disappears 5 seconds after
                    // the detail starts collapsing, provided the collapse animation has finished
                    // and set _isVBBDetailNotShown.
                    RunAfter(TimeSpan.FromMilliseconds(_viewModel.BillBoardAdResult.BillBoardAd.DetailViewTime), HideVBBView);
                }
            }
        }

        /// <summary>
        /// Shows the banner only for a successful result and only when it is not already visible,
        /// so a poll while a banner is up does not restart it. The first hide is scheduled after
        /// InitialViewTime milliseconds.
        /// </summary>
        public override void OnServiceSucceed(object sender, Alrovia.Service.AsyncOperationResult e)
        {
            if (_viewModel.BillBoardAdResult != null&&_viewModel.BillBoardAdResult.IsSuccessful)
            {
                if (VBBGrid.Visibility == Visibility.Collapsed)
                {
                    _viewModel.ShowVBBInfo();
                    if (_isVBBDetailNotShown)
                    {
                        VBBGridBorder.Visibility = Visibility.Visible;
                        VBBGrid.Visibility = Visibility.Visible;
                    }
                    _viewModel.VBBStartShowTime = TimestampHelper.ConvertDateTime2TimestampMS(DateTime.Now);
                    // mislog
                    MISLogService.ReportVBBMislogStart(MISLogType.BillBoardAd_NavigationStartType, _viewModel.BillBoardAdResult);
                    RunAfter(TimeSpan.FromMilliseconds(_viewModel.BillBoardAdResult.BillBoardAd.InitialViewTime), HideVBBView);
                }
            }
        }

        /// <summary>
        /// Logs the failure message to the client log; nothing is shown to the user.
        /// </summary>
        public override void OnServiceErrorOccurred(object sender, Alrovia.Service.AsyncOperationResult e)
        {
            if (_viewModel.BillBoardAdResult != null && !_viewModel.BillBoardAdResult.IsSuccessful)
            {
                string exDescription = _viewModel.BillBoardAdResult.Error.Message;
                string stackTrace = _viewModel.BillBoardAdResult.Error.Message;
                ClientLog.GetInstance().AddLog("get VBB info error. " + exDescription + " " + stackTrace);
            }    
        }
        #endregion

        #region Animation Handlers
        /// <summary>
        /// Completion handlers of the collapse and expand storyboards. The flag changes only when
        /// the animation ends, so a HideVBBView call during the animation still sees the earlier
        /// state.
        /// </summary>
        private void OnHideVBBDetailCompleted(object sender, EventArgs e)
        {
            VBBArrow.Source = new BitmapImage(new Uri("/Assets/Images/navIcons/vbb_arrow_down.png", UriKind.Relative));
            _isVBBDetailNotShown = true;
        }

        private void OnShowVBBDetailCompleted(object sender, EventArgs e)
        {
            VBBArrow.Source = new BitmapImage(new Uri("/Assets/Images/navIcons/vbb_arrow_up.png", UriKind.Relative));
            _isVBBDetailNotShown = false;
        }
        #endregion

        #region Animation
        /// <summary>
        /// The animation's end height is read from the detail grid's ActualHeight at the moment of
        /// the call.
        /// </summary>
        private void PlayShowVBBDetailAnimation()
        {
            ani_ExpandVBBDetailHeight.To = VBBDetailGrid.ActualHeight;
            sb_ExpandVBBDetail.Begin();
        }

        /// <summary>
        /// The collapse starts from the current rendered height.
        /// </summary>
        private void PlayHideVBBDetailAnimation()
        {
            ani_CollapsVBBDetailHeight.From = VBBDetailGrid.ActualHeight;
            sb_CollapsVBBDetail.Begin();
        }

        /// <summary>
        /// Toggles the detail panel. Expanding logs a spread event and a detail start, and gives
        /// the banner DetailViewTime. Collapsing logs the exit as collapse clicked and gives it
        /// InitialViewTime. In both cases the pending hide timer is replaced.
        /// </summary>
        private void VBBArrowTap(Object sender, GestureEventArgs e)
        {
            if (_isVBBDetailNotShown)
            {
                MISLogService.ReportVBBEventMislog(_viewModel.BillBoardAdResult, MISLogType.BillBoardAd_NavigationSpreadType);

                // 784 
                MISLogService.ReportVBBMislogStart(MISLogType.BillBoardAd_NavigationDetailStartType, _viewModel.BillBoardAdResult);
                PlayShowVBBDetailAnimation();
                RunAfter(TimeSpan.FromMilliseconds(_viewModel.BillBoardAdResult.BillBoardAd.DetailViewTime), HideVBBView);
            }
            else
            {
                MISLogService.ReportVBBMislogEnd(MISLogType.BillBoardAd_NavigationType, _viewModel.BillBoardAdResult, BillboardExitType.CollapseClicked, _viewModel.VBBHideTime - _viewModel.VBBStartShowTime);
                PlayHideVBBDetailAnimation();
                RunAfter(TimeSpan.FromMilliseconds(_viewModel.BillBoardAdResult.BillBoardAd.InitialViewTime), HideVBBView);
            }
            // Marks the tap handled so it does not bubble further up the visual tree.
            e.Handled = true;
        }

        /// <summary>
        /// Leaves through the banner's drive action. The flag and the cancelled hide timer keep the
        /// banner up until OnLoadContent restarts the timer on return.
        /// </summary>
        private void OnVBBDriveBtnClick(object sender, RoutedEventArgs e)
        {
            _isClickedVBBDriveBtn = true;
            MISLogService.ReportVBBEventMislog(_viewModel.BillBoardAdResult, MISLogType.BillBoardAd_NavigationGoDriveType);
            _viewModel.GoToRoutePlanView();
            CancelPreviousRun(HideVBBView);
        }

        /// <summary>
        /// Leaves through the banner's more info action, in the same way; on return OnLoadContent
        /// also logs the more info exit.
        /// </summary>
        private void OnVBBInfoBtnClick(object sender, RoutedEventArgs e)
        {
            _isClickedVBBInfoBtn = true;
            MISLogService.ReportVBBEventMislog(_viewModel.BillBoardAdResult, MISLogType.BillBoardAd_NavigationMoreInfoType);
            _viewModel.GoToPOIDetailView();
            CancelPreviousRun(HideVBBView);
        }

        /// <summary>
        /// Touching the banner restarts its hide countdown with the time for its current stage,
        /// then logs an interaction event.
        /// </summary>
        private void OnVBBManuplationStarted(object sender, ManipulationStartedEventArgs e)
        {
            if (VBBGrid.Visibility == Visibility.Visible)
            {
                if (_isVBBDetailNotShown)
                {
                    RunAfter(TimeSpan.FromMilliseconds(_viewModel.BillBoardAdResult.BillBoardAd.InitialViewTime), HideVBBView);
                }
                else
                {
                    RunAfter(TimeSpan.FromMilliseconds(_viewModel.BillBoardAdResult.BillBoardAd.DetailViewTime), HideVBBView);
                }
            }

            // Elapsed time since the banner appeared, in milliseconds, compared with the 7000 ms
            // NoActionTimeOutTime.
            long viewTime = TimestampHelper.ConvertDateTime2TimestampMS(DateTime.Now) - _viewModel.VBBStartShowTime;
            if (viewTime >= NoActionTimeOutTime)
            {
                MISLogService.ReportVBBEventMislog(_viewModel.BillBoardAdResult, MISLogType.Navigation_Type);
            }
            else
            {
                MISLogService.ReportVBBEventMislog(_viewModel.BillBoardAdResult, MISLogType.Navigation_Type);
            }
        }

        private void OnVBBManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {

        }
        #endregion

        #region Override methods
        /// <summary>
        /// Runs on each arrival at the page. The map style is set up once and the map is redrawn
        /// every time. Returns from banner pages get their exit logging and hide timers. ETA
        /// updates and ad polling start only on a new forward navigation.
        /// </summary>
        public override void OnLoadContent(NavigationEventArgs e)
        {
            base.OnLoadContent(e);
             // disable system backgroud lock when navigation started 888344.
            PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
            if (!_isNavigationMapInitialized)
            {                
                _isNavigationMapInitialized = true;
                InitializeNavigationMapMode();
            }

            // If the navigation window is closed while an underlying page is active
            // then the navigation window will shut down and leave the underlying 
            // page's map centered in a non-navigation view.  So, whenever we return
            // to the navigation page, we must redraw the map.
            RefreshNavigationMap();
            // Mis log
            // user clicked "more info", coming back from VBB page after then.
            if (_isClickedVBBInfoBtn)
            {
                MISLogService.ReportVBBMislogEnd(MISLogType.BillBoardAd_NavigationMoreInfoExitType, _viewModel.BillBoardAdResult, BillboardExitType.MapZoomedOut, _viewModel.VBBHideTime - _viewModel.VBBStartShowTime);
            }
            // The hide timer restarts with DetailViewTime only when the banner is still visible
            // and the user left through one of its buttons.
            if (VBBGrid.Visibility == Visibility.Visible)
            {
                if (_isClickedVBBInfoBtn || _isClickedVBBDriveBtn)
                {
                    RunAfter(TimeSpan.FromMilliseconds(_viewModel.BillBoardAdResult.BillBoardAd.DetailViewTime), HideVBBView);
                }
            }

            _isClickedVBBInfoBtn = false;
            _isClickedVBBDriveBtn = false;

            // Coming back to the page does not use mode New, so this block does not start a second
            // ETA updater or polling timer.
            if (e.NavigationMode == System.Windows.Navigation.NavigationMode.New)
            {
                _viewModel.StartUpdateETA();
                int billboardAdPollSeconds;
                // The poll interval is a string in seconds, and if it does not parse no ads are
                // polled; "60", for example, schedules GetBillBoardAds every 60 seconds.
                if (int.TryParse(AlroviaService.BillboadAdPollInterval, out billboardAdPollSeconds))
                {
                    RunEvery(TimeSpan.FromSeconds(billboardAdPollSeconds), GetBillBoardAds);
                }
            }
        }

        /// <summary>
        /// Resets the map before any navigation away from the page.
        /// </summary>
        protected override void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
            base.OnNavigatingFrom(e);
            ResetMap();
        }

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // Back is always cancelled. When no popup is open, the stop flow is queued on the
            // dispatcher, so it runs after this key handler returns.
            e.Cancel = true;
            if (!HasActivePopup())
            {
                Dispatcher.BeginInvoke(() =>
                    {
                        HandleUserStopsNavigation();
                    });
            }
        }

        /// <summary>
        /// Rebuilds the info bar and the map overlay for the new orientation, then lays out the
        /// zoom buttons on the overlay that RefreshNavigationMap just created.
        /// </summary>
        protected override void OnOrientationChanged(OrientationChangedEventArgs e)
        {
            base.OnOrientationChanged(e);
            InitializeNavInfoColumnComponent();
            RefreshNavigationMap();
            if (MainMapControl != null)
            {
                // Tells the map whether the page is now portrait-up.
                MainMapControl.OnOrientationChanged(e.Orientation == PageOrientation.PortraitUp);
            }

            if (e.Orientation == PageOrientation.Landscape || e.Orientation == PageOrientation.LandscapeLeft || e.Orientation == PageOrientation.LandscapeRight)
            {
                _mapOptions.UpdateZoomButtonLayout(true);
                //Kontagent
                Kontagent.CustomEvent("Navigation_Orientation", "Navigation", 2);
            }
            else
            {
                _mapOptions.UpdateZoomButtonLayout(false);
                //Kontagent
                Kontagent.CustomEvent("Navigation_Orientation", "Navigation", 1);
            }
        }

        /// <summary>
        /// Handles the results of this page's popups by ID: 13 is the incident prompt, 16 the exit
        /// confirmation and 27 the deviation failure. The app bar is shown again whichever popup
        /// closed.
        /// </summary>
        public override async void OnMessagePopupHiddenCompleted(Object sender, DismissedEventArgs e)
        {
            CustomMessageBoxEx customMessageBoxEX = sender as CustomMessageBoxEx;
            if (customMessageBoxEX != null)
            {
                if (13 == customMessageBoxEX.ID)
                {
                    if (e.Result == CustomMessageBoxResult.LeftButton)
                    {
                        // Ignore keeps the current route.
                        _viewModel.IgnoreCurrentIncident();
                    }
                    else if (e.Result == CustomMessageBoxResult.RightButton)// action is not cancel.
                    {
                        // Avoid first requests a route around the incident, then starts dynamic
                        // navigation again. On success every timer is stopped and the page
                        // navigates to a new instance of itself.
                        NavigationResult result = await _viewModel.AvoidIncidentAheadAsync();
                        if (result.IsSuccessful)
                        {
                            NavigationResult rlt = await _viewModel.DynamicNavigationAsync(true);
                            if (rlt.IsSuccessful)
                            {
                                StopAllRunSchedule();
                                NavigationService.Navigate(new Uri(PageUri.DynamicNavigationPage, UriKind.Relative));
                            }
                        }
                        else
                        {
                            // A failed avoid request shows its error in a message box.
                            MessageBox.Show(result.Error.Message, StringResource.GetString("IDS_ERROR"), MessageBoxButton.OK);
                        }
                    }
                }
                else if (16 == customMessageBoxEX.ID)
                {
                    if (e.Result == CustomMessageBoxResult.LeftButton)
                    {
                        // Logs a banner event whose type depends on whether the detail was open,
                        // then stops and leaves.
                        if (_isVBBDetailNotShown)
                            MISLogService.ReportVBBEventMislog(_viewModel.BillBoardAdResult, MISLogType.Navigation_Type);
                        else
                            MISLogService.ReportVBBEventMislog(_viewModel.BillBoardAdResult, MISLogType.BillBoardAd_NavigationType);
                        StopNavigation();
                        TerminateOrGoHome();

                        // Seconds to destination pick the exit event value: under 120 gives 1,
                        // under 300 gives 2, under 600 gives 3, otherwise 4. For example, 400
                        // seconds gives 3.
                        if (_viewModel.SecondsToDestination < 2 * 60)
                        {
                            Kontagent.CustomEvent("Exit_Clicked", "Navigation", 1);
                        }
                        else if (_viewModel.SecondsToDestination < 5 * 60)
                        {
                            Kontagent.CustomEvent("Exit_Clicked", "Navigation", 2);                         
                        }
                        else if (_viewModel.SecondsToDestination < 10 * 60)
                        {
                            Kontagent.CustomEvent("Exit_Clicked", "Navigation", 3);
                        }
                        else
                        {
                            Kontagent.CustomEvent("Exit_Clicked", "Navigation", 4);
                        }
                    }                  
                }
                else if (27 == customMessageBoxEX.ID)
                {
                    // The deviation failure popup has a single button, so any dismissal ends
                    // navigation.
                    StopNavigation();
                    TerminateOrGoHome();
                }
            }
            ShowApplicationBar();
        }
        #endregion

        #region The operational methods
        /// <summary>
        /// Teardown runs in this order: leave navigation status, detach the UI event handlers so
        /// late updates do not redraw, clear navigation annotations, the vehicle and ADI from the
        /// map, stop ETA updates, exit dynamic navigation, save route planning settings and drop
        /// the session, then stop every scheduled timer, including ad polling and the arrival exit.
        /// </summary>
        private void StopNavigation()
        {
            _viewModel.IsInNavigationStatus = false;

            // deattach UI related events
            _viewModel.LaneAssistInfoUpdated -= OnLaneAssistInfoUpdated;
            _viewModel.CurrentNavigationStatusUpdated -= OnCurrentNavigationStatusUpdated;
            _viewModel.NavigationDeviationUpdated -= OnNavigationDeviationUpdated;
            _viewModel.TrafficIncidentsAheadUpdated -= OnTrafficIncidentsAheadUpdated;

            if ( MainMapControl != null )
            {
                MainMapControl.RemoveAllAnnotations(MapAnnotationDisplayOrder.NavgationAnoZOrder);
                MainMapControl.HideVehicle();
                if (MainMapControl.IsADILineEnabled)
                {
                    MainMapControl.IsADILineEnabled = false;
                }
            }

            // With UserStop status, EngineService will stop moving the vehicle.
            // NavigationPage no longer needs to process any further events.
            // Without this call, the NavigationPage may continue to execute
            // after the service is stopped.  Do not longer require this now.
            _viewModel.StopUpdateETA();

            // We begin the route slightly ahead of the current location
            // using the IncrementalParser feature during navigation.  But 
            // if the user stops navigating, we must remove this 
            // adjustment, because service doesn't know navigating status.
            _viewModel.ExitDynamicNavigation();
            if ( NavigationSession.Current != null )
            {
                // Settings are saved only when a session exists, and the session is then cleared.
                SettingsUtil.UpdateRoutePlanningSettings();
                NavigationSession.Current = null;
            }
            StopAllRunSchedule();
        }
        /// <summary>
        /// OnLaneAssistInfoUpdated
        /// </summary>
        private void OnLaneAssistInfoUpdated(object sender, EventArgs e)
        {
            // Clears the previous lane images on each update, then adds one image per lane in
            // column i. A failure while building an image ends the loop silently and keeps the
            // lanes added so far.
            if (AssistImagePanel.Children.Count > 0)
            {
                AssistImagePanel.Children.Clear();
            }

            // Lane assist is shown only when there are lanes and the user has enabled it;
            // otherwise the split line and the lane panel collapse.
            if (_viewModel.LaneAssistInfoList.Count > 0 && User.Current.Preferences.IsLaneAssistEnabled)
            {
                try
                {
                    for (int i = 0; i < _viewModel.LaneAssistInfoList.Count; i++)
                    {
                        Image image = new Image();
                        InitialLaneAssistInfo(_viewModel.LaneAssistInfoList[i], ref image);
                        AssistImagePanel.Children.Add(image);
                        image.SetValue(Grid.ColumnProperty, i);
                        image.Stretch = Stretch.None;
                    }
                }
                catch
                {
                    // silent it.
                }

                // set split line.
                if (_viewModel.NextNextStreetVisibility == Visibility.Visible)
                {
                    // The split line appears only when the next-next street is visible as well.
                    _viewModel.SplitLineVisibility = Visibility.Visible;
                }

                _viewModel.LanAssistVisibility = Visibility.Visible;
            }
            else
            {
                _viewModel.SplitLineVisibility = Visibility.Collapsed;
                _viewModel.LanAssistVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Builds the lane image path from the turn type and whether the lane is on the route;
        /// TurnType 6 on the route, for example, gives
        /// /Assets/Images/navIcons/nav_lane_assist_left_turn_focused.png. Types 0, 1, 2, 3, 5, 6
        /// and 7 add a direction; any other value adds none, so the prefix is followed directly by
        /// the focus suffix.
        /// </summary>
        private void InitialLaneAssistInfo(LaneAssistInfo laneInfo, ref Image image)
        {

            string strImagePath = "/Assets/Images/navIcons";
            strImagePath += "/nav_lane_assist_";             

            if (laneInfo.TurnType == 0)
            {
                strImagePath += "ahead";
            }
            else if (laneInfo.TurnType == 6 ||
                    laneInfo.TurnType == 7)
            {
                strImagePath += "left_turn";
            }
            else if (laneInfo.TurnType == 5)
            {
                strImagePath += "u_turn_left";
            }
            else if (laneInfo.TurnType == 1 ||
                    laneInfo.TurnType == 2)
            {
                strImagePath += "right_turn";
            }
            else if (laneInfo.TurnType == 3)
            {
                strImagePath += "u_turn_right";
            }

            if (laneInfo.IsLaneInRoute)
            {
                strImagePath += "_focused";
            }
            else
            {
                strImagePath += "_unfocused";
            }

            strImagePath += ".png";

            // RelativeOrAbsolute accepts the rooted relative asset path.
            image.Source = new BitmapImage(new Uri(strImagePath, UriKind.RelativeOrAbsolute));
           

        }

        /// <summary>
        /// Handles every status update. It marks the app as turn-by-turn and redraws the next turn
        /// when its index changes, then follows one of three branches: arrival, distance-based
        /// forced 2D, or the normal maneuver-driven ADI and 2D switching.
        /// </summary>
        private void OnCurrentNavigationStatusUpdated(object sender, EventArgs e)
        {            
            AlroviaApplication.Current.ApplicationMode = ApplicationMode.TurnbyTurn;

            // Turns are redrawn only while the page is active and the map exists, and comparing
            // with _previousNextTurnIndex avoids hiding and showing them again on every update for
            // the same turn.
            if (IsActive && _previousNextTurnIndex != _viewModel.NextTurnIndex && MainMapControl != null)
            {
                _previousNextTurnIndex = _viewModel.NextTurnIndex;
                
                MainMapControl.HideRouteTurns(_viewModel.CurrentRoute);
                MainMapControl.ShowRouteTurn(_viewModel.CurrentRoute, _viewModel.NextTurnIndex);
            }

            // On arrival the page adds the feedback menu item once, returns to normal mode, turns
            // ADI off and saves the session time for rating if rating is not finished. It then
            // starts a single 60-second exit timer, hides the options and disables every button
            // except exit.
            if (_viewModel.IsArrived)
            {
                if (_feedbackMenuItem == null)
                {
                    // Create a new menu item with the localized string from resources.
                    _feedbackMenuItem = new ApplicationBarMenuItem { Text = StringResource.GetString("IDS_FEEDBACK") };
                    _feedbackMenuItem.Click += OnFeedbackMenuItemClick;
                    ApplicationBar.MenuItems.Add(_feedbackMenuItem);
                    Kontagent.CustomEvent("Arrival", "Navigation", 1);
                }

                AlroviaApplication.Current.ApplicationMode = ApplicationMode.Normal;

                if (MainMapControl != null && MainMapControl.IsADILineEnabled)
                {
                    MainMapControl.IsADILineEnabled = false;
                }

                if (!UIHelper.ReadObjectFromIsolatedCache<Boolean>("KEY_NAVIGATION_RATE_ME_FINISHED"))
                {
                    _viewModel.SaveSessionTimeForRateMe();
                }

                if (IsActive && !_isArrivedTimerStarted)
                {                    
                    _isArrivedTimerStarted = true;
                    // ReachDestinationExit then stops navigation and leaves, unless the timers are
                    // stopped first.
                    RunAfter(TimeSpan.FromSeconds(60), ReachDestinationExit);
                }

                HideMapOptions();
                DisableApplicationBar();
            }
            else if(_viewModel.IsNeedChangeMapMode)//AutoChangeMapMode
            {
                // In forced mode the ADI line follows the maneuver state. On first entry the
                // current 3D choice is saved, the zoom set to 2 and the map switched to 2D.
                if(NavigationVehicleStatus.ApproachingManeuver == _viewModel.NavVehicleInfo.NavigationStatus
                    || NavigationVehicleStatus.Maneuvering == _viewModel.NavVehicleInfo.NavigationStatus)
                {
                    if(MainMapControl != null && MainMapControl.IsADILineEnabled == false)
                    {
                        MainMapControl.IsADILineEnabled = true;
                    }
                }
                else
                {
                    if(MainMapControl != null && MainMapControl.IsADILineEnabled == true)
                    {
                        MainMapControl.IsADILineEnabled = false;
                    }
                }

                if(!_isChangedModeByDistance)
                {
                    _isChangedModeByDistance = true;
                    _is3DBeforeChangedModeByDistance = _viewModel.IsMap3D;
                    if (MainMapControl != null)
                    {
                        MainMapControl.ZoomLevel = 2;
                    }
                    UpdateNavigationMapMode(false);
                }
            }
            else
            {
                // In normal mode, entering a maneuver turns on the ADI line, saves the current 3D
                // choice and forces 2D. Leaving it turns ADI off and restores 3D if it was on; if
                // ADI was already off and the forced mode was active, that mode ends and its saved
                // 3D choice is restored.
                if(NavigationVehicleStatus.ApproachingManeuver == _viewModel.NavVehicleInfo.NavigationStatus 
                        || NavigationVehicleStatus.Maneuvering == _viewModel.NavVehicleInfo.NavigationStatus)
                {
                    if(MainMapControl != null && MainMapControl.IsADILineEnabled == false)
                    {
                        MainMapControl.IsADILineEnabled = true;
                        // Saved before UpdateNavigationMapMode(false), which changes IsMap3D.
                        _recoverMap3DFromADI = _viewModel.IsMap3D;
                        UpdateNavigationMapMode(false);
                    }
                }
                else
                {
                    if(MainMapControl != null && MainMapControl.IsADILineEnabled == true)
                    {
                        MainMapControl.IsADILineEnabled = false;
                        if(_recoverMap3DFromADI)
                        {
                            UpdateNavigationMapMode(true);
                        }
                    }
                    else if(_isChangedModeByDistance)
                    {
                        _isChangedModeByDistance = false;
                        if(_is3DBeforeChangedModeByDistance)
                        {
                            UpdateNavigationMapMode(true);
                        }
                    }
                }
            }
            
        }

        /// <summary>
        /// Disables every icon button except the one whose icon path contains close.rest.png, so
        /// after arrival only exit remains; menu items stay usable.
        /// </summary>
        private void DisableApplicationBar()
        {
            if (ApplicationBar != null)
            {
                foreach (ApplicationBarIconButton btn in ApplicationBar.Buttons)
                {
                    if (btn != null && !btn.IconUri.OriginalString.Contains("appbarIcons/close.rest.png"))
                    {
                        btn.IsEnabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Each click starts a new generic feedback session and shows its page.
        /// </summary>
        private void OnFeedbackMenuItemClick(object sender, EventArgs e)
        {
            Alrovia.UI.Feedback.FeedbackSession.Current = new Alrovia.UI.Feedback.FeedbackSession();
            Alrovia.UI.Feedback.FeedbackSession.Current.feedbackType = "generic";
            Alrovia.UI.Feedback.FeedbackSession.Current.ShowFeedbackPage();
        }

        /// <summary>
        /// After a reroute, while the page is active, draws the new route, resets the zoom and
        /// follows the vehicle.
        /// </summary>
        private void OnNavigationDeviationUpdated(object sender, EventArgs e)
        {
            if (IsActive)
            {
                if (_viewModel.CurrentRoute != null)
                {
                    MainMapControl.AddRoute(_viewModel.CurrentRoute);
                }

                MainMapControl.ZoomLevel = NAV_ZOOM_LEVEL;
                MainMapControl.FollowVehicle(0f);
            }
        }

        /// <summary>
        /// Switches the traffic indicator between incident info and the normal summary image.
        /// </summary>
        private void OnTrafficIncidentsAheadUpdated(object sender, EventArgs e)
        {
            if (_viewModel.IsIncident)
            {
                _viewModel.ShowIncidentInfo();
            }
            else
            {
                _viewModel.RestoreTrafficSummaryImage();
            }
        }

        /// <summary>
        /// Draws the loaded route only once the map has finished initialising, and resets the turn
        /// index so the next status update redraws the turn.
        /// </summary>
        private void OnRouteLoadFinished(object sender, EventArgs e)
        {
            if (IsActive && MainMapControl != null && MainMapControl.IsInitializationCompleted)
            {
                MainMapControl.AddRoute(_viewModel.CurrentRoute);
                _previousNextTurnIndex = -1;
            }
        }

        /// <summary>
        /// Shows the deviation error text from the event as popup 27, whose dismissal ends
        /// navigation.
        /// </summary>
        private void OnDeviationFailed(object sender, string e)
        {
            CustomMessagePopupParams popupParams = new CustomMessagePopupParams();
            popupParams.ID = 27;
            popupParams.LeftButtonContent = StringResource.GetString("IDS_OK");
            popupParams.IsLeftButtonEnabled = true;
            ShowMessagePopup(e, StringResource.GetString("IDS_ERROR"), popupParams);
        }

        /// <summary>
        /// A launch by either of the two listed invokers ends the app. Otherwise the back stack is
        /// cleared, screen idle detection is turned on again and the home page opens.
        /// </summary>
        private void TerminateOrGoHome()
        {
            // check wether navigation is start from bing maps  
            if (AlroviaApplication.Current.EntryPath.Invoker == AppEntryPath.AppInvoker.BingMaps ||
                AlroviaApplication.Current.EntryPath.Invoker == AppEntryPath.AppInvoker.S4A)
            {
                TerminateApplication();
            }
            else
            {
                RemoveAllBackEntry();
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Enabled;
                NavigationService.Navigate(new Uri(PageUri.HomePage, UriKind.Relative));
            }
        }

        /// <summary>
        /// Target of the arrival timer, run 60 seconds after arrival.
        /// </summary>
        private void ReachDestinationExit(object sender, EventArgs e)
        {
            StopNavigation();
            TerminateOrGoHome();
        }

        /// <summary>
        /// Target of the 10-second hide timer; it acts only if the options are still shown.
        /// </summary>
        private void HideMapOptionsHandler(object sender, EventArgs e)
        {
            if (_isShowMapOptions)
            {
                _mapOptions.UpdateMapOptions(false);
                _isShowMapOptions = false;
            }
        }

        /// <summary>
        /// Shows the options if they are hidden and always restarts the 10-second hide; taps at 0 s
        /// and 6 s, for example, hide the options at 16 s.
        /// </summary>
        private void ShowMapOptions()
        {
            if (!_isShowMapOptions)
            {
                _mapOptions.UpdateMapOptions(true);
                _isShowMapOptions = true;
            }
            RunAfter(TimeSpan.FromSeconds(10), HideMapOptionsHandler);
        }

        /// <summary>
        /// Unconditional hide with no timer, used after arrival and on refresh.
        /// </summary>
        private void HideMapOptions()
        {
            _mapOptions.UpdateMapOptions(false);
            _isShowMapOptions = false;
        }

        /// <summary>
        /// Five seconds after the last map interaction the map follows the vehicle again, and each
        /// call restarts the delay.
        /// </summary>
        private void RestoreCurrentLocationLater()
        {
            RunAfter(TimeSpan.FromSeconds(5), RestoreCurrentLocation);
        }

        private void RestoreCurrentLocation(object sender, EventArgs e)
        {
            if (MainMapControl != null)
            {
                MainMapControl.FollowVehicle(0f);
            }
        }

        /// <summary>
        /// Without an incident, the traffic button opens the summaries page in traffic view. With
        /// one, popup 13 asks whether to ignore or avoid it.
        /// </summary>
        private void OnTrafficSummaryImgTap(object sender, GestureEventArgs e)
        {
            if (!_viewModel.IsIncident)
            {
                _viewModel.IsRouteSummary = false;
                NavigationService.Navigate(new Uri(PageUri.SummariesPage, UriKind.Relative));
                //Kontagent
                Kontagent.CustomEvent("Traffic_Clicked", "Navigation", 1);
            }
            else
            {
                CustomMessagePopupParams popupParams = new CustomMessagePopupParams();
                popupParams.ID = 13;
                popupParams.IsFullScreen = false;
                popupParams.IsLeftButtonEnabled = true;
                popupParams.IsRightButtonEnabled = true;
                popupParams.LeftButtonContent = StringResource.GetString("IDS_IGNORE");
                popupParams.RightButtonContent = StringResource.GetString("IDS_AVOID");
                ShowMessagePopup(_viewModel.CurrentIncidentDescription, StringResource.GetString("IDS_TRAFFIC_DELAY_DETECTED"), popupParams);
            }
        }

        /// <summary>
        /// Shows the options and recentres on the vehicle immediately.
        /// </summary>
        private void OnCurrentLocationImgTap(object sender, GestureEventArgs e)
        {
            ShowMapOptions();
            MainMapControl.FollowVehicle(0f);
            //Kontagent
            Kontagent.CustomEvent("Current_Location_Clicked", "Navigation", 1);
        }

        /// <summary>
        /// A lost GPS fix gets a 30-second grace period; HandleWeakGPS runs only if OnGotGPS does
        /// not cancel it first.
        /// </summary>
        public override void OnLostGPS(object sender, EventArgs e)
        {
            RunAfter(TimeSpan.FromSeconds(30), HandleWeakGPS);
        }

        /// <summary>
        /// Cancels any pending weak GPS handling. If the weak state had been entered, it restores
        /// normal GPS and redraws the vehicle with the second argument false.
        /// </summary>
        public override void OnGotGPS(object sender, EventArgs e)
        {
            CancelPreviousRun(HandleWeakGPS);
            if (_viewModel.IsGPSWeak)
            {
                _viewModel.RestoreNormalGPS();

                if (MainMapControl != null)
                {
                    MainMapControl.ShowVehicle(true, false);
                } 
            }
        }

        /// <summary>
        /// A lost network waits 30 seconds before NetworkDisconnect runs, but the network buttons
        /// and share ETA update at once.
        /// </summary>
        public override void OnLostNetwork(object sender, EventArgs e)
        {
            RunAfter(TimeSpan.FromSeconds(30), NetworkDisconnect);
            UIHelper.UpdateNetworkFeatureButtonStatus(this);
            _mapOptions.UpdateShareETAStatus(!NetworkInformation.IsNetworkAvailable);
            base.OnLostNetwork(sender, e);
        }

        /// <summary>
        /// Cancels any pending disconnect handling, restores coverage if it had been declared lost,
        /// and refreshes the network-dependent controls.
        /// </summary>
        public override void OnGotNetWork(object sender, EventArgs e)
        {
            CancelPreviousRun(NetworkDisconnect);
            if (_viewModel.IsNetworkDisconnected)
            {
                _viewModel.RestoreNetworkCoverage();

                if (MainMapControl != null)
                {
                    MainMapControl.ShowVehicle(true, false);
                }
            }
            UIHelper.UpdateNetworkFeatureButtonStatus(this);
            _mapOptions.UpdateShareETAStatus(!NetworkInformation.IsNetworkAvailable);
            base.OnGotNetWork(sender, e);
        }

        /// <summary>
        /// Applies the weak GPS state and redraws the vehicle with the second argument true.
        /// </summary>
        private void HandleWeakGPS(Object sender, EventArgs e)
        {
            _viewModel.HandleWeakGPS();

            if (MainMapControl != null)
            {
                MainMapControl.ShowVehicle(true, true);
            }
        }

        /// <summary>
        /// Applies the no-coverage state and redraws the vehicle with the same second argument true
        /// as the weak GPS path.
        /// </summary>
        private void NetworkDisconnect(Object sender, EventArgs e)
        {
            _viewModel.HandleNoNetworkCoverage();

            if (MainMapControl != null)
            {
                MainMapControl.ShowVehicle(true, true);
            }
        }
        #endregion
        #region Other code
        /// <summary>
        /// Repeating timer for handler. It replaces and stops any earlier timer for the same
        /// handler, and its entry stays until replaced; CancelPreviousRun or StopAllRunSchedule
        /// stop it.
        /// </summary>
        private void RunEvery(TimeSpan timeSpan, EventHandler handler)
        {
            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = timeSpan;
            timer.Tick += delegate(Object sender, EventArgs arg)
            {
                handler(sender, arg);
            };
            if (dictionary_handler.ContainsKey(handler))
            {
                if (dictionary_handler[handler].IsEnabled)
                {
                    dictionary_handler[handler].Stop();
                }
                dictionary_handler[handler] = timer;
            }
            else
            {
                dictionary_handler.Add(handler, timer);
            }
            timer.Start();
        }

        /// <summary>
        /// Stops the pending timer but leaves its entry; the next RunAfter or RunEvery for the same
        /// handler replaces it.
        /// </summary>
        private void CancelPreviousRun(EventHandler handler)
        {
            if (dictionary_handler.ContainsKey(handler))
            {
                if (dictionary_handler[handler].IsEnabled)
                {
                    dictionary_handler[handler].Stop();
                }
            }
        }

        /// <summary>
        /// Stops every registered timer without removing entries; it runs when navigation stops and
        /// before navigating to a fresh instance of the page.
        /// </summary>
        private void StopAllRunSchedule()
        {
            foreach (KeyValuePair<EventHandler, DispatcherTimer> pair in dictionary_handler)
            {
                pair.Value.Stop();
            }
        }

        /// <summary>
        /// One-shot scheduling: runs handler once after timeSpan. Scheduling the same handler again
        /// before it fires stops the old timer, so only the latest delay counts.
        /// </summary>
        private void RunAfter(TimeSpan timeSpan, EventHandler handler)
        {
            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = timeSpan;
            timer.Tick += delegate(Object sender, EventArgs arg)
            {
                // The entry is removed and the timer stopped before the call, so a handler that
                // schedules itself again, as HideVBBView does, adds a fresh entry instead of
                // finding this finished timer.
                dictionary_handler.Remove(handler);
                timer.Stop();
                handler(sender, arg);
            };
            if (dictionary_handler.ContainsKey(handler))
            {
                if (dictionary_handler[handler].IsEnabled)
                {
                    dictionary_handler[handler].Stop();
                }
                dictionary_handler[handler] = timer;
            }
            else
            {
                dictionary_handler.Add(handler, timer);
            }
            timer.Start();
        }
        #endregion
    }
}
