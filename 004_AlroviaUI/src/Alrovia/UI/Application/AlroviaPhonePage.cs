/*
 * Base page for the app's phone pages: it connects each page to shared services (navigation
 * transitions, the map control, the location provider, network-availability and push-notification
 * events) and passes their events to virtual hooks that derived pages override. A static THIS
 * field holds the page most recently constructed or navigated to. The static network and location
 * handlers forward through THIS, so those events reach that page. OnNavigatedTo marks the page
 * active, attaches the map, loads content and refreshes the system tray; OnNavigatedFrom cancels
 * pending async results, detaches the map and saves state. Loading, message and inactive popups
 * hide the application bar while shown and try to restore it when closed, and the back key closes
 * them before any navigation happens.
 */
using System;
using System.Collections.Generic;
using System.Device.Location;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using Alrovia.Foundation.Locationing;
using Alrovia.Foundation.Network;
using Alrovia.Service;
using Alrovia.Service.Map;
using Alrovia.UI.Controls;
using System.ComponentModel;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Controls;
using Alrovia.Service.User;
using Alrovia.Service.Logging;
using Alrovia.Service.Misc;
using Coding4Fun.Phone.Controls;
using System.Windows.Resources;
using Alrovia.UI.Map;
using System.Windows.Threading;
using System.Windows.Media.Imaging;
using KontagentLib;

namespace Alrovia.UI.Application
{
    public class AlroviaPhonePage : PhoneApplicationPage
    {
        #region Page Transition

        /// <summary>
        /// Applied by the Loaded handler. It is copied from defaultTransitionStyle in the
        /// constructor, so a later change to the default reaches only pages constructed after that
        /// change.
        /// </summary>
        public PageTransitionStyle TransitionStyle { get; set; }

        /// <summary>
        /// Shared by every page. Pages read it only at construction time.
        /// </summary>
        private static PageTransitionStyle defaultTransitionStyle = PageTransitionStyle.Turnstile;

        /// <summary>
        /// Clears both transitions, so navigating to or from this page happens with no animation.
        /// </summary>
        private void DisableTransition()
        {
            TransitionService.SetNavigationInTransition(this, null);
            TransitionService.SetNavigationOutTransition(this, null);
        }

        /// <summary>
        /// Builds the in-transition, used when the page is navigated to, and the out-transition,
        /// used when leaving it. Forward covers new navigation and Backward covers back navigation.
        /// Any enum value not listed falls back to the same slide left/right pair as
        /// SlideLeftRight.
        /// </summary>
        private void SetTransitionStyle(PageTransitionStyle style)
        {
            var firstTransition = new NavigationInTransition();
            var secondTransition = new NavigationOutTransition();
            switch (style)
            {
                case PageTransitionStyle.SlideLeftRight:
                    firstTransition.Forward = new SlideTransition { Mode = SlideTransitionMode.SlideLeftFadeIn };
                    firstTransition.Backward = new SlideTransition { Mode = SlideTransitionMode.SlideRightFadeIn };
                    secondTransition.Forward = new SlideTransition { Mode = SlideTransitionMode.SlideLeftFadeOut };
                    secondTransition.Backward = new SlideTransition { Mode = SlideTransitionMode.SlideRightFadeOut };
                    break;
                case PageTransitionStyle.SlideUpDown:
                    firstTransition.Forward = new SlideTransition { Mode = SlideTransitionMode.SlideUpFadeIn };
                    firstTransition.Backward = new SlideTransition { Mode = SlideTransitionMode.SlideDownFadeIn };
                    secondTransition.Forward = new SlideTransition { Mode = SlideTransitionMode.SlideUpFadeOut };
                    secondTransition.Backward = new SlideTransition { Mode = SlideTransitionMode.SlideDownFadeOut };
                    break;
                case PageTransitionStyle.Rotate:
                    firstTransition.Forward = new RotateTransition { Mode = RotateTransitionMode.In180Counterclockwise };
                    firstTransition.Backward = new RotateTransition { Mode = RotateTransitionMode.In180Clockwise };
                    secondTransition.Forward = new RotateTransition { Mode = RotateTransitionMode.Out180Counterclockwise };
                    secondTransition.Backward = new RotateTransition { Mode = RotateTransitionMode.Out180Clockwise };
                    break;
                case PageTransitionStyle.Swivel:
                    // Swivel is the one style whose forward and backward modes differ in kind:
                    // full screen going forward, forward-in/out going back.
                    firstTransition.Forward = new SwivelTransition { Mode = SwivelTransitionMode.FullScreenIn };
                    firstTransition.Backward = new SwivelTransition { Mode = SwivelTransitionMode.ForwardIn };
                    secondTransition.Forward = new SwivelTransition { Mode = SwivelTransitionMode.FullScreenOut };
                    secondTransition.Backward = new SwivelTransition { Mode = SwivelTransitionMode.ForwardOut };
                    break;
                case PageTransitionStyle.Turnstile:
                    firstTransition.Forward = new TurnstileTransition { Mode = TurnstileTransitionMode.ForwardIn };
                    firstTransition.Backward = new TurnstileTransition { Mode = TurnstileTransitionMode.BackwardIn };
                    secondTransition.Forward = new TurnstileTransition { Mode = TurnstileTransitionMode.ForwardOut };
                    secondTransition.Backward = new TurnstileTransition { Mode = TurnstileTransitionMode.BackwardOut };
                    break;
                default:
                    firstTransition.Forward = new SlideTransition { Mode = SlideTransitionMode.SlideLeftFadeIn };
                    firstTransition.Backward = new SlideTransition { Mode = SlideTransitionMode.SlideRightFadeIn };
                    secondTransition.Forward = new SlideTransition { Mode = SlideTransitionMode.SlideLeftFadeOut };
                    secondTransition.Backward = new SlideTransition { Mode = SlideTransitionMode.SlideRightFadeOut };
                    break;
            }
            TransitionService.SetNavigationInTransition(this, firstTransition);
            TransitionService.SetNavigationOutTransition(this, secondTransition);
        }

