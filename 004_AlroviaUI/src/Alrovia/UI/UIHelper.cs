using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Alrovia.Foundation.Primitives;
using Alrovia.Foundation.Network;
using Alrovia.Foundation.Locationing;
using Alrovia.Service;
using Alrovia.UI;
using Alrovia.UI.Application;
using Alrovia.Service.Search;
using Alrovia.Service.User;
using System.Threading.Tasks;
using System.Windows.Resources;
using System.IO.IsolatedStorage;
using Windows.Phone.System.UserProfile;
using Microsoft.Phone.Controls;
using Alrovia.Foundation.IO;
using Alrovia.UI.Search;
using Microsoft.Phone.Shell;

namespace Alrovia.UI
{
   /// <summary>
   /// Shared display, storage, navigation and lock-screen helpers for the UI pages.
   /// </summary>
   public static class UIHelper
   {
       /// <summary>
       /// Boundary values for choosing the distance unit
       /// </summary>
       private class BoundaryValue
       {
            /// <summary>
            /// distance in miles below which feet are shown
            /// </summary>
            public const double MileToFeet = 0.1;

            /// <summary>
            /// distance in kilometers below which meters are shown
            /// </summary>
            public const double KilometerToMeter = 0.5;
        }

       /// <summary>
        ///  Distance Unit Exchange
        /// </summary>
        private class DistanceUnitExchange
        {
            /// ratio of meter to mile
            public const double RatioMeterToMile = 0.000621371192;

            /// ratio of meter to kilometer
            public const double RatioMeterToKiloMeter = 0.001;

            /// ratio of mile to feet
            public const double RatioMileToFeet = 5280;
        }
       
      /// <summary>
      ///  constants for isolatedStorage.
      /// </summary>
        #region isolatedStorage key
        /// <summary>
        /// First nav time for trigger rating dialog
        /// </summary>
        public const string KeyFirstNavTime = "KEY_NAVIGATION_FIRST_NAV_TIME";

        /// <summary>
        /// Second nav time for trigger rating dialog
        /// </summary>
        public const string KeySecondNavTime = "KEY_NAVIGATION_SECOND_NAV_TIME";

        /// <summary>
        /// Third nav time for trigger rating dialog
        /// </summary>
        public const string KeyThirdNavTime = "KEY_NAVIGATION_THIRD_NAV_TIME";

        /// <summary>
        ///  key to judge whether rate me has finished
        /// </summary>
        public const string KeyIsRateMeFinished = "KEY_NAVIGATION_RATE_ME_FINISHED";

        /// <summary>
        /// The key of occuring error.
        /// </summary>
        public const string KeyIsErrorOccured = "KEY_IS_ERROR_OCCURED";

        /// <summary>
        /// The key of GPS weaked.
        /// </summary>
        public const string KeyIsGPSWeaked = "KEY_IS_GPS_WEAKED";

        public const string KeySatelliteViewEnabled = "KEY_MAP_SATELLITE_ENABLED";

        /// <summary>
        /// The key of traffic camera enabled
        /// </summary>
        public const string KeyTrafficCameraEnabled = "KEY_MAP_TRAFFIC_CAMERA_ENABLED";

        /// <summary>
        /// The key of traffic flow enabled
        /// </summary>
        public const string KeyTrafficFlowEnabled = "KEY_MAP_TRAFFIC_FLOW_ENABLED";

        public const string KeyPushNotificationEnabled = "KEY_PUSH_NOTIFICATION_ENABLE";

        public const string KeyLockscreenEnable = "KEY_LOCKSCREEN_ENABLE";

        /// <summary>
        /// Key of friendly flag
        /// </summary>
        public const string KeyIsFriendly = "KEY_IS_FRIENDLY";

        /// <summary>
        /// The key of launch app times
        /// </summary>
        public const string keyLaunchAppTimes = "KEY_LAUNCH_APP_TIMES";

        public const string keyLastLaunchAppVersion = "KEY_LAST_LAUNCH_APP_VERSION";
        #endregion isolatedStorage key

