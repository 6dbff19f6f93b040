/*
 * Runs the home screen: a panorama dashboard over a map that slides away to show the map full
 * screen, a search box, per-section application bars and favorite pins. The swipe helper's
 * HiddenCompleted and ShownCompleted events drive most state changes: they swap the application
 * bar, set _isContentShown and move the map's vertical offset. Map setup depends on order, because
 * map-ready, favorites-synced and login-complete events can arrive in any order and each one
 * retries the same guarded Try methods. POIs picked through search, reverse geocoding or pins are
 * kept in _selectedPOI so the map can show them again and open their detail page. Taps, back
 * presses and menu opens are also logged as analytics events tagged with the active section.
 */
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Device.Location;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using Alrovia.Foundation.Locationing;
using Alrovia.Foundation.Primitives;
using Alrovia.Service.Addressing;
using Alrovia.Service.Map;
using Alrovia.Service.MapDownload;
using Alrovia.Service.User;
using Alrovia.UI.Addressing;
using Alrovia.UI.Application;
using Alrovia.UI.Controls;
using Alrovia.UI.Feedback;
using Alrovia.UI.Map;
using Alrovia.UI.Search;
using Alrovia.UI.Purchase;
using Alrovia.Service.Logging;
using Alrovia.Service.Misc;
using Alrovia.Service;

namespace Alrovia.UI.Home
{
    /// <summary>
    /// Home page.
    /// </summary>
    public partial class ScoutHomePage : AlroviaPhoneEntryPage
    {
        public const short    ONE_BOX_SEARCH_HEIGHT = 72;
        /// <summary>
        /// Space kept for the map strip when the dashboard is shown. The panorama gets the map
        /// row's height minus this amount, and rows no taller than this are not resized.
        /// </summary>
        public const short    HOME_PAGE_SHRINKED_MAP_HEIGHT = 108;

        #region Fields

        /// <summary>
        /// _isSecretInputFailed and _secretValidCount track the hidden three-tap sequence on the
        /// startup loading border. After one wrong tap, no further taps count for this page
        /// instance.
        /// </summary>
        private HomeViewModel _viewModel;
        private bool _isSecretInputFailed = false;
        private int _secretValidCount = 0;
        private SwipeDownAnimationHelper _swipDownAnimate;
        /// <summary>
        /// _isMyNav and _isMyPlace remember which dashboard section was last active, so the
        /// matching bar comes back when the dashboard reappears. When both are false, the profile
        /// section is meant.
        /// </summary>
        private bool _isMyNav = true;
        private bool _isMyPlace = false;
        /// <summary>
        /// There is one application bar per section. They are swapped into base.ApplicationBar by
        /// UpdateApplicationBar.
        /// </summary>
        private ApplicationBar _driveToAppbar = new ApplicationBar();
        private ApplicationBar _placesAppbar = new ApplicationBar();
        private ApplicationBar _mapsAppbar = new ApplicationBar();
        private ApplicationBar _myProfileAppbar = new ApplicationBar();
        private IList<bool> _statusList;
        private bool _isDisplayFavoriteIcons;
        /// <summary>
        /// This flag is static, so once a favorites sync has finished, later instances of the page
        /// can add pins as soon as their map is ready.
        /// </summary>
        private static bool _isFavoriteLoaded;
        /// <summary>
        /// Holds the page instance whose handler is attached to the static region-status event, so
        /// a new instance can detach the old one first.
        /// </summary>
        private static ScoutHomePage _regionStatusSubscriber;
        private POI _selectedPOI;
        /// <summary>
        /// Set once the map follows the vehicle, or once a selected POI is pinned, so that later
        /// location updates do not pull the view back to the vehicle.
        /// </summary>
        private bool _isVehicleFollowed;
        /// <summary>
        /// Last map row height seen by the layout handler. It keeps each LayoutUpdated pass from
        /// redoing the sizing unless the height has changed.
        /// </summary>
        private double currentUIERHeight;

        /// <summary>
        /// True while the dashboard is shown over the map. It picks the map's vertical offset (the
        /// computed ratio, or 0 when the map is full screen) and which analytics labels are used.
        /// </summary>
        private bool _isContentShown = true;
        #endregion

        public ScoutHomePage()
        {
            InitializeComponent();

            // This runs before the bars can be swapped by any event, and it leaves their menus
            // disabled until OnEntryApplicationCompleted enables them.
            InitializeApplicationBar();

            _statusList = new List<bool>();

            OneSearchBox.SearchHintText = StringResource.GetString("IDS_SEARCH_HINTTEXT");

            // The helper animates the canvas, the down arrow and the panorama together. Its
            // IsShown state is read all through the page to tell dashboard mode from full-screen
            // map mode.
            this._swipDownAnimate = new SwipeDownAnimationHelper(this.HomePanoramaCanvas, this.ImageDown, this.HomePanorama);

            this._swipDownAnimate.HiddenCompleted += new EventHandler(OnHiddenCompleted);
            this._swipDownAnimate.ShownCompleted += new EventHandler(OnShownCompleted);

            // LayoutUpdated fires often. The handler compares against currentUIERHeight so that it
            // only resizes when the row height really changes.
            this.LayoutUpdated += new EventHandler(this.OnHomePageLayoutUpdated);

            _viewModel = new HomeViewModel();
            this.DataContext = _viewModel;

            this.OneSearchBox.ParentPage = this;
            this.OneSearchBox.GotFocus += new RoutedEventHandler(this.OnOneSearchBoxGotFocus);
            this.OneSearchBox.LocationChanged += new EventHandler(this.OnOneSearchBoxLocationChanged);

            AlroviaPhonePage.RemoveBackEntriesOnNextPage = true;

            this.HomePanoramaCanvas.Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(this.OnHomePanoramaCanvasTap);
            this.ImageDown.Tap += new EventHandler<System.Windows.Input.GestureEventArgs>(this.OnImageDownTap);

            // Favorites may already be syncing. The completion handler sets the static loaded flag
            // and retries adding pins.
            RegisterFavoriteDataMonitor();
            this.MainMapPanel = this.mainGrid;

            // The region-status event is static, so each new page moves the subscription to
            // itself. Otherwise old pages would keep showing duplicate popups.
            if (_regionStatusSubscriber != null)
            {
                MapDownloadService.DownloadedRegionStatusChange -= _regionStatusSubscriber.MapDownloadServiceDownloadedRegionStatusChange;
            }

            _regionStatusSubscriber = this;
            MapDownloadService.DownloadedRegionStatusChange += MapDownloadServiceDownloadedRegionStatusChange;
        }