        /// <summary>
        /// Strips transitions from every page currently loaded with transitions, then changes the
        /// default. Those pages keep their own TransitionStyle, which SetTransitionStyle applies
        /// again if they load again.
        /// </summary>
        public static void ChangeTransitionStrategy(PageTransitionStyle style)
        {
            foreach (AlroviaPhonePage page in transitionStack)
            {
                page.DisableTransition();
            }
            defaultTransitionStyle = style;
        }

        public bool IsContentLoaded { get; set; }

        public bool IsFromOtherApp { get; set; }

        public ViewModel ViewModel { get; set; }

        public bool SecretSettingsTriggerEnable { get; set; }

        public bool IsTransitionEnabled { get; set; }

        /// <summary>
        /// Set true in OnNavigatedTo and false in OnNavigatedFrom, so it is true only while this
        /// page is the current navigation target.
        /// </summary>
        public bool IsActive { get; set; }

        #endregion

        /// <summary>
        /// One-shot flag. The next page that reaches OnNavigatedTo outside a tombstone resume
        /// clears the whole back stack and resets the flag to false.
        /// </summary>
        public static bool RemoveBackEntriesOnNextPage = false;

        /// <summary>
        /// Preference key under which the user's answer to the location-permission popup is stored:
        /// "0" for allow, "1" for deny.
        /// </summary>
        private const int LocationAllowPreferenceKey = 132;

        private PopupContainer _popupContainer;
        private ProgressIndicator _progressIndicator;
        private LoadingPopup _loadingPopup;
        private CustomMessageBoxEx _messageBox;
        /// <summary>
        /// Set by ShowLoadingPopup. The back key dismisses the loading popup only while this is
        /// true.
        /// </summary>
        private bool _isCancellableOperation = true;
        /// <summary>
        /// While true, AsyncOperationCompleted drops the next result it receives. The back key and
        /// in-app navigation away set it; OnNavigatedTo and each completed result clear it.
        /// </summary>
        private bool _isAsyncOperationCanceled = false;
        /// <summary>
        /// The static event handlers below act on this page rather than on the page that
        /// subscribed, so they always reach the most recent constructed or navigated-to page.
        /// </summary>
        private static AlroviaPhonePage THIS;
        protected MapControl MainMapControl;

        protected float MainMapZoomLevel = -1;
        protected float MainMapVerticalOffset = 0.0f;
        protected bool MainMapVehicleEnable = true;
        /// <summary>
        /// Must be set by a derived page before OnNavigatedTo, or AddMapControlToPanel creates no
        /// map control.
        /// </summary>
        protected Panel MainMapPanel;

        public bool IsAsyncOperationCanceled 
        {
            get 
            {
                return _isAsyncOperationCanceled;
            }
            set 
            {
                _isAsyncOperationCanceled = value;
            }
        }    

        /// <summary>
        /// Sets THIS right away so static handlers have a target even before the first navigation.
        /// </summary>
        public AlroviaPhonePage()
        {
            THIS = this;
            // The application bar starts hidden. ShowApplicationBar later makes it visible only if
            // a derived page has added buttons or menu items.
            ApplicationBar = new ApplicationBar();
            ApplicationBar.IsVisible = false;
            _isAsyncOperationCanceled = false;
            SecretSettingsTriggerEnable = false;
            IsTransitionEnabled = true;
            IsActive = false;
            TransitionStyle = defaultTransitionStyle;
            Loaded += new RoutedEventHandler(AlroviaPhonePage_Loaded);
            Unloaded += AlroviaPhonePage_Unloaded;

            // Subscribed per instance and removed only in OnRemovedFromJournal. Every page still
            // in the journal therefore reacts to push updates.
            RegisterPushNotificationListener();

            // The handler is static, so removing before adding keeps exactly one subscription no
            // matter how many pages are constructed.
            NetworkInformation.NetworkAvailabilityChanged -= NetworkInformation_NetworkAvailabilityChanged;
            NetworkInformation.NetworkAvailabilityChanged += NetworkInformation_NetworkAvailabilityChanged;
        }

        /// <summary>
        /// Reads availability again instead of trusting the event arguments, and hands the result
        /// only to the page held in THIS.
        /// </summary>
        static void NetworkInformation_NetworkAvailabilityChanged(object sender, Microsoft.Phone.Net.NetworkInformation.NetworkNotificationEventArgs e)
        {
            if (NetworkInformation.IsNetworkAvailable)
            {
                THIS.OnGotNetWork(THIS, null);
            }
            else
            {
                THIS.OnLostNetwork(THIS, null);
            }
        }

        /// <summary>
        /// Creates the shared provider only once; later calls do nothing while
        /// LocationProvider.Default is non-null. The settings choose between the device provider, a
        /// fixed point taken from the configured latitude and longitude, or a provider pointed at
        /// the configured MViewer address.
        /// </summary>
        public void CreateLocationProvider()
        {
            if (LocationProvider.Default == null)
            {
                if (AlroviaApplication.Current.Settings.LocationType == AppSettings.LocationProviderType.EDeviceProvider)
                {
                    LocationProvider.Default = new DeviceLocationProvider();
                }
                else if (AlroviaApplication.Current.Settings.LocationType == AppSettings.LocationProviderType.FixPointProvider)
                {
                    LocationProvider.Default = new FixPointLocationProvider();
                    (LocationProvider.Default as FixPointLocationProvider).DefaultLat = AlroviaApplication.Current.Settings.DefaultLatitude;
                    (LocationProvider.Default as FixPointLocationProvider).DefaultLon = AlroviaApplication.Current.Settings.DefaultLongitude;
                }
                else
                {
                    LocationProvider.Default = new MViewerLocationProvider();
                    (LocationProvider.Default as MViewerLocationProvider).ServerIP = AlroviaApplication.Current.Settings.MViewer.Address;
                }
            }
        }

        /// <summary>
        /// Needs LocationProvider.Default to exist; call CreateLocationProvider first.
        /// </summary>
        public void UpdateLocationToSDK()
        {
            AlroviaService.UpdateLocationToSDK(LocationProvider.Default.LastKnown);
        }

