/*
 * Shows the details of one address (a recent, a favorite or a search result) with a map pin above
 * a content panel that can be swiped away, plus app bar actions for driving, calling, sharing,
 * pinning to Start and deleting. The constructor reads the source type from
 * AddrDetailSession.Current, builds two app bars and binds a view model, which calls back into
 * OnAppBarUpdated to switch between them. On entry the view model is initialized and the pin is
 * drawn once, guarded by _isBubleShowed until ReleaseMapResource clears it. The swipe animation's
 * completion events set _isExpand, which decides how the pin is offset vertically on the map. Each
 * action handler calls the view model and then records an analytics event tagged with the source
 * type.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Navigation;
using System.ComponentModel;
using System.Device.Location;
using System.Windows.Threading;

using Alrovia.UI.Application;
using Alrovia.Service;
using Alrovia.Service.User;
using Alrovia.Service.Logging;
using Alrovia.Service.Map;
using Alrovia.UI.Map;

using Microsoft.Phone.Shell;

namespace Alrovia.UI.Addressing
{
    public partial class AddressDetailedPage : AlroviaPhoneEntryPage
    {
        /// <summary>
        /// Height the map keeps when the detail content is shown; OnLayoutUpdated gives the content
        /// the rest of the page, so a page 800 high gives content 692.
        /// </summary>
        public const short RECENT_DETAIL_PAGE_SHRINKED_MAP_HEIGHT = 108;
        /// <summary>
        /// Distance handed to the swipe animation helper for moving the map canvas, arrow image and
        /// detail content.
        /// </summary>
        public const short RECENT_DETAIL_OFFSET = 73;
        /// <summary>
        /// Name given to the single pin annotation this page puts on the map.
        /// </summary>
        private const string _annotationName = "RecentBubleImage";

        /// <summary>
        /// Pin size before scaling; TrytoDrawBubleInMap multiplies it by the host ScaleFactor and
        /// rounds to the nearest whole pixel.
        /// </summary>
        public const int POI_PIN_HEIGHT = 52;
        public const int POI_PIN_WIDTH = 46;

        /// <summary>
        /// Bound as DataContext; it also owns the flags that decide pin-to-start, delete visibility
        /// and nearby search.
        /// </summary>
        private AddressDetailedViewModel _viewModel;
        private SwipeDownAnimationHelper _swipDownAnimation;
        private System.Windows.Threading.DispatcherTimer timer;

        /// <summary>
        /// True once the detail content has been swiped away and the map fills the page;
        /// AdjustBublePosition uses 0 vertical offset then.
        /// </summary>
        private bool _isExpand;
        /// <summary>
        /// One annotation instance reused for every draw, so RemoveAnnotation in ReleaseMapResource
        /// removes the same object that was added.
        /// </summary>
        private MapAnnotation _pinAnnotaion;
        /// <summary>
        /// App bar with drive, share, pin and delete; detailExpand has drive, call, share and pin
        /// instead, and the view model chooses between them.
        /// </summary>
        private ApplicationBar detailNormal;
        private ApplicationBar detailExpand;
        /// <summary>
        /// Read once in the constructor; it picks the label of every analytics event and whether a
        /// MIS log report is sent.
        /// </summary>
        private AddrDetailPageType _fromType;
        /// <summary>
        /// Keeps TrytoDrawBubleInMap from adding the pin twice; only ReleaseMapResource resets it.
        /// </summary>
        private bool _isBubleShowed;
        /// <summary>
        /// Set once the loading popup has been shown or handled, so OnPageLoaded and
        /// OnEntryApplicationCompleted do not show it again.
        /// </summary>
        private bool _isShowLoadingPopup;

        #region Construct Methods
        public AddressDetailedPage()
        {
            // Must run first, because every initializer below touches named controls from the
            // XAML.
            InitializeComponent();

            // Copies the opacity of the page's current ApplicationBar, so that bar has to exist at
            // this point.
            InitializeAppBarButtons();
            InitializeControlsText();
            InitializeAnimation();
            // Reads AddrDetailSession.Current without a null check, so a session must be set
            // before this page is created.
            InitializeFromType();
            InitializeViewModel();

            _isBubleShowed = false;
            _isShowLoadingPopup = false;
            MainMapPanel = MapControlGrid;
        }

        private void InitializeViewModel()
        {
            _pinAnnotaion = new MapAnnotation();
            _viewModel = new AddressDetailedViewModel();
            this.DataContext = _viewModel;
            
            // The view model calls this delegate with true or false to make the page swap to
            // detailExpand or detailNormal.
            _viewModel.AppBarUpdated = OnAppBarUpdated;

            // LayoutUpdated fires on every layout pass, so content height and pin offset follow
            // any size change of the page.
            this.LayoutUpdated += OnLayoutUpdated;
        }

        private void InitializeFromType()
        {
            _fromType = AddrDetailSession.Current.FromType;
        }

        private void InitializeAppBarButtons()
        {
            detailNormal = new ApplicationBar();
            detailNormal.BackgroundColor = (Color)System.Windows.Application.Current.Resources["locAppBarBackgroundColor"];
            detailNormal.ForegroundColor = (Color)System.Windows.Application.Current.Resources["locAppBarForegroundColor"];
            // Both bars take their colors from app resources and their opacity from the page bar,
            // so swapping bars does not change how the bar looks.
            detailNormal.Opacity = this.ApplicationBar.Opacity;

            ApplicationBarIconButton driveToBar = new ApplicationBarIconButton(new Uri("/Assets/Images/appbarIcons/driveto.png", UriKind.Relative))
            {
                Text = StringResource.GetString("IDS_DRIVE_TO")
            };
            driveToBar.Click += OnDriveTo_Click;
            ApplicationBarIconButton shareBar = new ApplicationBarIconButton(new Uri("/Assets/Images/appbarIcons/share.png", UriKind.Relative))
            {
                Text = StringResource.GetString("IDS_SHARE")
            };
            shareBar.Click += OnShare_Click;
            ApplicationBarIconButton pinToStartBar = new ApplicationBarIconButton(new Uri("/Assets/Images/appbarIcons/pin.png", UriKind.Relative))
            {
                Text = StringResource.GetString("IDS_PIN_TO_START")
            };
            pinToStartBar.Click += OnPinToStart_Click;
            ApplicationBarIconButton deleteBar = new ApplicationBarIconButton(new Uri("/Assets/Images/appbarIcons/delete.rest.png", UriKind.Relative))
            {
                Text = StringResource.GetString("IDS_DELETE")
            };
            deleteBar.Click += OnDeleteRecent_Click;

            // EnablePinToStartButton and HideDeleteButton find buttons by icon path, so the
            // pin.png and delete.rest.png URIs must keep these file names.
            detailNormal.Buttons.Add(driveToBar);
            detailNormal.Buttons.Add(shareBar);
            detailNormal.Buttons.Add(pinToStartBar);
            detailNormal.Buttons.Add(deleteBar);

            detailExpand = new ApplicationBar();
            detailExpand.BackgroundColor = (Color)System.Windows.Application.Current.Resources["locAppBarBackgroundColor"];
            detailExpand.ForegroundColor = (Color)System.Windows.Application.Current.Resources["locAppBarForegroundColor"];
            detailExpand.Opacity = this.ApplicationBar.Opacity;

            ApplicationBarIconButton driveToBar2 = new ApplicationBarIconButton(new Uri("/Assets/Images/appbarIcons/driveto.png", UriKind.Relative))
            {
                Text = StringResource.GetString("IDS_DRIVE_TO")
            };
            driveToBar2.Click += OnDriveTo_Click;
            ApplicationBarIconButton callBar = new ApplicationBarIconButton(new Uri("/Assets/Images/appbarIcons/call.png", UriKind.Relative))
            {
                Text = StringResource.GetString("IDS_CALL")
            };
            callBar.Click += OnCall_Click;
            ApplicationBarIconButton shareBar2 = new ApplicationBarIconButton(new Uri("/Assets/Images/appbarIcons/share.png", UriKind.Relative))
            {
                Text = StringResource.GetString("IDS_SHARE")
            };
            shareBar2.Click += OnShare_Click;
            ApplicationBarIconButton pinToStartBar2 = new ApplicationBarIconButton(new Uri("/Assets/Images/appbarIcons/pin.png", UriKind.Relative))
            {
                Text = StringResource.GetString("IDS_PIN_TO_START")
            };
            pinToStartBar2.Click += OnPinToStart_Click;

            // This bar has no delete button, so HideDeleteButton finds nothing to remove while it
            // is active.
            detailExpand.Buttons.Add(driveToBar2);
            detailExpand.Buttons.Add(callBar);
            detailExpand.Buttons.Add(shareBar2);
            detailExpand.Buttons.Add(pinToStartBar2);

            // Works on whichever bar is current on the page; OnAppBarUpdated calls it again after
            // each swap, since the two bars hold separate button objects.
            UIHelper.UpdateNetworkFeatureButtonStatus(this);
        }

        private void InitializeControlsText()
        {
            OverviewTxb.Text = StringResource.GetString("IDS_OVERVIEW");
            SearchNearbyTxb.Text = StringResource.GetString("IDS_SEARCH_NEARBY");
            PhoneTxb.Text = StringResource.GetString("IDS_PHONE");
        }

        private void InitializeAnimation()
        {
            // The helper raises ShownCompleted and HiddenCompleted when its animation ends; those
            // handlers keep _isExpand in step with what is on screen.
            _swipDownAnimation = new SwipeDownAnimationHelper(MapControlCanvas, ImgDown, RecentDetailContent, (double)RECENT_DETAIL_OFFSET);
            _swipDownAnimation.ShownCompleted += OnShownCompleted;
            _swipDownAnimation.HiddenCompleted += OnHiddenCompleted;

            _isExpand = false;
        }

        /// <summary>
        /// Shifts the map's focus point so the pin sits higher while the detail content covers the
        /// lower part of the page, and centers it when the map is expanded.
        /// </summary>
        private void AdjustBublePosition()
        {
            if (MainMapControl != null)
            {
                if (_isExpand)
                {
                    MainMapControl.VerticalOffset = 0;
                }
                else
                {
                    // Worked example for a grid 400 high: center = 200 - 54 = 146, and vOffset =
                    // 146 / 200 = 0.73.
                    double center = MapControlGrid.ActualHeight / 2.0 - 54.0;
                    double vOffset = center / (MapControlGrid.ActualHeight / 2.0);
                    MainMapControl.VerticalOffset = (float)vOffset;
                }
            }
        }

        /// <summary>
        /// Does nothing until the view model has a DetailAddress and the map control exists, so it
        /// is safe to call again from later entry events.
        /// </summary>
        private void TrytoDrawBubleInMap()
        {
            GeoCoordinate geo = MakeGeoCoordinate();
            if (geo != null && MainMapControl != null)
            {
                if (!_isBubleShowed)
                {
                    // Creates the shared pin set on first use so GetPin has an instance to read
                    // from.
                    if (POIPins.Default == null)
                    {
                        POIPins.Default = new POIPins();
                    }

                    _pinAnnotaion.Data = POIPins.Default.GetPin(string.Empty, true);
                    _pinAnnotaion.Name = _annotationName;
                    _pinAnnotaion.Location = geo;
                    _pinAnnotaion.Type = MapAnnotationType.DestinationPin;
                    _pinAnnotaion.ZOrder = MapAnnotationDisplayOrder.AddrDetailAnoZorder;
                    // Rounds to nearest: at ScaleFactor 160, 46 * 160 / 100 = 73.6, plus 0.5 =
                    // 74.1, floored to 74.
                    _pinAnnotaion.Width = (int)Math.Floor((double)(POI_PIN_WIDTH * System.Windows.Application.Current.Host.Content.ScaleFactor / 100f + 0.5f));
                    _pinAnnotaion.Height = (int)Math.Floor((double)(POI_PIN_HEIGHT * System.Windows.Application.Current.Host.Content.ScaleFactor / 100f + 0.5f));
                    MainMapControl.RenderingMode = MapRenderingMode.StartWithNorthDown;
                    MainMapControl.AddAnnotation(_pinAnnotaion);
                    // Centers the map on the address with a heading of 0 before the delayed zoom
                    // below.
                    MainMapControl.LookAtViewpoint(geo, 0d);

                    // Created once and reused; each draw restarts it, and the tick handler stops
                    // it, so it fires once per draw, 500 ms after the map is centered.
                    if (timer == null)
                    {                        
                        timer = new DispatcherTimer();
                        timer.Interval = new TimeSpan(0, 0, 0, 0, 500);
                        timer.Tick += new EventHandler(OnChangingZoomTimerTick);
                    }
                    timer.Start();
                    // Run after adding the pin so the offset matches the current expand state
                    // right away.
                    AdjustBublePosition();
                    _isBubleShowed = true;
                }
            }
        }

        private void DeleteAction()
        {
            _viewModel.HandleDelete(this);
        }

        /// <summary>
        /// Acts only on the bar currently assigned to the page and stops at the first button whose
        /// icon path matches.
        /// </summary>
        private void EnablePinToStartButton(bool isEnable)
        {
            if (this.ApplicationBar != null)
            {
                foreach (object obj in this.ApplicationBar.Buttons)
                {
                    ApplicationBarIconButton iconBtn = obj as ApplicationBarIconButton;
                    if (iconBtn != null && iconBtn.IconUri.OriginalString.Contains("appbarIcons/pin.png"))
                    {
                        iconBtn.IsEnabled = isEnable;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Removes the delete button only when isVisible is false; when it is true the method
        /// returns without restoring anything.
        /// </summary>
        private void HideDeleteButton(bool isVisible)
        {
            if (isVisible || this.ApplicationBar == null)
            {
                return;
            }

            ApplicationBarIconButton deleteBtn = null;
            foreach (object obj in this.ApplicationBar.Buttons)
            {
                ApplicationBarIconButton iconBtn = obj as ApplicationBarIconButton;
                if (iconBtn != null && iconBtn.IconUri.OriginalString.Contains("appbarIcons/delete.rest.png"))
                {
                    deleteBtn = iconBtn;
                    break;
                }
            }

            if (deleteBtn != null)
            {
                // The removal changes the detailNormal object itself, so the button stays gone for
                // this page instance even after switching bars and back.
                this.ApplicationBar.Buttons.Remove(deleteBtn);
            }
        }

        /// <summary>
        /// Copies latitude, longitude and altitude from the detail address; returns null when the
        /// view model has no DetailAddress.
        /// </summary>
        private GeoCoordinate MakeGeoCoordinate()
        {
            GeoCoordinate geo = null;
            if (_viewModel.DetailAddress != null)
            {
                geo = new GeoCoordinate
                {
                    Latitude = _viewModel.DetailAddress.Address.Location.Latitude,
                    Longitude = _viewModel.DetailAddress.Address.Location.Longitude,
                    Altitude = _viewModel.DetailAddress.Address.Location.Altitude
                };
            }

            return geo;
        }

        /// <summary>
        /// Clearing _isBubleShowed lets the next TrytoDrawBubleInMap add the pin again when the
        /// page is shown later.
        /// </summary>
        private void ReleaseMapResource()
        {
            if (MainMapControl != null)
            {
                MainMapControl.RemoveAnnotation(_pinAnnotaion);
                MainMapControl.VerticalOffset = 0f;
            }

            _isBubleShowed = false;
        }

        #endregion

        private void OnDeleteRecent_Click(object sender, EventArgs e)
        {
            DeleteAction();
        }

        private void OnLayoutUpdated(object sender, EventArgs e)
        {
            // Only a positive height is applied, so a pass that runs before the root has its size
            // leaves the content height untouched.
            double expandHeight = LayoutRoot.ActualHeight - (double)RECENT_DETAIL_PAGE_SHRINKED_MAP_HEIGHT;
            if (expandHeight > 0)
            {
                RecentDetailContent.Height = expandHeight;
            }

            AdjustBublePosition();
        }

        /// <summary>
        /// Button state lives on each bar's own button objects, so network status, pin enablement
        /// and delete visibility are applied again to the bar just assigned.
        /// </summary>
        private void OnAppBarUpdated(bool isExpand)
        {
            if (isExpand)
            {
                this.ApplicationBar = detailExpand;
            }
            else
            {
                this.ApplicationBar = detailNormal;
            }

            UIHelper.UpdateNetworkFeatureButtonStatus(this);
            this.EnablePinToStartButton(_viewModel.IsEnablePinToStart);
            this.HideDeleteButton(_viewModel.IsDeleteVisible);
        }

        /// <summary>
        /// Same logic as OnDriveTo_Click; only search results also send a MIS log report, and only
        /// when the session flags it.
        /// </summary>
        private void OnAddressDriveTo_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            _viewModel.DriveTo();
            // A source type that is none of these three records no event.
            if (_fromType == AddrDetailPageType.Recent)
            {
                KontagentLib.Kontagent.CustomEvent("Drive_Clicked", "Recents", 1);
            }
            else if (_fromType == AddrDetailPageType.Favorite)
            {
                KontagentLib.Kontagent.CustomEvent("Drive_Clicked", "Favorites", 1);
            }
            else if (_fromType == AddrDetailPageType.Address)
            {
                if (AddrDetailSession.Current != null && AddrDetailSession.Current.IsVBBMislog)
                {
                    MISLogService.ReportPOIVBBEventMislog(AddrDetailSession.Current.DetailAddress, AddrDetailSession.Current.ADSource, MISLogType.MIS_LOG_VBB_POI_BASIC_NAVI);
                }
                KontagentLib.Kontagent.CustomEvent("Drive_Clicked", "SearchResults", 1);
            }
        }

        private void OnChangingZoomTimerTick(object sender, EventArgs e)
        {
            // Stopped first so this zoom change happens once per timer start.
            timer.Stop();

            if (MainMapControl != null)
            {
                MainMapControl.ZoomLevel = 2;
            }
        }

        /// <summary>
        /// Called when the detail content has been hidden: the map is expanded, the pin is centered
        /// again and the overlay's top line follows the animation state.
        /// </summary>
        private void OnHiddenCompleted(object sender, EventArgs e)
        {
            _isExpand = true;
            if (MainMapControl != null)
            {
                MainMapControl.VerticalOffset = 0f;
                GeoCoordinate geo = MakeGeoCoordinate();
                if (geo != null)
                {
                    MainMapControl.LookAtViewpoint(geo, 0);
                }

                CommonMapOverlap overlap = MainMapControl.Overlap as CommonMapOverlap;
                if (overlap != null)
                {
                    // The top line is enabled only when the app is in scout mode and the helper
                    // reports the content as shown.
                    overlap.IsTopLineEnabled = AlroviaApplication.Current.IsScout && _swipDownAnimation.IsShown;
                }
            }
        }

        /// <summary>
        /// Mirror of OnHiddenCompleted: with the content shown again, the pin gets its raised
        /// offset back before the map recenters.
        /// </summary>
        private void OnShownCompleted(object sender, EventArgs e)
        {
            _isExpand = false;
            if (MainMapControl != null)
            {
                AdjustBublePosition();
                GeoCoordinate geo = MakeGeoCoordinate();
                if (geo != null)
                {
                    MainMapControl.LookAtViewpoint(geo, 0);
                }

                CommonMapOverlap overlap = MainMapControl.Overlap as CommonMapOverlap;
                if (overlap != null)
                {
                    overlap.IsTopLineEnabled = AlroviaApplication.Current.IsScout && _swipDownAnimation.IsShown;
                }
            }
        }

        private void OnMakeCall_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            _viewModel.OnMakeCall();
            if (_fromType == AddrDetailPageType.Recent)
            {
                KontagentLib.Kontagent.CustomEvent("Call_Clicked", "Recents", 1);
            }
            else if (_fromType == AddrDetailPageType.Favorite)
            {
                KontagentLib.Kontagent.CustomEvent("Call_Clicked", "Favorites", 1);
            }
            else if (_fromType == AddrDetailPageType.Address)
            {
                if (AddrDetailSession.Current != null && AddrDetailSession.Current.IsVBBMislog)
                {
                    MISLogService.ReportPOIVBBEventMislog(AddrDetailSession.Current.DetailAddress, AddrDetailSession.Current.ADSource, MISLogType.MIS_LOG_VBB_POI_CALL);
                }
                KontagentLib.Kontagent.CustomEvent("Call_Clicked", "SearchResults", 1);
            }
        }

        /// <summary>
        /// Handler for the drive button on both app bars; the view model starts the route and the
        /// event label follows _fromType.
        /// </summary>
        private void OnDriveTo_Click(object sender, EventArgs e)
        {
            _viewModel.DriveTo();
            if (_fromType == AddrDetailPageType.Recent)
            {
                KontagentLib.Kontagent.CustomEvent("Drive_Clicked", "Recents", 1);
            }
            else if (_fromType == AddrDetailPageType.Favorite)
            {
                KontagentLib.Kontagent.CustomEvent("Drive_Clicked", "Favorites", 1);
            }
            else if (_fromType == AddrDetailPageType.Address)
            {
                if (AddrDetailSession.Current != null && AddrDetailSession.Current.IsVBBMislog)
                {
                    MISLogService.ReportPOIVBBEventMislog(AddrDetailSession.Current.DetailAddress, AddrDetailSession.Current.ADSource, MISLogType.MIS_LOG_VBB_POI_BASIC_NAVI);
                }
                KontagentLib.Kontagent.CustomEvent("Drive_Clicked", "SearchResults", 1);
            }
        }

        /// <summary>
        /// Share sends no MIS log report for any source type.
        /// </summary>
        private void OnShare_Click(object sender, EventArgs e)
        {
            _viewModel.OnShare();
            if (_fromType == AddrDetailPageType.Recent)
            {
                KontagentLib.Kontagent.CustomEvent("Share_Clicked", "Recents", 1);
            }
            else if (_fromType == AddrDetailPageType.Favorite)
            {
                KontagentLib.Kontagent.CustomEvent("Share_Clicked", "Favorites", 1);
            }
            else if (_fromType == AddrDetailPageType.Address)
            {
                KontagentLib.Kontagent.CustomEvent("Share_Clicked", "SearchResults", 1);
            }
        }

        /// <summary>
        /// Unlike OnMakeCall_Tap, this app bar handler sends no MIS log report for search results.
        /// </summary>
        private void OnCall_Click(object sender, EventArgs e)
        {
            _viewModel.OnMakeCall();
            if (_fromType == AddrDetailPageType.Recent)
            {
                KontagentLib.Kontagent.CustomEvent("Call_Clicked", "Recents", 1);
            }
            else if (_fromType == AddrDetailPageType.Favorite)
            {
                KontagentLib.Kontagent.CustomEvent("Call_Clicked", "Favorites", 1);
            }
            else if (_fromType == AddrDetailPageType.Address)
            {
                KontagentLib.Kontagent.CustomEvent("Call_Clicked", "SearchResults", 1);
            }
        }

        private void OnPinToStart_Click(object sender, EventArgs e)
        {
            // Disabled before PinToStart runs so the button cannot be pressed again meanwhile; it
            // is enabled again from JudgeTileEnable on entry or from IsEnablePinToStart on a bar
            // swap.
            EnablePinToStartButton(false);
            _viewModel.PinToStart();
            if (_fromType == AddrDetailPageType.Recent)
            {
                KontagentLib.Kontagent.CustomEvent("Pin_to_Start_Clicked", "Recents", 1);
            }
            else if (_fromType == AddrDetailPageType.Favorite)
            {
                KontagentLib.Kontagent.CustomEvent("Pin_to_Start_Clicked", "Favorites", 1);
            }
            else if (_fromType == AddrDetailPageType.Address)
            {
                KontagentLib.Kontagent.CustomEvent("Pin_to_Start_Clicked", "SearchResults", 1);
            }
        }

        /// <summary>
        ///  If overlay created before map engine initializaiton completed, menu collection button will load from preference.
        ///  It will load default value, so we need to load map options from appCache again after map engine initialization is completed
        ///  and user logged in.
        /// </summary>
        private void TryToSetMapOptionButtons()
        {
            // It is called from entry, map engine completion and preference sync, so the options
            // load on whichever of these calls comes last and finds all four conditions true.
            if (this.MainMapControl != null && this.MainMapControl.IsInitializationCompleted
                && AlroviaApplication.Current.IsLoginCompleted
                && this.MainMapControl.Overlap != null)
            {
                (this.MainMapControl.Overlap as CommonMapOverlap).LoadMapOptionsFromCache();
                (this.MainMapControl.Overlap as CommonMapOverlap).UpdateTrafficLayerPanelStatus();
                (this.MainMapControl.Overlap as CommonMapOverlap).MapProvider = AlroviaService.ProductInfo.CopyRight;
                // The overlay UI is refreshed after the options, traffic panel and provider text
                // have been set.
                this.MainMapControl.Overlap.UpdateUI();
            }
        }

        /// <summary>
        ///  This method needs called after map engine initialization completed
        /// </summary>
        private void AddOverlapToMap()
        {
            // The Overlap null check means only one overlay is ever created for the map control.
            if (this.MainMapControl != null && this.MainMapControl.Overlap == null && this.MainMapControl.IsInitializationCompleted)
            {
                CommonMapOverlap overlap = new CommonMapOverlap(this.MainMapControl, CommonMapOverlapMode.Default);
                overlap.IsTopLineEnabled = AlroviaApplication.Current.IsScout && _swipDownAnimation.IsShown;
                this.MainMapControl.Overlap = overlap;
            }
        }

        /// <summary>
        /// Unsubscribes first, so each subscription made in OnMapEngineInitializationCompleted
        /// handles one sync only.
        /// </summary>
        private void OnSyncupPreferenceCompleted(object sender, EventArgs e)
        {
            User.Current.SyncupPreferenceCompleted -= OnSyncupPreferenceCompleted;

            if (MainMapControl != null)
            {
                // Applies the synced color preference, then reloads the map option buttons from
                // cache now that preferences are current.
                this.MainMapControl.ColorMode = User.Current.Preferences.MapColorMode;
                TryToSetMapOptionButtons();
                if (this.MainMapControl.Overlap != null)
                {
                    this.MainMapControl.Overlap.UpdateUI();
                }
            }
        }

        #region Override Methods
        /// <summary>
        /// For a new navigation it initializes the view model before drawing the pin, since the pin
        /// location comes from the view model's DetailAddress.
        /// </summary>
        protected async override void OnEntryApplicationCompleted(NavigationEventArgs e)
        {
            if (e.NavigationMode == NavigationMode.New)
            {
                this._viewModel.Initialize();
                TryToSetMapOptionButtons();
                // When the page is opened from a Start tile it waits for the favorites sync; the
                // steps after this block and the base call run only once that sync has finished.
                if (AddrDetailSession.Current.IsPinToStart)
                {
                    await User.Current.SyncupFavoritesAsync(false);
                    // Set before hiding so a later OnPageLoaded does not show the popup again.
                    _isShowLoadingPopup = true;
                    HideLoadingPopup();
                }
            }

            // Runs on every entry, including back navigation, so the pin button reflects whether a
            // tile is allowed now.
            EnablePinToStartButton(_viewModel.JudgeTileEnable());
            TrytoDrawBubleInMap();
            CheckPushNotificationService();
            base.OnEntryApplicationCompleted(e);
        }

        /// <summary>
        /// Shows the loading popup for a Start tile launch while OnEntryApplicationCompleted syncs
        /// favorites, unless that has already been handled.
        /// </summary>
        protected override void OnPageLoaded(object sender, RoutedEventArgs e)
        {
            if (AddrDetailSession.Current != null)
            {
                if (AddrDetailSession.Current.IsPinToStart && !_isShowLoadingPopup)
                {
                    string txt1 = "";
                    ShowLoadingPopup(txt1, true);
                    _isShowLoadingPopup = true;
                }
            }
            base.OnPageLoaded(sender, e);
        }

        /// <summary>
        /// The pin is released only when this page starts the navigation; if the navigation came
        /// from elsewhere, the pin and offset stay on the map.
        /// </summary>
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            if (e.IsNavigationInitiator)
            {
                ReleaseMapResource();
            }

            base.OnNavigatedFrom(e);
        }

        protected override void OnMapEngineInitializationCompleted(object sender, EventArgs e)
        {
            // The base handler runs first; the overlay and option buttons both need the
            // initialized map engine.
            base.OnMapEngineInitializationCompleted(sender, e);
            AddOverlapToMap();
            TryToSetMapOptionButtons();
            // Each call adds one subscription, which the handler removes again when the sync
            // completes.
            User.Current.SyncupPreferenceCompleted +=new EventHandler(OnSyncupPreferenceCompleted);
        }

        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            // The base handler may cancel the back press; the session is cleared only when it does
            // not.
            base.OnBackKeyPress(e);

            if (!e.Cancel)
            {
                AddressSelectMediator.Last();
                AddrDetailSession.Current = null;   //release the page's session instance
            }
        }

        protected override void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
            // Only back navigation prunes the back stack.
            if (e.NavigationMode == NavigationMode.Back)
            {
                this.RemoveExtraPageForSearchNearBy();
            }

            base.OnNavigatingFrom(e);
        }

        /// <summary>
        /// Checks the first entry of the back stack and, if it is a POI detail or address detail
        /// page, lets UIHelper remove the extra search-nearby pages.
        /// </summary>
        private void RemoveExtraPageForSearchNearBy()
        {
            var backStack = this.NavigationService.BackStack;
            var count = backStack.Count();
            if (count > 0)
            {
                // Compared as strings, so the back entry's Source must match the PageUri text
                // exactly.
                string firstBackEntrySource = backStack.ElementAt(0).Source.ToString();
                if (firstBackEntrySource == PageUri.POIDetailsMainPage
                        || firstBackEntrySource == PageUri.AddressDetailedPage)
                {
                    UIHelper.RemoveExtraPageForSearchNearBy();
                }
            }
        }

        /// <summary>
        /// Uses the selected item's Grid name to choose the action, so renaming a Grid in the XAML
        /// means renaming its case here too.
        /// </summary>
        private void OnList_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            ListBox lb = sender as ListBox;
            if (lb != null)
            {
                Grid item = lb.SelectedItem as Grid;
                if (item != null)
                {
                    switch (item.Name)
                    {
                        case "AddAction":
                            this._viewModel.HandleAddOrRemoveFavorite(this);
                            break;

                        case "RemoveAction":
                            this.DeleteAction();
                            break;

                        case "SearchNearbyAction":
                            // Search nearby runs only when the view model allows it; otherwise the
                            // tap just clears the selection.
                            if (this._viewModel.IsNearbyEnable)
                            {
                                this._viewModel.OnSearchNearBy();
                            }
                            break;
                    }
                }

                // Clearing the selection lets the same item be tapped again and raise the event.
                lb.SelectedItem = null;
            }
        }

        /// <summary>
        /// Network loss refreshes the nearby flag before the base handler runs, because nearby
        /// search is one of the features gated by the network.
        /// </summary>
        public override void OnLostNetwork(object sender, EventArgs e)
        {
            this._viewModel.UpdateNearbySatus();
            base.OnLostNetwork(sender, e);
        }

        /// <summary>
        /// Same refresh when the network returns, so IsNearbyEnable follows the current connection.
        /// </summary>
        public override void OnGotNetWork(object sender, EventArgs e)
        {
            this._viewModel.UpdateNearbySatus();
            base.OnGotNetWork(sender, e);
        }
        #endregion
    }
}