        /// <summary>
        /// Shows a yes/no popup for outdated or incomplete downloaded maps. The popup ID lets
        /// OnMessagePopupHiddenCompleted send a "yes" to the map settings. All other codes are
        /// ignored.
        /// </summary>
        private void MapDownloadServiceDownloadedRegionStatusChange(object sender, DownloadedMapRegionStatusChangeCode e)
        {
            switch (e)
            {
                case DownloadedMapRegionStatusChangeCode.MapTooOld:
                    ShowMessagePopup(StringResource.GetString("IDS_UPGRADE_POPUP_INFO"), StringResource.GetString("IDS_ALWAYS_THERE"), new CustomMessagePopupParams { ID = (int)MessagePopupType.MapUpgradeConfirmationPopup, LeftButtonContent = StringResource.GetString("IDS_YES"), IsLeftButtonEnabled = true, RightButtonContent = StringResource.GetString("IDS_NO"), IsRightButtonEnabled = true });
                    break;
                case DownloadedMapRegionStatusChangeCode.MapNotComplete:
                case DownloadedMapRegionStatusChangeCode.MapOutOfDate:
                    ShowMessagePopup(StringResource.GetString("IDS_MAP_INVALID_POPUP_INFO"), StringResource.GetString("IDS_ALWAYS_THERE"), new CustomMessagePopupParams { ID = (int)MessagePopupType.MapInvalidPopup, LeftButtonContent = StringResource.GetString("IDS_YES"), IsLeftButtonEnabled = true, RightButtonContent = StringResource.GetString("IDS_NO"), IsRightButtonEnabled = true });
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// This is a one-shot handler that detaches itself on first use. After preferences sync, it
        /// reapplies the color mode and option buttons, but only if the map has finished
        /// initializing by then.
        /// </summary>
        private void OnSyncupPreferenceCompleted(object sender, EventArgs e)
        {
            User.Current.SyncupPreferenceCompleted -= OnSyncupPreferenceCompleted;
            if (null != this.MainMapControl && this.MainMapControl.IsInitializationCompleted)
            {
                this.MainMapControl.ColorMode = User.Current.Preferences.MapColorMode;
                this.TryToSetMapOptionButtons();
            }
        }

        /// <summary>
        /// Called once the map engine is ready. It installs the overlay, hooks the hold and
        /// incident gestures, and then retries the centering and favorite-pin steps that were
        /// waiting for the map.
        /// </summary>
        protected override void OnMapEngineInitializationCompleted(object sender, EventArgs e)
        {
            var overlay = new CommonMapOverlap(this.MainMapControl, 0);
            // The overlay's top line appears only in the Scout build and only while the dashboard
            // is shown. The hidden and shown handlers refresh it whenever the mode changes.
            overlay.IsTopLineEnabled = AlroviaApplication.Current.IsScout && this._swipDownAnimate.IsShown;
            overlay.IsOptionButtonsEnabled = false;
            this.MainMapControl.Overlap = overlay;

            this.MainMapControl.IsFromHomePage = true;

            this.MainMapControl.Holding += this.OnMapControl_Hold;
            this.MainMapControl.IncidentTapped += this.OnMapControl_IncidentTapped;

            // Preferences may still be syncing. This handler applies their color mode when the
            // sync ends.
            User.Current.SyncupPreferenceCompleted += OnSyncupPreferenceCompleted;
            this.TryToSetMapCenterAndZoomLevel();

            this.TryToAddFavoriteIconsOnMap();
        }

        /// <summary>
        /// On the first location fix after the map is ready, the map follows the vehicle. The flag
        /// keeps this to one time, so later fixes do not override where the user has panned.
        /// </summary>
        public override void OnLocationUpdated(object sender, LocationProviderArgs e)
        {
            if (null != MainMapControl && MainMapControl.IsInitializationCompleted && !_isVehicleFollowed)
            {
                _isVehicleFollowed = true;
                MainMapControl.FollowVehicle(0f);
            }
        }

        /// <summary>
        /// Stores the current zoom in the base's MainMapZoomLevel when the page is left.
        /// </summary>
        private void SaveMapParameters()
        {
            if (null != MainMapControl)
            {
                MainMapZoomLevel = this.MainMapControl.ZoomLevel;
            }
        }

        private void TryToSetMapOptionButtons()
        {
            if (null != this.MainMapControl && this.MainMapControl.IsInitializationCompleted && AlroviaApplication.Current.IsLoginCompleted && null != this.MainMapControl.Overlap)
            {
                (this.MainMapControl.Overlap as CommonMapOverlap).LoadMapOptionsFromCache();
                (this.MainMapControl.Overlap as CommonMapOverlap).UpdateTrafficLayerPanelStatus();
                (this.MainMapControl.Overlap as CommonMapOverlap).MapProvider = AlroviaService.ProductInfo.CopyRight;
                (this.MainMapControl.Overlap as CommonMapOverlap).UpdateUI();
            }
        }

        /// <summary>
        /// Positions a freshly initialized map at zoom 4 and applies the offset for the current
        /// mode. It pins a selected non-favorite POI and centers on the saved map center, falling
        /// back to the last known device location.
        /// </summary>
        private void TryToSetMapCenterAndZoomLevel()
        {
            if (null != this.MainMapControl && this.MainMapControl.IsInitializationCompleted)
            {
                this.MainMapControl.VerticalOffset = _isContentShown ? MainMapVerticalOffset : 0;
                this.MainMapControl.ZoomLevel = 4f;

                // Favorites already get their own pins from AddFavoriteAnnotations, so only
                // non-favorite selections get this extra clickable pin. Its clicks go to
                // OnAnnotationClick.
                if (null != _selectedPOI && !(User.Current.Favorites.IsFavorite(_selectedPOI)))
                {
                    var annotation = MapAnnotaionHelper.CreatePOIAnnotation(false);
                    annotation.Location = _selectedPOI.Address.Location;
                    annotation.IsClickable = true;
                    annotation.Click += OnAnnotationClick;
                    this.MainMapControl.AddAnnotation(annotation);

                    // Marks the vehicle as followed so that OnLocationUpdated does not move the
                    // view away from the pinned POI.
                    _isVehicleFollowed = true;
                }

                // If there is no saved center yet, the last known location is used. The second
                // check covers the case where that location is unknown too; the map is then left
                // where it is.
                if (MapCenter.Default.MapCenterLocation.IsUnknown)
                {
                    MapCenter.Default.MapCenterLocation = LocationProvider.Default.LastKnown.Location;
                }
                if (!MapCenter.Default.MapCenterLocation.IsUnknown)
                {
                    this.MainMapControl.LookAtViewpoint(MapCenter.Default.MapCenterLocation, 0);
                }
            }
        }

        /// <summary>
        /// Any tap on the map area dismisses the startup loading overlay. The analytics event is
        /// sent only in dashboard mode, and only when the tap lands on the canvas itself rather
        /// than on a child element.
        /// </summary>
        private void OnHomePanoramaCanvasTap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            this.StartupLoading.Visibility = Visibility.Collapsed;
            if (_isContentShown && e.OriginalSource == this.HomePanoramaCanvas)
            {
                KontagentLib.Kontagent.CustomEvent("Map_Clicked", "Dashboard", 1);
            }
        }

        /// <summary>
        /// The state is read before the animation runs, so a tap while the dashboard shows is
        /// logged as the down arrow and a tap in map mode as the up arrow.
        /// </summary>
        private void OnImageDownTap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            if (_isContentShown)
            {
                KontagentLib.Kontagent.CustomEvent("Down_Arrow_Clicked", "Maps", 1);
            }
            else
            {
                KontagentLib.Kontagent.CustomEvent("Up_Arrow_Clicked", "Maps", 1);
            }
        }

