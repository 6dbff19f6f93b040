/*
 * Runs the application's startup flow when the entry page loads. It checks once for a pending
 * upgrade, optionally checks location permission, logs the user in by the session's login type,
 * reports startup analytics, prefetches addressing and search data, and finally signals completion
 * through the OnEntryApplicationCompleted hook. The static flags _isUpgradeChecked and
 * _isAppEntryCompleted are shared by every instance, so after a successful entry later loads go
 * straight to the completion hook. Service errors raised during entry are mapped to localized
 * messages and shown in a popup. Dismissing it may set a LoginSession error id and navigate to a
 * login page, or wipe isolated storage and terminate.
 */
using System;
using System.Collections.Generic;
using System.Device.Location;
using System.IO.IsolatedStorage;
using System.Threading.Tasks;
using System.Windows.Navigation;
using Alrovia.Foundation.Locationing;
using Alrovia.Foundation.Network;
using Alrovia.Service;
using Alrovia.Service.Addressing;
using Alrovia.Service.Logging;
using Alrovia.Service.Misc;
using Alrovia.Service.Search;
using Alrovia.Service.User;
using Alrovia.UI.Controls;
using Alrovia.UI.Login;
using LoginType = Alrovia.UI.Login.LoginType;
using User = Alrovia.Service.User;

namespace Alrovia.UI.Application
{
    /// <summary>
    /// Entry page base class. Subclasses plug into startup through the virtual hooks
    /// OnStartLocationServiceCompleted and OnEntryApplicationCompleted.
    /// </summary>
    public class AlroviaPhoneEntryPage : AlroviaPhonePage
    {
        #region Properties

        /// <summary>
        /// Shared by all instances. It is set only in StartupApplication, when entry was not
        /// aborted by the network and the page is still active. If entry fails, the next load runs
        /// startup again.
        /// </summary>
        private static bool _isAppEntryCompleted = false;
        /// <summary>
        /// Set before CheckUpgradeFlow runs, so the upgrade check happens at most once per process,
        /// even though an upgrade navigation can bring this page back later.
        /// </summary>
        private static bool _isUpgradeChecked = false;
        /// <summary>
        /// Written at the start of every StartupApplication call.
        /// </summary>
        private PageStackLog _pageStackLog = new PageStackLog();

        public bool IsAppEntryCompleted
        {
            get { return _isAppEntryCompleted; }
        }

        #endregion

        /// <summary>
        /// The upgrade check comes first because it may navigate away. In that case startup is
        /// skipped for this load, and the next load (with _isUpgradeChecked already true) starts
        /// the application.
        /// </summary>
        public override void OnLoadContent(NavigationEventArgs e)
        {
            base.OnLoadContent(e);
            if (!_isAppEntryCompleted)
            {
                bool bShowUpgrade = false;

                if (!_isUpgradeChecked)
                {
                    _isUpgradeChecked = true;
                    bShowUpgrade = CheckUpgradeFlow();
                }

                if (!bShowUpgrade)
                {
                    // Location permission is checked only for a returning user whose navigation
                    // was started from within the app. A fresh login skips it here.
                    if (!User.User.Current.IsFreshLogin && e.IsNavigationInitiator)
                    {
                        CheckUserLocationPermission();
                    }

                    // Called on every startup attempt, whether or not a location service was
                    // actually started.
                    OnStartLocationServiceCompleted();
                    StartupApplication(e);
                }
                else
                {
                    AlroviaPhonePage.RemoveBackEntriesOnNextPage = false;
                }
            }
            else
            {
                OnEntryApplicationCompleted(e);
            }
        }

        /// <summary>
        /// IsFreshLogin is cleared only after login has completed. While login is still pending,
        /// the fresh-login branches in startup and error handling keep working.
        /// </summary>
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            if (AlroviaApplication.Current.IsLoginCompleted && User.User.Current.IsFreshLogin)
            {
                User.User.Current.IsFreshLogin = false;
            }

            base.OnNavigatedFrom(e);
        }