        /// <summary>
        /// Keeps transitionStack limited to loaded pages, so ChangeTransitionStrategy affects only
        /// those.
        /// </summary>
        void AlroviaPhonePage_Unloaded(object sender, RoutedEventArgs e)
        {
            transitionStack.Remove(this);
        }

        /// <summary>
        /// Pages whose transitions were set in their Loaded handler and that have not yet unloaded.
        /// </summary>
        private static List<AlroviaPhonePage> transitionStack = new List<AlroviaPhonePage>();


        /// <summary>
        /// Runs on every load, so a page whose transitions were stripped by
        /// ChangeTransitionStrategy gets its own style back when it loads again.
        /// </summary>
        void AlroviaPhonePage_Loaded(object sender, RoutedEventArgs e)
        {
            if (IsTransitionEnabled)
            {
                SetTransitionStyle(TransitionStyle);
                transitionStack.Add(this);
            }

            // The derived hook runs after the transitions are in place.
            OnPageLoaded(sender, e);
        }

        #region Virtual Methods

        protected virtual void OnPageLoaded(object sender, RoutedEventArgs e)
        {

        }

        #endregion

        #region Map Control

        /// <summary>
        /// Called from OnNavigatedTo with MainMapPanel. It creates a control only when none exists,
        /// so navigating to the page repeatedly does not stack controls. The subscriptions connect
        /// map initialization and the follow-vehicle tap back to this page.
        /// </summary>
        protected void AddMapControlToPanel(Panel mapPanel) 
        {
            if (MainMapControl == null && MainMapPanel != null)
            {
                MainMapControl = new MapControl();
                MainMapControl.Attach(mapPanel);
                MainMapControl.InitializationCompleted += OnMapEngineInitialized;
                MainMapControl.VehicleFollowed += OnFollowVehicleTapped;
            }
        }

        /// <summary>
        /// If the user has not enabled location, asks for permission. Otherwise it reports
        /// permission as granted and, when the provider is suspended, raises OnLostGPS so the tray
        /// shows the no-GPS state.
        /// </summary>
        void OnFollowVehicleTapped(object sender, EventArgs e)
        {
            if (!AlroviaApplication.Current.Settings.IsLocationEnabled)
            {
                ShowAllowToUsePopup();
            }
            else
            {
                OnCheckUserLocationPermissionCompleted(true);
                if (LocationingStatus.Suspended == LocationProvider.Default.Status)
                {
                    THIS.OnLostGPS(THIS, null);
                }
            }
        }

        /// <summary>
        /// Resets the vertical offset before detaching, and clears the field so the next
        /// AddMapControlToPanel builds a fresh control.
        /// </summary>
        protected void RemoveMapControlFromPanel() 
        {
            if (MainMapControl != null) 
            {
                MainMapControl.VerticalOffset = 0.0f;
                MainMapControl.Detach();
                MainMapControl = null;
            }
        }

        /// <summary>
        /// The null check covers a control removed by navigation before its initialization
        /// finished. The handler unsubscribes itself, so it runs once per control. The vehicle is
        /// shown only when a location service exists and the user has allowed location; then the
        /// derived hook runs.
        /// </summary>
        void OnMapEngineInitialized(object sender, EventArgs e)
        {
            if (MainMapControl != null)
            {
                MainMapControl.InitializationCompleted -= OnMapEngineInitialized;
                if (LocationProvider.Default.Status != LocationingStatus.LocationServiceNotFound && AlroviaApplication.Current.Settings.IsLocationEnabled)
                {
                    THIS.TryToShowVehicle();
                }
                OnMapEngineInitializationCompleted(sender,e);
            }
        }

        protected virtual void OnMapEngineInitializationCompleted(object sender, EventArgs e)
        {
        }

        #endregion

        #region Global Methods

        public void TerminateApplicationOrGoBack()
        {
            // Leaves the app only when there is no previous page to return to.
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
            else
            {
                TerminateApplication();
            }
        }

        /// <summary>
        /// Gives the page a chance to clean up through OnTerminatingApplication before the process
        /// ends.
        /// </summary>
        public void TerminateApplication()
        {
            OnTerminatingApplication(this, null);
            System.Windows.Application.Current.Terminate();
        }

        private void secretSettingsTriggered()
        {
            // The loading popup is closed before the hook runs, so the hook can show its own UI.
            HideLoadingPopup();

            OnSecretSettingsTriggered(this, null);
        }

        /// <summary>
        /// RemoveBackEntry returns null once the back stack is empty, which ends the loop.
        /// </summary>
        protected void RemoveAllBackEntry()
        {
            while (NavigationService.RemoveBackEntry() != null) ;
        }

        /// <summary>
        /// Sends a result to OnServiceErrorOccurred or OnServiceSucceed unless it was cancelled or
        /// is null. The flag is cleared either way, so one cancellation drops one result. Example:
        /// back pressed during loading sets the flag, the late result arrives and is ignored, and
        /// the flag resets to false.
        /// </summary>
        protected void AsyncOperationCompleted(AsyncOperationResult asyncOperationResult)
        {
            if (_isAsyncOperationCanceled == false && null != asyncOperationResult)
            {
                if (!asyncOperationResult.IsSuccessful)
                {
                    OnServiceErrorOccurred(this, asyncOperationResult);
                }
                else
                {
                    OnServiceSucceed(this, asyncOperationResult);
                }
            }

             _isAsyncOperationCanceled = false;
        }

        /// <summary>
        /// Returns null when no provider has been created yet, instead of throwing.
        /// </summary>
        protected GeoPosition<GeoCoordinate> GetLastknownLocation()
        {
            if (LocationProvider.Default != null)
            {
                return LocationProvider.Default.LastKnown;
            }
            return null;
        }

        #endregion

        #region Overrided Methods

        /// <summary>
        /// Runs on every arrival at the page: it takes over THIS, resets cancellation, attaches the
        /// map, loads content, refreshes network state and the tray, then either handles a
        /// tombstone resume or performs the normal navigation.
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            this.IsActive = true;
            this._isAsyncOperationCanceled = false;
            THIS = this;