        /// <summary>
        /// Builds the four section bars with the same About item, minimized mode and base opacity.
        /// It starts on the drive-to bar with menus disabled until entry completes.
        /// </summary>
        private void InitializeApplicationBar()
        {
            ApplicationBarMenuItem aboutItem = new ApplicationBarMenuItem()
            {
                Text = StringResource.GetString("IDS_ABOUT_LOWER")
            };
            aboutItem.Click += OnAboutMenuClick;
            this._driveToAppbar.Opacity = base.ApplicationBar.Opacity;
            this._driveToAppbar.Mode = ApplicationBarMode.Minimized;
            this._driveToAppbar.MenuItems.Add(aboutItem);

            this._placesAppbar.Opacity = base.ApplicationBar.Opacity;
            this._placesAppbar.Mode = ApplicationBarMode.Minimized;
            this._placesAppbar.MenuItems.Add(aboutItem);

            this._mapsAppbar.Opacity = base.ApplicationBar.Opacity;
            this._mapsAppbar.Mode = ApplicationBarMode.Minimized;
            this._mapsAppbar.MenuItems.Add(aboutItem);

            this._myProfileAppbar.Opacity = base.ApplicationBar.Opacity;
            this._myProfileAppbar.Mode = ApplicationBarMode.Minimized;
            this._myProfileAppbar.MenuItems.Add(aboutItem);

            base.ApplicationBar = this._driveToAppbar;
            EnableApplicationBars(false);

            base.ApplicationBar.StateChanged += new EventHandler<ApplicationBarStateChangedEventArgs>(this.OnApplicationBarStateChanged);
        }

        /// <summary>
        /// Each pin handler passes the localized tile name. ParseShortcutsParameters compares the
        /// incoming "name" query value with these same strings when the app is started from a tile.
        /// </summary>
        private void OnShortcutsPinNav_Click(object sender, EventArgs e)
        {
            _viewModel.CreateOrUpdateMyNavTile(StringResource.GetString("IDS_MYNAV"));
            KontagentLib.Kontagent.CustomEvent("Pin_to_Start_My_Nav_Clicked", "Dashboard", 1);
        }

        private void OnShortcutsPinMaps_Click(object sender, EventArgs e)
        {
            _viewModel.CreateOrUpdateMyMapsTile(StringResource.GetString("IDS_MYMAPS"));
            KontagentLib.Kontagent.CustomEvent("Pin_to_Start_My_Maps_Clicked", "Maps", 1);
        }

        private void OnShortcutsPinPlaces_Click(object sender, EventArgs e)
        {
            _viewModel.CreateOrUpdateMyPlacesTile(StringResource.GetString("IDS_MYPLACES"));
            KontagentLib.Kontagent.CustomEvent("Pin_to_Start_My_Places_Clicked", "Nearby", 1);
        }

        /// <summary>
        /// Sets the menu state on the current bar and on all four stored bars, so a bar swapped in
        /// later keeps the same enabled state.
        /// </summary>
        private void EnableApplicationBars(bool isEnabled)
        {
            base.ApplicationBar.IsMenuEnabled = isEnabled;
            this._driveToAppbar.IsMenuEnabled = isEnabled;
            this._placesAppbar.IsMenuEnabled = isEnabled;
            this._mapsAppbar.IsMenuEnabled = isEnabled;
            this._myProfileAppbar.IsMenuEnabled = isEnabled;
        }