        /// <summary>
        /// Adjust speed value (add 1 if the last bit is 4 or 9)
        /// </summary>
        /// <param name="speed">speed value to be adjusted</param>
        /// <returns>adjusted speed value</returns>
        public static int AdjustSpeedValue(int speed)
        {
            int speedAdjusted = speed;
            if (speedAdjusted.ToString().Length > 0)
            {
                // Looks at the last decimal digit. For example, 64 becomes 65, 59 becomes 60 and
                // 63 stays 63. A negative value such as -4 becomes -3.
                string lastChar = speedAdjusted.ToString().Substring(speedAdjusted.ToString().Length - 1, 1);
                if ("4" == lastChar || "9" == lastChar)
                {
                    speedAdjusted++;
                }
            }
            return speedAdjusted;
        }

       /// <summary>
       /// Get the speed with unit
       /// </summary>
       /// <param name="speed">speed</param>
       /// <returns>speed with unit</returns>
        public static string GetDisplaySpeedWithUnit(int speed, bool isMPH)
        {
            // Index 0 is kilometres per hour and index 1 is miles per hour. For example, 65 with
            // isMPH true gives "65 " followed by the IDS_MPH text.
            string[] displaySpeedUnits = new string[] {StringResource.GetString("IDS_KPH"), StringResource.GetString("IDS_MPH")};
            int index = isMPH ? 1 : 0;
            return speed + " " + displaySpeedUnits[index];
        }

       /// <summary>
       /// Convert meter to display distance
       /// </summary>
       /// <param name="isUnitFeet">whether is unit feet</param>
       /// <param name="meters">meters</param>
       /// <param name="displayDistance">display distance</param>
       /// <param name="displayUnit">display unit</param>
        public static void ConvertMeterToDisplayDistance(bool isUnitFeet, double meters, out string displayDistance, out string displayUnit)
        {
            // Under 20 units one decimal is shown; from 20 up the value is rounded to a whole
            // number.
            double milesOrKilometes;
            if (isUnitFeet == true)
            {
                // Example: 100 m is 0.062 mi, which is below 0.1, so it is shown as "328" ft. 5000
                // m gives "3.1" mi and 40000 m gives "25" mi.
                milesOrKilometes = meters * DistanceUnitExchange.RatioMeterToMile;
                if (milesOrKilometes < BoundaryValue.MileToFeet)
                {
                    displayDistance = string.Format("{0:F0}", milesOrKilometes * DistanceUnitExchange.RatioMileToFeet);
                    displayUnit = StringResource.GetString("IDS_FEET");
                }
                else if (milesOrKilometes < 20)
                {
                    displayDistance = string.Format("{0:F1}", milesOrKilometes);
                    displayUnit = StringResource.GetString("IDS_MI");
                }
                else
                {
                    displayDistance = string.Format("{0:F0}", milesOrKilometes);
                    displayUnit = StringResource.GetString("IDS_MI");
                }
            }
            else
            {
                // Example: 300 m stays "300" m because it is below 0.5 km. 1500 m gives "1.5" km
                // and 25000 m gives "25" km.
                milesOrKilometes = meters * DistanceUnitExchange.RatioMeterToKiloMeter;
                if (milesOrKilometes < BoundaryValue.KilometerToMeter)
                {
                    displayDistance = string.Format("{0:F0}", meters);
                    displayUnit = StringResource.GetString("IDS_M");
                }
                else if (milesOrKilometes < 20)
                {
                    displayDistance = string.Format("{0:F1}", milesOrKilometes);
                    displayUnit = StringResource.GetString("IDS_KM");
                }
                else
                {
                    displayDistance = string.Format("{0:F0}", milesOrKilometes);
                    displayUnit = StringResource.GetString("IDS_KM");
                }
            }
        }

       /// <summary>
       /// Get the background color of speed control.
       /// </summary>
       /// <param name="legalSpeed">legal speed</param>
       /// <param name="legalFreeSpeed">legal free speed</param>
       /// <returns>background color</returns>
        public static SolidColorBrush GetBackgroundColorViaSpeed(float legalSpeed, float legalFreeSpeed)
        {
           SolidColorBrush solidColorBrush;
           if (legalSpeed > 0)
            {
                // The free-flow speed is split into four integer bands. Example: free 60 gives a
                // band of 15. Legal speed 10 is band 0 (red), 20 is 1 (orange), 35 is 2 (yellow)
                // and 50 or more is green.
                int space = (int)(legalFreeSpeed / 4);
                int x = -1;
                // A free-flow speed below 4 makes the band 0. The code then skips the division,
                // leaves x at -1 and falls to green.
                if (space != 0)
                {
                    x = (int)(legalSpeed / space);
                }
                switch (x)
                {
                    case 0:
                        solidColorBrush = new SolidColorBrush(Color.FromArgb(255, 205, 37, 50));
                        break;
                    case 1:
                        solidColorBrush = new SolidColorBrush(Color.FromArgb(255, 253, 115, 0));
                        break;
                    case 2:
                        solidColorBrush = new SolidColorBrush(Color.FromArgb(255, 230, 204, 2));
                        break;
                    default:
                        solidColorBrush = new SolidColorBrush(Color.FromArgb(255, 0, 153, 0));
                        break;
                }
            }
            else
            {
                // Grey is used for a legal speed of zero or less.
                solidColorBrush = new SolidColorBrush(Color.FromArgb(255, 187, 185, 184));
            }
           return solidColorBrush;
        }