            // The map is attached only for navigation started inside the app.
            if (e.IsNavigationInitiator == true)
            {
                AddMapControlToPanel(MainMapPanel);
            }

            // A reset arriving from outside the app shows the page without animation.
            if (e.NavigationMode == NavigationMode.Reset && e.IsNavigationInitiator == false)
            {
                DisableTransition();
            }

            // A refresh navigation keeps the existing content, so OnLoadContent is skipped.
            if (NavigationMode.Refresh != e.NavigationMode)
            {
                OnLoadContent(e);
            }

            // Network status is flushed first so the button state and tray text below use current
            // availability.
            NetworkInformation.FlushNetworkStatus();
            UIHelper.UpdateNetworkFeatureButtonStatus(THIS);

            // The indicator is created once per page, when _progressIndicator is still null. After
            // that it is only updated.
            if (IsSystemTrayIndicatorDisplayed() == false)
            {
                ShowSystemTrayIndicator();
            }

            UpdateSystemTrayIndicator();

            // On a tombstone resume the page restores its state and then restarts the application;
            // base.OnNavigatedTo is not called in this branch.
            if (AlroviaApplication.Current.IsTombstoningResuming())
            {
                OnLoadState();
                AlroviaApplication.Current.IsTombtonedResumed = true;
                RecoveringFromTombstoneSimpleSolution();
            }
            else
            {
                if (RemoveBackEntriesOnNextPage)
                {
                    RemoveBackEntriesOnNextPage = false;
                    // Clears every back entry so that pressing back from this page leaves the app.
                    while (NavigationService.BackStack.Count() > 0)
                    {
                        NavigationService.RemoveBackEntry();
                    }
                }
                base.OnNavigatedTo(e);
            }
        }

        /// <summary>
        /// Cancellation, hiding the loading popup and detaching the map happen only for navigation
        /// inside the app. The tray update and OnSaveState run on every departure.
        /// </summary>
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            IsActive = false;

            if (e.IsNavigationInitiator == true)
            {
                _isAsyncOperationCanceled = true;
                HideLoadingPopup();
                RemoveMapControlFromPanel();
            }

            UpdateSystemTrayIndicator();
            
            OnSaveState();