        /// <summary>
        /// Swaps in the bar for a section tag: "Main", "Places" or "Profile". Any other tag,
        /// including an empty one, picks the maps bar and leaves the section flags unchanged, so
        /// the previous section can be restored when the dashboard comes back.
        /// </summary>
        private void UpdateApplicationBar(string selectedItemTag)
        {
            if (selectedItemTag.Equals("Main"))
            {
                // Each new bar takes on the visibility of the bar it replaces.
                this._driveToAppbar.IsVisible = base.ApplicationBar.IsVisible;
                base.ApplicationBar = this._driveToAppbar;
                _isMyNav = true;
                _isMyPlace = false;
            }
            else if (selectedItemTag.Equals("Places"))
            {
                this._placesAppbar.IsVisible = base.ApplicationBar.IsVisible;
                base.ApplicationBar = this._placesAppbar;
                _isMyPlace = true;
                _isMyNav = false;
            }
            else if (selectedItemTag.Equals("Profile"))
            {
                this._myProfileAppbar.IsVisible = base.ApplicationBar.IsVisible;
                base.ApplicationBar = this._myProfileAppbar;
                _isMyNav = false;
                _isMyPlace = false;
            }
            else
            {
                this._mapsAppbar.IsVisible = base.ApplicationBar.IsVisible;
                base.ApplicationBar = this._mapsAppbar;
            }

            // Removing before adding keeps exactly one StateChanged handler on whichever bar is
            // now current, even when the same bar is selected again.
            base.ApplicationBar.StateChanged -= new EventHandler<ApplicationBarStateChangedEventArgs>(this.OnApplicationBarStateChanged);
            base.ApplicationBar.StateChanged += new EventHandler<ApplicationBarStateChangedEventArgs>(this.OnApplicationBarStateChanged);
        }

        /// <summary>
        /// Saves the map center before search takes focus, so the current view can be restored
        /// later.
        /// </summary>
        private void OnOneSearchBoxGotFocus(object sender, RoutedEventArgs e)
        {
            this.SaveMapCenter();
        }

        /// <summary>
        /// A location picked in the search box becomes both the selected POI and the new map
        /// center. The dashboard is then hidden so the map shows full screen.
        /// </summary>
        private void OnOneSearchBoxLocationChanged(object sender, EventArgs e)
        {
            if (null != OneSearchBox)
            {
                // record the last changed location, which can apply to dismiss option in options.
                this._selectedPOI = OneSearchBox.ChangedLocation;

                MapCenter.Default.MapCenterLocation = OneSearchBox.ChangedLocation.Address.Location;
                _swipDownAnimate.PlayHiddenStateAnimation();
            }
        }

        /// <summary>
        /// Stores the map's center only when it is known. An unknown center never overwrites a good
        /// saved one.
        /// </summary>
        private void SaveMapCenter()
        {
            if (MapCenter.Default != null && this.MainMapControl != null && this.MainMapControl.CenterLocation != null && !(this.MainMapControl.CenterLocation.IsUnknown))
            {
                MapCenter.Default.MapCenterLocation = this.MainMapControl.CenterLocation;
            }
        }

        /// <summary>
        /// Handles start-tile launches through the "name" query value. My Maps hides the dashboard
        /// and shows the maps bar. My Places opens the second panorama item if there is one.
        /// OnNavigatedFrom removes the key so this does not run again on return.
        /// </summary>
        private void ParseShortcutsParameters()
        {
            string name = string.Empty;
            bool isHasToken = this.NavigationContext.QueryString.TryGetValue("name", out name);
            if (isHasToken)
            {
                if (name == StringResource.GetString("IDS_MYMAPS"))
                {
                    this._swipDownAnimate.PlayHiddenStateAnimation();
                    this.UpdateApplicationBar(string.Empty);
                }
                else if (name == StringResource.GetString("IDS_MYPLACES"))
                {
                    if (HomePanorama.Items.Count > 1)
                    {
                        HomePanorama.DefaultItem = HomePanorama.Items[1];
                        this.UpdateApplicationBar("Places");
                    }
                }
            }
        }

        /// <summary>
        /// Runs after the dashboard slides away. It shows the maps bar, clears the loading overlay,
        /// removes the map offset and hides the overlay top line, since IsShown is now false.
        /// </summary>
        public void OnHiddenCompleted(object sender, EventArgs e)
        {
            this.UpdateApplicationBar(string.Empty);
            this.StartupLoading.Visibility = Visibility.Collapsed;
            this._isContentShown = false;
            
            if (null != this.MainMapControl)
            {
                this.MainMapControl.VerticalOffset = 0;
                
                var overlap = this.MainMapControl.Overlap as CommonMapOverlap;
                if (null != overlap)
                {
                    overlap.IsTopLineEnabled = AlroviaApplication.Current.IsScout && this._swipDownAnimate.IsShown;
                }

                // log hybrid map data API request
                if (UIHelper.HybridMapAvailable())
                {
                    MISLogService.ReportGetMapData();
                }
            }
        }

        /// <summary>
        /// Runs after the dashboard slides back. It restores the last section's bar from the flags,
        /// shows the loading overlay again if login has not finished, and restores the map offset.
        /// </summary>
        public void OnShownCompleted(object sender, EventArgs e)
        {
            if (_isMyNav)
            {
                this.UpdateApplicationBar("Main");
            }
            else if (_isMyPlace)
            {
                this.UpdateApplicationBar("Places");
            }
            else
            {
                this.UpdateApplicationBar("Profile");
            }
            
            if (!AlroviaApplication.Current.IsLoginCompleted)
            {
                this.StartupLoading.Visibility = Visibility.Visible;
            }
            
            this._isContentShown = true;
            
            if (null != this.MainMapControl)
            {
                this.MainMapControl.VerticalOffset = MainMapVerticalOffset;

                var overlap = this.MainMapControl.Overlap as CommonMapOverlap;
                if (null != overlap)
                {
                    overlap.IsTopLineEnabled = AlroviaApplication.Current.IsScout && this._swipDownAnimate.IsShown;
                }
            }
        }

        /// <summary>
        /// This is the offset ratio that keeps the map's focus above the dashboard. It moves half
        /// the canvas height up by 54. For example, a 400-high canvas gives (200 - 54) / 200 =
        /// 0.73.
        /// </summary>
        private double CalculateMapVerticalRatio()
        {
            return ((this.HomePanoramaCanvas.Height / 2) - 54) / (this.HomePanoramaCanvas.Height / 2);
        }