       /// <summary>
       /// Check if email address is valid
       /// </summary>
       /// <param name="email">email address string</param>
       /// <returns>true/false</returns>
        public static bool IsValidEmail(string email)
        {
           if (string.IsNullOrEmpty(email))
            {
                return false;
            }

            // There is no IgnoreCase option, so only lowercase letters match. The last label must
            // be 2 to 4 letters.
            Regex re = new Regex("^[_a-z0-9-]+(\\.[_a-z0-9-]+)*@[a-z0-9-]+(\\.[a-z0-9-]+)*(\\.[a-z]{2,4})$");

            return re.IsMatch(email);
        }

       /// <summary>
       /// Get address string via gps and address
       /// </summary>
       /// <param name="addr">the address</param>
       /// <returns>gps + address</returns>
        public static string FormatGPSLine(Address addr)
        {
            // addr and its Location must be non-null. The output reads "<latitude
            // text>:<lat>,<longitude text>:<lon>", with the numbers in the current culture's
            // format.
            StringBuilder sb = new StringBuilder();
            sb.Append(StringResource.GetString("IDS_LATITUDE")); 
            sb.Append(":");
            sb.Append(addr.Location.Latitude);
            sb.Append(",");
            sb.Append(StringResource.GetString("IDS_LONGITUDE")); 
            sb.Append(":");
            sb.Append(addr.Location.Longitude);
            return sb.ToString();
        }

       /// <summary>
       /// Get the resource string after language changed asynchronous
       /// </summary>
        public static async Task GetResAfterLanguageChangedAsync()
        {
            // Each refresh is awaited in turn, so an exception stops the ones after it.
            await new Alrovia.Service.Addressing.AddressingService().GetAcTemplateAsync(true);
            await Alrovia.Service.Help.HelpService.GetFeedbackTemplateAsync(true);
            await SearchService.GetHotCategoriesAsync(true);
            await SearchService.GetSubCategoriesAsync(true);
        }

       /// <summary>
       /// Whether the location is valid
       /// </summary>
       /// <param name="location">the address</param>
       /// <returns>whether the location is valid</returns>
        public static bool IsAddressValid(Address location)
        {
            if (location.Location.IsUnknown)
            {
                return false;
            }
            // A zero in either coordinate is treated as unset.
            if ((location.Location.Longitude == 0 || location.Location.Latitude == 0))
            {
                return false;
            }
            return true;
        }

       /// <summary>
       /// Add a value in isolatedStorage cache.
       /// </summary>
       /// <typeparam name="T">type of the vlaue</typeparam>
       /// <param name="key">the key</param>
       /// <param name="value">the value</param>
        public static void AddObjectToIsolatedCache<T>(string key, T value)
        {
            // A null or empty key, or a null value, is ignored. The value is only held in memory
            // until SaveIsolatedStorageSettings is called.
            if(key != null && value != null && key.Length > 0){
                IsolatedStorageSettings storage = IsolatedStorageSettings.ApplicationSettings;
                storage[key] = value;
            }
        }

       /// <summary>
       /// Get a value in isolatedStorage cache.
       /// </summary>
       /// <typeparam name="T">type of the value</typeparam>
       /// <param name="key">the key</param>
       /// <returns>the type of value</returns>
        public static T ReadObjectFromIsolatedCache<T>(string key)
        {
            T value = default(T);
            // A null or empty key, or a key that is not present, yields default(T).
            if (key != null && key.Length > 0)
            {
                IsolatedStorageSettings storage = IsolatedStorageSettings.ApplicationSettings;
                if (!storage.TryGetValue<T>(key, out value))
                {
                    value = default(T);
                }
            }
            return value;
        }

