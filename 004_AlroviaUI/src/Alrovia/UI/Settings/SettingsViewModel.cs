/*
 * Builds and keeps the settings tree the settings pages show, and carries a row's edited value
 * into the user's preferences and then to the server. The single instance from Current makes the
 * tree in its constructor: CreateItem gives each row its id, its name in the current language, its
 * control type and a PreferenceItem, taking the one the user's preferences hold or building one
 * from local values through GetCurrentValue. A page edits a row's Preference.CurrentValue and
 * calls SaveSetting or SaveUserInfo, which write it into User.Current.Preferences and mark it as
 * changed. SaveAllToServer later starts the server syncs without awaiting them, and a failure is
 * left as a message that FetchToastPromtString hands out once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using Microsoft.Phone.Controls;
using Alrovia.Foundation.Primitives;
using Alrovia.Service;
using Alrovia.Service.Commute;
using Alrovia.Service.Map;
using Alrovia.Service.User;
using Alrovia.UI.Addressing;
using Alrovia.UI.Application;
using Alrovia.UI.Commute;

namespace Alrovia.UI.Settings
{
    /// <summary>
    /// The settings pages' view model: the settings tree (each node of SettingsItemList is a pivot, its children the rows,
    /// a group's children shown on their own page), the rows' values kept in the user's preferences, and the server
    /// synchronization of what changed.
    /// </summary>
    public class SettingsViewModel : ViewModel
    {
        #region Ids of the client's own rows

        /// <summary>
        /// The account node's id; it is also the first node of SettingsItemList, which
        /// OnAccountChanged replaces by index.
        /// </summary>
        public const int EMAIL_PROFILE_ID = PreferenceItemId.prefNameAndEmailId;
        public const int EMAIL_ID = PreferenceItemId.prefEmailId;
        /// <summary>
        /// GetControlTypeById makes this row UnClickable, so it only shows a value.
        /// </summary>
        public const int SUBSCRIPTION_SETTING_ID = PreferenceItemId.prefSubscriptionsId;
        /// <summary>
        /// a client row (after the service's 4.5 ids) for paying users only; the layout holds none
        /// </summary>
        public const int GLOBLE_ID_UPDATE_SUBSCRIPTION = 20213;
        /// <summary>
        /// The commute reports row; its On/Off comes from HomeToWork and WorkToHome, not from a
        /// preference value.
        /// </summary>
        public const int GLOBLE_ID_ALERTS = PreferenceItemId.prefCommuteAlertId;
        /// <summary>
        /// This row and the next are added only for a device-id login when
        /// AlroviaApplication.Current.IsScout is set.
        /// </summary>
        public const int SCOUT_ACCOUNT_ID = PreferenceItemId.prefNewUser;
        public const int LOGIN_WITH_SCOUT_EMAIL_ACCOUNT = PreferenceItemId.prefExistingUser;
        /// <summary>
        /// Added to the account node for every login type, and GetControlTypeById gives it the
        /// ChangeAccount control.
        /// </summary>
        public const int CHANGE_ACCOUNT_ID = PreferenceItemId.prefChangeAccountId;

        #endregion

        #region Private members

        /// <summary>
        /// Backing field of Current, made on the first read unless a value was set first.
        /// </summary>
        private static SettingsViewModel _current;

        private string _firstName;
        private string _lastName;
        private string _userName;
        private string _email;
        private string _csrId;
        private bool _isAvoidEnable;
        private bool _isAvoidTrafficEnable;
        /// <summary>
        /// Set only when a server save fails and cleared by FetchToastPromtString, so it holds just
        /// the latest failure; a second failure before a fetch overwrites the first.
        /// </summary>
        private string _toastMessage;

        #endregion

        #region Properties

        /// <summary>
        /// The view model of the settings pages; made when first asked for (the navigation and lock screen entries
        /// open settings pages without the settings pivot page)
        /// </summary>
        public static SettingsViewModel Current
        {
            // Created on the first read; the setter can swap in another instance, and every later
            // read returns that one.
            get
            {
                if (_current == null)
                {
                    _current = new SettingsViewModel();
                }
                return _current;
            }
            set
            {
                _current = value;
            }
        }

        /// <summary>
        /// Made in CreateSettingNodes in a fixed order: index 0 is the account node, 1 the settings
        /// node and 2 the about node.
        /// </summary>
        public IList<SettingsItem> SettingsItemList { get; private set; }

        /// <summary>
        /// the node (pivot or group) whose rows the last settings page showed
        /// </summary>
        public SettingsItem CurrentSettings { get; set; }

        /// <summary>
        /// The route style and avoid rows' parent, kept so it can be reached without walking the
        /// tree; it sits under the maps and navigation group.
        /// </summary>
        public SettingsItem RouteSettingsItem { get; set; }

        /// <summary>
        /// The voice group; UpdateAudioDisplayName reads its children, so it must be set before
        /// that method first runs.
        /// </summary>
        public SettingsItem AudioSettingsItem { get; set; }

        /// <summary>
        /// Set only by BackupItem, together with BackupValue.
        /// </summary>
        public SettingsItem BackupItemNode { get; private set; }

        /// <summary>
        /// The row's CurrentValue as it was when BackupItem was called.
        /// </summary>
        public string BackupValue { get; private set; }

        /// <summary>
        /// Each constructor call gives both directions a new CommuteSetting; GetDisplayValue still
        /// checks them for null because the setters are public.
        /// </summary>
        public CommuteSetting HomeToWork { get; set; }

        public CommuteSetting WorkToHome { get; set; }

        public SubscriptionInformation SubscriptionInfo
        {
            // Read through to User.Current every time, so it always reflects the user's latest
            // subscription information.
            get { return User.Current.SubscriptionInfo; }
        }

        /// <summary>
        /// the e-mail can be changed unless it is what the user logs in with
        /// </summary>
        public bool IsEmailEditable
        {
            get { return User.Current.Credential.LoginType != Alrovia.Service.User.LoginType.LoginWithEmail; }
        }

        /// <summary>
        /// Set by SaveSetting, cleared when SaveSettingsToServer starts, and set again if that sync
        /// fails, so the next SaveAllToServer retries.
        /// </summary>
        public bool IsSettingsDataChanged { get; private set; }

        public bool IsUserInfoChanged
        {
            // Not kept here: the user information tracks its own client-side changes, and this
            // only reads that flag.
            get { return User.Current.UserInfo.IsUserInfoChangedInClient; }
        }

        /// <summary>
        /// Bound by the page; the constructor turns it off when the route style is walking.
        /// </summary>
        public bool IsAvoidEnable
        {
            get { return _isAvoidEnable; }
            // Raises PropertyChanged on every set, whether or not the value differs; the other
            // bound properties below do the same.
            set
            {
                _isAvoidEnable = value;
                OnPropertyChanged("IsAvoidEnable");
            }
        }

        /// <summary>
        /// Turned off for walking, and also when the app is IsATTNav or IsYND and the subscription
        /// still needs a purchase.
        /// </summary>
        public bool IsAvoidTrafficEnable
        {
            get { return _isAvoidTrafficEnable; }
            set
            {
                _isAvoidTrafficEnable = value;
                OnPropertyChanged("IsAvoidTrafficEnable");
            }
        }

        /// <summary>
        /// FirstName to CSRID are copies of User.Current.UserInfo for binding, filled by
        /// UpdateUserInfo; editing them does not change the user information.
        /// </summary>
        public string FirstName
        {
            get { return _firstName; }
            set
            {
                _firstName = value;
                OnPropertyChanged("FirstName");
            }
        }

        public string LastName
        {
            get { return _lastName; }
            set
            {
                _lastName = value;
                OnPropertyChanged("LastName");
            }
        }

        public string UserName
        {
            get { return _userName; }
            set
            {
                _userName = value;
                OnPropertyChanged("UserName");
            }
        }

        public string Email
        {
            get { return _email; }
            set
            {
                _email = value;
                OnPropertyChanged("Email");
            }
        }

        /// <summary>
        /// No row in the tree uses prefCsrId, but GetCurrentValue, GetControlTypeById and
        /// GetPropertyNameByItemId each handle it.
        /// </summary>
        public string CSRID
        {
            get { return _csrId; }
            set
            {
                _csrId = value;
                OnPropertyChanged("CSRID");
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Order matters: the bound user fields are filled first, then the tree is built, and only
        /// then are the avoid flags worked out from the route style value.
        /// </summary>
        public SettingsViewModel()
        {
            this.HomeToWork = new CommuteSetting();
            this.WorkToHome = new CommuteSetting();
            this.UpdateUserInfo();
            this.CreateSettingNodes();

            // Compares decimal strings: GetCurrentValue writes the route style as its integer, so
            // Walking is matched as ((int)RouteStyle.Walking).ToString().
            bool isWalking = this.GetCurrentValue(PreferenceItemId.prefRouteSettingId) == ((int)RouteStyle.Walking).ToString();
            this.IsAvoidEnable = !isWalking;
            this.IsAvoidTrafficEnable = !isWalking &&
                !((AlroviaApplication.Current.IsATTNav || AlroviaApplication.Current.IsYND) && User.Current.SubscriptionInfo.NeedPurchase);
        }

        #endregion

        #region Settings tree

        /// <summary>
        /// Every row's name is read from StringResource here, so names stay in the language loaded
        /// at construction until the tree is built again.
        /// </summary>
        private void CreateSettingNodes()
        {
            this.SettingsItemList = new List<SettingsItem>();
            // The account node must be added first; OnAccountChanged relies on it being at index
            // 0.
            this.SettingsItemList.Add(this.CreateScoutAccountNode());

            SettingsItem mapsAndNavigation = this.CreateItem(PreferenceItemId.prefMapsAndNavigationId, "IDS_MAPS_AND_NAVIGATION");
            this.RouteSettingsItem = this.CreateItem(PreferenceItemId.prefRouteSettingsAndAvoid, "IDS_ROUTE_SETTINGS");
            // Each Value pairs an enum's decimal integer string with a localized name;
            // SetDisplayName later matches CurrentValue against these strings.
            this.RouteSettingsItem.Children.Add(this.CreateItem(PreferenceItemId.prefRouteSettingId, "IDS_ROUTE_STYLE",
                Value(RouteStyle.Fastest, "IDS_FASTEST"), Value(RouteStyle.Shortest, "IDS_SHORTEST"),
                Value(RouteStyle.AvoidHighWay, "IDS_AVOID_HIGHWAYS"), Value(RouteStyle.Walking, "IDS_WALKING")));
            this.RouteSettingsItem.Children.Add(this.CreateItem(PreferenceItemId.prefAvoidId, "IDS_AVOID",
                Value(RouteAvoid.TOLL, "IDS_TOLLS"), Value(RouteAvoid.CARPOOLLANES, "IDS_CARPOOL_LANES"), Value(RouteAvoid.TRAFFIC, "IDS_TRAFFIC")));
            mapsAndNavigation.Children.Add(this.RouteSettingsItem);
            this.AudioSettingsItem = this.CreateItem(PreferenceItemId.prefGroupAudio, "IDS_VOICE");
            this.AudioSettingsItem.Children.Add(this.CreateItem(PreferenceItemId.prefAudioId, "IDS_VOICE_GUIDANCE",
                Value(NavigationGuidance.DirectionsAndTraffic, "IDS_DIRECTIONS_AND_TRAFFIC"), Value(NavigationGuidance.DirectionsOnly, "IDS_DIRECTIONS_ONLY"),
                Value(NavigationGuidance.TrafficOnly, "IDS_TRAFFIC_ONLY"), Value(NavigationGuidance.None, "IDS_NONE")));
            mapsAndNavigation.Children.Add(this.AudioSettingsItem);
            mapsAndNavigation.Children.Add(this.CreateItem(PreferenceItemId.prefDistanceUnitsId, "IDS_DISTANCE_UNITS",
                Value(MeasurementUnit.Imperial, "IDS_MILES"), Value(MeasurementUnit.Metric, "IDS_KILOMETERS")));
            mapsAndNavigation.Children.Add(this.CreateItem(PreferenceItemId.prefMapColorId, "IDS_MAP_COLOR",
                Value(MapColorMode.Auto, "IDS_AUTO"), Value(MapColorMode.Daytime, "IDS_DAY"), Value(MapColorMode.Nighttime, "IDS_NIGHT")));
            // Choices for the 2D and 3D map styles, stored as their integer strings like the other
            // enum rows.
            mapsAndNavigation.Children.Add(this.CreateItem(PreferenceId.MAP_TYPE, "IDS_MAP_TYPE",
                Value(MapStyle.MapStyle2D, "IDS_MAP_2D"), Value(MapStyle.MapStyle3D, "IDS_MAP_3D")));
            mapsAndNavigation.Children.Add(this.CreateSwitchItem(PreferenceItemId.prefFavIconsOnMapId, "IDS_FAVORITES_ON_MAP"));
            // A row with no choices: it gets the default Button control, and GetDisplayValue shows
            // nothing under it.
            mapsAndNavigation.Children.Add(this.CreateItem(PreferenceItemId.prefMapDownloadServerId, "IDS_DOWNLOAD_MAPS"));
            // Run after the voice children exist, so the voice row shows their names joined by " &
            // ".
            this.UpdateAudioDisplayName();

            SettingsItem alerts = this.CreateItem(PreferenceItemId.prefAlertsAndWarningId, "IDS_ALERTS_AND_WARNINGS");
            alerts.Children.Add(this.CreateSwitchItem(PreferenceItemId.prefSpeedLimitId, "IDS_SPEED_LIMITS"));
            alerts.Children.Add(this.CreateSwitchItem(PreferenceItemId.prefSpeedAudibleWarning, "IDS_AUDIBLE_SPEED_WARNING"));
            alerts.Children.Add(this.CreateSwitchItem(PreferenceItemId.prefTrafficCameraId, "IDS_TRAFFIC_CAMERAS"));
            alerts.Children.Add(this.CreateSwitchItem(PreferenceItemId.prefTrafficAlertId, "IDS_TRAFFIC_ALERTS"));
            alerts.Children.Add(this.CreateSwitchItem(PreferenceItemId.prefPushNotificationId, "IDS_PUSH_NOTIFICATIONS"));
            alerts.Children.Add(this.CreateItem(PreferenceItemId.prefCommuteAlertId, "IDS_COMMUTE_REPORTS"));

            SettingsItem general = this.CreateItem(PreferenceItemId.prefGeneralId, "IDS_GENERAL");
            // The language choices store locale strings instead of enum numbers; their names go
            // through SettingsUtil.GetLanguageString before they are shown.
            general.Children.Add(this.CreateItem(PreferenceItemId.prefLanguageId, "IDS_LANGUAGE",
                new PreferenceValue() { Name = "English|en_US", Value = "en_US" }, new PreferenceValue() { Name = "Español|es_MX", Value = "es_MX" }));
            general.Children.Add(this.CreateItem(PreferenceItemId.prefLocationId, "IDS_LOCATION"));
            general.Children.Add(this.CreateItem(PreferenceItemId.prefLockScreenId, "IDS_LOCK_SCREEN"));

            SettingsItem settings = this.CreateItem(PreferenceItemId.prefSettingsGroupId, "IDS_SETTINGS");
            settings.Children.Add(mapsAndNavigation);
            settings.Children.Add(alerts);
            settings.Children.Add(general);
            // The car icon row sits directly under the settings node, next to the three groups
            // rather than inside one of them.
            settings.Children.Add(this.CreateItem(PreferenceId.CAR_ICON, "IDS_CAR_ICONS"));
            this.SettingsItemList.Add(settings);

            // The about node's rows have no choices, so they are Button rows unless
            // GetControlTypeById names their id.
            SettingsItem about = this.CreateItem(PreferenceItemId.prefNavigatorInfoGroupId, "IDS_ABOUT");
            about.Children.Add(this.CreateItem(PreferenceId.ABOUT, "IDS_ABOUT_APP"));
            about.Children.Add(this.CreateItem(PreferenceId.SUPPORT_AND_INFORMATION, "IDS_SETTINGS_HELP"));
            about.Children.Add(this.CreateItem(PreferenceId.DIAGNOSTIC_TOOLS, "IDS_SETTINGS_DIAGNOSTIC"));
            about.Children.Add(this.CreateItem(PreferenceId.SEND_FEEDBACK, "IDS_SEND_FEEDBACK"));
            about.Children.Add(this.CreateItem(PreferenceItemId.prefPrivacyPoliceId, "IDS_PRIVACY_POLICY"));
            about.Children.Add(this.CreateItem(PreferenceId.SKINS_FOR_DRIVER_AND_ZOOM_LEVELS, "IDS_SKINS_FOR_DRIVER_AND_ZOOM_LEVELS"));
            this.SettingsItemList.Add(about);
        }

        /// <summary>
        /// The account node: the user's name, e-mail, home and work, subscription, and the account's own rows
        /// </summary>
        public SettingsItem CreateScoutAccountNode()
        {
            // Called from the constructor and again from OnAccountChanged, so the rows added under
            // a condition follow the current login type.
            SettingsItem account = this.CreateItem(EMAIL_PROFILE_ID, "IDS_ACCOUNT");

            SettingsItem realName = this.CreateItem(PreferenceItemId.prefFullNameId, "IDS_NAME");
            realName.Children.Add(this.CreateItem(PreferenceItemId.prefFirstNameId, "IDS_MESSAGE_LOGIN_FIRST_NAME"));
            realName.Children.Add(this.CreateItem(PreferenceItemId.prefLastNameId, "IDS_MESSAGE_LOGIN_LAST_NAME"));
            account.Children.Add(realName);
            account.Children.Add(this.CreateItem(PreferenceItemId.prefUserNameId, "IDS_USER_NAME"));
            account.Children.Add(this.CreateItem(EMAIL_ID, "IDS_EMAIL"));
            account.Children.Add(this.CreateItem(PreferenceId.HOME_ADDRESS, "IDS_HOME_ADDRESS"));
            account.Children.Add(this.CreateItem(PreferenceId.WORK_ADDRESS, "IDS_WORK_ADDRESS"));
            account.Children.Add(this.CreateItem(SUBSCRIPTION_SETTING_ID, "IDS_SUBSCRIPTIONS"));

            // A device-id login in IsScout mode gets the create-account and log-in rows; a PTN
            // login gets one entrance row; any other login gets neither.
            if (AlroviaApplication.Current.IsScout && User.Current.Credential.LoginType == Alrovia.Service.User.LoginType.LoginWithDeviceId)
            {
                account.Children.Add(this.CreateItem(SCOUT_ACCOUNT_ID, "IDS_CREATE_SCOUT_EMAIL_ACCOUNT"));
                account.Children.Add(this.CreateItem(LOGIN_WITH_SCOUT_EMAIL_ACCOUNT, "IDS_LOGIN_WITH_EXISTING_SCOUT_EMAIL_ACCOUNT"));
            }
            else if (User.Current.Credential.LoginType == Alrovia.Service.User.LoginType.LoginWithPtn)
            {
                // Made with an empty name id; its text comes from whatever StringResource returns
                // for that id.
                account.Children.Add(this.CreateItem(PreferenceId.GLOBAL_LOG_IN_ENTRANCE_EXIST, string.Empty));
            }
            // Added last so that it follows any rows added for the login type.
            account.Children.Add(this.CreateItem(CHANGE_ACCOUNT_ID, "IDS_CHANGE_ACCOUNT"));

            return account;
        }

        /// <summary>
        /// Gives a row its id, name, control type and a PreferenceItem that holds its value and its
        /// choices.
        /// </summary>
        private SettingsItem CreateItem(int id, string nameId, params PreferenceValue[] values)
        {
            SettingsItem item = new SettingsItem();
            item.Id = id;
            // Looked up once here; a language change alone does not rename an existing row.
            item.DisplayName = StringResource.GetString(nameId);
            item.ControlType = this.GetControlTypeById(id);

            // A PreferenceItem the user's preferences hold for this id is used as it is, so its
            // value is the one received from the server.
            PreferenceItem preference = User.Current.Preferences.GetPreferenceItem(id);
            if (preference == null)
            {
                // Without one, a new item takes its value from the local preferences or user
                // information via GetCurrentValue, which is empty for an id it does not know.
                preference = new PreferenceItem() { Id = id, CurrentValue = this.GetCurrentValue(id) };
            }
            // the choices named in the language shown (an item the user's preferences keep has the names it was made with)
            if (values.Length > 0)
            {
                // Replaces the item's whole list of choices with the given ones, so a switch row
                // always ends up with exactly the On and Off choices built here.
                preference.Values.Clear();
                preference.Values.AddRange(values);
            }
            // Runs after the choices are set so the display name comes from the names just loaded.
            SetDisplayName(preference);
            item.Preference = preference;

            return item;
        }

        private SettingsItem CreateSwitchItem(int id, string nameId)
        {
            // Stores Switch.ON and Switch.OFF as integer strings, the same format SwitchValue
            // writes, so a switch's current value matches one of the two choices.
            return this.CreateItem(id, nameId, Value(Switch.ON, "IDS_ON"), Value(Switch.OFF, "IDS_OFF"));
        }

        private static PreferenceValue Value(Enum value, string nameId)
        {
            // Convert.ToInt32 gives the enum's underlying number; for example, a choice made from
            // Switch.ON gets the value ((int)Switch.ON).ToString().
            return new PreferenceValue() { Name = StringResource.GetString(nameId), Value = Convert.ToInt32(value).ToString() };
        }

        /// <summary>
        /// Takes the name of the first choice whose value equals CurrentValue; if none matches,
        /// CurrentDisplayName keeps whatever it had before.
        /// </summary>
        private static void SetDisplayName(PreferenceItem preference)
        {
            foreach (PreferenceValue value in preference.Values)
            {
                if (value.Value == preference.CurrentValue)
                {
                    preference.CurrentDisplayName = value.Name;
                    return;
                }
            }
        }

        /// <summary>
        /// The value of a row the server has not given: from the user's preferences and information
        /// </summary>
        private string GetCurrentValue(int id)
        {
            UserPreference preferences = User.Current.Preferences;
            UserInformation userInfo = User.Current.UserInfo;
            switch (id)
            {
                case PreferenceItemId.prefRouteSettingId:
                    return ((int)preferences.RouteStyle).ToString();
                case PreferenceItemId.prefAvoidId:
                    // Builds an OR of flags: with tolls avoided, carpool lanes not used and
                    // traffic not avoided, the result is AvoidTolls | AvoidCarpool written as one
                    // decimal number.
                    int avoid = (preferences.IsAvoidTollsEnabled ? (int)RouteAvoid.AvoidTolls : 0) |
                        (preferences.IsUseCarpoolLanesEnabled ? 0 : (int)RouteAvoid.AvoidCarpool) |
                        (preferences.IsAvoidTrafficEnabled ? (int)RouteAvoid.AvoidTraffic : 0);
                    return avoid.ToString();
                case PreferenceItemId.prefAudioId:
                    return ((int)preferences.NavigationGuidance).ToString();
                case PreferenceItemId.prefDistanceUnitsId:
                    return ((int)preferences.DistanceUnit).ToString();
                case PreferenceItemId.prefMapColorId:
                    return ((int)preferences.MapColorMode).ToString();
                case PreferenceItemId.prefMapStyleId:
                    return ((int)preferences.NavigationMapStyle).ToString();
                case PreferenceItemId.prefLanguageId:
                    // Comes from the service's profile locale, a string like the en_US or es_MX
                    // choice values, not from an enum.
                    return AlroviaService.UserProfile.Locale;
                case PreferenceItemId.prefFavIconsOnMapId:
                    return SwitchValue(preferences.IsFavoriteOnMap);
                case PreferenceItemId.prefSpeedLimitId:
                    return SwitchValue(preferences.IsSpeedLimitEnabled);
                case PreferenceItemId.prefSpeedAudibleWarning:
                    return SwitchValue(preferences.IsSpeedWarningEnable);
                case PreferenceItemId.prefTrafficCameraId:
                    return SwitchValue(preferences.IsTrafficCameraEnabled);
                case PreferenceItemId.prefTrafficAlertId:
                    return SwitchValue(preferences.IsTrafficIncidentEnabled);
                case PreferenceItemId.prefPushNotificationId:
                    return SwitchValue(preferences.IsNotificationEnabled);
                case PreferenceItemId.prefFirstNameId:
                    return userInfo.FirstName;
                case PreferenceItemId.prefLastNameId:
                    return userInfo.LastName;
                case PreferenceItemId.prefUserNameId:
                    return userInfo.UserName;
                case PreferenceItemId.prefEmailId:
                    return userInfo.Email;
                case PreferenceItemId.prefCsrId:
                    return userInfo.CSRID;
                default:
                    // Any other id gets an empty string, which matches none of a row's choices.
                    return string.Empty;
            }
        }

        /// <summary>
        /// Switch rows keep On and Off as integer strings, never as "true" or "false".
        /// </summary>
        private static string SwitchValue(bool isOn)
        {
            return ((int)(isOn ? Switch.ON : Switch.OFF)).ToString();
        }

        /// <summary>
        /// Ids not named below, such as the voice group and the link rows, fall to Button.
        /// </summary>
        public SettingsControlType GetControlTypeById(int id)
        {
            switch (id)
            {
                case PreferenceItemId.prefMapsAndNavigationId:
                case PreferenceItemId.prefAlertsAndWarningId:
                case PreferenceItemId.prefGeneralId:
                    // Only these three ids are GroupLabel, although the route and voice nodes also
                    // have children.
                    return SettingsControlType.GroupLabel;
                case PreferenceItemId.prefRouteSettingId:
                case PreferenceItemId.prefAudioId:
                    return SettingsControlType.DropDown;
                case PreferenceItemId.prefAvoidId:
                    return SettingsControlType.CheckBox;
                case PreferenceItemId.prefDistanceUnitsId:
                case PreferenceItemId.prefMapColorId:
                case PreferenceItemId.prefMapStyleId:
                case PreferenceItemId.prefLanguageId:
                    return SettingsControlType.RadioButton;
                case PreferenceItemId.prefFavIconsOnMapId:
                case PreferenceItemId.prefSpeedLimitId:
                case PreferenceItemId.prefSpeedAudibleWarning:
                case PreferenceItemId.prefTrafficCameraId:
                case PreferenceItemId.prefTrafficAlertId:
                case PreferenceItemId.prefPushNotificationId:
                    return SettingsControlType.ToggleButton;
                case PreferenceItemId.prefLocationId:
                    return SettingsControlType.Location;
                case PreferenceItemId.prefLockScreenId:
                    return SettingsControlType.Lockscreen;
                case PreferenceItemId.prefFullNameId:
                case PreferenceItemId.prefFirstNameId:
                case PreferenceItemId.prefLastNameId:
                case PreferenceItemId.prefUserNameId:
                case PreferenceItemId.prefEmailId:
                case PreferenceItemId.prefCsrId:
                    // The name, e-mail and CSR rows are text boxes; UpdateSettingNode reloads
                    // their values even when the user's preferences hold an item for them.
                    return SettingsControlType.ProfileTextBox;
                case PreferenceItemId.prefHomeAddressId:
                case PreferenceItemId.prefWorkAddressId:
                    return SettingsControlType.HomeAndWork;
                case PreferenceItemId.prefCommuteAlertId:
                    return SettingsControlType.CommuteAlert;
                case PreferenceItemId.prefCarIconId:
                    return SettingsControlType.CarIcon;
                case CHANGE_ACCOUNT_ID:
                    return SettingsControlType.ChangeAccount;
                case SUBSCRIPTION_SETTING_ID:
                case PreferenceItemId.prefGlobalLoginEntranceId:
                    // The subscription row and the global login entrance id show a value but
                    // cannot be tapped.
                    return SettingsControlType.UnClickable;
                default:
                    return SettingsControlType.Button;
            }
        }

        /// <summary>
        /// Reads the rows' values again from the user's preferences and information (they may have changed elsewhere)
        /// </summary>
        public void UpdateSettingNodes()
        {
            // Walks every root and, through UpdateSettingNode, each node below it, then refreshes
            // the voice summary because its children may have changed.
            foreach (SettingsItem node in this.SettingsItemList)
            {
                this.UpdateSettingNode(node);
            }
            this.UpdateAudioDisplayName();
        }

        private void UpdateSettingNode(SettingsItem node)
        {
            // Only rows built from local values and having choices are read again; an item the
            // user's preferences hold keeps its value, unless it is a text box row.
            if (User.Current.Preferences.GetPreferenceItem(node.Id) == null && node.Preference.Values.Count > 0)
            {
                node.Preference.CurrentValue = this.GetCurrentValue(node.Id);
                SetDisplayName(node.Preference);
            }
            else if (node.ControlType == SettingsControlType.ProfileTextBox)
            {
                // Text box rows take the user information's current text but keep their display
                // name; a text box row with choices and no preference item is handled by the
                // branch above.
                node.Preference.CurrentValue = this.GetCurrentValue(node.Id);
            }

            // Depth-first: a group is refreshed before each of its children.
            foreach (SettingsItem child in node.Children)
            {
                this.UpdateSettingNode(child);
            }
        }

        /// <summary>
        /// the voice row shows what its children are set to
        /// </summary>
        private void UpdateAudioDisplayName()
        {
            // Only visible children count: with one visible child the summary is its name, with
            // two it is "A & B", and with none it is an empty string.
            this.AudioSettingsItem.Preference.CurrentDisplayName = string.Join(" & ",
                from child in this.AudioSettingsItem.Children where !child.IsHidden select child.Preference.CurrentDisplayName);
        }

        /// <summary>
        /// What a row shows under its name
        /// </summary>
        public static string GetDisplayValue(SettingsItem item)
        {
            // The user information is read on each call, so the shown values follow changes made
            // outside the settings tree.
            UserInformation userInfo = User.Current.UserInfo;
            switch (item.Id)
            {
                case PreferenceItemId.prefFullNameId:
                    // Empty parts are dropped: first name "Ann" with an empty last name gives
                    // "Ann", not "Ann ".
                    return string.Join(" ", new string[] { userInfo.FirstName, userInfo.LastName }.Where(name => !string.IsNullOrEmpty(name)));
                case PreferenceItemId.prefUserNameId:
                    return userInfo.UserName;
                case PreferenceItemId.prefEmailId:
                    return userInfo.Email;
                case PreferenceItemId.prefHomeAddressId:
                    // An address the user has not set shows as an empty string.
                    return User.Current.Home != null ? User.Current.Home.Address.FormatAddress() : string.Empty;
                case PreferenceItemId.prefWorkAddressId:
                    return User.Current.Work != null ? User.Current.Work.Address.FormatAddress() : string.Empty;
                case PreferenceItemId.prefCarIconId:
                    return User.Current.Preferences.SelectedCarIcon;
                case PreferenceItemId.prefRouteSettingsAndAvoid:
                    return SettingsUtil.GetRouteSettingsString(true);
                case PreferenceItemId.prefCommuteAlertId:
                    // Reads the shared Current instance, since this method is static; the row
                    // shows On if either direction is active.
                    bool isOn = (Current.HomeToWork != null && Current.HomeToWork.IsActive) || (Current.WorkToHome != null && Current.WorkToHome.IsActive);
                    return StringResource.GetString(isOn ? "IDS_ON" : "IDS_OFF");
                case PreferenceItemId.prefLanguageId:
                    return SettingsUtil.GetLanguageString(item.Preference.CurrentDisplayName);
                default:
                    // Rows with choices show the chosen name, the voice row its joined summary,
                    // and every other row nothing.
                    return item.Preference.Values.Count > 0 || item.Id == PreferenceItemId.prefGroupAudio ? item.Preference.CurrentDisplayName : string.Empty;
            }
        }

        /// <summary>
        /// The web page a link row opens
        /// </summary>
        public static string GetBrowerUrl(int id)
        {
            // Any id other than these two gets the terms and conditions address.
            if (id == PreferenceItemId.prefPrivacyPoliceId)
            {
                return AlroviaService.PrivacyPolicyUrl;
            }
            if (id == PreferenceId.SKINS_FOR_DRIVER_AND_ZOOM_LEVELS)
            {
                return AlroviaService.SkinsForDriverAndZoomLevelsUrl;
            }
            return AlroviaService.TermsAndConditionsUrl;
        }

        #endregion

        #region Saving

        /// <summary>
        /// Records the node and its value as they were, in BackupItemNode and BackupValue.
        /// </summary>
        public void BackupItem(SettingsItem node)
        {
            this.BackupItemNode = node;
            this.BackupValue = node.Preference.CurrentValue;
        }

        /// <summary>
        /// Puts a row's value in force; the server hears of it when the settings are left (SaveAllToServer)
        /// </summary>
        public void SaveSetting(SettingsItem item)
        {
            // The value takes effect locally at once; nothing here talks to the server.
            User.Current.Preferences.SetPreference(item.Id, item.Preference.CurrentValue);
            SetDisplayName(item.Preference);
            // Marks that a sync is needed, which SaveAllToServer checks.
            this.IsSettingsDataChanged = true;
            // Keeps the voice summary current if a voice row was the one changed.
            this.UpdateAudioDisplayName();
        }

        public void SaveUserInfo(SettingsItem item)
        {
            // Writes the text into the preferences like any other row, then reloads the bound
            // fields from User.Current.UserInfo.
            User.Current.Preferences.SetPreference(item.Id, item.Preference.CurrentValue);
            this.UpdateUserInfo();
        }

        /// <summary>
        /// The bound user information again from the user's (a change not saved is dropped)
        /// </summary>
        public void UpdateUserInfo()
        {
            // Overwrites all five bound fields, so text typed into a bound box and not saved is
            // lost.
            UserInformation userInfo = User.Current.UserInfo;
            this.FirstName = userInfo.FirstName;
            this.LastName = userInfo.LastName;
            this.UserName = userInfo.UserName;
            this.Email = userInfo.Email;
            this.CSRID = userInfo.CSRID;
        }

        /// <summary>
        /// Maps a text box row's id to the property name a binding can use as its path; any other
        /// id gets an empty string.
        /// </summary>
        public string GetPropertyNameByItemId(int id)
        {
            switch (id)
            {
                case PreferenceItemId.prefFirstNameId:
                    return "FirstName";
                case PreferenceItemId.prefLastNameId:
                    return "LastName";
                case PreferenceItemId.prefUserNameId:
                    return "UserName";
                case PreferenceItemId.prefEmailId:
                    return "Email";
                case PreferenceItemId.prefCsrId:
                    return "CSRID";
                default:
                    return string.Empty;
            }
        }

        public void SetBindingToControl(FrameworkElement control, DependencyProperty property, string path, BindingMode mode)
        {
            // The binding's source is this view model, so a path from GetPropertyNameByItemId,
            // such as "Email" for prefEmailId, binds the control to that property.
            control.SetBinding(property, new Binding(path) { Source = this, Mode = mode });
        }

        /// <summary>
        /// Starts each sync only if something changed; neither is awaited, so this returns before
        /// the server answers.
        /// </summary>
        public void SaveAllToServer()
        {
            if (this.IsSettingsDataChanged)
            {
                this.SaveSettingsToServer();
            }
            if (this.IsUserInfoChanged)
            {
                this.SaveUserInfoToServer();
            }
        }

        public async void SaveSettingsToServer()
        {
            // Cleared before the await so that a SaveSetting during the sync sets it again and is
            // not lost when the sync succeeds.
            this.IsSettingsDataChanged = false;
            AsyncOperationResult result = await User.Current.SyncLocalSettingDataWithServerAsync();
            if (!result.IsSuccessful)
            {
                // Set back on failure so the next SaveAllToServer tries again, and a message is
                // left for the page.
                this.IsSettingsDataChanged = true;
                _toastMessage = StringResource.GetString("IDS_MESSAGE_SETTING_SAVE_FAIL");
            }
        }

        public async void SaveUserInfoToServer()
        {
            // Nothing here clears the user information's change flag; IsUserInfoChanged reads
            // whatever the user information reports after the sync.
            AsyncOperationResult result = await User.Current.SyncUserInfoWithServerAsync();
            if (!result.IsSuccessful)
            {
                _toastMessage = StringResource.GetString("IDS_MESSAGE_SETTING_SAVE_FAIL");
            }
        }

        /// <summary>
        /// A message for the settings page to show once: a saving to the server that failed after the settings were left
        /// </summary>
        public bool FetchToastPromtString(out string message)
        {
            // Hands out the message once: a second call gets null and false until another save
            // fails.
            message = _toastMessage;
            _toastMessage = null;
            return !string.IsNullOrEmpty(message);
        }

        #endregion

        #region Language and map colour

        public Task<AsyncOperationResult> ChangeLanguageAsync(string locale)
        {
            // Passes straight through to the user; the caller gets the service's result.
            return User.Current.ChangeLanguage(locale);
        }

        /// <summary>
        /// Fetches what the user's resources are in the new language (settings, audio and rules)
        /// </summary>
        public async Task GetResLanguageChangedAsync()
        {
            await User.Current.SyncupPreferenceAsync();
        }

        public void ChangeStringResource()
        {
            // Loads strings for the profile's current locale; rows already built keep their old
            // names until the tree is built again.
            StringResource.LoadResource(AlroviaService.UserProfile.Locale);
        }

        public void ChangeMapColor(string value)
        {
            int colorMode;
            // A value that is not a number leaves the map's colour mode as it was; a number is
            // cast to MapColorMode as it is.
            if (int.TryParse(value, out colorMode))
            {
                MapHelper.GetInstance().ColorMode = (MapColorMode)colorMode;
            }
        }

        #endregion

        #region Account and subscription

        public Task<AsyncOperationResult> CancelSubscriptionAsync(string offerCode, string userId)
        {
            return User.Current.CancelSubscriptionAsync(offerCode, userId);
        }

        public string GetSubscriptionInfoString()
        {
            PurchaseHistory purchase = this.SubscriptionInfo.CurrentPurchase;
            // The purchased product's name, followed by the expiry only when one is given: name
            // "Basic" with expiry "X" becomes "Basic (<expires-on text>: X)".
            string info = purchase.Purchased.Name;
            if (!string.IsNullOrEmpty(purchase.ExpiredDate))
            {
                info += string.Format(" ({0}: {1})", StringResource.GetString("IDS_EXPIRES_ON"), purchase.ExpiredDate);
            }
            return info;
        }

        /// <summary>
        /// Opens the page creating a Scout e-mail account or logging in with one; the account rows are made again
        /// when it succeeds
        /// </summary>
        public void GoToGlobalLoginPage(EntranceType type)
        {
            // A new session replaces any earlier one, and both of its completion callbacks lead to
            // OnAccountChanged.
            SettingsSession.Current = new SettingsSession();
            SettingsSession.Current.CreateAnAccountCompleted = this.OnAccountChanged;
            SettingsSession.Current.LoginWithEmailOrPtnCompleted = this.OnAccountChanged;
            if (type == EntranceType.CreateScoutEmailAccount)
            {
                SettingsSession.Current.GoToCreateAnAccountPage();
            }
            else
            {
                // The flag is true only for EntranceType.LoginWithExistingScoutEmailAccountOnly.
                SettingsSession.Current.GoToLoginWithEmailOrPtnPage(type == EntranceType.LoginWithExistingScoutEmailAccountOnly);
            }
        }

        private void OnAccountChanged(object sender, EventArgs e)
        {
            this.UpdateUserInfo();
            // Rebuilds the account node at index 0, because the login type, and with it the rows
            // added under a condition, may have changed.
            this.SettingsItemList[0] = this.CreateScoutAccountNode();
        }

        /// <summary>
        /// Forgets the user on this phone (credential, the user's own files, the trip to resume and caches) before the application closes for another account
        /// </summary>
        public void ClearUserData()
        {
            // Each step runs in order, and the cache clearing is waited on, so the user's data is
            // gone when this returns.
            User.Current.RemoveCredentialFile();
            User.Current.RemoveUserFiles();
            Alrovia.Service.Navigation.NavigationService.RemoveResumeTrip();
            User.Current.ClearCachesAsync().Wait();
        }

        #endregion

        #region Home, work and commute

        /// <summary>
        /// Lets the user pick the home (or work) address, then keeps it and tells the server
        /// </summary>
        public void EnterHomeAndWork(bool isHome)
        {
            // A new mediator replaces any earlier one; the completion handler below reads
            // AddressSelectMediator.Current when it runs, not a captured copy.
            AddressSelectMediator.Current = new AddressSelectMediator();
            PageInfo pageInfo = new PageInfo();
            pageInfo.PageUri = PageUri.TwoBoxPage;
            pageInfo.Title = StringResource.GetString("IDS_SETTINGS");
            pageInfo.SecondTitle = StringResource.GetString(isHome ? "IDS_HOME_ADDRESS" : "IDS_WORK_ADDRESS");
            pageInfo.FromType = FromPageType.Settings;
            AddressSelectMediator.Current.AppendPage(pageInfo);
            POI current = isHome ? User.Current.Home : User.Current.Work;
            // With an address already set, it is handed to the mediator as the one selected.
            if (current != null)
            {
                AddressSelectMediator.Current.AddressSelected = current;
            }
            AddressSelectMediator.Current.POISelectCompleted += (object sender, EventArgs e) =>
            {
                POI address = AddressSelectMediator.Current.AddressSelected;
                // If UIHelper.CheckAddressUsed rejects the address, the current page shows a
                // message, IsClean is set to false on POISelectedArgs, and nothing is saved.
                if (UIHelper.CheckAddressUsed(address, isHome))
                {
                    PhoneApplicationFrame frame = System.Windows.Application.Current.RootVisual as PhoneApplicationFrame;
                    AlroviaPhonePage page = frame.Content as AlroviaPhonePage;
                    page.ShowMessagePopup(StringResource.GetString("IDS_MESSAGE_AC_EXIST_ADDRESS"), "");
                    if (e is POISelectedArgs)
                    {
                        (e as POISelectedArgs).IsClean = false;
                    }
                    return;
                }

                // Reached only once the address is accepted; the mediator is rolled back before
                // the new address is kept.
                AddressSelectMediator.Current.RollbackToCurrent();
                if (address != null)
                {
                    if (isHome)
                    {
                        // The chosen POI is stored, renamed with the localized home name, sent by
                        // UpdateHomeAsync without awaiting, and logged as a custom event; the work
                        // branch does the same.
                        User.Current.Home = address;
                        User.Current.Home.Name = StringResource.GetString("IDS_HOME");
                        User.Current.UpdateHomeAsync();
                        KontagentLib.Kontagent.CustomEvent("Set_Up_Home_Finished", "SetupHome", 1);
                    }
                    else
                    {
                        User.Current.Work = address;
                        User.Current.Work.Name = StringResource.GetString("IDS_WORK");
                        User.Current.UpdateWorkAsync();
                        KontagentLib.Kontagent.CustomEvent("Set_Up_Work_Finished", "SetupWork", 1);
                    }
                }
            };
            // The completion handler is attached before Next starts the selection.
            AddressSelectMediator.Next();
        }

        public void EnterCommuteAlertPage()
        {
            CommuteAlertSession session = new CommuteAlertSession();
            // The session gets this view model's own CommuteSetting objects rather than copies, so
            // the commute row's On/Off reads whatever they hold afterwards.
            session.HomeToWork = this.HomeToWork;
            session.WorkToHome = this.WorkToHome;
            session.LinkedPageName = PageUri.CommuteAlertPage;
            session.Start();
        }

        #endregion
    }
}