        /// <summary>
        /// Only acts while the page is active and the map row has a new, nonzero height. For
        /// example, a 600 row gives a 600 canvas, a 600 - 108 = 492 panorama and an offset of (300
        /// - 54) / 300 = 0.82. Rows of 108 or less are recorded but not resized.
        /// </summary>
        private void OnHomePageLayoutUpdated(object sender, EventArgs e)
        {
            if (this.IsActive)
            {
                if (this.MapGridRow.ActualHeight > 0 && this.MapGridRow.ActualHeight != this.currentUIERHeight)
                {
                    if (this.MapGridRow.ActualHeight > HOME_PAGE_SHRINKED_MAP_HEIGHT)
                    {
                        this.HomePanoramaCanvas.Height = this.MapGridRow.ActualHeight;
                        this.HomePanorama.Height = this.MapGridRow.ActualHeight - HOME_PAGE_SHRINKED_MAP_HEIGHT;
                        this.MainMapVerticalOffset = (float)this.CalculateMapVerticalRatio();
                    }
                    // The height is recorded even when it is too small to resize, so the same
                    // small height is not checked again.
                    this.currentUIERHeight = this.MapGridRow.ActualHeight;
                }
            }
        }

        private void OnSettingsMenuClick(object sender, EventArgs e)
        {
            this.NavigationService.Navigate(new Uri(PageUri.SettingsPage, UriKind.Relative));
            KontagentLib.Kontagent.CustomEvent("Settings_Clicked", "Dashboard", 1);
        }

        /// <summary>
        /// Starts a fresh generic feedback session before showing the feedback page.
        /// </summary>
        private void OnFeedbackMenuClick(object sender, EventArgs e)
        {
            FeedbackSession.Current = new FeedbackSession();
            FeedbackSession.Current.feedbackType = "generic";
            FeedbackSession.Current.ShowFeedbackPage();
            KontagentLib.Kontagent.CustomEvent("Feedback_Clicked", "Dashboard", 1);
        }

        private void OnAboutMenuClick(object sender, EventArgs e)
        {
            this.NavigationService.Navigate(new Uri(PageUri.AboutPage, UriKind.Relative));
            KontagentLib.Kontagent.CustomEvent("About_Clicked", "Dashboard", 1);
        }

        /// <summary>
        /// Logs when the bar menu opens, tagged with the active area: map mode first, then the
        /// section. Opening the menu in the profile section logs nothing.
        /// </summary>
        private void OnApplicationBarStateChanged(object sender, ApplicationBarStateChangedEventArgs e)
        {
            if (true == e.IsMenuVisible)
            {
                if (!_swipDownAnimate.IsShown)
                {
                    KontagentLib.Kontagent.CustomEvent("More_Clicked", "Maps", 1);
                }
                else if (_isMyNav)
                {
                    KontagentLib.Kontagent.CustomEvent("More_Clicked", "Dashboard", 1);
                }
                else if (_isMyPlace)
                {
                    string pageName = AlroviaApplication.Current.IsScout ? "Nearby" : "Places";
                    KontagentLib.Kontagent.CustomEvent("More_Clicked", pageName, 1);
                }
            }
        }

        /// <summary>
        /// Runs once entry into the app is complete. The steps are in order: IsLoginCompleted must
        /// be true before TryToSetMapOptionButtons passes its guard, and menus stay disabled until
        /// this point.
        /// </summary>
        protected override async void OnEntryApplicationCompleted(NavigationEventArgs e)
        {
            this.ParseShortcutsParameters();

            await CheckAndSetupLockScreen();

            this.CheckPushNotificationService();

            this.EnableApplicationBars(true);

            this.searchShading.Visibility = Visibility.Collapsed;
            this.StartupLoading.Visibility = Visibility.Collapsed;

            AlroviaApplication.Current.IsLoginCompleted = true;

            this.TryToSetMapOptionButtons();

            // House ads load only in the Scout build, and only for users without the no-ads
            // premium feature.
            if (AlroviaApplication.Current.IsScout && !User.Current.IsFeatureAvailable(PremiumFeature.NoAds))
            {
                await Dashboard.LoadHouseAds();
            }

            // If a voice command purchase has just succeeded, the session is cleared before voice
            // command opens, so it opens only once.
            if ((PurchaseSession.Current != null) &&
                    PurchaseSession.Current.PurchaseSuccess &&
                    PurchaseType.VOICECOMMAND_PURCHASE.Equals(PurchaseSession.Current.Type))
            {
                PurchaseSession.Current = null;
                this.OneSearchBox.NavToVoiceCommand();
            }
        }

        /// <summary>
        /// Sets the default lock screen image once, on a fresh login. Preference 137 must be
        /// present, and the isolated-cache flag must not be set yet. The flag is written after the
        /// lock screen call, so later logins skip this.
        /// </summary>
        private async System.Threading.Tasks.Task CheckAndSetupLockScreen()
        {
            bool isAllowShowLockScreenAd = true;

            if (User.Current != null && User.Current.Preferences != null)
            {
                isAllowShowLockScreenAd = User.Current.Preferences.GetPreferenceItem(137) != null;
            }

            bool isAlreadyFirstTimeLockScreen = UIHelper.ReadObjectFromIsolatedCache<bool>("KEY_LOCKSCREEN_ENABLE");

            if (User.Current.IsFreshLogin && !isAlreadyFirstTimeLockScreen && isAllowShowLockScreenAd)
            {
                await UIHelper.LockHelper("DefaultLockScreen.jpg", true);
                UIHelper.AddObjectToIsolatedCache("KEY_LOCKSCREEN_ENABLE", true);
            }

        }