       /// <summary>
       /// Remove a value from isolatedStorage cache
       /// </summary>
       /// <param name="key">the key</param>
        public static void RemoveObjectFromIsolatedCache(string key)
        {
            IsolatedStorageSettings storage = IsolatedStorageSettings.ApplicationSettings;
            storage.Remove(key);
        }

       /// <summary>
       /// Save a isolatedStorage setting
       /// </summary>
        public static void SaveIsolatedStorageSettings()
        {
            IsolatedStorageSettings storage = IsolatedStorageSettings.ApplicationSettings;

            //Save the storage
            storage.Save();
        }

       /// <summary>
       /// Is current location the same as the poi position
       /// </summary>
       /// <param name="poi">the poi</param>
       /// <returns>is the same address</returns>
        public static bool IsHereNow(POI poi)
        {
            // poi.Address must be non-null whenever poi is set.
            if (LocationProvider.Default != null && poi != null && !LocationProvider.Default.LastKnown.Location.IsUnknown && !poi.Address.Location.IsUnknown)
            {
                double distance = LocationProvider.Default.LastKnown.Location.GetDistanceTo(poi.Address.Location);
                // GetDistanceTo returns metres; 304.8 m equals 1000 ft.
                if (distance < 304.8)
                {
                    return true;
                }
            }
            return false;
        }

       /// <summary>
       /// Convert second to hours and minutes
       /// </summary>
       /// <param name="eta">eta in second</param>
       /// <returns>HH:mm</returns>
        public static string FormatETA(long eta)
        {
            // Any leftover second rounds the minutes up, which can carry into the hours. Example:
            // 3661 s gives "01:02", 3599 s gives "01:00" and 0 gives "00:00".
            long hours = eta / 3600;
            long mins = (eta - hours * 3600) / 60;
            long sec = eta - hours * 3600 - mins * 60;
            if (sec != 0)
            {
                mins++;
            }
            hours += mins / 60;
            mins = mins % 60;

            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0:D2}:", hours);
            sb.AppendFormat("{0:D2}", mins);
            return sb.ToString();
        }

       /// <summary>
       /// Remove extra page for search near by
       /// </summary>
        public static void RemoveExtraPageForSearchNearBy()
        {
           //remove all recorded search entry
            PhoneApplicationFrame frame = System.Windows.Application.Current.RootVisual as PhoneApplicationFrame;
            // The frame content must be a PhoneApplicationPage.
            PhoneApplicationPage page = frame.Content as PhoneApplicationPage;
            int removeIndex = CalcRemoveIndex(page);
            ClientLog.GetInstance().AddLog(string.Format("Remove index = {0}", removeIndex));
            // Each call removes the newest back entry, so this strips the top removeIndex entries.
            for (int i = 0; i < removeIndex;i++ )
            {
                page.NavigationService.RemoveBackEntry();
            }
        }

       /// <summary>
       /// Calculate how many page should be removed.
       /// </summary>
       /// <param name="page">current page</param>
       /// <returns>how many page should be removed</returns>
        private static int CalcRemoveIndex(PhoneApplicationPage page)
        {
            int toBeRemovedIndex = -1;
            IEnumerable<System.Windows.Navigation.JournalEntry> journal = page.NavigationService.BackStack;
            int count = journal.Count();
            // This pass only logs the back stack.
            for (int i = 0; i <= count - 1; i++)
            {
                string uri = journal.ElementAt(i).Source.ToString();
                ClientLog.GetInstance().AddLog(string.Format("[{0}] : {1}", i, uri));
            }
            string uriString = string.Empty;
            // Index 0 is the newest entry. The count is the number of consecutive list, details or
            // address pages on top. Example: [POIList, POIDetails, Main] gives 2.
            for (int i = 0; i <= count - 1; i++)
            {
                uriString = journal.ElementAt(i).Source.ToString();
                if (uriString != PageUri.POIListPage 
                    && uriString != PageUri.POIDetailsMainPage
                    && uriString != PageUri.AddressDetailedPage)
                {
                    toBeRemovedIndex = i;
                    break;
                }
            }

            // If every entry is one of those pages, all but the oldest are removed. An empty stack
            // gives -1, so nothing is removed.
            if (toBeRemovedIndex == -1)
            {
                toBeRemovedIndex = count - 1;
            }

            return toBeRemovedIndex;
        }