            base.OnNavigatedFrom(e);
        }

        /// <summary>
        /// Stops a page that is no longer in the journal from showing push toasts or navigating
        /// from them.
        /// </summary>
        protected override void OnRemovedFromJournal(JournalEntryRemovedEventArgs e)
        {
            base.OnRemovedFromJournal(e);

            UnRegisterPushNotificationListener();
        }

        /// <summary>
        /// Handles the top layer in order: a showing message box just swallows back. An inactive
        /// popup is closed and pending results cancelled. A loading popup is closed only if
        /// cancellable, but back is swallowed either way. With nothing open, navigation goes ahead
        /// and the pending result is cancelled.
        /// </summary>
        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            if (null != _messageBox && _messageBox.IsShowing)
            {
                e.Cancel = true;
            }
            else if (null != _popupContainer && _popupContainer.IsShown == true)
            {
                HideInactivePopup();
                _isAsyncOperationCanceled = true;
                e.Cancel = true;
            }
            else if (null != _loadingPopup && _loadingPopup.IsShowing == true)
            {
                if (_isCancellableOperation)
                {
                    HideLoadingPopup();
                    _isAsyncOperationCanceled = true;
                }
                e.Cancel = true;
            }
            else
            {
                _isAsyncOperationCanceled = true;
            }

            base.OnBackKeyPress(e);
        }

        #endregion

        #region Locating

        /// <summary>
        /// Acts on the provider status. Stopped or ready: show the loading popup and start. No
        /// service: show the device-settings prompt. Any other status: show loading only, and
        /// return true. The status is read again after Start, so the handler is attached unless the
        /// service is missing. It is not removed here, and LocationProvider.Default must already
        /// exist.
        /// </summary>
        protected bool StartToGetCurrentLocation(EventHandler<LocationProviderArgs> OnPrivateLocationUpdatedHandler)
        {
            bool isSimulatingLocation = false;
            if (LocationingStatus.Stopped == LocationProvider.Default.Status || LocationingStatus.Ready == LocationProvider.Default.Status)
            {
                ShowLoadingPopup(StringResource.GetString("IDS_GETTING_GPS"), true);
                StartLocationService();
            }
            else if (LocationingStatus.LocationServiceNotFound == LocationProvider.Default.Status)
            {
                HideLoadingPopup();
                ShowDeviceLocationMessagePopup();
            }
            else
            {
                ShowLoadingPopup(StringResource.GetString("IDS_GETTING_GPS"), true);
                isSimulatingLocation = true;
            }

            if (LocationingStatus.LocationServiceNotFound != LocationProvider.Default.Status)
            {
                LocationProvider.Default.LocationUpdated += OnPrivateLocationUpdatedHandler;
            }

            return isSimulatingLocation;
        }

        /// <summary>
        /// Returns true only when location is already allowed and this is not a fresh login; then
        /// the hook runs synchronously with true. Otherwise the answer arrives later, through
        /// OnMessagePopupHidden for popup ID 1.
        /// </summary>
        protected bool CheckUserLocationPermission() 
        {
            if (!AlroviaApplication.Current.Settings.IsLocationEnabled || User.Current.IsFreshLogin)
            {
                ShowAllowToUsePopup();
                return false;
            }
            else
            {
                OnCheckUserLocationPermissionCompleted(true);
                return true;
            }
        }

        protected virtual void OnCheckUserLocationPermissionCompleted(bool allowToUser)
        {

        }

        protected virtual void OnCheckDeviceLocationPermissionCompleted(LocationingStatus locationingStatus)
        {

        }

        /// <summary>
        /// Popup ID 1 with Allow on the left and Deny on the right. OnMessagePopupHidden handles it
        /// by that ID, because no DismissedAction is given. A fresh login also records a custom
        /// analytics event for the first-run flow.
        /// </summary>
        protected void ShowAllowToUsePopup()
        {
            string messageBody1 = string.Format(StringResource.GetString("IDS_MESSAGE_REQUIRE_USE_LOCATION"), AlroviaApplication.Current.ApplicationName);
            string messageBody2 = string.Format(StringResource.GetString("IDS_MESSAGE_ALLOW_USE"), AlroviaApplication.Current.ApplicationName) + " " + StringResource.GetString("IDS_MESSAGE_YOUR_LOCATION");
            ShowMessagePopup(messageBody1, messageBody2, new CustomMessagePopupParams()
            {
                ID = 1,
                LeftButtonContent = StringResource.GetString("IDS_ALLOW"),
                IsLeftButtonEnabled = true,
                RightButtonContent = StringResource.GetString("IDS_DENY"),
                IsRightButtonEnabled = true,
                IsFullScreen = true
            });
            if (User.Current.IsFreshLogin)
            {
                Kontagent.CustomEvent("Location_Page_Displayed", "FTUE", 1);
            }
        }

        /// <summary>
        /// The handlers are static, so the remove-then-add pairs keep one subscription each, even
        /// across repeated starts from different pages.
        /// </summary>
        protected void StartLocationService()
        {
            if (null != LocationProvider.Default)
            {
                LocationProvider.Default.StatusChanged -= OnLocationProvider_StatusChanged;
                LocationProvider.Default.StatusChanged += OnLocationProvider_StatusChanged;

                LocationProvider.Default.LocationUpdated -= OnLocationUpdatedHandler;
                LocationProvider.Default.LocationUpdated += OnLocationUpdatedHandler;

                LocationProvider.Default.Start();
            }
        }

        /// <summary>
        /// The permission hook runs for every status except a missing service or stopped. A missing
        /// service whose required permission is the device setting hides the vehicle and prompts.
        /// OK, OldBestAvailable and Suspended map to the got, weak and lost GPS hooks. The vehicle
        /// is then redrawn without the is-showing check, so its suspended look follows the new
        /// status.
        /// </summary>
        static void OnLocationProvider_StatusChanged(object sender, LocationingStatusArgs e)
        {
            if (e.Status != LocationingStatus.LocationServiceNotFound && e.Status != LocationingStatus.Stopped)
            {
                THIS.OnCheckDeviceLocationPermissionCompleted(e.Status);
            }

            if (e.Status == LocationingStatus.LocationServiceNotFound)
            {
                if (e.RequiresPermissions == LocationingPermission.DeviceLocationSetting)
                {
                    THIS.HideLoadingPopup();

                    if (THIS.MainMapControl != null)
                    {
                        THIS.MainMapControl.HideVehicle();
                    }

                    THIS.ShowDeviceLocationMessagePopup();
                }
            }
            else if (e.Status == LocationingStatus.OK)
            {
                THIS.OnGotGPS(THIS, null);
            }
            else if (e.Status == LocationingStatus.OldBestAvailable)
            {
                THIS.OnWeakGPS(THIS, null);
            }
            else if (e.Status == LocationingStatus.Suspended)
            {
                THIS.OnLostGPS(THIS,null);
            }

            if (THIS.MainMapControl != null)
            {
                THIS.TryToShowVehicle(false);
            }
        }

        public void ShowDeviceLocationMessagePopup()
        {
            // Popup ID 2. Its left button opens the device location settings in
            // OnMessagePopupHidden; the right button only closes it.
            THIS.ShowMessagePopup(StringResource.GetString("IDS_MESSAGE_TURN_ON_SERVICE"), StringResource.GetString("IDS_MESSAGE_SERVICE_OFF"), new Alrovia.UI.Controls.CustomMessagePopupParams() { ID = 2, LeftButtonContent = StringResource.GetString("IDS_MESSAGE_LOCATION_SETTINGS"), IsLeftButtonEnabled = true, RightButtonContent = StringResource.GetString("IDS_CLOSE"), IsRightButtonEnabled = true, IsFullScreen = false });
        }

        /// <summary>
        /// Unknown positions are not sent to the SDK, but the vehicle and the page's
        /// OnLocationUpdated still run for them.
        /// </summary>
        static void OnLocationUpdatedHandler(object sender, LocationProviderArgs e)
        {
            if (!e.GpsPosition.Location.IsUnknown)
            {
                AlroviaService.UpdateLocationToSDK(e.GpsPosition);
            }

            THIS.TryToShowVehicle();
            THIS.OnLocationUpdated(THIS, e);
        }

        /// <summary>
        /// Acts only when the map is initialized, the vehicle is enabled and the provider is
        /// neither missing nor stopped. With bCheckIsShowing true it shows the vehicle only if
        /// hidden; with false it always redraws. The second ShowVehicle argument is true while the
        /// provider is suspended.
        /// </summary>
        public void TryToShowVehicle(bool bCheckIsShowing = true)
        {
            if (null != MainMapControl && MainMapControl.IsInitializationCompleted == true && MainMapVehicleEnable)
            {
                if (LocationProvider.Default.Status != LocationingStatus.LocationServiceNotFound && LocationProvider.Default.Status != LocationingStatus.Stopped)
                {
                    if (bCheckIsShowing)
                    {
                        if (!MainMapControl.IsVehicleShowing(false))
                        {
                            MainMapControl.ShowVehicle(false, LocationingStatus.Suspended == LocationProvider.Default.Status);
                        }
                    }
                    else
                    {
                        MainMapControl.ShowVehicle(false, LocationingStatus.Suspended == LocationProvider.Default.Status);
                    }
                }
            }
        }

        #endregion

        #region UI

        public virtual void Refresh()
        {
        }

        #endregion

        # region Virtual Methods

        public virtual void OnLoadContent(NavigationEventArgs e)
        {
        }

        /// <summary>
        /// Replaces network error messages with localized text before showing them. A disconnect
        /// with no network for a user who is not on a fresh login only updates the tray, since the
        /// tray already says offline. Abort errors are silent. Other error types show their own
        /// message.
        /// </summary>
        public virtual void OnServiceErrorOccurred(object sender, AsyncOperationResult e)
        {
            if ((e.Error as NetworkErrorDisconnected) != null)
            {
                if (!NetworkInformation.IsNetworkAvailable && !User.Current.IsFreshLogin)
                {
                    UpdateSystemTrayIndicator();
                    return;
                }

                if (!NetworkInformation.IsNetworkAvailable)
                {
                    e.Error.Message = StringResource.GetString("IDS_ERROR_CANNOT_CONNECT_TO_SERVER");
                }
                else
                {
                    e.Error.Message = StringResource.GetString("IDS_MESSAGE_REACHSERVER_ERROR");
                }
            }
            else if ((e.Error as NetworkErrorTimeOut) != null)
            {
                e.Error.Message = StringResource.GetString("IDS_ERROR_LOGIN_SERVICE_TIME_OUT");
            }
            else if ((e.Error as NetworkAbortError) != null)
            {
                return;
            }
            ShowMessagePopup(e.Error.Message);
        }
        
        /// <summary>
        /// Any error with a non-empty id or message counts toward the rating prompt's error state.
        /// </summary>
        protected void SetErrorOccuredInLifecycle(AsyncOperationResult result)
        {
            if (result.Error.Id != string.Empty || result.Error.Message != string.Empty)
            {
                FriendlyRateMe.Default.SetErrorOccured();
            }
        }
        protected void LostGPSOccuredInLifecycle()
        {
            FriendlyRateMe.Default.HandleGPSWeake();
        }
        public virtual void OnServiceSucceed(object sender, AsyncOperationResult e)
        {
          
        }

        /// <summary>
        /// Refreshes the traffic layer panel, the network-dependent buttons and the tray. It
        /// reports a map-data log only when a map exists and the hybrid map is available.
        /// </summary>
        public virtual void OnLostNetwork(object sender, EventArgs e)
        {
            UpdateMapOverlapOptions();
            UIHelper.UpdateNetworkFeatureButtonStatus(THIS);
            UpdateSystemTrayIndicator();
            if (MainMapControl != null && UIHelper.HybridMapAvailable() == true)
            {
                MISLogService.ReportGetMapData();
            }
        }

        public virtual void OnGotNetWork(object sender, EventArgs e)
        {
            UpdateMapOverlapOptions();
            UIHelper.UpdateNetworkFeatureButtonStatus(THIS);
            UpdateSystemTrayIndicator();
        }

        /// <summary>
        /// The exact type comparison means an overlap of a class derived from CommonMapOverlap is
        /// not updated.
        /// </summary>
        void UpdateMapOverlapOptions() 
        {
            if (MainMapControl != null && MainMapControl.Overlap != null && MainMapControl.Overlap.GetType() == typeof(CommonMapOverlap))
            {
                ((CommonMapOverlap)MainMapControl.Overlap).UpdateTrafficLayerPanelStatus();
            }
        }

        /// <summary>
        /// The GPS flag is static, so after this every page's tray shows no GPS until OnGotGPS sets
        /// it back.
        /// </summary>
        public virtual void OnLostGPS(object sender, EventArgs e)
        {
            CurrentGPSVisible = false;
            UpdateSystemTrayIndicator();

            LostGPSOccuredInLifecycle();
        }

        public virtual void OnWeakGPS(object sender, EventArgs e)
        {
        }

        public virtual void OnGotGPS(object sender, EventArgs e)
        {
            CurrentGPSVisible = true;
            UpdateSystemTrayIndicator();
        }

        public virtual void OnLocationUpdated(object sender, LocationProviderArgs e)
        {
        }

        protected virtual void OnSaveState()
        {
        }

        protected virtual void OnLoadState()
        {
        }

        /// <summary>
        /// Always false. OnNavigatedTo uses the application's own IsTombstoningResuming instead.
        /// </summary>
        bool IsTombstoningResuming()
        {
            return false;
        }

        /// <summary>
        /// Restarts the application rather than rebuilding the page from saved state.
        /// </summary>
        void RecoveringFromTombstoneSimpleSolution()
        {
            AlroviaApplication.Current.ReStart();
        }

        public virtual void OnTerminatingApplication(object sender, EventArgs e)
        {

        }

        public virtual void OnSecretSettingsTriggered(object sender, EventArgs e)
        {
        }

        #endregion

        #region ProgressIndicator

        /// <summary>
        /// True if any of the loading popup, the message box or the inactive popup container is
        /// showing.
        /// </summary>
        public bool HasActivePopup()
        {
            bool hasPopup = false;
            if (null != _popupContainer && _popupContainer.IsShown)
            {
                hasPopup = true;
            }
            if (null != _loadingPopup && _loadingPopup.IsShowing)
            {
                hasPopup = true;
            }
            if (null != _messageBox && _messageBox.IsShowing)
            {
                hasPopup = true;
            }
            return hasPopup;
        }

        /// <summary>
        /// Shows the bar only when it is hidden, no popup is showing, and it has at least one
        /// button or menu item; an empty bar stays hidden.
        /// </summary>
        protected void ShowApplicationBar()
        {
            if (null != ApplicationBar 
                && ApplicationBar.IsVisible == false 
                && HasActivePopup() == false)
            {
                if (ApplicationBar.Buttons.Count > 0  || ApplicationBar.MenuItems.Count > 0 )
                {
                    ApplicationBar.IsVisible = true;
                }
            }
        }

        protected void HideApplicationBar()
        {
            if (null != ApplicationBar)
            {
                ApplicationBar.IsVisible = false;
            }    
        }

        /// <summary>
        /// Reuses a single LoadingPopup per page, and an empty text falls back to the localized
        /// loading string. The cancellable flag controls how OnBackKeyPress treats this popup.
        /// </summary>
        public virtual void ShowLoadingPopup(string loadingText = "", bool isCancellableOperation = true)
        {
            _isCancellableOperation = isCancellableOperation;

            HideApplicationBar();

            if (string.IsNullOrEmpty(loadingText))
            {
                loadingText = StringResource.GetString("IDS_LOADING");
            }

            if (null == _loadingPopup)
            {
                _loadingPopup = new LoadingPopup(loadingText);
            }
            else
            {
                _loadingPopup.LoadingText = loadingText;
            }
            _loadingPopup.Show();
        }

        /// <summary>
        /// Unlike ShowLoadingPopup, an empty text is not replaced with a default here.
        /// </summary>
        protected virtual void UpdateLoadingPopup(string loadingText = "")
        {
            if (null != _loadingPopup)
            {
                _loadingPopup.LoadingText = loadingText;
            }
        }

        /// <summary>
        /// Always tries to restore the app bar, even when no loading popup exists;
        /// ShowApplicationBar still keeps it hidden if another popup is showing.
        /// </summary>
        public void HideLoadingPopup()
        {
            if (null != _loadingPopup)
            {
                _loadingPopup.Dismiss();
            }

            ShowApplicationBar();
        }

        /// <summary>
        /// An empty text shows nothing. A visible box is unsubscribed before being dismissed, so
        /// its ID handling does not run, and is then replaced. Without params the box gets ID 3 and
        /// a single OK button. With params, their DismissedAction takes over from the ID handling.
        /// </summary>
        public virtual void ShowMessagePopup(string popupText = "", string popupCaption = "", CustomMessagePopupParams popupParams = null)
        {
            if (string.IsNullOrEmpty(popupText))
            {
                return;
            }

            HideApplicationBar();

            if (null != _messageBox && _messageBox.IsShowing)
            {
                _messageBox.Dismissed -= OnMessagePopupHidden;
                _messageBox.Dismiss();
                _messageBox = null;
            }

            _messageBox = new CustomMessageBoxEx();
            _messageBox.Message = popupText;
            _messageBox.Caption = popupCaption;
            if (popupParams != null)
            {
                _messageBox.ID = popupParams.ID;
                _messageBox.LeftButtonContent = popupParams.LeftButtonContent;
                _messageBox.RightButtonContent = popupParams.RightButtonContent;
                _messageBox.IsLeftButtonEnabled = popupParams.IsLeftButtonEnabled;
                _messageBox.IsRightButtonEnabled = popupParams.IsRightButtonEnabled;
                _messageBox.IsFullScreen = popupParams.IsFullScreen;
                _messageBox.Title = popupParams.Title;
                _messageBox.DismissedAction = popupParams.DismissedAction;
            }
            else
            {
                _messageBox.ID = 3;
                _messageBox.LeftButtonContent = StringResource.GetString("IDS_OK");
                _messageBox.IsLeftButtonEnabled = true;
            }
            _messageBox.Dismissed += OnMessagePopupHidden;
            _messageBox.Show();
        }

        public bool IsMessagePopupShowing()
        {
            return (null != _messageBox && _messageBox.IsShowing);
        }

        public void HideMessagePopup()
        {
            if (null != _messageBox && _messageBox.IsShowing)
            {
                _messageBox.Dismiss();
            }

            ShowApplicationBar();
        }

        /// <summary>
        /// A DismissedAction, when set, replaces the ID handling. For ID 1 the left button allows
        /// location (preference "0") and anything else denies it ("1"), and the hook then gets the
        /// new setting. For ID 2 the left button opens the location settings page. The app bar, the
        /// completion hook and saving the settings run after that, in every case.
        /// </summary>
        async void OnMessagePopupHidden(object sender, DismissedEventArgs e)
        {
            _messageBox.Dismissed -= OnMessagePopupHidden;
            var popup = sender as CustomMessageBoxEx;
            if (null != popup.DismissedAction)
            {
                popup.DismissedAction(sender, e);
            }
            else
            {
                if (popup.ID == 1)
                {
                    if (e.Result == Microsoft.Phone.Controls.CustomMessageBoxResult.LeftButton)
                    {
                        User.Current.Preferences.SetPreference(LocationAllowPreferenceKey, "0");
                        AlroviaApplication.Current.Settings.IsLocationEnabled = true;
                    }
                    else
                    {
                        User.Current.Preferences.SetPreference(LocationAllowPreferenceKey, "1");
                        AlroviaApplication.Current.Settings.IsLocationEnabled = false;
                    }
                    OnCheckUserLocationPermissionCompleted(AlroviaApplication.Current.Settings.IsLocationEnabled);
                }
                else if (popup.ID == 2)
                {
                    if (e.Result == CustomMessageBoxResult.LeftButton)
                    {
                        await Windows.System.Launcher.LaunchUriAsync(new Uri("ms-settings-location:"));
                    }
                }
            }

            ShowApplicationBar();
            OnMessagePopupHiddenCompleted(sender, e);

            await AlroviaApplication.Current.SaveToLocalAsync();
        }

        public virtual void OnMessagePopupHiddenCompleted(object sender, DismissedEventArgs e)
        {
        }

        /// <summary>
        /// Creates a new container each time. A null content only hides the app bar.
        /// </summary>
        public void ShowInactivePopup(FrameworkElement popupContent)
        {
            HideApplicationBar();

            if (null != popupContent)
            {
                _popupContainer = new PopupContainer(this, false);
                _popupContainer.ClosedEventOccured += OnInactivePopHidden;
                _popupContainer.Show(popupContent);
            }
        }

        /// <summary>
        /// ShowApplicationBar runs whether or not a popup was shown, so the bar state is fixed up
        /// in either case.
        /// </summary>
        public void HideInactivePopup()
        {
            if (null != _popupContainer && _popupContainer.IsShown == true)
            {
                _popupContainer.Close();
            }

            ShowApplicationBar();
        }

        public virtual void OnInactivePopHidden(object sender, EventArgs e)
        {
            ShowApplicationBar();
        }

        /// <summary>
        /// A single-line toast that hides itself after 3000 ms, using the accent brush as
        /// background.
        /// </summary>
        public void ShowToastPrompt(string toastText = "", string toastCaption = "", ImageSource toastImage = null)
        {
            ToastPrompt toast = new ToastPrompt();
            toast.Foreground = System.Windows.Application.Current.Resources["PhoneForegroundBrush"] as Brush;
            toast.Message = toastText;
            toast.Title = toastCaption;
            toast.ImageSource = toastImage;
            toast.TextWrapping = System.Windows.TextWrapping.NoWrap;
            toast.Background = System.Windows.Application.Current.Resources["PhoneAccentBrush"] as Brush;
            toast.MillisecondsUntilHidden = 3000;
            toast.Show();
        }


        #endregion

        #region SystemTrayIndicator

        /// <summary>
        /// Static, so the GPS state is shared by every page's tray. It starts true, meaning no GPS
        /// warning until a loss is reported.
        /// </summary>
        private static bool _currentGPSVisible = true;
        private static bool CurrentGPSVisible {
            get {
                return _currentGPSVisible;
            }
            set {
                _currentGPSVisible = value;
            }
        }

        /// <summary>
        /// Creates the indicator once per page. It is made visible but not animated; it carries the
        /// status text and colours rather than progress.
        /// </summary>
        protected void ShowSystemTrayIndicator(string indicatorText = "")
        {
            if (_progressIndicator == null)
            {
                _progressIndicator = new ProgressIndicator();
            }

            _progressIndicator.IsVisible = true;
            _progressIndicator.IsIndeterminate = false;
            _progressIndicator.Text = indicatorText;

            SystemTray.SetIsVisible(this, true);
            SystemTray.SetProgressIndicator(this, _progressIndicator);
            SystemTray.SetForegroundColor(this, Colors.White);
            SystemTray.SetBackgroundColor(this, (Color)System.Windows.Application.Current.Resources["locAppBarBackgroundColor"]);
        }

        /// <summary>
        /// "Displayed" here means the indicator object exists; its IsVisible value is not checked.
        /// </summary>
        protected bool IsSystemTrayIndicatorDisplayed()
        {
            if (_progressIndicator != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// With no caller text, the text is built from state. Offline plus lost GPS gives
        /// "&lt;offline&gt;, &lt;no GPS&gt;", shown as "AppName (&lt;offline&gt;, &lt;no GPS&gt;)"
        /// on the tile colour. With network and GPS both fine the text is empty and the normal
        /// phone background returns. Nothing changes if the indicator was never created.
        /// </summary>
        protected void UpdateSystemTrayIndicator(string indicatorText = "")
        {
            if (indicatorText.Length == 0)
            {
                if (!NetworkInformation.IsNetworkAvailable)
                {
                    indicatorText = StringResource.GetString("IDS_OFFLINE");
                }
                if (!CurrentGPSVisible)
                {
                    indicatorText += (indicatorText.Length > 0 ? ", " : string.Empty)
                        + StringResource.GetString("IDS_NO_GPS");
                }
            }

            if (_progressIndicator != null)
            {
                if (indicatorText.Length > 0)
                {
                    _progressIndicator.Text =  AlroviaApplication.Current.ApplicationName + " (" + indicatorText + ")";
                    SystemTray.SetBackgroundColor(this, (Color)System.Windows.Application.Current.Resources["locTileBackgroundColor"]);
                }
                else
                {
                    _progressIndicator.Text = string.Empty;
                    SystemTray.SetBackgroundColor(this, (Color)System.Windows.Application.Current.Resources["PhoneBackgroundColor"]);
                }
            }
        }

        /// <summary>
        /// Clearing the field makes IsSystemTrayIndicatorDisplayed false, so the next OnNavigatedTo
        /// builds a new indicator.
        /// </summary>
        public void HideSystemTrayIndicator()
        {
            if (_progressIndicator != null)
            {
                _progressIndicator.IsVisible = false;
                _progressIndicator = null;
            }
            SystemTray.SetProgressIndicator(this, null);
        }

        #endregion

        #region Push notification listener

        /// <summary>
        /// Each page instance adds its own subscription; UnRegisterPushNotificationListener removes
        /// it.
        /// </summary>
        private void RegisterPushNotificationListener()
        {
            PushNotificationServices.OnUpdateCompleted += OnPushNotificationCompleted;
        }
        private void UnRegisterPushNotificationListener()
        {
            PushNotificationServices.OnUpdateCompleted -= OnPushNotificationCompleted;
        }

        /// <summary>
        /// Needs a query part after '?'; otherwise nothing is shown. Example: "/X.xaml?a=1&amp;b=2"
        /// gives uriParameters "a=1&amp;b=2", which a tap passes to OnToastTaped unchanged. The
        /// toast stays 8000 ms, and its background is the tile brush in the Scout build or the
        /// accent brush otherwise.
        /// </summary>
        void OnPushNotificationCompleted(string pushUriInfo, string alertMessage, string alertTitle)
        {
            if (pushUriInfo == null || pushUriInfo.Length == 0)
            {
                return;
            }

            string[] uriParts = pushUriInfo.Split('?');
            if (uriParts.Length < 2)
            {
                return;
            }

            string uriParameters = uriParts[1].Trim();
            string[] uriPairs = uriParameters.Split('&');

            if (uriPairs.Length > 0)
            {
                ToastPrompt toast = new ToastPrompt { Title = alertTitle };
                toast.Foreground = System.Windows.Application.Current.Resources["PhoneForegroundBrush"] as Brush;
                toast.Message = alertMessage;
                toast.TextWrapping = TextWrapping.NoWrap;
                toast.MillisecondsUntilHidden = 8000;
                toast.ImageSource = new BitmapImage(new System.Uri("/Assets/ToastIcon.png", UriKind.Relative));
                if (AlroviaApplication.Current.IsScout)
                {
                    toast.Background = System.Windows.Application.Current.Resources["locTileBackgroundBrush"] as Brush;
                }
                else
                {
                    toast.Background = System.Windows.Application.Current.Resources["PhoneAccentBrush"] as Brush;
                }

                toast.Tap += (object sender, System.Windows.Input.GestureEventArgs e) => OnToastTaped(this, uriParameters);
                toast.Show();
            }
        }

        /// <summary>
        /// By default, opens the commute report page with the push query appended as-is.
        /// </summary>
        protected virtual void OnToastTaped(object sender, string uriParameters)
        {
            NavigationService.Navigate(new Uri(PageUri.CommuteReportPage + "?" + uriParameters, UriKind.Relative));
        }

        #endregion
    }
}