        /// <summary>
        /// Handles the popups this page raised, using their IDs. A left-button push answer turns
        /// push notifications on and stores the ON value in preference 133; any other answer turns
        /// them off and stores OFF. A "yes" on a map popup opens settings at the maps entry. Local
        /// settings are synced with the server after every popup.
        /// </summary>
        public override async void OnMessagePopupHiddenCompleted(object sender, DismissedEventArgs e)
        {
            CustomMessageBoxEx messageBox = sender as CustomMessageBoxEx;

            if (messageBox.ID == (int)MessagePopupType.PushNotificationConfirmationPopup)
            {
                if (e.Result == CustomMessageBoxResult.LeftButton)
                {
                    PushNotificationServices.TurnOnPushNotification();
                    User.Current.Preferences.SetPreference(133, ((int)PushNotificationStatus.ON).ToString());
                }
                else
                {
                    PushNotificationServices.TurnOffPushNotification();
                    User.Current.Preferences.SetPreference(133, ((int)PushNotificationStatus.OFF).ToString());
                }
            }
            else if (messageBox.ID == (int)MessagePopupType.MapInvalidPopup || messageBox.ID == (int)MessagePopupType.MapUpgradeConfirmationPopup)
            {
                if (e.Result == CustomMessageBoxResult.LeftButton)
                {
                    NavigationService.Navigate(new Uri(PageUri.SettingsPage + "?entry=maps", UriKind.Relative));
                }
            }

            base.OnMessagePopupHiddenCompleted(sender, e);

            await User.Current.SyncLocalSettingDataWithServerAsync();

        }

        /// <summary>
        /// Back first marks any running search as canceled. In full-screen map mode it brings the
        /// dashboard back and cancels the back press. Otherwise it logs the section, then returns
        /// to the first panorama item if another one is selected, which also cancels. Only back
        /// from the first item can leave the page.
        /// </summary>
        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            base.OnBackKeyPress(e);

            if (null != SearchSession.Current)
            {
                SearchSession.Current.IsSearchCanceled = true;
            }

            if (!e.Cancel)
            {
                if (!this._swipDownAnimate.IsShown)
                {
                    this._swipDownAnimate.PlayShownStateAnimation();
                    e.Cancel = true;
                    KontagentLib.Kontagent.CustomEvent("Back_Clicked", "Maps", 1);
                    return;
                }
                else if (_isMyNav)
                {
                    KontagentLib.Kontagent.CustomEvent("Back_Clicked", "Dashboard", 1);
                }
                else if (_isMyPlace)
                {
                    KontagentLib.Kontagent.CustomEvent("Back_Clicked", "Nearby", 1);
                }
                else
                {
                    KontagentLib.Kontagent.CustomEvent("Back_Clicked", "MyProfile", 1);
                }
            }

            // This check runs even when the base or map mode has already decided, so back always
            // returns to the first panorama item before the app can exit.
            if (HomePanorama.Items.Count > 0 && HomePanorama.SelectedItem != HomePanorama.Items[0])
            {
                HomePanorama.DefaultItem = HomePanorama.Items[0];
                this.UpdateApplicationBar("Main");
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Handles a successful reverse geocode started by a map hold. It wraps the address in a
        /// POI with the "Geocoding" category, names it from its address when it has no name, opens
        /// the address detail page, and keeps the POI selected so the map pins it again on return.
        /// </summary>
        public override void OnServiceSucceed(object sender, AsyncOperationResult e)
        {
            if (typeof(ReverseGeocodingResult) == e.GetType())
            {
                var result = e as ReverseGeocodingResult;
                var poi = new POI() { Address = result.Result, Category = "Geocoding" };

                AddrDetailSession.Current = new AddrDetailSession();
                AddrDetailSession.Current.DetailAddress = poi;

                if (null != poi && string.IsNullOrEmpty(poi.Name))
                {
                    poi.Name = poi.Address.ExtractName();
                }

                AddrDetailSession.Current.ShowAddrDetailPage();

                _selectedPOI = poi;
            }
        }

        /// <summary>
        /// The startup loading overlay is shown before the base loads content.
        /// OnEntryApplicationCompleted hides it again.
        /// </summary>
        public override void OnLoadContent(NavigationEventArgs e)
        {
            this.StartupLoading.Visibility = Visibility.Visible;

            base.OnLoadContent(e);
        }

        public override void Refresh()
        {
            this.OneSearchBox.SearchText = string.Empty;
            this.OneSearchBox.SearchHintText = StringResource.GetString("IDS_SEARCH_HINTTEXT");
            base.Refresh();
        }

        /// <summary>
        /// When leaving, the page saves zoom and center, removes favorite pins if this page started
        /// the navigation, and clears the shortcut key and search text.
        /// </summary>
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            this.SaveMapParameters();
            this.SaveMapCenter();

            this.RemoveAllFavoritesIcons(e);

            this.NavigationContext.QueryString.Remove("name");

            this.OneSearchBox.SearchText = string.Empty;
            this.OneSearchBox.SearchHintText = StringResource.GetString("IDS_SEARCH_HINTTEXT");

            base.OnNavigatedFrom(e);
        }

        /// <summary>
        /// Network-dependent search and places UI is refreshed here and on every network change,
        /// before the base handlers run.
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            this.UpdateNetworkChangeStatus();

            base.OnNavigatedTo(e);
        }

        public override void OnLostNetwork(object sender, EventArgs e)
        {
            this.UpdateNetworkChangeStatus();

            base.OnLostNetwork(sender, e);
        }

        public override void OnGotNetWork(object sender, EventArgs e)
        {
            this.UpdateNetworkChangeStatus();

            base.OnGotNetWork(sender, e);

        }

        /// <summary>
        /// Reapplies the vertical offset for the current mode when the page loads again.
        /// </summary>
        protected override void OnPageLoaded(object sender, RoutedEventArgs e)
        {
            if (this.MainMapControl != null)
            {
                this.MainMapControl.VerticalOffset = _isContentShown ? MainMapVerticalOffset : 0;
            }
        }

        private void UpdateNetworkChangeStatus()
        {
            UIHelper.SetSearchBoxHintText(OneSearchBox);
            OneSearchBox.UpdateDSRIcon();
            PlacesHome.CheckItemsEnableOrDisable();
        }