       /// <summary>
       /// Use image as the lock screen background
       /// </summary>
       /// <param name="filePathOfTheImage">file path</param>
       /// <returns>whether success</returns>
        public static async Task<bool> LockHelper(string filePathOfTheImage, bool isAppResource)
        {
            try
            {
                bool isProvidedByCurrentApplication = LockScreenManager.IsProvidedByCurrentApplication;
                // Access is only requested when the app is not already the lock-screen provider. A
                // denial falls through to return false.
                if (!isProvidedByCurrentApplication)
                {
                    var result = await LockScreenManager.RequestAccessAsync();

                    if (result == LockScreenRequestResult.Granted)
                    {
                        isProvidedByCurrentApplication = true;
                    }
                }

                if (isProvidedByCurrentApplication)
                {
                    // ms-appx points into the app package; ms-appdata Local points to the app's
                    // local folder.
                    string urlPrefix = isAppResource ? "ms-appx:///" : ("ms-appdata:///Local/");
                    var uri = new Uri(urlPrefix + filePathOfTheImage, UriKind.Absolute);
                    LockScreen.SetImageUri(uri);

                    // Get the URI of the lock screen background image.
                    var currentImage = LockScreen.GetImageUri();
                    ClientLog.GetInstance().AddLog(string.Format("The new lock screen background image is set to {0}", currentImage.ToString()));
                    return true;
                }
            }
            catch(Exception ex)
            {
                // Any failure is logged and reported as false.
                ClientLog.GetInstance().AddLog(ex.ToString());
            }

            return false;
        }

       /// <summary>
       /// whether lockscreen is on
       /// </summary>
       /// <returns>whether lockscreen is on</returns>
        public static bool IsLockscreenOn()
        {
            bool isProvidedByCurrentApplication = LockScreenManager.IsProvidedByCurrentApplication;
            return isProvidedByCurrentApplication;
        }

       /// <summary>
       /// go to lockscreen setting
       /// </summary>
       /// <returns>whether open lockscreen System.Settings page</returns>
        public static async Task<bool> GoToLockScreenSettings()
        {
            // Opens the system lock-screen settings and returns whether the launch succeeded.
            bool isLaunched = await Windows.System.Launcher.LaunchUriAsync(new Uri("ms-settings-lock:"));
            return isLaunched;
        }

       /// <summary>
       /// Remove recent from recent list.
       /// </summary>
       /// <param name="poi">the poi</param>
        public static void RemoveRecent(POI poi)
        {
            User.Current.Recents.RemoveRecent(poi);
            TilesHelper.DelRecentPinFromStart(poi, ""); 
        }

       /// <summary>
       /// Remove recent with syncableitem id 
       /// </summary>
       /// <param name="poi">the poi</param>
       /// <param name="syncableItemId">the syncable item id</param>
       public static void RemoveRecent(POI poi, string syncableItemId)
        {
            if (poi != null)
            {
                // Shared entries are removed by syncable id from the favorites' shared list, and
                // only when that id is non-empty. A null poi is ignored.
                if (poi.HasCategory("Shared"))
                {
                    if (syncableItemId.Length > 0)
                    {
                        User.Current.Favorites.RemoveSharedAddress(syncableItemId);
                        TilesHelper.DelRecentPinFromStart(poi, syncableItemId); 
                    }
                }
                else
                {
                    RemoveRecent(poi);
                }
            }
        }

       /// <summary>
       /// Remove favorite from favorite list.
       /// </summary>
       /// <param name="poi">the poi</param>
        public static void RemoveFavorite(POI poi)
        {
            User.Current.Favorites.RemoveFavorite(poi);
            TilesHelper.DelFavPinFromStart(poi); 
        }

       /// <summary>
       /// Exit the application.
       /// </summary>
        public static void BackOrExitApplication()
        {
            // The frame content must be an AlroviaPhonePage. With no back entry the application is
            // terminated.
            PhoneApplicationFrame frame = System.Windows.Application.Current.RootVisual as PhoneApplicationFrame;
            AlroviaPhonePage page = frame.Content as AlroviaPhonePage;
            if (page.NavigationService.CanGoBack)
            {
                page.NavigationService.GoBack();
            }
            else
            {
                page.TerminateApplication();
            }
        }

