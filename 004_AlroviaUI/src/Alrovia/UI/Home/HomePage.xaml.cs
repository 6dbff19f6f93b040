namespace Alrovia.UI.Home
{
    using System;
    using System.Collections.Generic;
    using System.Device.Location;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Microsoft.Phone.Controls;
    using Microsoft.Phone.Shell;
    using Alrovia.Foundation;
    using Alrovia.Foundation.Locationing;
    using Alrovia.Foundation.Primitives;
    using Alrovia.Service;
    using Alrovia.Service.Addressing;
    using Alrovia.Service.Logging;
    using Alrovia.Service.Map;
    using Alrovia.Service.MapDownload;
    using Alrovia.Service.Misc;
    using Alrovia.Service.User;
    using Alrovia.UI.Addressing;
    using Alrovia.UI.Application;
    using Alrovia.UI.Controls;
    using Alrovia.UI.Feedback;
    using Alrovia.UI.Map;
    using Alrovia.UI.Navigation;
    using Alrovia.UI.Purchase;
    using Alrovia.UI.Search;
    using Alrovia.UI.Settings;

    public class HomePage : AlroviaPhoneEntryPage
    {
        public const short ONE_BOX_SEARCH_HEIGHT = 72;

        public const short HOME_PAGE_SHRINKED_MAP_HEIGHT = 108;

        private HomeViewModel _viewModel;

        private bool _isSecretInputFailed = false;

        private int _secretValidCount = 0;

        private SwipeDownAnimationHelper _swipDownAnimate;

        private bool _isMyNav = true;

        private bool _isMyPlace;

        private ApplicationBar _driveToAppbar = new ApplicationBar();

        private ApplicationBar _placesAppbar = new ApplicationBar();

        private ApplicationBar _mapsAppbar = new ApplicationBar();

        private ApplicationBar _myProfileAppbar = new ApplicationBar();

        ////for shortcuts
        private ApplicationBarMenuItem _shortcutsMyNavAppBarItem = null;

        private ApplicationBarMenuItem _shortcutsMyMapsAppBarItem = null;

        private ApplicationBarMenuItem _shortcutsMyPlacesAppBarItem = null;

        // For downloadMaps
        private ApplicationBarMenuItem _downloadMapsAppBarItem = null;

        private bool _isDisplayFavoriteIcons = false;

        private bool _isContentShown = true;

        private static bool _isFavoriteLoaded = false;

        private static HomePage _regionStatusSubscriber;

        private POI _selectedPOI;

        private bool _isVehicleFollowed;

        private double currentUIERHeight;

        internal System.Windows.Controls.Grid LayoutRoot;

        internal System.Windows.Controls.RowDefinition SearchBoxRow;

        internal System.Windows.Controls.RowDefinition MapGridRow;

        internal Alrovia.UI.Search.SearchBoxControl OneSearchBox;

        internal System.Windows.Controls.Border searchShading;

        internal System.Windows.Controls.Grid mainGrid;

        internal System.Windows.Controls.Canvas HomePanoramaCanvas;

        internal System.Windows.Controls.Image ImageDown;

        internal Microsoft.Phone.Controls.Panorama HomePanorama;

        internal Alrovia.UI.Addressing.DriveHomePage DriveHome;

        internal Alrovia.UI.Search.PlacesHomePage PlacesHome;

        internal System.Windows.Controls.Border StartupLoading;

        private bool _contentLoaded;

        public HomePage()
        {
            this.InitializeComponent();
            this.InitializeApplicationBar();
            this.OneSearchBox.SearchHintText = StringResource.GetString("IDS_SEARCH_HINTTEXT");
            this._swipDownAnimate = new SwipeDownAnimationHelper(this.HomePanoramaCanvas, this.ImageDown, this.HomePanorama);
            this._swipDownAnimate.HiddenCompleted += this.OnHiddenCompleted;
            this._swipDownAnimate.ShownCompleted += this.OnShownCompleted;
            this.LayoutUpdated += OnHomePage_LayoutUpdated;
            this._viewModel = new HomeViewModel();
            this.DataContext = this._viewModel;
            this.OneSearchBox.ParentPage = this;
            this.OneSearchBox.GotFocus += this.OnOneSearchBoxGotFocus;
            this.OneSearchBox.LocationChanged += this.OnOneSearchBoxLocationChanged;
            AlroviaPhonePage.RemoveBackEntriesOnNextPage = true;
            this.HomePanoramaCanvas.Tap += this.OnHomePanoramaCanvasTap;
            this.ImageDown.Tap += this.OnImageDownTap;

            this.RegisterFavoriteDataMonitor();
            MainMapPanel = mainGrid;

            if (_regionStatusSubscriber != null)
            {
                MapDownloadService.DownloadedRegionStatusChange -= _regionStatusSubscriber.MapDownloadServiceDownloadedRegionStatusChange;
            }

            _regionStatusSubscriber = this;
            MapDownloadService.DownloadedRegionStatusChange += this.MapDownloadServiceDownloadedRegionStatusChange;
        }

        private void MapDownloadServiceDownloadedRegionStatusChange(object sender, DownloadedMapRegionStatusChangeCode e)
        {
            switch (e)
            {
                case DownloadedMapRegionStatusChangeCode.UpgradeableMapFound:

                    this.ShowMessagePopup(StringResource.GetString("IDS_UPGRADE_POPUP_INFO"), StringResource.GetString("IDS_ALWAYS_THERE"), new CustomMessagePopupParams()
                    {
                        ID = 23,
                        LeftButtonContent = StringResource.GetString("IDS_YES"),
                        IsLeftButtonEnabled = true,
                        RightButtonContent = StringResource.GetString("IDS_NO"),
                        IsRightButtonEnabled = true
                    });
                    break;
                case DownloadedMapRegionStatusChangeCode.MapDataInvalid:
                case DownloadedMapRegionStatusChangeCode.MapDataOutDated:

                    this.ShowMessagePopup(StringResource.GetString("IDS_MAP_INVALID_POPUP_INFO"), StringResource.GetString("IDS_ALWAYS_THERE"), new CustomMessagePopupParams()
                    {
                        ID = 24,
                        LeftButtonContent = StringResource.GetString("IDS_YES"),
                        IsLeftButtonEnabled = true,
                        RightButtonContent = StringResource.GetString("IDS_NO"),
                        IsRightButtonEnabled = true
                    });

                    break;
                default:
                    break;
            }
        }

        private void OnSyncupPreferenceCompleted(object sender, EventArgs e)
        {
            User.Current.SyncupPreferenceCompleted -= new EventHandler(OnSyncupPreferenceCompleted);
            if (MainMapControl != null && MainMapControl.IsInitializationCompleted)
            {
                MainMapControl.ColorMode = User.Current.Preferences.MapColorMode;
                this.TryToSetMapOptionButtons();
            }
        }

        protected override void OnMapEngineInitializationCompleted(object sender, EventArgs e)
        {
            CommonMapOverlap overlap = new CommonMapOverlap(this.MainMapControl, 0);
            overlap.IsTopLineEnabled = false;
            overlap.IsOptionButtonsEnabled = false;
            this.MainMapControl.Overlap = overlap;
            this.MainMapControl.IsFromHomePage = true;
            this.MainMapControl.Holding += OnMapControlHold;
            this.MainMapControl.IncidentTapped += this.OnMapControlIncidentTapped;
            User.Current.SyncupPreferenceCompleted += new EventHandler(OnSyncupPreferenceCompleted);
            this.TryToSetMapCenterAndZoomLevel();
            this.TryToAddFavoriteIconsOnMap();
        }

        public override void OnLocationUpdated(object sender, LocationProviderArgs e)
        {
            if (MainMapControl != null && MainMapControl.IsInitializationCompleted && (!_isVehicleFollowed))
            {
                _isVehicleFollowed = true;
                MainMapControl.FollowVehicle(0);
            }
        }

        public override void OnLoadContent(System.Windows.Navigation.NavigationEventArgs e)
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

        private void SaveMapParameters()
        {
            if (this.MainMapControl != null)
            {
                MainMapZoomLevel = this.MainMapControl.ZoomLevel;
            }
        }

        private void TryToSetMapOptionButtons()
        {
            if (this.MainMapControl != null && this.MainMapControl.IsInitializationCompleted && AlroviaApplication.Current.IsLoginCompleted && this.MainMapControl.Overlap != null)
            {
                ((CommonMapOverlap)this.MainMapControl.Overlap).LoadMapOptionsFromCache();
                ((CommonMapOverlap)this.MainMapControl.Overlap).UpdateTrafficLayerPanelStatus();
                ((CommonMapOverlap)this.MainMapControl.Overlap).MapProvider = AlroviaService.ProductInfo.CopyRight;
                ((CommonMapOverlap)this.MainMapControl.Overlap).UpdateUI();
            }
        }

        private void TryToSetMapCenterAndZoomLevel()
        {
            if (this.MainMapControl != null && this.MainMapControl.IsInitializationCompleted)
            {
                MainMapControl.VerticalOffset = _isContentShown ? MainMapVerticalOffset : 0;
                MainMapControl.ZoomLevel = 4;
                if (this._selectedPOI != null && !User.Current.Favorites.IsFavorite(this._selectedPOI))
                {
                    MapAnnotation poiAnnotation = MapAnnotaionHelper.CreatePOIAnnotation(false);
                    poiAnnotation.Location = this._selectedPOI.Address.Location;
                    poiAnnotation.IsClickable = true;
                    poiAnnotation.Click += this.OnAnnotationClick;
                    this.MainMapControl.AddAnnotation(poiAnnotation);
                    this._isVehicleFollowed = true;
                }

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

        private void OnHomePanoramaCanvasTap(object sender, GestureEventArgs e)
        {
            this.StartupLoading.Visibility = Visibility.Collapsed;
            if (this._isContentShown && e.OriginalSource == this.HomePanoramaCanvas)
            {
                KontagentLib.Kontagent.CustomEvent("Map_Clicked", "Dashboard", 1);
            }
        }

        private void OnImageDownTap(object sender, GestureEventArgs e)
        {
            if (this._isContentShown)
            {
                KontagentLib.Kontagent.CustomEvent("Down_Arrow_Clicked", "Maps", 1);
            }
            else
            {
                KontagentLib.Kontagent.CustomEvent("Up_Arrow_Clicked", "Maps", 1);
            }
        }

        private void InitializeApplicationBar()
        {
            ApplicationBarMenuItem settingsMenuItem = new ApplicationBarMenuItem() { Text = StringResource.GetString("IDS_SETTINGS") };
            settingsMenuItem.Click += new EventHandler(this.OnSettingsMenu_Click);

            ApplicationBarMenuItem reportProblemMenuItem = new ApplicationBarMenuItem() { Text = StringResource.GetString("IDS_FEEDBACK_LOWER") };
            reportProblemMenuItem.Click += new EventHandler(this.OnFeedbackMenu_Click);

            this._downloadMapsAppBarItem = new ApplicationBarMenuItem() { Text = StringResource.GetString("IDS_DOWNLOAD_MAPS") };
            this._downloadMapsAppBarItem.Click += new EventHandler(this.OnDownloadMaps_Click);

            this._shortcutsMyNavAppBarItem = new ApplicationBarMenuItem() { Text = StringResource.GetString("IDS_SHORTCUTS_MYNAV") };
            this._shortcutsMyNavAppBarItem.Click += new EventHandler(this.OnShortcutsPinNavClick);

            this._shortcutsMyMapsAppBarItem = new ApplicationBarMenuItem() { Text = StringResource.GetString("IDS_SHORTCUTS_MYMAPS") };
            this._shortcutsMyMapsAppBarItem.Click += new EventHandler(this.OnShortcutsPinMapsClick);

            this._shortcutsMyPlacesAppBarItem = new ApplicationBarMenuItem() { Text = StringResource.GetString("IDS_SHORTCUTS_MYPLACES") };
            this._shortcutsMyPlacesAppBarItem.Click += new EventHandler(this.OnShortcutsPinPlacesClick);

            _driveToAppbar.Opacity = base.ApplicationBar.Opacity;
            _driveToAppbar.Mode = ApplicationBarMode.Minimized;
            _driveToAppbar.MenuItems.Add(settingsMenuItem);

            if (!MapDownloadService.IsHybridMapCanUse)
            {
                _driveToAppbar.MenuItems.Add(_downloadMapsAppBarItem);
            }

            _driveToAppbar.MenuItems.Add(reportProblemMenuItem);
            _driveToAppbar.MenuItems.Add(_shortcutsMyNavAppBarItem);


            _placesAppbar.Opacity = base.ApplicationBar.Opacity;
            _placesAppbar.Mode = ApplicationBarMode.Minimized;
            _placesAppbar.MenuItems.Add(settingsMenuItem);

            if (!MapDownloadService.IsHybridMapCanUse)
            {
                _placesAppbar.MenuItems.Add(_downloadMapsAppBarItem);
            }

            _placesAppbar.MenuItems.Add(reportProblemMenuItem);
            _placesAppbar.MenuItems.Add(_shortcutsMyPlacesAppBarItem);

            _mapsAppbar.Opacity = base.ApplicationBar.Opacity;
            _mapsAppbar.Mode = ApplicationBarMode.Minimized;
            _mapsAppbar.MenuItems.Add(settingsMenuItem);

            if (!MapDownloadService.IsHybridMapCanUse)
            {
                _mapsAppbar.MenuItems.Add(_downloadMapsAppBarItem);
            }

            _mapsAppbar.MenuItems.Add(reportProblemMenuItem);
            _mapsAppbar.MenuItems.Add(_shortcutsMyMapsAppBarItem);

            _myProfileAppbar.Opacity = base.ApplicationBar.Opacity;
            _myProfileAppbar.Mode = ApplicationBarMode.Minimized;
            _myProfileAppbar.MenuItems.Add(settingsMenuItem);

            if (!MapDownloadService.IsHybridMapCanUse)
            {
                _myProfileAppbar.MenuItems.Add(_downloadMapsAppBarItem);
            }

            _myProfileAppbar.MenuItems.Add(reportProblemMenuItem);
            base.ApplicationBar = _driveToAppbar;
            this.EnableApplicationBars(false);
            base.ApplicationBar.StateChanged += new EventHandler<ApplicationBarStateChangedEventArgs>(this.OnApplicationBar_StateChanged);
        }

        ////for downloadmaps
        private void CheckDownloadMenuItem()
        {
            if (MapDownloadService.IsHybridMapCanUse)
            {
                if (_driveToAppbar.MenuItems.Contains(_downloadMapsAppBarItem))
                {
                    _driveToAppbar.MenuItems.Remove(_downloadMapsAppBarItem);
                }

                if (_placesAppbar.MenuItems.Contains(_downloadMapsAppBarItem))
                {
                    _placesAppbar.MenuItems.Remove(_downloadMapsAppBarItem);
                }

                if (_mapsAppbar.MenuItems.Contains(_downloadMapsAppBarItem))
                {
                    _mapsAppbar.MenuItems.Remove(_downloadMapsAppBarItem);
                }

                if (_myProfileAppbar.MenuItems.Contains(_downloadMapsAppBarItem))
                {
                    _myProfileAppbar.MenuItems.Remove(_downloadMapsAppBarItem);
                }
            }
            else
            {
                if (!_driveToAppbar.MenuItems.Contains(_downloadMapsAppBarItem))
                {
                    _driveToAppbar.MenuItems.Insert(1, _downloadMapsAppBarItem);
                }

                if (!_placesAppbar.MenuItems.Contains(_downloadMapsAppBarItem))
                {
                    _placesAppbar.MenuItems.Insert(1, _downloadMapsAppBarItem);
                }

                if (!_mapsAppbar.MenuItems.Contains(_downloadMapsAppBarItem))
                {
                    _mapsAppbar.MenuItems.Insert(1, _downloadMapsAppBarItem);
                }

                if (!_myProfileAppbar.MenuItems.Contains(_downloadMapsAppBarItem))
                {
                    _myProfileAppbar.MenuItems.Insert(1, _downloadMapsAppBarItem);
                }
            }
        }

        private void OnShortcutsPinNavClick(object sender, EventArgs e)
        {
            this._viewModel.CreateOrUpdateMyNavTile(ShortcutType.MyNav.ToString());
            KontagentLib.Kontagent.CustomEvent("Pin_to_Start_My_Nav_Clicked", "Dashboard", 1);
        }

        private void OnShortcutsPinMapsClick(object sender, EventArgs e)
        {
            this._viewModel.CreateOrUpdateMyMapsTile(ShortcutType.MyMaps.ToString());
            KontagentLib.Kontagent.CustomEvent("Pin_to_Start_My_Maps_Clicked", "Maps", 1);
        }

        private void OnShortcutsPinPlacesClick(object sender, EventArgs e)
        {
            this._viewModel.CreateOrUpdateMyPlacesTile(ShortcutType.MyPlace.ToString());
            KontagentLib.Kontagent.CustomEvent("Pin_to_Start_My_Places_Clicked", "Places", 1);
        }

        private void EnableApplicationBars(bool isEnabled)
        {
            base.ApplicationBar.IsMenuEnabled = isEnabled;
            this._driveToAppbar.IsMenuEnabled = isEnabled;
            this._placesAppbar.IsMenuEnabled = isEnabled;
            this._mapsAppbar.IsMenuEnabled = isEnabled;
            this._myProfileAppbar.IsMenuEnabled = isEnabled;
        }

        private void UpdateApplicationBar(string selectedItemTag)
        {
            if (selectedItemTag.Equals("Main"))
            {
                this._driveToAppbar.IsVisible = base.ApplicationBar.IsVisible;
                base.ApplicationBar = _driveToAppbar;
                this._isMyNav = true;
                this._isMyPlace = false;
            }
            else if (selectedItemTag.Equals("Places"))
            {
                this._placesAppbar.IsVisible = base.ApplicationBar.IsVisible;
                base.ApplicationBar = _placesAppbar;
                this._isMyPlace = true;
                this._isMyNav = false;
            }
            else if (selectedItemTag.Equals("Profile"))
            {
                this._myProfileAppbar.IsVisible = base.ApplicationBar.IsVisible;
                base.ApplicationBar = _myProfileAppbar;
                this._isMyNav = false;
                this._isMyPlace = false;
            }
            else
            {
                this._mapsAppbar.IsVisible = base.ApplicationBar.IsVisible;
                base.ApplicationBar = _mapsAppbar;
            }

            this.UpdateTileMenuItemStatus();

            base.ApplicationBar.StateChanged -= this.OnApplicationBar_StateChanged;
            base.ApplicationBar.StateChanged += this.OnApplicationBar_StateChanged;
        }

        private void OnOneSearchBoxGotFocus(object sender, RoutedEventArgs e)
        {
            this.SaveMapCenter();
        }

        private void OnOneSearchBoxLocationChanged(object sender, EventArgs e)
        {
            if (this.OneSearchBox != null)
            {
                this._selectedPOI = this.OneSearchBox.ChangedLocation;
                MapCenter.Default.MapCenterLocation = this.OneSearchBox.ChangedLocation.Address.Location;
                this._swipDownAnimate.PlayHiddenStateAnimation();
            }
        }

        private void SaveMapCenter()
        {
            if (MapCenter.Default != null && this.MainMapControl != null && this.MainMapControl.CenterLocation != null && (!this.MainMapControl.CenterLocation.IsUnknown))
            {
                MapCenter.Default.MapCenterLocation = this.MainMapControl.CenterLocation;
            }
        }

        private void ParseShortcutsParameters()
        {
            string name = string.Empty;

            if (this.NavigationContext.QueryString.TryGetValue("name", out name))
            {
                if (name == ShortcutType.MyMaps.ToString())
                {
                    this._swipDownAnimate.PlayHiddenStateAnimation();
                    this.UpdateApplicationBar(string.Empty);
                }
                else if (name == ShortcutType.MyPlace.ToString())
                {
                    if (this.HomePanorama.Items.Count > 1)
                    {
                        this.HomePanorama.DefaultItem = this.HomePanorama.Items[1];
                        this.UpdateApplicationBar("Places");
                    }
                }
            }
        }

        private void UpdateTileMenuItemStatus()
        {
            if (this._viewModel.IsTileExist(ShortcutType.MyNav.ToString()))
            {
                this._shortcutsMyNavAppBarItem.IsEnabled = false;
            }
            else
            {
                this._shortcutsMyNavAppBarItem.IsEnabled = true;
            }

            if (this._viewModel.IsTileExist(ShortcutType.MyPlace.ToString()))
            {
                this._shortcutsMyPlacesAppBarItem.IsEnabled = false;
            }
            else
            {
                this._shortcutsMyPlacesAppBarItem.IsEnabled = true;
            }

            if (this._viewModel.IsTileExist(ShortcutType.MyMaps.ToString()))
            {
                this._shortcutsMyMapsAppBarItem.IsEnabled = false;
            }
            else
            {
                this._shortcutsMyMapsAppBarItem.IsEnabled = true;
            }
        }

        public void OnHiddenCompleted(object sender, EventArgs e)
        {
            this.UpdateApplicationBar(string.Empty);
            this.StartupLoading.Visibility = Visibility.Collapsed;
            this._isContentShown = false;
            if (this.MainMapControl != null)
            {
                this.MainMapControl.VerticalOffset = 0.0f;
                if (UIHelper.HybridMapAvailable())
                {
                    MISLogService.ReportGetMapData();
                }
            }
        }

        public void OnShownCompleted(object sender, EventArgs e)
        {
            if (this._isMyNav)
            {
                this.UpdateApplicationBar("Main");
            }
            else if (this._isMyPlace)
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
            if (this.MainMapControl != null)
            {
                this.MainMapControl.VerticalOffset = MainMapVerticalOffset;
            }
        }

        private double CalculateMapVerticalRatio()
        {
            double ratio = (this.HomePanoramaCanvas.Height / 2 - 54) / (this.HomePanoramaCanvas.Height / 2);
            return ratio;
        }

        private void OnHomePage_LayoutUpdated(object sender, EventArgs e)
        {
            if (this.IsActive && this.MapGridRow.ActualHeight > 0 && this.MapGridRow.ActualHeight != currentUIERHeight)
            {
                if (this.MapGridRow.ActualHeight > HOME_PAGE_SHRINKED_MAP_HEIGHT)
                {
                    this.HomePanoramaCanvas.Height = this.MapGridRow.ActualHeight;
                    this.HomePanorama.Height = this.MapGridRow.ActualHeight - HOME_PAGE_SHRINKED_MAP_HEIGHT;
                    this.MainMapVerticalOffset = (float)this.CalculateMapVerticalRatio();
                }

                currentUIERHeight = this.MapGridRow.ActualHeight;
            }
        }

        private void OnSettingsMenu_Click(object sender, EventArgs e)
        {
            this.NavigationService.Navigate(new Uri(PageUri.SettingsPage, UriKind.Relative));
            KontagentLib.Kontagent.CustomEvent("Settings_Clicked", "Dashboard", 1);
        }

        private void OnFeedbackMenu_Click(object sender, EventArgs e)
        {
            FeedbackSession.Current = new Alrovia.UI.Feedback.FeedbackSession();
            FeedbackSession.Current.feedbackType = "generic";
            FeedbackSession.Current.ShowFeedbackPage();
            KontagentLib.Kontagent.CustomEvent("Feedback_Clicked", "Dashboard", 1);
        }

        private void OnAboutMenu_Click(object sender, EventArgs e)
        {
            this.NavigationService.Navigate(new Uri(PageUri.AboutPage, UriKind.Relative));
            KontagentLib.Kontagent.CustomEvent("About_Clicked", "Dashboard", 1);
        }

        ////for downloadmaps
        private void OnDownloadMaps_Click(object sender, EventArgs e)
        {
            this.NavigationService.Navigate(new Uri(PageUri.MapDownloadMainPage, UriKind.Relative));
            KontagentLib.Kontagent.CustomEvent("Settings_Clicked", "Dashboard", 1);
        }

        private void OnApplicationBar_StateChanged(object sender, ApplicationBarStateChangedEventArgs e)
        {
            if (e.IsMenuVisible)
            {
                if (!_swipDownAnimate.IsShown)
                {
                    KontagentLib.Kontagent.CustomEvent("More_Clicked", "Maps", 1);
                }
                else
                {
                    if (_isMyNav)
                    {
                        KontagentLib.Kontagent.CustomEvent("More_Clicked", "Dashboard", 1);
                    }
                    else if (_isMyPlace)
                    {
                        string place = AlroviaApplication.Current.IsScout ? "Nearby" : "Places";
                        KontagentLib.Kontagent.CustomEvent("More_Clicked", place, 1);
                    }
                }
            }
        }

        protected override void OnPageLoaded(object sender, RoutedEventArgs e)
        {
            this.ParseShortcutsParameters();
            if (this.MainMapControl != null)
            {
                MainMapControl.VerticalOffset = _isContentShown ? MainMapVerticalOffset : 0;
            }
        }

        protected override async void OnEntryApplicationCompleted(System.Windows.Navigation.NavigationEventArgs e)
        {
            await this.CheckAndSetupLockScreen();

            this.CheckPushNotificationService();
            this.EnableApplicationBars(true);
            this.searchShading.Visibility = Visibility.Collapsed;
            this.StartupLoading.Visibility = Visibility.Collapsed;
            AlroviaApplication.Current.IsLoginCompleted = true;
            this.TryToSetMapOptionButtons();

            if (!AlroviaApplication.Current.IsScout)
            {
                if (this._viewModel.IsTileExist(ShortcutType.MyNav.ToString()))
                {
                    this._viewModel.CreateOrUpdateMyNavTile(ShortcutType.MyNav.ToString());
                }

                if (this._viewModel.IsTileExist(ShortcutType.MyMaps.ToString()))
                {
                    this._viewModel.CreateOrUpdateMyMapsTile(ShortcutType.MyMaps.ToString());
                }

                if (this._viewModel.IsTileExist(ShortcutType.MyPlace.ToString()))
                {
                    this._viewModel.CreateOrUpdateMyPlacesTile(ShortcutType.MyPlace.ToString());
                }
            }

            this.UpdateTileMenuItemStatus();

            this.ResetNavigationSettings();

            if (PurchaseSession.Current != null && PurchaseSession.Current.PurchaseSuccess 
                && PurchaseType.VOICECOMMAND_PURCHASE.Equals(PurchaseSession.Current.Type))
            {
                PurchaseSession.Current = null;
                this.OneSearchBox.NavToVoiceCommand();
            }

            this.CheckDownloadMenuItem();
        }

        private void ResetNavigationSettings()
        {
            if (NavigationSession.Current != null)
            {
                SettingsUtil.UpdateRoutePlanningSettings();
            }
        }

        private async System.Threading.Tasks.Task CheckAndSetupLockScreen()
        {
            bool isFeatureAvailable = true;

            if ((User.Current != null) && (User.Current.Preferences != null))
            {
                isFeatureAvailable = (User.Current.Preferences.GetPreferenceItem(137) != null);
            }

            bool isUserSetDisableLockScreen = UIHelper.ReadObjectFromIsolatedCache<bool>("KEY_LOCKSCREEN_ENABLE");

            if ((User.Current.IsFreshLogin) && (!isUserSetDisableLockScreen) && isFeatureAvailable)
            {
                await UIHelper.LockHelper("DefaultLockScreen.jpg", true);

                UIHelper.AddObjectToIsolatedCache<bool>("KEY_LOCKSCREEN_ENABLE", true);
            }
        }

        public override async void OnMessagePopupHiddenCompleted(object sender, DismissedEventArgs e)
        {
            CustomMessageBoxEx customMessageBox = sender as CustomMessageBoxEx;
            if (customMessageBox.ID == 10)
            {
                if (e.Result == Microsoft.Phone.Controls.CustomMessageBoxResult.LeftButton)
                {
                    PushNotificationServices.TurnOnPushNotification();
                    User.Current.Preferences.SetPreference(133, ((int)ArriveDestinationModes.On).ToString());
                }
                else
                {
                    PushNotificationServices.TurnOffPushNotification();
                    User.Current.Preferences.SetPreference(133, ((int)ArriveDestinationModes.Off).ToString());
                }
            }
            else if (customMessageBox.ID == 23 || customMessageBox.ID == 24)
            {
                if (e.Result == Microsoft.Phone.Controls.CustomMessageBoxResult.LeftButton)
                {
                    this.NavigationService.Navigate(new Uri(PageUri.SettingsPage + "?entry=maps", UriKind.Relative));
                }
            }

            base.OnMessagePopupHiddenCompleted(sender, e);
            await User.Current.SyncLocalSettingDataWithServerAsync();
        }

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            base.OnBackKeyPress(e);
            if (SearchSession.Current != null)
            {
                SearchSession.Current.IsSearchCanceled = true;
            }

            if (!e.Cancel && !this._swipDownAnimate.IsShown)
            {
                this._swipDownAnimate.PlayShownStateAnimation();
                e.Cancel = true;
                KontagentLib.Kontagent.CustomEvent("Back_Clicked", "Maps", 1);
                return;
            }

            if (this._isMyNav)
            {
                KontagentLib.Kontagent.CustomEvent("Back_Clicked", "Dashboard", 1);
            }
            else if (this._isMyPlace)
            {
                KontagentLib.Kontagent.CustomEvent("Back_Clicked", "Places", 1);
            }
            else
            {
                KontagentLib.Kontagent.CustomEvent("Back_Clicked", "MyProfile", 1);
            }

            if (this.HomePanorama.Items.Count > 0 && this.HomePanorama.SelectedItem != this.HomePanorama.Items[0])
            {
                this.HomePanorama.DefaultItem = this.HomePanorama.Items[0];
                this.UpdateApplicationBar("Main");
                e.Cancel = true;
            }
        }

        public override void OnServiceSucceed(object sender, AsyncOperationResult e)
        {
            if (typeof(ReverseGeocodingResult) == e.GetType())
            {
                ReverseGeocodingResult result = (ReverseGeocodingResult)e as ReverseGeocodingResult;

                POI dropPOI = new POI()
                {
                    Address = result.Result,
                    Category = "Geocoding"
                };

                AddrDetailSession.Current = new AddrDetailSession();
                AddrDetailSession.Current.DetailAddress = dropPOI;
                if (dropPOI != null && string.IsNullOrEmpty(dropPOI.Name))
                {
                    dropPOI.Name = dropPOI.Address.ExtractName();
                }

                AddrDetailSession.Current.ShowAddrDetailPage();
                this._selectedPOI = dropPOI;
            }
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            this.SaveMapParameters();
            this.SaveMapCenter();
            this.RemoveAllFavoritesIcons(e);
            this.NavigationContext.QueryString.Remove("name");
            this._isVehicleFollowed = false;
            this.OneSearchBox.SearchText = string.Empty;
            this.OneSearchBox.SearchHintText = StringResource.GetString("IDS_SEARCH_HINTTEXT");
            base.OnNavigatedFrom(e);
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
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

        private void UpdateNetworkChangeStatus()
        {
            UIHelper.SetSearchBoxHintText(this.OneSearchBox);
            (this.OneSearchBox as SearchBoxControl).UpdateDSRIcon();
            this.PlacesHome.CheckItemsEnableOrDisable();
        }

        private async void OnMapControlHold(object sender, GeoCoordinate e)
        {
            if (Convert.ToDouble(this.MainMapControl.ZoomLevel) <= 6.0)
            {
                this.ShowLoadingPopup(StringResource.GetString("IDS_VERIFY_ADDRESS"), true);
                Geocoder geocoder = new Geocoder();
                ReverseGeocodingResult result = await geocoder.ReverseGeocodingAsync(e);
                this.HideLoadingPopup();
                this.AsyncOperationCompleted(result);
            }
        }

        private void OnMapControlIncidentTapped(object sender, MapIncident e)
        {
            if (e.CrossStreet != null && e.Message != null)
            {
                this.ShowMessagePopup(e.CrossStreet + (e.CrossStreet.Length == 0 ? "" : "\n") + e.Message, StringResource.GetString("IDS_TRAFFIC_DETAILS"), null);
            }
        }

        public override void OnServiceErrorOccurred(object sender, AsyncOperationResult e)
        {
            if (e is ReverseGeocodingResult)
            {
                this.ShowMessagePopup(StringResource.GetString("IDS_MESSAGE_NO_ADDRESS_FOUND"), string.Empty, new CustomMessagePopupParams()
                {
                    ID = 3,
                    LeftButtonContent = StringResource.GetString("IDS_OK"),
                    IsLeftButtonEnabled = true,
                    IsFullScreen = false,
                    DismissedAction = (obj, args) => { }
                });
            }
            else
            {
                base.OnServiceErrorOccurred(sender, e);
            }
        }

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

            PanoramaItem selectedPivotItem = (PanoramaItem)e.AddedItems[0];
            this.SaveMapCenter();
            string tag = (string)selectedPivotItem.Tag;
            this.UpdateApplicationBar(tag);
        }

        private void OnStartupLoadingTap(object sender, GestureEventArgs e)
        {
            Border enterUIERModeGesture = sender as Border;
            if (!this._isSecretInputFailed)
            {
                if (this._secretValidCount == 0)
                {
                    Point point = e.GetPosition(enterUIERModeGesture);

                    if (point.X < enterUIERModeGesture.ActualWidth * 2 / 10
                        && point.Y < enterUIERModeGesture.ActualHeight * 2 / 10)
                    {
                        this._secretValidCount++;
                    }
                    else
                    {
                        this._isSecretInputFailed = true;
                    }
                }
                else if (this._secretValidCount == 1)
                {
                    Point point = e.GetPosition(enterUIERModeGesture);

                    if (point.X > enterUIERModeGesture.ActualWidth * 8 / 10
                        && point.Y > enterUIERModeGesture.ActualHeight * 8 / 10)
                    {
                        this._secretValidCount++;
                    }
                    else
                    {
                        this._isSecretInputFailed = true;
                    }
                }
                else if (this._secretValidCount == 2)
                {
                    Point point = e.GetPosition(enterUIERModeGesture);

                    if (point.X > enterUIERModeGesture.ActualWidth * 4 / 10
                        && point.Y > enterUIERModeGesture.ActualHeight * 4 / 10
                        && point.X < enterUIERModeGesture.ActualWidth * 6 / 10
                        && point.Y < enterUIERModeGesture.ActualHeight * 6 / 10)
                    {
                        this._secretValidCount++;
                        this.NavigationService.Navigate(new Uri(PageUri.SecretSettingsMainPage, UriKind.Relative));
                    }
                    else
                    {
                        this._isSecretInputFailed = true;
                    }
                }
            }
        }

        private void TryToAddFavoriteIconsOnMap()
        {
            if (this.MainMapControl != null && this.MainMapControl.IsInitializationCompleted && (!this._isDisplayFavoriteIcons) && _isFavoriteLoaded)
            {
                bool isDisplayIcons = User.Current.Preferences.IsFavoriteOnMap;
                if (isDisplayIcons)
                {
                    this.AddFavoriteAnnotations();
                    this._isDisplayFavoriteIcons = true;
                }
            }
        }

        private async void AddFavoriteAnnotations()
        {
            double scaleFactor = Application.Current.Host.Content.ScaleFactor;
            await System.Threading.Tasks.Task.Run(
                () =>
                    {
                        if (User.Current != null && this.MainMapControl != null)
                        {
                            int favoriteCount = User.Current.Favorites[0].Items.Count;
                            for (int index = 0; index < favoriteCount; index++)
                            {
                                if (User.Current.Favorites[0].Items[index].Status != SyncableStatus.PendingDelete)
                                {
                                    this.AddOneAnnotation(User.Current.Favorites[0].Items[index].Content as POI, index, scaleFactor);
                                }
                            }
                        }
                    });
        }

        private void AddOneAnnotation(POI poi, int index, double scaleFactor)
        {
            if (poi != null)
            {
                string assetName = "favorite_on_map_pin.png";
                if (AlroviaApplication.Current.IsScout)
                {
                    assetName = "favorite_on_map_pin_scout.png";
                }

                MapAnnotation annotation = new MapAnnotation();
                annotation.Asset = assetName;
                annotation.Location = new GeoCoordinate()
                {
                    Latitude = poi.Address.Location.Latitude,
                    Longitude = poi.Address.Location.Longitude,
                    Altitude = poi.Address.Location.Altitude
                };
                int width = 69;
                int height = 78;
                int s = (int)scaleFactor;
                if (s != 150)
                {
                    width = (int)Math.Floor((69 * scaleFactor) / 150.0 + 0.5);
                    height = (int)Math.Floor((78 * scaleFactor) / 150.0 + 0.5);
                }

                annotation.Name = index.ToString();
                annotation.ZOrder = MapAnnotationDisplayOrder.FavoritesOnMap;
                annotation.Type = MapAnnotationType.Virtual;
                annotation.PivotX = 0.5f;
                annotation.PivotY = 0f;
                annotation.Width = width;
                annotation.Height = height;
                annotation.IsClickable = true;
                annotation.Click = this.OnAnnotationClick;
                this.MainMapControl.AddAnnotation(annotation);
            }
        }

        private void OnAnnotationClick(object sender, string e)
        {
            if (e != null && e.Length > 0 && User.Current != null)
            {
                if (e == "poi.unfocused" && this._selectedPOI != null)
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
                        KontagentLib.Kontagent.CustomEvent("MapFavorites_Pin_Clicked", "MapFavorites", 1);
                    }
                }
            }
        }

        private void NavigateToDetailPage(POI poi)
        {
            if (poi != null)
            {
                long tempID = 0;
                long.TryParse(poi.Identity, out tempID);
                if (tempID > 0)
                {
                    this.EnterPOIDetailPage(poi);
                }
                else
                {
                    this.EnterAddressPage(poi);
                }
            }
        }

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

        private void EnterPOIDetailPage(POI poi)
        {
            POIDetailSession.Current = new POIDetailSession();
            POIDetailSession.Current.FromType = POIDetailFromType.Favorite;
            POIDetailSession.Current.POI = poi;
            POIDetailSession.Current.GoToPOIDetailPage();
        }

        private void RemoveAllFavoritesIcons(System.Windows.Navigation.NavigationEventArgs e)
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

        private void RegisterFavoriteDataMonitor()
        {
            if (User.Current != null)
            {
                User.Current.SyncupFavoriteRecentsCompleted += new EventHandler(this.OnSyncupFavoriteRecentsCompleted);
            }
        }

        private void OnSyncupFavoriteRecentsCompleted(object sender, EventArgs e)
        {
            User.Current.SyncupFavoriteRecentsCompleted -= new EventHandler(this.OnSyncupFavoriteRecentsCompleted);

            if (!_isFavoriteLoaded)
            {
                _isFavoriteLoaded = true;
                TryToAddFavoriteIconsOnMap();
            }
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "5.0.1.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }

            _contentLoaded = true;

            System.Windows.Application.LoadComponent(this, new System.Uri("/Alrovia.UI;component/Home/HomePage.xaml", System.UriKind.Relative));
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            this.SearchBoxRow = ((System.Windows.Controls.RowDefinition)(this.FindName("SearchBoxRow")));
            this.MapGridRow = ((System.Windows.Controls.RowDefinition)(this.FindName("MapGridRow")));
            this.OneSearchBox = ((Alrovia.UI.Search.SearchBoxControl)(this.FindName("OneSearchBox")));
            this.searchShading = ((System.Windows.Controls.Border)(this.FindName("searchShading")));
            this.mainGrid = ((System.Windows.Controls.Grid)(this.FindName("mainGrid")));
            this.HomePanoramaCanvas = ((System.Windows.Controls.Canvas)(this.FindName("HomePanoramaCanvas")));
            this.ImageDown = ((System.Windows.Controls.Image)(this.FindName("ImageDown")));
            this.HomePanorama = ((Microsoft.Phone.Controls.Panorama)(this.FindName("HomePanorama")));
            this.DriveHome = ((Alrovia.UI.Addressing.DriveHomePage)(this.FindName("DriveHome")));
            this.PlacesHome = ((Alrovia.UI.Search.PlacesHomePage)(this.FindName("PlacesHome")));
            this.StartupLoading = ((System.Windows.Controls.Border)(this.FindName("StartupLoading")));
        }
    }
}