        /// <summary>
        /// A long press starts a reverse geocode of the pressed point only at zoom level 6 or
        /// lower, with a loading popup shown meanwhile. The result is handed to
        /// AsyncOperationCompleted; the page's OnServiceSucceed and OnServiceErrorOccurred both
        /// branch on ReverseGeocodingResult.
        /// </summary>
        private async void OnMapControl_Hold(object sender, GeoCoordinate e)
        {
            if (this.MainMapControl.ZoomLevel <= 6)
            {
                this.ShowLoadingPopup(StringResource.GetString("IDS_VERIFY_ADDRESS"), true);
                var geocoder = new Geocoder();
                var geocodingResult = await geocoder.ReverseGeocodingAsync(e);
                this.HideLoadingPopup();

                this.AsyncOperationCompleted(geocodingResult);
            }
        }

        /// <summary>
        /// An incident with no cross street or no message shows nothing. Otherwise the cross street
        /// and the message are joined with a newline, or the message is shown alone when the cross
        /// street is empty.
        /// </summary>
        private void OnMapControl_IncidentTapped(object sender, MapIncident e)
        {
            if (null == e.CrossStreet || null == e.Message)
            {
                return;
            }
            this.ShowMessagePopup(e.CrossStreet + (e.CrossStreet.Length == 0 ? "" : "\n") + e.Message, StringResource.GetString("IDS_TRAFFIC_DETAILS"), null);

        }

        /// <summary>
        /// A failed reverse geocode shows a small "no address found" popup with a dismiss action
        /// that does nothing. Every other failure goes to the base handler.
        /// </summary>
        public override void OnServiceErrorOccurred(object sender, AsyncOperationResult e)
        {
            if (e is ReverseGeocodingResult)
            {
                this.ShowMessagePopup(StringResource.GetString("IDS_MESSAGE_NO_ADDRESS_FOUND"), "", new CustomMessagePopupParams() { ID = (int)MessagePopupType.NoGeocoderResultPopup, LeftButtonContent = StringResource.GetString("IDS_OK"), IsLeftButtonEnabled = true, IsFullScreen = false, DismissedAction = (obj, args) => { return; } });
            }
            else
            {
                base.OnServiceErrorOccurred(sender, e);
            }
        }