       /// <summary>
       /// Sets the search box hint text.
       /// </summary>
       /// <param name="searchControl">The search control.</param>
        public static void SetSearchBoxHintText(SearchBoxControl searchControl)
        {
            if (null != searchControl)
            {
                string hintStr = StringResource.GetString("IDS_SEARCH_HINTTEXT");
                // The offline hint is used when a hybrid map can be used without a network.
                if (HybridMapAvailable())
                {
                    hintStr = StringResource.GetString("IDS_SEARCH_NO_NETWORK_HINT");
                }

                searchControl.SearchHintText = hintStr;
            }
        }

       /// <summary>
       /// Updates the network feature button status.
       /// </summary>
       /// <param name="page">The page.</param>
        public static void UpdateNetworkFeatureButtonStatus(AlroviaPhonePage page)
        {
            if (null != page && null != page.ApplicationBar)
            {
                foreach (var abi in page.ApplicationBar.Buttons)
                {
                    ApplicationBarIconButton iconBtn = abi as ApplicationBarIconButton;

                    if (null != iconBtn)
                    {
                        // Buttons are matched by icon path. Only these four follow network
                        // availability; other buttons are left as they are.
                        if (iconBtn.IconUri.OriginalString.Contains("appbarIcons/search_along.png") ||
                            iconBtn.IconUri.OriginalString.Contains("appbarIcons/microphone.rest.png") ||      //Drive To Page - VoiceSearchBtn
                            iconBtn.IconUri.OriginalString.Contains("appbarIcons/share.png") ||      //Shareapp
                            iconBtn.IconUri.OriginalString.Contains("appbarIcons/sync.png"))          //Refresh button
                        {
                            iconBtn.IsEnabled = NetworkInformation.IsNetworkAvailable;
                        }
                    }
                }
            }
        }
        

       /// <summary>
       /// Determines whether [is hybrid map available].
       /// </summary>
       /// <returns>
       ///   <c>true</c> if [is hybrid map available]; otherwise, <c>false</c>.
       /// </returns>
        public static bool HybridMapAvailable()
        {
            // True only when a hybrid map is usable and there is no network.
            return Alrovia.Service.MapDownload.MapDownloadService.IsHybridMapCanUse && (!NetworkInformation.IsNetworkAvailable);
        }

       /// <summary>
       /// Checks the address used.
       /// </summary>
       /// <param name="poi">The poi.</param>
       /// <param name="isWillBeUseToHome">if set to <c>true</c> [is will be use to home].</param>
       /// <returns>whether the address is already used by the other of home and work</returns>
        public static bool CheckAddressUsed(POI poi, bool isWillBeUseToHome = true)
        {
            bool isAlreadyUsed = false;

            if (null != poi && poi.Address != null)
            {
                // A candidate home is checked against work, and a candidate work against home.
                // Missing entries count as not used.
                if (isWillBeUseToHome)
                {
                    if ((null != User.Current) && null != User.Current.Work)
                    {
                        isAlreadyUsed = poi.Address.IsSamePosition(User.Current.Work.Address);
                    }
                }
                else
                {
                    if ((null != User.Current) && null != User.Current.Home)
                    {
                        isAlreadyUsed = poi.Address.IsSamePosition(User.Current.Home.Address);
                    }
                }
            }

            return isAlreadyUsed;
        }

       /// <summary>
       /// Sets the route style default value in hybrid map mode.
       /// </summary>
        public static void SetRouteStyleDefaultValueInHybridMapMode()
        {
            // Only acts in offline hybrid-map mode. A Car2Go route style is reset to the default,
            // and other styles are left unchanged.
            if ((null != User.Current) && (null != User.Current.Preferences) && UIHelper.HybridMapAvailable())
            {
                var prefValue = User.Current.Preferences.GetPreferenceItem((int)PreferenceType.RouteStyle);
                int prefValueInt = (int)RouteStyle.Default;
                int.TryParse(prefValue.CurrentValue, out prefValueInt);

                if (prefValueInt == (int)RouteStyle.Car2Go)
                    User.Current.Preferences.SetPreference((int)PreferenceType.RouteStyle, ((int)RouteStyle.Default).ToString());
            }
        }

   }
}