        /// <summary>
        /// Acts only when the user allowed location. Ready starts the service,
        /// DeviceLocationDisabled shows the device-setting popup, and any other status does
        /// nothing.
        /// </summary>
        protected override void OnCheckUserLocationPermissionCompleted(bool allowToUser)
        {
            if (allowToUser)
            {
                if (LocationProvider.Default.Status == LocationingStatus.Ready)
                {
                    StartLocationService();
                }
                else if (LocationProvider.Default.Status == LocationingStatus.DeviceLocationDisabled)
                {
                    ShowDeviceLocationMessagePopup();
                }
            }
        }

        /// <summary>
        /// Error ids are matched in order. The known ones get a message and a popup, and anything
        /// unmatched, including network errors after login completed, falls through to the base
        /// handler.
        /// </summary>
        public override void OnServiceErrorOccurred(object sender, AsyncOperationResult e)
        {
            bool showErrorMessage = false;

            // "3000" is shown with the PIN-mismatch text. The popup's dismissal later sends the
            // user back to re-enter it.
            if (e.Error.Id == "3000")
            {
                e.Error.Message = StringResource.GetString("IDS_ERROR_LOGIN_PIN_MIS_MATCH");
                showErrorMessage = true;
            }
            //for Timeout
            else if (e.Error.Id == "1" || e.Error.Id == "8" || e.Error.Id == "6"
                || e.Error.Id == "5" || e.Error.Id == "7" || e.Error.Id == "10")
            {
                // All listed ids share one timeout message. For example, id "8" shows
                // IDS_ERROR_LOGIN_SERVICE_TIME_OUT.
                e.Error.Message = StringResource.GetString("IDS_ERROR_LOGIN_SERVICE_TIME_OUT");
                showErrorMessage = true;
            }
            else if (e.Error.Id == NetworkRequestError.RequestWebExceptionStatus.ToString()
                || e.Error.Id == NetworkRequestError.RequestExceptionStatus.ToString())
            {
                // Network exceptions are handled here only while login is incomplete. Otherwise
                // showErrorMessage stays false and the base handler runs.
                if (!AlroviaApplication.Current.IsLoginCompleted)
                {
                    // A returning user who is offline gets no popup. Only the tray indicator is
                    // cleared, and the method returns before the base handler.
                    if (!NetworkInformation.IsNetworkAvailable && !User.User.Current.IsFreshLogin)
                    {
                        UpdateSystemTrayIndicator(string.Empty);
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

                    showErrorMessage = true;
                }
            }
            else if (e.Error.Id == LoginStatus.EmailNotAvailable.ToString()
                || e.Error.Id == LoginStatus.NoDevice.ToString()
                || e.Error.Id == LoginStatus.DeviceRebind.ToString()
                || e.Error.Id == LoginStatus.DeviceDeactivated.ToString()
                || e.Error.Id == LoginStatus.EmailOrPtnActivated.ToString()
                || e.Error.Id == LoginStatus.StatusNotSupport.ToString()
                || e.Error.Id == LoginStatus.EmailNotAvailableRetry.ToString()
                || e.Error.Id == LoginStatus.EmailNotAvailableClearStorage.ToString()
                || e.Error.Id == LoginStatus.EmailNotAvailableBlackList.ToString())
            {
                // Login-status errors keep the message they arrived with. If that message is
                // empty, the id is shown instead.
                showErrorMessage = true;
            }

            if (showErrorMessage)
            {
                // An empty message is replaced by the id so the popup has text to show.
                if (e.Error.Message == string.Empty)
                {
                    e.Error.Message = e.Error.Id;
                }

                if (User.User.Current.IsFreshLogin && !AlroviaApplication.Current.IsLoginCompleted)
                {
                    // Deactivating the page here makes StartupApplication's later IsActive check
                    // fail. The entry flag then stays false and the completion hook is not called
                    // for this attempt.
                    IsActive = false;
                }

                string message = e.Error.Message;
                if (message.Length > 0)
                {
                    ShowEntryErrorPopup(e, message);
                }
            }
            else
            {
                base.OnServiceErrorOccurred(sender, e);
            }
        }

        /// <summary>
        /// Builds popup ID 3 with a single OK button. Its dismissal action decides where the user
        /// goes based on the error id captured in e.
        /// </summary>
        private void ShowEntryErrorPopup(AsyncOperationResult e, string message)
        {
            // Only an empty string returns early. A null message still goes on to build the popup.
            if (message != null && message.Length == 0)
            {
                return;
            }

            CustomMessagePopupParams messagePopupParams = new CustomMessagePopupParams();
            messagePopupParams.ID = 3;
            messagePopupParams.LeftButtonContent = StringResource.GetString("IDS_OK");
            messagePopupParams.IsLeftButtonEnabled = true;
            messagePopupParams.IsFullScreen = false;
            messagePopupParams.DismissedAction = (obj, args) =>
            {
                if (e.Error.Id == "3000")
                {
                    //Back to pin page to input again.
                    LoginSession.Current.ErrorId = "3000";
                    // Scout builds return to the scout login page, and others return to PTN input.
                    // In both cases LoginSession carries "3000" so the target page can react.
                    if (AlroviaApplication.Current.IsScout)
                    {
                        NavigationService.Navigate(new Uri(PageUri.ScoutLoginPage, UriKind.Relative));
                    }
                    else
                    {
                        NavigationService.Navigate(new Uri(PageUri.InputPtnPage, UriKind.Relative));
                    }
                }
                else if (
                    e.Error.Id == LoginStatus.EmailNotAvailable.ToString()
                    || e.Error.Id == LoginStatus.EmailNotAvailableBlackList.ToString())
                {
                    // EmailNotAvailable records "24" and the blacklist variant records "25".
                    // Navigation then depends on the login type, and other login types record the
                    // id without navigating.
                    if (e.Error.Id == LoginStatus.EmailNotAvailable.ToString())
                    {
                        LoginSession.Current.ErrorId = "24";
                    }
                    else
                    {
                        LoginSession.Current.ErrorId = "25";
                    }

                    if (LoginSession.Current.LoginType == LoginType.CreateAccount)
                    {
                        NavigationService.Navigate(new Uri(PageUri.ScoutCreateAccountPage, UriKind.Relative));
                    }
                    else if (LoginSession.Current.LoginType == LoginType.LoginWithEmail)
                    {
                        NavigationService.Navigate(new Uri(PageUri.ScoutLoginPage, UriKind.Relative));
                    }
                }
                else if (e.Error.Id == LoginStatus.NoDevice.ToString())
                {
                    // Each device status records its own id: NoDevice "20", DeviceRebind "21",
                    // DeviceDeactivated "22", EmailOrPtnActivated "23". The first two go to
                    // account creation and the last two go to login.
                    LoginSession.Current.ErrorId = "20";
                    NavigationService.Navigate(new Uri(PageUri.ScoutCreateAccountPage, UriKind.Relative));
                }
                else if (e.Error.Id == LoginStatus.DeviceRebind.ToString())
                {
                    LoginSession.Current.ErrorId = "21";
                    NavigationService.Navigate(new Uri(PageUri.ScoutCreateAccountPage, UriKind.Relative));
                }
                else if (e.Error.Id == LoginStatus.DeviceDeactivated.ToString())
                {
                    LoginSession.Current.ErrorId = "22";
                    NavigationService.Navigate(new Uri(PageUri.ScoutLoginPage, UriKind.Relative));
                }
                else if (e.Error.Id == LoginStatus.EmailOrPtnActivated.ToString())
                {
                    LoginSession.Current.ErrorId = "23";
                    NavigationService.Navigate(new Uri(PageUri.ScoutLoginPage, UriKind.Relative));
                }
                else
                {
                    // Reached by timeouts, StatusNotSupport, EmailNotAvailableRetry,
                    // EmailNotAvailableClearStorage and network errors. The app is wiped and
                    // closed when login is incomplete and either the login is fresh, or the login
                    // is returning and the error is not a network error. For example, a returning
                    // user with timeout id "6" is wiped, while a returning user with
                    // RequestWebExceptionStatus only dismisses the popup.
                    if ((User.User.Current.IsFreshLogin && !AlroviaApplication.Current.IsLoginCompleted) || (!User.User.Current.IsFreshLogin && !AlroviaApplication.Current.IsLoginCompleted
                        && e.Error.Id != NetworkRequestError.RequestWebExceptionStatus.ToString()
                        && e.Error.Id != NetworkRequestError.RequestExceptionStatus.ToString()))
                    {
                        using (IsolatedStorageFile appStorage = IsolatedStorageFile.GetUserStoreForApplication())
                        {
                            // Removes the entire application isolated store, including values
                            // cached through UIHelper such as the push-prompt flag.
                            appStorage.Remove();
                        }
                        
                        TerminateApplication();
                    }
                    
                }
            };

            ShowMessagePopup(message, string.Empty, messagePopupParams);
        }

        /// <summary>
        /// Empty hook, called once per startup attempt just before StartupApplication.
        /// </summary>
        protected virtual void OnStartLocationServiceCompleted()
        {
        }

        /// <summary>
        /// Empty hook. It is called immediately after a fresh login, one second later after an auto
        /// login, or directly on later loads once entry has completed.
        /// </summary>
        protected virtual void OnEntryApplicationCompleted(NavigationEventArgs e)
        {
        }

        protected void CheckPushNotificationService()
        {
            // Records whether the push-notification prompt has already been shown.
            bool hasShowPushMessagePopup = UIHelper.ReadObjectFromIsolatedCache<bool>("KEY_PUSH_NOTIFICATION_ENABLE");

            // The prompt appears only for a fresh login that has not seen it before. This branch
            // does not turn push on itself.
            if (User.User.Current.IsFreshLogin && !hasShowPushMessagePopup)
            {
                string message = AlroviaApplication.Current.ApplicationName + StringResource.GetString("IDS_MESSAGE_ALLOW_NOTIFICATION_CONTENT");

                CustomMessagePopupParams messagePopupParams = new CustomMessagePopupParams();
                messagePopupParams.ID = 10;
                messagePopupParams.LeftButtonContent = StringResource.GetString("IDS_YES");
                messagePopupParams.IsLeftButtonEnabled = true;
                messagePopupParams.RightButtonContent = StringResource.GetString("IDS_NO");
                messagePopupParams.IsRightButtonEnabled = true;

                ShowMessagePopup(message, StringResource.GetString("IDS_MESSAGE_ALLOW_NOTIFICATION"), messagePopupParams);

                // The flag is stored right after the popup is shown, not on the user's answer. The
                // prompt therefore appears at most once until isolated storage is removed.
                UIHelper.AddObjectToIsolatedCache<bool>("KEY_PUSH_NOTIFICATION_ENABLE", true);
            }
            else
            {
                // Returning users, and fresh users already prompted, get push turned on only if
                // their saved preference allows it.
                if (User.User.Current.Preferences.IsNotificationEnabled)
                {
                    PushNotificationServices.TurnOnPushNotification();
                }
            }
        }

        /// <summary>
        /// Returns true for any pending upgrade, so OnLoadContent skips startup for this load. It
        /// navigates to the upgrade page with argument 2 for optional and 1 for forced.
        /// </summary>
        private bool CheckUpgradeFlow()
        {
            bool showUpgradePage = false;

            UpgradeType upgradeType = CheckUpgrade();
            if (upgradeType != UpgradeType.NoneUpgrade)
            {
                showUpgradePage = true;

                string upgradeMessage = StringResource.GetString("IDS_UPGRADE_NEW_VERSION_OF") +
                                        AlroviaApplication.Current.ApplicationName +
                                        StringResource.GetString("IDS_UPGRADE_IS_NOW_AVAILABLE");

                if (upgradeType == UpgradeType.OptionalUpgrade)
                {
                    string uri = string.Format(PageUri.UpgradePage, 2);

                    NavigationService.Navigate(new Uri(uri, UriKind.Relative));
                }
                else if (upgradeType == UpgradeType.ForceUpgrade)
                {
                    string uri = string.Format(PageUri.UpgradePage, 1);

                    NavigationService.Navigate(new Uri(uri, UriKind.Relative));
                }
            }
            return showUpgradePage;
        }
        
        /// <summary>
        /// Startup runs in three stages. Analytics and login run only while login is incomplete.
        /// Once the page is active and entry was not aborted by the network, completion is
        /// signalled and user data is loaded. The method is async void, so OnLoadContent returns
        /// before any of its awaits finish.
        /// </summary>
        private async void StartupApplication(NavigationEventArgs e)
        {
            _pageStackLog.WriteLog();


            AsyncOperationResult asyncResult = new AsyncOperationResult();

            if (!AlroviaApplication.Current.IsLoginCompleted)
            {

                if (User.User.Current.IsFreshLogin)
                {
                    MISLogService.ReportFirstTimeLogin(true);
                }

                // report home screen
                MISLogService.ReportHomeScreen(User.User.Current.IsFreshLogin);

                // report SessionStartUp 904
                ReportSessionStartUp();

                // Report Onboard_StartUp
                if(UIHelper.HybridMapAvailable())
                {
                    MISLogService.ReportOnBoardStartUp();
                }

                // When login had already completed, asyncResult stays the fresh object, so the
                // abort check below passes.
                asyncResult = await EntryApplicationAsync();
            }

            // A null Error does not match the type test, so successful and non-network results
            // continue.
            if (!(asyncResult.Error is NetworkAbortError))
            {
                if (IsActive)
                {
                    //Used for avoid multi-enter
                    _isAppEntryCompleted = true;

                    // Not awaited. The prefetch runs alongside the completion signal and the loads
                    // below.
                    FetchAddressingRelatedDataAsync();
                    if (User.User.Current.IsFreshLogin) //Fresh login that portapath success, directly enter app
                    {
                        AlroviaApplication.Current.IsLoginCompleted = true;

                        OnEntryApplicationCompleted(e);
                    }
                    else //Auto login, wait for map page to finish
                    {
                        NotifyEntryApplicationCompletedAsync(e);
                    }

                    // After a fresh successful login, EntryApplicationAsync has already run these
                    // same loads and the preference sync. They run again here.
                    await User.User.Current.LoadSelectedCarIconAsync();

                    await AlroviaApplication.Current.CopyPreloadStaticAudioTask;
                    User.User.Current.LoadAudioAndAudioRuleInventory();

                    //7.2 Sync user preferences from server side 
                    var syncupResult = await User.User.Current.SyncupPreferenceAsync();
                    if(LoginSession.Current!=null)
                        LoginSession.Current.ErrorId = "0";
                }
            }
        }

        /// <summary>
        /// Returns at once. A pool thread sleeps one second, then the Dispatcher runs the
        /// completion on the UI thread, where IsLoginCompleted and the page hook can be touched.
        /// </summary>
        private void NotifyEntryApplicationCompletedAsync(NavigationEventArgs e)
        {
            Task.Run(() =>
            {
                System.Threading.Thread.Sleep(1000);

                Dispatcher.BeginInvoke(() =>
                {
                    AlroviaApplication.Current.IsLoginCompleted = true;
                    OnEntryApplicationCompleted(e);
                });
            });
        }

        /// <summary>
        /// Starts the favorites, template, city-cache and airport prefetches. Any call that returns
        /// a null task is skipped, and the results are discarded.
        /// </summary>
        private async void FetchAddressingRelatedDataAsync()
        {
            List<Task> taskList = new List<Task>();

            //Prefetch favorite data during app boot
            var favoriteTask = User.User.Current.SyncupFavoritesAsync(false);
            if(favoriteTask != null)
            {
                taskList.Add(favoriteTask);
            }

            AddressingService addressing = new AddressingService();

            //Prefetch templates list during app boot
            var templateTask = addressing.GetAcTemplateAsync(false);
            if(templateTask != null)
            {
                taskList.Add(templateTask);
            }

            //Prefect city address cache
            GeoCoordinate mapCenter = null;
            // Without a location provider the center stays null, and the city and airport
            // prefetches receive null.
            if(LocationProvider.Default != null)
            {
                mapCenter = LocationProvider.Default.LastKnown.Location;
            }

            var cityAddressTask = addressing.GetCitiesCacheAsync(mapCenter);

            if(cityAddressTask != null)
            {
                taskList.Add(cityAddressTask);
            }

            /////////////////Prefetch Airport Data////////////////
            var airportsTask = SearchService.GetAirportsAsync(mapCenter);
            if (airportsTask != null)
            {
                taskList.Add(airportsTask);
            }

            if (taskList.Count > 0)
            {
                /////////////////////Sync wait all results from network//////////////
                await Task.Run(() =>
                {
                    Task.WaitAll(taskList.ToArray());
                });
            }
        }

        /// <summary>
        /// The main method to startup application
        /// </summary>
        private async System.Threading.Tasks.Task<AsyncOperationResult> EntryApplicationAsync()
        {
            // Runs before any login call is made.
            RemoveAllBackEntry();

            var result = new AsyncOperationResult();

            // A fresh login awaits the call and keeps its result. A returning login starts the
            // call without awaiting, so result stays the new object. CreateAccount is always
            // awaited, and unknown types perform no login.
            switch (LoginSession.Current.LoginType)
            {
                case LoginType.LoginWithEmail:
                    if (User.User.Current.IsFreshLogin)
                    {
                        result = await User.User.Current.LoginWithEmailAsync();
                    }
                    else
                    {
                        User.User.Current.LoginWithEmailAsync();
                    }
                    break;
                case LoginType.LoginWithPtn:

                    if (User.User.Current.IsFreshLogin)
                    {
                        result = await User.User.Current.LoginWithPtnAsync();
                    }
                    else
                    {
                        User.User.Current.LoginWithPtnAsync();
                    }

                    break;
                case LoginType.LoginWithDeviceId:
                    if (User.User.Current.IsFreshLogin)
                    {
                        result = await User.User.Current.LoginWithDeviceIdAsync();
                    }
                    else
                    {
                        User.User.Current.LoginWithDeviceIdAsync();
                    }

                    break;
                case LoginType.CreateAccount:
                    result = await User.User.Current.CreateAccountAsync();
                    break;
                default:
                    break;
            }

            // Only a successful fresh login loads the car icon, audio and preferences here. It
            // then resets ErrorId to "0".
            if (result.IsSuccessful && User.User.Current.IsFreshLogin)
            {
                await User.User.Current.LoadSelectedCarIconAsync();

                await AlroviaApplication.Current.CopyPreloadStaticAudioTask;
                User.User.Current.LoadAudioAndAudioRuleInventory();

                //7.2 Sync user preferences
                var syncupResult = await User.User.Current.SyncupPreferenceAsync();

                if (LoginSession.Current != null)
                    LoginSession.Current.ErrorId = "0";// no need to show error dialog
            }

            // A fresh login aborted by the network deletes the stored credential file.
            if (User.User.Current.IsFreshLogin && (result.Error is NetworkAbortError))
            {
                User.User.Current.RemoveCredentialFile();
            }

            // Every path reports its result here, including the unawaited returning-login case
            // with its default result.
            AsyncOperationCompleted(result);

            return result;
        }

        /// <summary>
        /// Reads and clears both service flags, and the forced upgrade wins. For example, with both
        /// flags true the result is ForceUpgrade, and both flags end up false.
        /// </summary>
        private UpgradeType CheckUpgrade()
        {
            UpgradeType upgradeType = UpgradeType.NoneUpgrade;
            if (AlroviaService.IsApplicationUpgradeRecommend)
            {
                upgradeType = UpgradeType.OptionalUpgrade;
                AlroviaService.IsApplicationUpgradeRecommend = false;
            }
            if (AlroviaService.IsApplicationUpgradeRequired)
            {
                upgradeType = UpgradeType.ForceUpgrade;
                AlroviaService.IsApplicationUpgradeRequired = false;
            }
            return upgradeType;
        }

        /// <summary>
        /// Copies the device and build fields from AlroviaService.UserProfile into a SessionStartUp
        /// record and sends it to MISLogService.
        /// </summary>
        private void ReportSessionStartUp()
        {
            SessionStartUp obj = new SessionStartUp();

            obj.DeviceId = AlroviaService.UserProfile.DeviceID;
            obj.Carrier = AlroviaService.UserProfile.DeviceCarrier;
            obj.ProductVersion = AlroviaService.UserProfile.Version;
            obj.BuildNumber = AlroviaService.UserProfile.BuildNumber;
            obj.Platform = AlroviaService.UserProfile.Platform;
            obj.DeviceModel = AlroviaService.UserProfile.Device;
            obj.DeviceMake = AlroviaService.UserProfile.DeviceCarrier;
            obj.ProgramCode = AlroviaService.UserProfile.ProgramCode;

            MISLogService.ReportSessionStartUp(obj);
        }
    }
}