        /// <summary>
        /// Ignores selection changes that add nothing or that add something other than a
        /// PanoramaItem. It saves the map center and then picks the bar from the item's string Tag.
        /// </summary>
        private void Panorama_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count < 1)
            {
                return;
            }

            if (!(e.AddedItems[0] is PanoramaItem))
            {
                return;
            }

            var panoramaItem = (PanoramaItem)e.AddedItems[0];

            this.SaveMapCenter();

            string tag = (string)panoramaItem.Tag;
            this.UpdateApplicationBar(tag);
        }

        /// <summary>
        /// A hidden three-tap sequence on the startup loading border opens the secret settings
        /// page. The taps must land in the top-left 20%, then the bottom-right 20%, then the middle
        /// 40–60% box. On a 480x800 border that means x&lt;96 and y&lt;160, then x&gt;384 and
        /// y&gt;640, then 192&lt;x&lt;288 and 320&lt;y&lt;480. Any miss stops the sequence for good
        /// on this page instance.
        /// </summary>
        private void OnStartupLoading_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            Border startupLoadingBorder = sender as Border;
            if (!_isSecretInputFailed)
            {
                if (_secretValidCount == 0)
                {
                    Point pt = e.GetPosition(startupLoadingBorder);
                    if (pt.X < startupLoadingBorder.ActualWidth * 2 / 10 && pt.Y < startupLoadingBorder.ActualHeight * 2 / 10)
                    {
                        _secretValidCount++;
                    }
                    else
                    {
                        _isSecretInputFailed = true;
                    }
                }
                else if (_secretValidCount == 1)
                {
                    Point pt = e.GetPosition(startupLoadingBorder);
                    if (pt.X > startupLoadingBorder.ActualWidth * 8 / 10 && pt.Y > startupLoadingBorder.ActualHeight * 8 / 10)
                    {
                        _secretValidCount++;
                    }
                    else
                    {
                        _isSecretInputFailed = true;
                    }
                }
                else if (_secretValidCount == 2)
                {
                    Point pt = e.GetPosition(startupLoadingBorder);
                    if (pt.X > startupLoadingBorder.ActualWidth * 4 / 10 && pt.Y > startupLoadingBorder.ActualHeight * 4 / 10
                        && pt.X < startupLoadingBorder.ActualWidth * 6 / 10 && pt.Y < startupLoadingBorder.ActualHeight * 6 / 10)
                    {
                        _secretValidCount++;
                        this.NavigationService.Navigate(new Uri(PageUri.SecretSettingsMainPage, UriKind.Relative));
                    }
                    else
                    {
                        _isSecretInputFailed = true;
                    }
                }
            }
        }

        #region Favorite

        /// <summary>
        /// Adds favorite pins once the map is ready and favorites are loaded, if none are shown yet
        /// and the user's favorites-on-map preference is on. It is called from both map-ready and
        /// favorites-sync completion, so whichever comes last adds the pins.
        /// </summary>
        private void TryToAddFavoriteIconsOnMap()
        {
            if (null != this.MainMapControl && this.MainMapControl.IsInitializationCompleted && !this._isDisplayFavoriteIcons && _isFavoriteLoaded)
            {
                bool isFavoriteOnMapOn = User.Current.Preferences.IsFavoriteOnMap;
                if (isFavoriteOnMapOn)
                {
                    this.AddFavoriteAnnotations();
                    this._isDisplayFavoriteIcons = true;
                }
            }
        }

        /// <summary>
        /// The screen scale factor is read before Task.Run, so the background loop does not touch
        /// UI objects for it. Items marked DELETED are skipped, but the original index i is kept so
        /// each pin's name matches its position in the favorites list.
        /// </summary>
        private async void AddFavoriteAnnotations()
        {
            double scaleFactor = System.Windows.Application.Current.Host.Content.ScaleFactor;

            await System.Threading.Tasks.Task.Run(() =>
            {
                if (User.Current != null && this.MainMapControl != null)
                {
                    int count = User.Current.Favorites[0].Items.Count;
                    for (int i = 0; i < count; i++)
                    {
                        if (User.Current.Favorites[0].Items[i].Status != SyncableStatus.DELETED)
                        {
                            AddOneAnnotation(User.Current.Favorites[0].Items[i].Content as POI, i, scaleFactor);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Builds one raster pin for a favorite. The pin is named by its list index, anchored at
        /// the horizontal center and top edge, and uses the Scout asset in the Scout build. The
        /// location is copied into a new GeoCoordinate.
        /// </summary>
        private void AddOneAnnotation(POI poi, int index, double scaleFactor)
        {
            if (null != poi)
            {
                string img = "favorite_on_map_pin.png";
                if (AlroviaApplication.Current.IsScout)
                {

                    img = "favorite_on_map_pin_scout.png";
                }
                var annotation = new MapAnnotation()
                {
                    Asset = @img, 
                    Location = new GeoCoordinate()
                    {
                        Latitude = poi.Address.Location.Latitude,
                        Longitude = poi.Address.Location.Longitude,
                        Altitude = poi.Address.Location.Altitude
                    }
                };

                // The pin size is 69x78 at scale factor 150 and is scaled in proportion with
                // rounding for other factors. For example, at 100 it is floor(46 + 0.5) = 46 by
                // floor(52 + 0.5) = 52, and at 160 it is 74 by 83.
                int width = 69;
                int height = 78;

                if ((int)scaleFactor != 150)
                {
                    width = (int)Math.Floor(69 * scaleFactor / 150 + 0.5);
                    height = (int)Math.Floor(78 * scaleFactor / 150 + 0.5);
                }

                annotation.Name = index.ToString();
                annotation.ZOrder = MapAnnotationDisplayOrder.FavoritesOnMap;
                annotation.Type = MapAnnotationType.Raster;
                annotation.PivotX = 0.5f;
                annotation.PivotY = 0;
                annotation.Width = width;
                annotation.Height = height;
                annotation.IsClickable = true;
                annotation.Click = this.OnAnnotationClick;
                this.MainMapControl.AddAnnotation(annotation);
            }
        }

        /// <summary>
        /// Pin clicks pass the pin name. "poi.unfocused" opens the selected POI. Any other name is
        /// parsed as a favorites index, and one that does not parse becomes 0, the first favorite.
        /// Indexes at or past the list count are ignored.
        /// </summary>
        private void OnAnnotationClick(object sender, string e)
        {
            if (null != e && e.Length > 0 && null != User.Current)
            {
                if (e == "poi.unfocused" && null != this._selectedPOI)
                {
                    this.NavigateToDetailPage(this._selectedPOI);
                }
                else
                {
                    int index = 0;
                    int.TryParse(e, out index);
                    if (index < User.Current.Favorites[0].Items.Count)
                    {
                        POI poi = User.Current.Favorites[0].Items[index].Content as POI;
                        this.NavigateToDetailPage(poi);
                    }
                }
            }
        }

        /// <summary>
        /// A POI whose Identity parses to a positive number opens the POI detail page. An empty,
        /// non-numeric or non-positive identity opens the address detail page instead.
        /// </summary>
        private void NavigateToDetailPage(POI poi)
        {
            if (null != poi)
            {
                long identityResult = 0;
                long.TryParse(poi.Identity, out identityResult);
                if (identityResult > 0)
                {
                    this.EnterPOIDetailPage(poi);
                    return;
                }

                this.EnterAddressPage(poi);
            }
            
        }

        /// <summary>
        /// The detail page opens in Favorite mode when the POI has the "Favorite" category, and in
        /// plain Address mode otherwise.
        /// </summary>
        private void EnterAddressPage(POI poi)
        {
            AddrDetailSession.Current = new AddrDetailSession();
            AddrDetailSession.Current.DetailAddress = poi;
            if (poi.HasCategory("Favorite"))
            {
                AddrDetailSession.Current.FromType = AddrDetailPageType.Favorite;
            }
            else
            {
                AddrDetailSession.Current.FromType = AddrDetailPageType.Address;
            }

            AddrDetailSession.Current.ShowAddrDetailPage();
        }

        /// <summary>
        /// Opens the POI detail page from a new session marked as coming from favorites.
        /// </summary>
        private void EnterPOIDetailPage(POI poi)
        {
            POIDetailSession.Current = new POIDetailSession();
            POIDetailSession.Current.FromType = POIDetailFromType.Favorite;
            POIDetailSession.Current.POI = poi;

            POIDetailSession.Current.GoToPOIDetailPage();
        }

        /// <summary>
        /// Pins are removed only when this page started the navigation. Clearing the flag lets
        /// TryToAddFavoriteIconsOnMap add them again later.
        /// </summary>
        private void RemoveAllFavoritesIcons(NavigationEventArgs e)
        {
            if (e.IsNavigationInitiator)
            {
                if (this.MainMapControl != null)
                {
                    this.MainMapControl.RemoveAllAnnotations(MapAnnotationDisplayOrder.FavoritesOnMap);
                }
                this._isDisplayFavoriteIcons = false;
            }
        }

        /// <summary>
        /// The handler is attached only when a current user exists. If there is none, pins wait for
        /// the map-ready retry and the static loaded flag.
        /// </summary>
        private void RegisterFavoriteDataMonitor()
        {
            if (User.Current != null)
            {
                User.Current.SyncupFavoriteRecentsCompleted += this.OnSyncupFavoriteRecentsCompleted;
            }
        }

        /// <summary>
        /// This handler runs only once: it detaches itself, marks favorites as loaded (shared
        /// across page instances) and retries adding pins. If the flag was already set, it only
        /// detaches.
        /// </summary>
        private void OnSyncupFavoriteRecentsCompleted(object sender, EventArgs e)
        {
            if (null != User.Current)
            {
                User.Current.SyncupFavoriteRecentsCompleted -= this.OnSyncupFavoriteRecentsCompleted;
            }
            if (!_isFavoriteLoaded)
            {
                _isFavoriteLoaded = true;
                this.TryToAddFavoriteIconsOnMap();
            }
        }
        #endregion
    }
}
