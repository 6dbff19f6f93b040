/*
 * Carries out the account, login, preference, start-up, resource and purchase exchanges with the
 * server, and keeps what they bring in the service's storage files. Every exchange takes the same
 * path. SendRequest serializes a Proto request and blocks until the HttpCServerRequest answers or
 * fails. GetResponse then reads the action's block at an offset, and ReadProfileBlock may read a
 * profile block that follows it. Results go into shared static state (User.Current,
 * AlroviaService.UserProfile and the objects they hold) and are saved through helpers that hold
 * _fileLock. The Load methods restore that state from the same files.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ProtoBuf;
using Alrovia.Foundation.IO;
using Alrovia.Foundation.Network;
using com.alrovia.framework.protocol;

namespace Alrovia.Service.User
{
    /// <summary>
    /// Does every exchange behind User: the login by e-mail, PTN or device id, the account creation,
    /// the preferences, the start-up, the resources, the purchases and subscriptions; and keeps
    /// what they bring in the service's files.
    /// Every request goes to the server as an HttpCServerRequest: its action id, its request id and the
    /// serialized Proto request. An answer is the action's block, and may be followed by a "profile"
    /// block (ProtoUserProfile) carrying the user id and the SSO token the server gives.
    /// </summary>
    internal static class UserHelper
    {
        #region Constants
        /// <summary>
        /// Each of these names a file in StorageFolders.Service. Every read, write and delete of
        /// them in this class runs under _fileLock.
        /// </summary>
        private const string CREDENTIAL_FILE = "credential.bin";
        private const string UPGRADE_INFO_FILE = "upgradeInfo.bin";
        private const string PRODUCT_INFO_FILE = "productInfo.bin";
        private const string SUBSCRIPTION_INFO_FILE = "subscriptionInfo.bin";
        private const string PREFERENCE_FILE = "preference.bin";
        private const string PREFERENCE_DATA_FILE = "preferenceData.bin";
        private const string USER_INFO_FILE = "userInformation.bin";
        /// <summary>
        /// Action id of the block that may follow an answer's own block. ReadProfileBlock looks for
        /// it at the offset where that block ended.
        /// </summary>
        private const string PROFILE_ACTION = "profile";

        // the action ids of the requests
        private const string LOGIN_ACTION = "Login";
        private const string CREATE_ACCOUNT_ACTION = "CreateAccount";
        private const string GET_PTN_ACTION = "GetPtn";
        private const string SEARCH_CARRIER_ACTION = "SearchCarrier";
        private const string VERIFICATION_CODE_ACTION = "SendPTNVerificationCode";
        private const string SYNC_DSM_CONTEXT_ACTION = "SyncDSMContext";
        private const string SYNC_PREFERENCE_ACTION = "SyncPreference";
        private const string STARTUP_ACTION = "Startup";
        private const string SYNC_RESOURCE_ACTION = "CombinationSyncResource";
        private const string PURCHASE_OPTIONS_ACTION = "PurchaseOptions";
        private const string PURCHASE_ACTION = "Purchase";
        private const string INFORM_PURCHASE_ACTION = "InformPurchase";
        private const string SYNC_PURCHASED_ACTION = "SyncPurchased";
        private const string SUBSCRIPTION_INFO_ACTION = "AccountSubscriptionInfo";
        private const string CANCELLATION_ACTION = "Cancellation";

        // the request ids of the requests
        private const int LOGIN_REQUEST_ID = 4001;
        /// <summary>
        /// The e-mail, PTN and device-id logins all send LOGIN_REQUEST_ID, while account creation
        /// has its own id. SendRequest accepts an answer only when its RequestID equals the id that
        /// was sent.
        /// </summary>
        private const int CREATE_ACCOUNT_REQUEST_ID = 4002;
        private const int GET_PTN_REQUEST_ID = 4003;
        private const int SEARCH_CARRIER_REQUEST_ID = 4004;
        private const int VERIFICATION_CODE_REQUEST_ID = 4005;
        private const int SYNC_DSM_CONTEXT_REQUEST_ID = 4006;
        private const int SYNC_SETTING_DATA_REQUEST_ID = 4007;
        private const int SYNC_USER_INFO_REQUEST_ID = 4008;
        private const int STARTUP_REQUEST_ID = 4009;
        private const int SYNC_RESOURCE_REQUEST_ID = 4010;
        private const int PURCHASE_OPTIONS_REQUEST_ID = 4011;
        private const int PURCHASE_REQUEST_ID = 4012;
        private const int INFORM_PURCHASE_REQUEST_ID = 4013;
        private const int SYNC_PURCHASED_REQUEST_ID = 4014;
        private const int SUBSCRIPTION_INFO_REQUEST_ID = 4015;
        private const int CANCELLATION_REQUEST_ID = 4016;
        #endregion

        #region Private members
        /// <summary>
        /// Every file access in this class takes this lock, so two threads never touch these files
        /// at once through it. The network exchanges run outside the lock.
        /// </summary>
        private static object _fileLock = new object();
        /// <summary>
        /// Both inventories start empty. LoadAudioInventory and LoadAudioRuleInventory replace them
        /// rather than update them, parsing the stored version strings. AppendAudioAndRuleVersion
        /// reads them back when syncing.
        /// </summary>
        private static Inventory _audioInventory = new Inventory();
        private static Inventory _audioRuleInventory = new Inventory();
        #endregion

        /// <summary>
        /// Whether a purchase made in the Store may still be unknown to the server:
        /// the server last said the user needs to purchase.
        /// </summary>
        internal static bool NeedSyncPurchase { get; private set; }

        #region Credential
        /// <summary>
        /// Replaces User.Current.Credential only when the read gives a Credential. ReadServiceFile
        /// gives null on an exception or on a file of another type, and then the in-memory
        /// credential stays as it was.
        /// </summary>
        internal static void LoadCredential()
        {
            Credential credential = ReadServiceFile<Credential>(CREDENTIAL_FILE);
            if (credential != null)
            {
                User.Current.Credential = credential;
            }
        }

        /// <summary>
        /// Writes the whole current credential. Login calls it after storing the user id the server
        /// gave, so the next LoadCredential restores that id.
        /// </summary>
        internal static void SaveCredential()
        {
            SaveServiceFile<Credential>(User.Current.Credential, CREDENTIAL_FILE);
        }

        /// <summary>
        /// credential.bin is not in RemoveUserFiles' list, so this is the call here that deletes
        /// it.
        /// </summary>
        internal static void RemoveCredentialFile()
        {
            lock (_fileLock)
            {
                StorageFolders.Service.RemoveStoragedFile(CREDENTIAL_FILE);
            }
        }

        /// <summary>
        /// Removes the user's own files: the profile (user id and token), the user information, the preference
        /// and the subscription; the next start is a new user's.
        /// </summary>
        internal static void RemoveUserFiles()
        {
            // The preference data file, the upgrade file and the product file are not in this
            // list, so they survive the removal.
            string[] files = { UserProfile.UserProfileFile, USER_INFO_FILE, PREFERENCE_FILE, SUBSCRIPTION_INFO_FILE };
            lock (_fileLock)
            {
                foreach (string file in files)
                {
                    StorageFolders.Service.RemoveStoragedFile(file);
                }
            }
        }
        #endregion

        #region Upgrade, product and subscription information
        /// <summary>
        /// Only a successful read replaces AlroviaService.UpgradeInfo. Startup rewrites this file
        /// each time it succeeds.
        /// </summary>
        internal static void LoadUpgradeInfo()
        {
            UpgradeInformation upgradeInfo = ReadServiceFile<UpgradeInformation>(UPGRADE_INFO_FILE);
            if (upgradeInfo != null)
            {
                AlroviaService.UpgradeInfo = upgradeInfo;
            }
        }

        /// <summary>
        /// The product is the one the user profile names; the map provider and its copyright
        /// are the ones the last start-up brought.
        /// </summary>
        internal static void LoadProductInfo()
        {
            // Without a stored file, the in-memory ProductInfo is reused, or a new one when that
            // is null too. The method therefore always ends by assigning a non-null ProductInfo.
            ProductInformation productInfo = ReadServiceFile<ProductInformation>(PRODUCT_INFO_FILE);
            if (productInfo == null)
            {
                productInfo = AlroviaService.ProductInfo ?? new ProductInformation();
            }

            UserProfile profile = AlroviaService.UserProfile;
            if (profile != null)
            {
                productInfo.ProgramCode = profile.ProgramCode ?? string.Empty;
                productInfo.ProductName = profile.Product ?? string.Empty;
                productInfo.ProductVersion = profile.Version ?? string.Empty;
                // ClientVersion and ProductVersion both take profile.Version.
                productInfo.ClientVersion = profile.Version ?? string.Empty;
                productInfo.BuildNumber = profile.BuildNumber ?? string.Empty;
                productInfo.Platform = profile.Platform ?? string.Empty;
            }
            AlroviaService.ProductInfo = productInfo;
        }

        internal static void LoadSubscriptionInfo()
        {
            // NeedSyncPurchase is restored together with the subscription, so the flag survives a
            // restart. Without a file it keeps its current value, which is false on a fresh start.
            SubscriptionInformation subscriptionInfo = ReadServiceFile<SubscriptionInformation>(SUBSCRIPTION_INFO_FILE);
            if (subscriptionInfo != null)
            {
                User.Current.SubscriptionInfo = subscriptionInfo;
                NeedSyncPurchase = subscriptionInfo.NeedPurchase;
            }
        }

        private static void SaveSubscriptionInfo()
        {
            SaveServiceFile<SubscriptionInformation>(User.Current.SubscriptionInfo, SUBSCRIPTION_INFO_FILE);
        }
        #endregion

        #region Preference
        /// <summary>
        /// Loads the preference categories and their items kept by the last synchronization.
        /// </summary>
        internal static void LoadPreference()
        {
            // A file whose CategoryMap is null is ignored, so the preference keeps its existing
            // categories.
            UserPreference preference = ReadServiceFile<UserPreference>(PREFERENCE_FILE);
            if (preference != null && preference.CategoryMap != null)
            {
                User.Current.Preferences.CategoryMap = preference.CategoryMap;
            }
        }

        private static void SavePreference()
        {
            SaveServiceFile<UserPreference>(User.Current.Preferences, PREFERENCE_FILE);
        }

        /// <summary>
        /// Loads the setting values (item id, value) kept by the last synchronization and puts them in force.
        /// </summary>
        internal static void LoadPreferenceData()
        {
            byte[] content = null;
            lock (_fileLock)
            {
                // Only the raw bytes are read under the lock. The protobuf decode happens after
                // the lock is released.
                content = StorageFolders.Service.ReadFile<byte[]>(PREFERENCE_DATA_FILE) as byte[];
            }
            // With no file, or an empty one, SettingData and the items stay untouched.
            if (content == null || content.Length == 0)
            {
                return;
            }

            try
            {
                // protobuf-net decodes the PropertyStorage that SavePreferenceData wrote. Its
                // pairs are copied into a new ClientSettingData, which then replaces the current
                // one.
                Alrovia.Service.ProtoGens.PropertyStorage storage = Serializer.Deserialize<Alrovia.Service.ProtoGens.PropertyStorage>(new MemoryStream(content));
                ClientSettingData settingData = new ClientSettingData();
                foreach (var item in storage.property)
                {
                    settingData.Data.Add(item);
                }
                User.Current.Preferences.SettingData = settingData;
            }
            catch (Exception ex)
            {
                // A decode failure is logged and the method returns early, so the items and
                // properties are not applied again.
                ClientLog.GetInstance().AddLog(ex.ToString());
                return;
            }

            // The items are applied first, which also saves preference.bin, and then the typed
            // properties. Both read the SettingData just set.
            SetUserPreferenceItemData();
            UpdateUserPreferenceProperties();
        }

        internal static void SavePreferenceData(Alrovia.Service.ProtoGens.PropertyStorage storage)
        {
            // The serializing runs outside the lock. Only the write of the finished byte array
            // holds _fileLock.
            MemoryStream stream = new MemoryStream();
            Serializer.Serialize<Alrovia.Service.ProtoGens.PropertyStorage>(stream, storage);
            byte[] content = DataUtil.ExtractContentFromStream(stream);
            lock (_fileLock)
            {
                StorageFolders.Service.SaveFile<byte[]>(content, PREFERENCE_DATA_FILE);
            }
        }

        internal static void LoadPreferenceUserInfoData()
        {
            // Replaces User.Current.UserInfo only when the read gives a UserInformation.
            UserInformation userInfo = ReadServiceFile<UserInformation>(USER_INFO_FILE);
            if (userInfo != null)
            {
                User.Current.UserInfo = userInfo;
            }
        }

        internal static void SavePreferenceUserInfoData(UserInformation userInfo)
        {
            SaveServiceFile<UserInformation>(userInfo, USER_INFO_FILE);
        }

        /// <summary>
        /// Puts each setting value into its preference item; a value with no item yet gets one.
        /// </summary>
        internal static void SetUserPreferenceItemData()
        {
            UserPreference preferences = User.Current.Preferences;
            foreach (var property in preferences.SettingData.Data)
            {
                int itemId;
                // A key that is not an integer is skipped. The key is the item id in decimal text,
                // e.g. key "7" addresses item 7.
                if (!int.TryParse(property.key, out itemId))
                {
                    continue;
                }

                PreferenceItem item = preferences.GetPreferenceItem(itemId);
                // An id that no category holds gets a new item in the root category, flagged
                // IsFromServer. The root category is created first when the map lacks it.
                if (item == null)
                {
                    PreferenceCategory category;
                    if (!preferences.CategoryMap.TryGetValue(PreferenceItemId.prefGroupRootId, out category))
                    {
                        category = new PreferenceCategory() { Id = PreferenceItemId.prefGroupRootId };
                        preferences.CategoryMap[PreferenceItemId.prefGroupRootId] = category;
                    }
                    item = new PreferenceItem() { Id = itemId, IsFromServer = true };
                    category.Items.Add(item);
                }

                // The raw value is the display name unless one of the item's Values has the same
                // Value, whose Name is then shown. For example, value "2" with choices {Name "A",
                // Value "1"} and {Name "B", Value "2"} shows "B".
                item.CurrentValue = property.value;
                item.CurrentDisplayName = property.value;
                foreach (PreferenceValue value in item.Values)
                {
                    if (value.Value == property.value)
                    {
                        item.CurrentDisplayName = value.Name;
                        break;
                    }
                }
            }
            // Runs after every value is applied, so preference.bin also holds the items just
            // created.
            SavePreference();
        }

        /// <summary>
        /// Sets the preference's properties from the setting values and the user profile's locale.
        /// </summary>
        internal static void UpdateUserPreferenceProperties()
        {
            foreach (var property in User.Current.Preferences.SettingData.Data)
            {
                int itemId;
                // The language item is skipped here, because Language comes from the profile's
                // locale below and not from the setting value.
                if (int.TryParse(property.key, out itemId) && itemId != PreferenceItemId.prefLanguageId)
                {
                    UpdateProperty(itemId, property.value);
                }
            }

            // With no user profile, the language stays as it was.
            if (AlroviaService.UserProfile != null)
            {
                User.Current.Preferences.Language = GetLanguage(AlroviaService.UserProfile.Locale);
            }
        }

        /// <summary>
        /// Sets the preference's property that stands for a setting item.
        /// </summary>
        internal static void UpdateProperty(int itemId, string value)
        {
            UserPreference preferences = User.Current.Preferences;
            int intValue;
            // A value that is not an integer changes nothing. Otherwise the same integer is used
            // as an enum value, or as an on/off flag by comparing it with Switch.ON.
            if (!int.TryParse(value, out intValue))
            {
                return;
            }
            bool isOn = (intValue == (int)Switch.ON);

            // An id without a case is ignored. For enum items the integer is cast directly, with
            // no range check.
            switch (itemId)
            {
                case PreferenceItemId.prefRouteSettingId:
                    preferences.RouteStyle = (RouteStyle)intValue;
                    break;
                case PreferenceItemId.prefDistanceUnitsId:
                    preferences.DistanceUnit = (MeasurementUnit)intValue;
                    break;
                case PreferenceItemId.prefMapStyleId:
                    preferences.NavigationMapStyle = (MapStyle)intValue;
                    break;
                case PreferenceItemId.prefAudioId:
                    preferences.NavigationGuidance = (NavigationGuidance)intValue;
                    break;
                case PreferenceItemId.prefMapColorId:
                    preferences.MapColorMode = (MapColorMode)intValue;
                    break;
                // One avoid value sets three flags at once through ParseRoutePlanOptions.
                case PreferenceItemId.prefAvoidId:
                    bool isUseCarpoolLanesEnabled, isAvoidTollsEnabled, isAvoidTrafficEnabled;
                    ParseRoutePlanOptions(intValue, out isUseCarpoolLanesEnabled, out isAvoidTollsEnabled, out isAvoidTrafficEnabled);
                    preferences.IsUseCarpoolLanesEnabled = isUseCarpoolLanesEnabled;
                    preferences.IsAvoidTollsEnabled = isAvoidTollsEnabled;
                    preferences.IsAvoidTrafficEnabled = isAvoidTrafficEnabled;
                    break;
                case PreferenceItemId.prefTrafficAlertId:
                    preferences.IsTrafficIncidentEnabled = isOn;
                    break;
                case PreferenceItemId.prefTrafficCameraId:
                    preferences.IsTrafficCameraEnabled = isOn;
                    break;
                case PreferenceItemId.prefSpeedTrapId:
                    preferences.IsSpeedTrapEnabled = isOn;
                    break;
                case PreferenceItemId.prefLaneAssistId:
                    preferences.IsLaneAssistEnabled = isOn;
                    break;
                case PreferenceItemId.prefSpeedLimitId:
                    preferences.IsSpeedLimitEnabled = isOn;
                    break;
                case PreferenceItemId.prefSpeedAudibleWarning:
                    preferences.IsSpeedWarningEnable = isOn;
                    break;
                case PreferenceItemId.prefPushNotificationId:
                    preferences.IsNotificationEnabled = isOn;
                    break;
                case PreferenceItemId.prefFavIconsOnMapId:
                    preferences.IsFavoriteOnMap = isOn;
                    break;
                case PreferenceItemId.prefLockScreenId:
                    preferences.IsLockScreenEnable = isOn;
                    break;
                case PreferenceItemId.prefSurveySwitch:
                    preferences.IsSurveyEnable = isOn;
                    break;
            }
        }

        /// <summary>
        /// The avoid setting is a set of RouteAvoid flags: carpool lanes are used unless they are avoided.
        /// </summary>
        internal static void ParseRoutePlanOptions(int value, out bool isUseCarpoolLanesEnabled, out bool isAvoidTollsEnabled, out bool isAvoidTrafficEnabled)
        {
            // Each test masks one flag and compares the result with the whole flag. For example,
            // value = AvoidTolls | AvoidCarpool gives carpool false, tolls true and traffic false.
            // Value 0 gives carpool true and both avoid flags false.
            isUseCarpoolLanesEnabled = (value & (int)RouteAvoid.AvoidCarpool) != (int)RouteAvoid.AvoidCarpool;
            isAvoidTollsEnabled = (value & (int)RouteAvoid.AvoidTolls) == (int)RouteAvoid.AvoidTolls;
            isAvoidTrafficEnabled = (value & (int)RouteAvoid.AvoidTraffic) == (int)RouteAvoid.AvoidTraffic;
        }

        private static Language GetLanguage(string locale)
        {
            // Any locale that begins with "es", in any case ("es-MX", "ES"), gives Spanish_MX.
            // Null or anything else, e.g. "en-US", gives English_US.
            if (locale != null && locale.StartsWith("es", StringComparison.OrdinalIgnoreCase))
            {
                return Language.Spanish_MX;
            }
            return Language.English_US;
        }

        /// <summary>
        /// Sends the changed setting values to the server, or asks for its values, and keeps what it answers.
        /// Request: SyncPreference, ProtoSyncPreferenceReq{type, userInformation = the settings (item id, value)}.
        /// </summary>
        internal static AsyncOperationResult SyncupClientSettingData()
        {
            ProtoSyncPreferenceReq request = new ProtoSyncPreferenceReq();
            // Download is the default. When IsChangedInClient is set, the request becomes an
            // upload of every current setting pair, not only the changed ones.
            request.type = (int)SyncType.Download;
            request.needUpdateHomeAddress = false;
            request.needUpdateOfficeAddress = false;
            if (ClientSettingData.IsChangedInClient)
            {
                request.type = (int)SyncType.Upload;
                foreach (var item in User.Current.Preferences.SettingData.Data)
                {
                    request.userInformation.Add(new ProtoProperty() { key = item.key, value = item.value });
                }
            }

            ProtoSyncPreference syncPreference;
            // On a failed send or a bad answer the method returns early and IsChangedInClient
            // stays set, so the next call uploads again.
            AsyncOperationResult result = SendSyncPreference(request, SYNC_SETTING_DATA_REQUEST_ID, ServerResponseErrorId.SYNCPREFERENCEDATAERROR, out syncPreference);
            if (!result.IsSuccessful)
            {
                return result;
            }

            ClientSettingData settingData = new ClientSettingData();
            if (syncPreference != null)
            {
                foreach (ProtoProperty property in syncPreference.userInformation)
                {
                    int itemId;
                    // Only pairs with integer keys are taken from the answer.
                    if (int.TryParse(property.key, out itemId))
                    {
                        settingData.Data.Add(new Alrovia.Service.ProtoGens.Property() { key = property.key, value = property.value });
                    }
                }
            }
            // An answer with no usable pair keeps the current SettingData instead of emptying it.
            // Either way, the current data is then saved and applied.
            if (settingData.Data.Count > 0)
            {
                User.Current.Preferences.SettingData = settingData;
            }
            // After the exchange, the stored file mirrors SettingData. The items and properties
            // are then applied in the same order LoadPreferenceData uses.
            Alrovia.Service.ProtoGens.PropertyStorage storage = new Alrovia.Service.ProtoGens.PropertyStorage();
            foreach (var item in User.Current.Preferences.SettingData.Data)
            {
                storage.property.Add(item);
            }
            SavePreferenceData(storage);
            SetUserPreferenceItemData();
            UpdateUserPreferenceProperties();
            // The flag is cleared only after everything is saved and applied.
            ClientSettingData.IsChangedInClient = false;

            return result;
        }

        /// <summary>
        /// Sends the user's changed information to the server, or asks for it, and keeps what it answers.
        /// Request: SyncPreference, ProtoSyncPreferenceReq{type, userInformation = FIRSTNAME, LASTNAME, USERNAME, EMAIL, CSRID}.
        /// </summary>
        internal static AsyncOperationResult SyncupUserInformation()
        {
            UserInformation userInfo = User.Current.UserInfo;
            ProtoSyncPreferenceReq request = new ProtoSyncPreferenceReq();
            request.type = (int)SyncType.Download;
            request.needUpdateHomeAddress = false;
            request.needUpdateOfficeAddress = false;
            // The upload always sends all five fields, with whatever values the user information
            // holds, keyed by UserInformation's key constants.
            if (userInfo.IsUserInfoChangedInClient)
            {
                request.type = (int)SyncType.Upload;
                request.userInformation.Add(new ProtoProperty() { key = UserInformation.firstName, value = userInfo.FirstName });
                request.userInformation.Add(new ProtoProperty() { key = UserInformation.lastName, value = userInfo.LastName });
                request.userInformation.Add(new ProtoProperty() { key = UserInformation.userName, value = userInfo.UserName });
                request.userInformation.Add(new ProtoProperty() { key = UserInformation.emailAddress, value = userInfo.Email });
                request.userInformation.Add(new ProtoProperty() { key = UserInformation.csrId, value = userInfo.CSRID });
            }

            ProtoSyncPreference syncPreference;
            AsyncOperationResult result = SendSyncPreference(request, SYNC_USER_INFO_REQUEST_ID, ServerResponseErrorId.SYNCUSERINFORMATIONERROR, out syncPreference);
            if (!result.IsSuccessful)
            {
                return result;
            }

            // Keys the switch does not know are ignored, and a field absent from the answer keeps
            // its value.
            if (syncPreference != null)
            {
                foreach (ProtoProperty property in syncPreference.userInformation)
                {
                    switch (property.key)
                    {
                        case UserInformation.firstName:
                            userInfo.FirstName = property.value;
                            break;
                        case UserInformation.lastName:
                            userInfo.LastName = property.value;
                            break;
                        case UserInformation.userName:
                            userInfo.UserName = property.value;
                            break;
                        case UserInformation.emailAddress:
                            userInfo.Email = property.value;
                            break;
                        case UserInformation.csrId:
                            userInfo.CSRID = property.value;
                            break;
                    }
                }
            }
            // This is reached on every successful exchange, even when the answer carried no
            // preference. The changed flag is therefore cleared and the file rewritten.
            userInfo.IsUserInfoChangedInClient = false;
            SavePreferenceUserInfoData(userInfo);

            return result;
        }

        private static AsyncOperationResult SendSyncPreference(ProtoSyncPreferenceReq request, int requestId, string errorId, out ProtoSyncPreference syncPreference)
        {
            // syncPreference is null on every failure path. A success can still give null when the
            // answer carries no syncPreference.
            syncPreference = null;
            byte[] response;
            AsyncOperationResult result = SendRequest<ProtoSyncPreferenceReq>(SYNC_PREFERENCE_ACTION, requestId, request, out response);
            if (!result.IsSuccessful)
            {
                return result;
            }

            int offset = 0;
            // The answer's first block must be SyncPreference. A missing, mismatched or
            // undecodable block gives the caller's errorId with no message. A non-zero status
            // gives that errorId with the server's message.
            ProtoSyncPreferenceResp resp = GetResponse<ProtoSyncPreferenceResp>(response, SYNC_PREFERENCE_ACTION, ref offset);
            if (resp == null)
            {
                return MakeError(errorId, string.Empty);
            }
            if (resp.status != 0)
            {
                return MakeError(errorId, resp.errorMessage);
            }

            syncPreference = resp.syncPreference;
            return result;
        }
        #endregion

        #region Login and account
        internal static Task<AsyncOperationResult> DoLoginWithEmailSync()
        {
            // Task.Run moves the blocking wait in SendRequest onto the thread pool, so the caller
            // gets a Task instead of being blocked. The credential is marked as an e-mail
            // credential before Login sends it.
            return Task.Run<AsyncOperationResult>(() =>
            {
                Credential credential = User.Current.Credential;
                credential.Type = CredentialType.Email;
                return Login(LOGIN_ACTION, LOGIN_REQUEST_ID, CredentialTypeString.CredentialType_EMAIL);
            });
        }

        internal static Task<AsyncOperationResult> DoLoginWithPtnOrDeviceIdSync()
        {
            return Task.Run<AsyncOperationResult>(() =>
            {
                Credential credential = User.Current.Credential;
                // A device-id login fills an empty username with the profile's DeviceID, which
                // then becomes the CredentialID that Login sends.
                if (credential.LoginType == LoginType.LoginWithDeviceId)
                {
                    if (string.IsNullOrEmpty(credential.Username))
                    {
                        credential.Username = AlroviaService.UserProfile.DeviceID;
                    }
                    credential.Type = CredentialType.UDID;
                    return Login(LOGIN_ACTION, LOGIN_REQUEST_ID, CredentialTypeString.CredentialType_DEVICEID);
                }

                // For a PTN login, an unset type becomes UserTyped, while a type already set, such
                // as FromServer after GetPtn, is kept. Min is set to the username before the
                // profile goes out.
                if (credential.Type == CredentialType.None)
                {
                    credential.Type = CredentialType.UserTyped;
                }
                AlroviaService.UserProfile.Min = credential.Username;
                return Login(LOGIN_ACTION, LOGIN_REQUEST_ID, CredentialTypeString.CredentialType_PTN);
            });
        }

        internal static Task<AsyncOperationResult> CreateAccountSync()
        {
            // Same path as the e-mail login, but with the CreateAccount action and its own request
            // id.
            return Task.Run<AsyncOperationResult>(() =>
            {
                Credential credential = User.Current.Credential;
                credential.Type = CredentialType.Email;
                return Login(CREATE_ACCOUNT_ACTION, CREATE_ACCOUNT_REQUEST_ID, CredentialTypeString.CredentialType_EMAIL);
            });
        }

        /// <summary>
        /// Logs in, or creates the account, with the credential: the request is the user profile carrying it
        /// (ProtoUserProfile); the answer is the account's purchases (ProtoSyncPurchasedResp) followed by the
        /// profile block with the user id and the SSO token.
        /// </summary>
        private static AsyncOperationResult Login(string actionId, int requestId, string credentialType)
        {
            Credential credential = User.Current.Credential;
            UserProfile profile = AlroviaService.UserProfile;
            // These fields are set on the shared profile before profile.Profile is serialized as
            // the request.
            profile.CredentialType = credentialType;
            profile.CredentialID = credential.Username;
            profile.CredentialPassword = credential.Password;

            byte[] response;
            AsyncOperationResult result = SendRequest<ProtoUserProfile>(actionId, requestId, profile.Profile, out response);
            if (!result.IsSuccessful)
            {
                return result;
            }

            int offset = 0;
            // The checks run in this order: no decodable answer, then the verification-code status
            // (with its own error id), then any other non-success status, then the account status.
            // The first check that fails decides the error.
            ProtoSyncPurchasedResp resp = GetResponse<ProtoSyncPurchasedResp>(response, actionId, ref offset);
            if (resp == null)
            {
                return MakeError(ServerResponseErrorId.LOGINRESPONSEDATAERROR, string.Empty);
            }
            if (resp.status == ServerResponseStatus.verifiCodeErrorStatus)
            {
                return MakeError(ServerResponseErrorId.VERIFICATIONCODEERROR, resp.errorMessage);
            }
            if (resp.status != ServerResponseStatus.successStatus)
            {
                return MakeError(ServerResponseErrorId.LOGINRESPONSEDATAERROR, resp.errorMessage);
            }
            // A success status can still carry an account status that refuses the user, and
            // GetAccountStatusResult decides that.
            result = GetAccountStatusResult(resp.accountStatus, resp.errorMessage);
            if (!result.IsSuccessful)
            {
                return result;
            }

            // The profile block after the purchases must leave a user id on the profile. If the id
            // is still empty, the login fails even though every status was good.
            ReadProfileBlock(response, ref offset);
            if (string.IsNullOrEmpty(profile.UserId))
            {
                return MakeError(ServerResponseErrorId.LOGINRESPONSEDATAERROR, resp.errorMessage);
            }

            // An e-mail login keeps the id as GlobalUserId. Any other login keeps it as
            // LocalUserId and sets the PTN or device-id flag according to LoginType.
            if (credential.LoginType == LoginType.LoginWithEmail)
            {
                credential.GlobalUserId = profile.UserId;
                User.Current.isLoginWithEmail = true;
            }
            else
            {
                credential.LocalUserId = profile.UserId;
                User.Current.isLoginWithPtn = (credential.LoginType == LoginType.LoginWithPtn);
                User.Current.isLoginWithDeviceId = (credential.LoginType == LoginType.LoginWithDeviceId);
            }
            // The credential is saved first. The purchases in the same answer are then applied in
            // full, not in the flag-only mode.
            SaveCredential();

            ApplyPurchased(resp, false);
            return result;
        }

        /// <summary>
        /// The account status the server gives: an AccountStatus or a LoginStatus name (or number).
        /// Normal, New and OK let the user in; any other becomes the error id the pages know.
        /// </summary>
        private static AsyncOperationResult GetAccountStatusResult(string accountStatus, string errorMessage)
        {
            AsyncOperationResult result = new AsyncOperationResult() { IsSuccessful = true };
            if (string.IsNullOrEmpty(accountStatus))
            {
                // A missing or empty status counts as success.
                return result;
            }

            AccountStatus status;
            LoginStatus loginStatus;
            // Names match case-insensitively and numeric strings parse too, and IsDefined drops
            // numbers that no member has. For example, "normal" gives Normal and succeeds. "999",
            // if no member of either enum has it, fails both and ends in LOGINRESPONSEDATAERROR.
            if (Enum.TryParse<AccountStatus>(accountStatus, true, out status) && Enum.IsDefined(typeof(AccountStatus), status))
            {
                if (status == AccountStatus.Normal || status == AccountStatus.New)
                {
                    return result;
                }
                if (status == AccountStatus.Unknown)
                {
                    return MakeError(ServerResponseErrorId.LOGINRESPONSEDATAERROR, errorMessage);
                }
                if (status == AccountStatus.EmailAccountExist || status == AccountStatus.EmailPasswordError || status == AccountStatus.EmailNotFound)
                {
                    // the e-mail can't be used: the entry page sends the user back to the page it was typed in
                    return MakeError(LoginStatus.EmailNotAvailable.ToString(), errorMessage);
                }
                // Any other account status uses its numeric value as the error id, e.g. a member
                // with value 4 gives "4".
                return MakeError(((int)status).ToString(), errorMessage);
            }
            // LoginStatus is tried only when the text is no AccountStatus. OK succeeds, and every
            // other member's name becomes the error id.
            if (Enum.TryParse<LoginStatus>(accountStatus, true, out loginStatus) && Enum.IsDefined(typeof(LoginStatus), loginStatus))
            {
                if (loginStatus == LoginStatus.OK)
                {
                    return result;
                }
                return MakeError(loginStatus.ToString(), errorMessage);
            }
            // Reached by text that neither enum defines.
            return MakeError(ServerResponseErrorId.LOGINRESPONSEDATAERROR, errorMessage);
        }

        /// <summary>
        /// The PTN the carrier knows for this phone. Request: GetPtn with the user profile; the answer is the
        /// carrier's JSON (DimServerResponse, whose item data is a GetPtnData).
        /// </summary>
        internal static GetPtnResult GetPtn()
        {
            GetPtnResult result = new GetPtnResult();
            string data;
            // The request is the profile itself. SendDimRequest unwraps the JSON and gives the
            // data text of the first matching item.
            AsyncOperationResult sent = SendDimRequest(GET_PTN_ACTION, GET_PTN_REQUEST_ID, ServerResponseErrorId.GETPTNERROR, out data);
            if (!sent.IsSuccessful)
            {
                result.IsSuccessful = false;
                result.Error = sent.Error;
                return result;
            }

            GetPtnData ptnData = ReadJson<GetPtnData>(data);
            // Success needs a decodable GetPtnData, a success status and a non-empty PTN. Anything
            // else gives GETPTNERROR, with the server's errorMsg as text when there is one and
            // otherwise an empty message.
            if (ptnData == null || ptnData.status != ServerResponseStatus.successStatus || string.IsNullOrEmpty(ptnData.ptn))
            {
                result.IsSuccessful = false;
                result.Error.Id = ServerResponseErrorId.GETPTNERROR;
                result.Error.Message = (ptnData != null && ptnData.errorMsg != null) ? ptnData.errorMsg.ToString() : string.Empty;
                return result;
            }

            result.IsSuccessful = true;
            result.Ptn = ptnData.ptn;
            // Only on success is the credential marked as coming from the server, and the profile
            // records that source.
            User.Current.Credential.Type = CredentialType.FromServer;
            AlroviaService.UserProfile.PtnSource = (int)PtnSource.FromServer;
            return result;
        }

        /// <summary>
        /// The carrier of the PTN the user typed. Request: SearchCarrier with the user profile (min = the PTN);
        /// the answer is the carrier's JSON (DimServerResponse, whose item data is a SearchCarrierData).
        /// </summary>
        internal static SearchCarrierResult GetCarrier()
        {
            SearchCarrierResult result = new SearchCarrierResult();
            // Min is set before sending because the profile is the request. User.Current.Id is the
            // value that goes as Min.
            AlroviaService.UserProfile.Min = User.Current.Id;
            string data;
            AsyncOperationResult sent = SendDimRequest(SEARCH_CARRIER_ACTION, SEARCH_CARRIER_REQUEST_ID, ServerResponseErrorId.SEARCHCARRIERERROR, out data);
            if (!sent.IsSuccessful)
            {
                result.IsSuccessful = false;
                result.Error = sent.Error;
                return result;
            }

            SearchCarrierData carrierData = ReadJson<SearchCarrierData>(data);
            if (carrierData == null || carrierData.status != ServerResponseStatus.successStatus)
            {
                result.IsSuccessful = false;
                result.Error.Id = ServerResponseErrorId.SEARCHCARRIERERROR;
                result.Error.Message = (carrierData != null && carrierData.errorMsg != null) ? carrierData.errorMsg.ToString() : string.Empty;
                return result;
            }

            result.IsSuccessful = true;
            // A success with no carrier text gives an empty Carrier, not null.
            result.Carrier = carrierData.carrier ?? string.Empty;
            return result;
        }

        /// <summary>
        /// Asks the server to send the SMS verification code to the PTN the user typed (the profile's min).
        /// Request: SendPTNVerificationCode, ProtoSendPTNVerificationCodeReq → ProtoSendPTNVerificationCodeResp{status, errorMessage}.
        /// </summary>
        internal static GetVerificationCodeResult GetVerificationCodeRequest()
        {
            GetVerificationCodeResult result = new GetVerificationCodeResult();
            // Min is again set first. The request body is a new ProtoSendPTNVerificationCodeReq
            // with no fields assigned.
            AlroviaService.UserProfile.Min = User.Current.Id;

            byte[] response;
            AsyncOperationResult sent = SendRequest<ProtoSendPTNVerificationCodeReq>(VERIFICATION_CODE_ACTION, VERIFICATION_CODE_REQUEST_ID, new ProtoSendPTNVerificationCodeReq(), out response);
            if (!sent.IsSuccessful)
            {
                result.IsSuccessful = false;
                result.Error = sent.Error;
                return result;
            }

            int offset = 0;
            ProtoSendPTNVerificationCodeResp resp = GetResponse<ProtoSendPTNVerificationCodeResp>(response, VERIFICATION_CODE_ACTION, ref offset);
            // A missing answer or any non-success status gives GETVERIFICATIONCODEERROR, with the
            // server's message when there is one.
            if (resp == null || resp.status != ServerResponseStatus.successStatus)
            {
                result.IsSuccessful = false;
                result.Error.Id = ServerResponseErrorId.GETVERIFICATIONCODEERROR;
                result.Error.Message = resp != null ? (resp.errorMessage ?? string.Empty) : string.Empty;
                return result;
            }

            result.IsSuccessful = true;
            return result;
        }

        /// <summary>
        /// Binds the account to the device's PTN on the server.
        /// Request: SyncDSMContext, ProtoSyncDSMContextReq{ptn, userId} → ProtoSyncDSMContextResp{status, errorMessage}.
        /// </summary>
        internal static AsyncOperationResult SyncDSMContext()
        {
            ProtoSyncDSMContextReq request = new ProtoSyncDSMContextReq();
            // The phone in the user information is used first. User.Current.Id is used only when
            // that phone is null or empty.
            request.ptn = string.IsNullOrEmpty(User.Current.UserInfo.Phone) ? User.Current.Id : User.Current.UserInfo.Phone;
            request.userId = AlroviaService.UserProfile.UserId;

            byte[] response;
            AsyncOperationResult result = SendRequest<ProtoSyncDSMContextReq>(SYNC_DSM_CONTEXT_ACTION, SYNC_DSM_CONTEXT_REQUEST_ID, request, out response);
            if (!result.IsSuccessful)
            {
                return result;
            }

            int offset = 0;
            ProtoSyncDSMContextResp resp = GetResponse<ProtoSyncDSMContextResp>(response, SYNC_DSM_CONTEXT_ACTION, ref offset);
            if (resp == null)
            {
                return MakeError(ServerResponseErrorId.LOGINRESPONSEDATAERROR, string.Empty);
            }
            // A non-zero status uses its own number as the error id, as InformPurchase and
            // GetPurchaseResult also do.
            if (resp.status != 0)
            {
                return MakeError(resp.status.ToString(), resp.errorMessage);
            }
            return result;
        }
        #endregion

        #region Start-up and resources
        /// <summary>
        /// Tells the server the client starts, with its resource versions; keeps the upgrade it offers and the
        /// map data provider. Request: Startup, ProtoStartupReq{syncResourceReq} → ProtoStartupResp.
        /// </summary>
        internal static AsyncOperationResult Startup()
        {
            SyncResourceVersions versions = User.Current.resourceVersions;
            ProtoStartupReq request = new ProtoStartupReq();
            request.syncResourceReq = new ProtoSyncResourceReq();
            // Each version string is read from User.Current.resourceVersions for its VersionType
            // and sent as the version the client holds.
            request.syncResourceReq.sdpVersion = ResourceVersionUtil.GetType(versions, VersionType.ServerDrivenParameter);
            request.syncResourceReq.serviceMappingVersion = ResourceVersionUtil.GetType(versions, VersionType.ServiceLocator);
            request.syncResourceReq.poiCategoryTreeVersion = ResourceVersionUtil.GetType(versions, VersionType.PoiCategoryTree);
            request.syncResourceReq.airportVersion = ResourceVersionUtil.GetType(versions, VersionType.Airport);
            request.syncResourceReq.paramsVersion = ResourceVersionUtil.GetType(versions, VersionType.ResourceFormat);

            byte[] response;
            AsyncOperationResult result = SendRequest<ProtoStartupReq>(STARTUP_ACTION, STARTUP_REQUEST_ID, request, out response);
            if (!result.IsSuccessful)
            {
                return result;
            }

            int offset = 0;
            ProtoStartupResp resp = GetResponse<ProtoStartupResp>(response, STARTUP_ACTION, ref offset);
            if (resp == null)
            {
                return MakeError(ServerResponseErrorId.STARTUPERROR, string.Empty);
            }
            if (resp.status != 0)
            {
                return MakeError(ServerResponseErrorId.STARTUPERROR, resp.errorMessage);
            }

            UpgradeInformation upgradeInfo = new UpgradeInformation();
            // The upgrade type is matched case-insensitively. Any other text, or none, leaves Type
            // at UpgradeInformation's default. A missing version or build number becomes an empty
            // string.
            if (string.Compare(resp.upgradeType, UpgradeInformation.forcedUpgrade, StringComparison.OrdinalIgnoreCase) == 0)
            {
                upgradeInfo.Type = UpgradeType.Forced;
            }
            else if (string.Compare(resp.upgradeType, UpgradeInformation.optionalUpgrade, StringComparison.OrdinalIgnoreCase) == 0)
            {
                upgradeInfo.Type = UpgradeType.Optional;
            }
            upgradeInfo.Version = resp.upgradeVersion ?? string.Empty;
            upgradeInfo.BuildNumber = resp.upgradeBuildNumber ?? string.Empty;
            // The new upgrade information replaces the old in memory and on disk after every
            // successful start-up, so an upgrade the server stops offering is dropped.
            AlroviaService.UpgradeInfo = upgradeInfo;
            SaveServiceFile<UpgradeInformation>(upgradeInfo, UPGRADE_INFO_FILE);

            ProductInformation productInfo = AlroviaService.ProductInfo;
            if (!string.IsNullOrEmpty(resp.dataProvider))
            {
                productInfo.MapProvider = resp.dataProvider;
            }
            if (!string.IsNullOrEmpty(resp.copyright))
            {
                productInfo.CopyRight = resp.copyright;
            }
            SaveServiceFile<ProductInformation>(productInfo, PRODUCT_INFO_FILE);

            return result;
        }

        internal static void LoadAudioInventory()
        {
            // Rebuilds the inventory from the stored audio version string.
            // SetResourceVersionsForLangChange calls it again after swapping the versions.
            _audioInventory = Inventory.ParseInventory(ResourceVersionUtil.GetType(User.Current.resourceVersions, VersionType.Audio));
        }

        internal static void LoadAudioRuleInventory()
        {
            _audioRuleInventory = Inventory.ParseInventory(ResourceVersionUtil.GetType(User.Current.resourceVersions, VersionType.AudioRule));
        }

        internal static SyncResourceVersions AppendAudioAndRuleVersion(SyncResourceVersions parameter)
        {
            // Changes the given object and returns that same object, with the audio and rule
            // inventories added as version entries.
            ResourceVersionUtil.AppendVersions(parameter, VersionType.Audio, _audioInventory.GetInventory());
            ResourceVersionUtil.AppendVersions(parameter, VersionType.AudioRule, _audioRuleInventory.GetInventory());
            return parameter;
        }

        /// <summary>
        /// Tells the server which audio clips and audio rules the client holds.
        /// </summary>
        internal static AsyncOperationResult SyncupAudioAndRule()
        {
            return SendSyncResource(AppendAudioAndRuleVersion(new SyncResourceVersions()));
        }

        /// <summary>
        /// Asks the server for the map data upgrade of the client's map data version.
        /// </summary>
        internal static AsyncOperationResult SyncupMapDataUpgradeInfo()
        {
            SyncResourceVersions parameter = new SyncResourceVersions();
            // Only the map-data-upgrade version is sent, copied from the version the client holds.
            ResourceVersionUtil.AppendVersions(parameter, VersionType.MapDataUpgrade, ResourceVersionUtil.GetType(User.Current.resourceVersions, VersionType.MapDataUpgrade));
            return SendSyncResource(parameter);
        }

        /// <summary>
        /// Synchronizes the resources of the given versions with the server and keeps the service locator,
        /// the server driven parameters and the resource format it sends back.
        /// Request: CombinationSyncResource, ProtoCombinationSyncResourceReq{syncResourceInfo[type, version]}
        /// → ProtoSyncResourceResp{status, errorMessage, serviceMapping, sdp, paramsVersion, audioFormat, imageType}.
        /// </summary>
        internal static AsyncOperationResult SendSyncResource(SyncResourceVersions parameter)
        {
            ProtoCombinationSyncResourceReq request = new ProtoCombinationSyncResourceReq();
            // Each version becomes one resource info, named by GetResourceTypeName. A null version
            // is sent as "0".
            foreach (Version version in parameter.Versions)
            {
                ProtoSyncResourceInfo info = new ProtoSyncResourceInfo();
                info.type = GetResourceTypeName(version.type);
                info.version.Add(version.version ?? "0");
                request.syncResourceInfo.Add(info);
            }

            byte[] response;
            AsyncOperationResult result = SendRequest<ProtoCombinationSyncResourceReq>(SYNC_RESOURCE_ACTION, SYNC_RESOURCE_REQUEST_ID, request, out response);
            if (!result.IsSuccessful)
            {
                return result;
            }

            int offset = 0;
            ProtoSyncResourceResp resp = GetResponse<ProtoSyncResourceResp>(response, SYNC_RESOURCE_ACTION, ref offset);
            if (resp == null)
            {
                return MakeError(ServerResponseErrorId.SYNCRESOURCEERROR, string.Empty);
            }
            if (resp.status != 0)
            {
                return MakeError(ServerResponseErrorId.SYNCRESOURCEERROR, resp.errorMessage);
            }

            // Service locators and server-driven parameters are parsed into dictionaries. Each
            // dictionary is saved only when it got at least one entry, so an answer without them
            // keeps the saved ones.
            Dictionary<string, string> serviceDict = new Dictionary<string, string>();
            Dictionary<string, string> sdpDict = new Dictionary<string, string>();
            if (resp.serviceMapping != null)
            {
                if (resp.serviceMapping.serviceVersion != null)
                {
                    ResourceVersionUtil.AppendVersions(User.Current.resourceVersions, VersionType.ServiceLocator, resp.serviceMapping.serviceVersion);
                }
                AlroviaService.ParseServiceMapping(resp.serviceMapping, serviceDict);
            }
            if (resp.sdp != null)
            {
                if (resp.sdp.version != null)
                {
                    ResourceVersionUtil.AppendVersions(User.Current.resourceVersions, VersionType.ServerDrivenParameter, resp.sdp.version);
                }
                AlroviaService.ParseSdp(resp.sdp, sdpDict);
            }
            if (serviceDict.Count > 0)
            {
                AlroviaService.ServiceLocators.Save(serviceDict);
            }
            if (sdpDict.Count > 0)
            {
                AlroviaService.Sdps.Save(sdpDict);
            }
            // The audio format and image type are taken only together with a params version, and
            // only when non-empty.
            if (resp.paramsVersion != null)
            {
                ResourceVersionUtil.AppendVersions(User.Current.resourceVersions, VersionType.ResourceFormat, resp.paramsVersion);
                if (!string.IsNullOrEmpty(resp.audioFormat))
                {
                    AlroviaService.UserProfile.AudioFormat = resp.audioFormat;
                }
                if (!string.IsNullOrEmpty(resp.imageType))
                {
                    AlroviaService.UserProfile.ImageType = resp.imageType;
                }
            }

            // After a successful exchange, the audio, audio-rule and map-data-upgrade versions
            // that were sent are recorded as held. Sent versions of other types are not recorded
            // here.
            foreach (Version version in parameter.Versions)
            {
                if (version.type == VersionType.Audio || version.type == VersionType.AudioRule || version.type == VersionType.MapDataUpgrade)
                {
                    ResourceVersionUtil.AppendVersions(User.Current.resourceVersions, version.type, version.version);
                }
            }
            // Everything recorded above reaches storage only through this save. Every early return
            // comes before any change, so a failure leaves the stored versions as they were.
            ResourceVersionUtil.SaveResourceVersions();

            return result;
        }

        private static string GetResourceTypeName(VersionType type)
        {
            // Maps a version type to the name sent to the server. A type without a case falls back
            // to its enum name.
            switch (type)
            {
                case VersionType.ServerDrivenParameter:
                    return "SERVER_DRIVEN_PARAMETER";
                case VersionType.ServiceLocator:
                    return "SERVICE_LOCATOR";
                case VersionType.ResourceFormat:
                    return "RESOURCE_FORMAT";
                case VersionType.PoiCategoryTree:
                    return "POI_CATEGORY_TREE";
                case VersionType.Airport:
                    return "AIRPORT";
                case VersionType.HotPoiCategory:
                    return "HOT_POI_CATEGORY";
                case VersionType.HotBrand:
                    return "HOT_BRAND";
                case VersionType.MapDataUpgrade:
                    return "MAP_DATA_UPGRADE";
                case VersionType.Audio:
                    return "AUDIO";
                case VersionType.AudioRule:
                    return "AUDIO_RULE";
                case VersionType.Dsr:
                    return "DSR";
                case VersionType.CarModel:
                    return "CAR_MODEL";
                case VersionType.ClientSetting:
                    return "CLIENT_SETTING";
            }
            return type.ToString();
        }

        /// <summary>
        /// Keeps the resource versions of the old language in its folder and takes those of the new one.
        /// </summary>
        internal static void SetResourceVersionsForLangChange(string oldLanguage, string newLanguage)
        {
            // The order matters. The old language's versions are saved under its folder first,
            // then the in-memory versions are replaced by the new language's stored ones and the
            // inventories are rebuilt. In the end Locale is back on the old language, while memory
            // holds the new language's versions.
            StorageFolders.Locale = oldLanguage;
            ResourceVersionUtil.SaveResourceVersions();

            StorageFolders.Locale = newLanguage;
            User.Current.resourceVersions = new SyncResourceVersions();
            ResourceVersionUtil.LoadResourceVersions();
            LoadAudioInventory();
            LoadAudioRuleInventory();

            StorageFolders.Locale = oldLanguage;
        }

        internal static void RemoveResourceVersionFile(string newLocale)
        {
            // Deletes newLocale's resource version file by switching Locale to it. Afterwards
            // Locale is set to the profile's locale, which need not be the Locale that was in
            // force before the call.
            string oldLocale = AlroviaService.UserProfile.Locale;
            StorageFolders.Locale = newLocale;
            StorageFolders.CurrentLocale.RemoveStoragedFile(ResourceVersionUtil.ResourceVersionsInfo);
            StorageFolders.Locale = oldLocale;
        }

        /// <summary>
        /// Changes the language: the preference does the exchange; it is tried again once when it was cut off.
        /// </summary>
        internal static AsyncOperationResult ChangeLanguage(string newLocale)
        {
            AsyncOperationResult result = User.Current.Preferences.ChangeLanguage(newLocale);
            // Only a NetworkAbortError gets the single retry. Any other failure, or a second
            // abort, is returned as it is.
            if (result.Error is NetworkAbortError)
            {
                result = User.Current.Preferences.ChangeLanguage(newLocale);
            }
            return result;
        }

        /// <summary>
        /// Forgets what the client keeps from the server: the resource versions, the favorites, the recents,
        /// home and work and the city cache; the next synchronizations fetch them again.
        /// </summary>
        internal static AsyncOperationResult DoClearCaches()
        {
            AsyncOperationResult result = new AsyncOperationResult();
            try
            {
                // The versions are reset and saved first, and then the cache files are deleted
                // under the lock.
                User.Current.resourceVersions = ResourceVersionUtil.ResetAllVersions(User.Current.resourceVersions);
                ResourceVersionUtil.SaveResourceVersions();

                // The favorites, recents, home, work and city caches and flag.bin are deleted from
                // the service folder. The credential, profile and preference files are not in this
                // list.
                string[] caches = { "favorites.bin", "recents.bin", "flag.bin", "homeaddress.bin", "workaddress.bin", "city.bin" };
                lock (_fileLock)
                {
                    foreach (string file in caches)
                    {
                        StorageFolders.Service.RemoveStoragedFile(file);
                    }
                }
                result.IsSuccessful = true;
            }
            catch (Exception ex)
            {
                // An exception anywhere stops the remaining steps, is logged, and gives a failure
                // carrying its message. Files deleted before it stay deleted.
                ClientLog.GetInstance().AddLog(ex.ToString());
                result.IsSuccessful = false;
                result.Error.Message = ex.Message;
            }
            return result;
        }

        internal static void SetLogEnabled(bool enabled)
        {
            AlroviaService.IsLoggerEnabled = enabled;
        }

        internal static void SetSimulateNavEnabled(bool enabled)
        {
            AlroviaService.IsSimulatingNavigationEnabled = enabled;
        }
        #endregion

        #region Purchase and subscription
        /// <summary>
        /// The offers the user may buy. Request: PurchaseOptions, ProtoSyncPurchasedReq{appCode}
        /// → ProtoAccountSubscriptionInfoResp{status, errorMessage, subscriptionInfos: one per offer}.
        /// </summary>
        internal static PurchaseOptionsResult GetPurchaseOptionsRequest()
        {
            PurchaseOptionsResult result = new PurchaseOptionsResult();
            result.PurchaseOptions = new List<PurchaseOption>();

            ProtoSyncPurchasedReq request = new ProtoSyncPurchasedReq();
            // The request carries only the profile's program code, empty when that is null.
            request.appCode = AlroviaService.UserProfile.ProgramCode ?? string.Empty;

            byte[] response;
            AsyncOperationResult sent = SendRequest<ProtoSyncPurchasedReq>(PURCHASE_OPTIONS_ACTION, PURCHASE_OPTIONS_REQUEST_ID, request, out response);
            if (!sent.IsSuccessful)
            {
                result.IsSuccessful = false;
                result.Error = sent.Error;
                return result;
            }

            int offset = 0;
            ProtoAccountSubscriptionInfoResp resp = GetResponse<ProtoAccountSubscriptionInfoResp>(response, PURCHASE_OPTIONS_ACTION, ref offset);
            // A missing answer or any non-zero status gives SYNCSUBSCRIPTIONERROR and an empty
            // option list, not null.
            if (resp == null || resp.status != 0)
            {
                result.IsSuccessful = false;
                result.Error.Id = ServerResponseErrorId.SYNCSUBSCRIPTIONERROR;
                result.Error.Message = resp != null ? (resp.errorMessage ?? string.Empty) : string.Empty;
                return result;
            }

            foreach (ProtoAccountSubscriptionInfo offer in resp.subscriptionInfos)
            {
                PurchaseOption option = new PurchaseOption();
                option.Id = offer.offerCode ?? string.Empty;
                // Id and SocCode both take the offer code, and null text fields become empty
                // strings.
                option.SocCode = offer.offerCode ?? string.Empty;
                option.Name = offer.purchasedOfferName ?? string.Empty;
                // The invariant culture keeps the decimal separator a period whatever the phone's
                // culture, so 4.99 stays "4.99".
                option.Price = offer.offerPrice.ToString(CultureInfo.InvariantCulture);
                option.Currency = offer.offerCurrency ?? string.Empty;
                option.HasCancelOption = offer.needCancelSubscription;
                option.BillingSourceType = offer.billingSourceType ?? string.Empty;
                // Each option records the current preference language as its numeric value.
                option.OptionLan = (int)User.Current.Preferences.Language;
                result.PurchaseOptions.Add(option);
            }
            result.IsSuccessful = true;
            return result;
        }

        /// <summary>
        /// Buys an offer through the carrier's billing. Request: Purchase, ProtoPurchaseReq{offerCode}
        /// → ProtoPurchaseResp{status, errorMessage}.
        /// </summary>
        internal static AsyncOperationResult SinglePurchase(string offerCode)
        {
            ProtoPurchaseReq request = new ProtoPurchaseReq();
            // Only the offer code goes out. GetPurchaseResult, shared with CancelSubscription,
            // reads the answer.
            request.offerCode = offerCode;

            byte[] response;
            AsyncOperationResult result = SendRequest<ProtoPurchaseReq>(PURCHASE_ACTION, PURCHASE_REQUEST_ID, request, out response);
            if (!result.IsSuccessful)
            {
                return result;
            }
            return GetPurchaseResult(response, PURCHASE_ACTION);
        }

        /// <summary>
        /// Tells the server of an offer bought in the Store, with the Store's receipt.
        /// Request: InformPurchase, ProtoDsmReq{dsmProperty: offerCode, receipt} → ProtoDsmResp{status, errorMessage}.
        /// </summary>
        internal static AsyncOperationResult InformPurchase(string offerCode, string receipt)
        {
            ProtoDsmReq request = new ProtoDsmReq();
            // The offer code and receipt travel as two key/value properties named "offerCode" and
            // "receipt".
            request.dsmProperty.Add(new ProtoProperty() { key = "offerCode", value = offerCode });
            request.dsmProperty.Add(new ProtoProperty() { key = "receipt", value = receipt });

            byte[] response;
            AsyncOperationResult result = SendRequest<ProtoDsmReq>(INFORM_PURCHASE_ACTION, INFORM_PURCHASE_REQUEST_ID, request, out response);
            if (!result.IsSuccessful)
            {
                return result;
            }

            int offset = 0;
            ProtoDsmResp resp = GetResponse<ProtoDsmResp>(response, INFORM_PURCHASE_ACTION, ref offset);
            if (resp == null)
            {
                return MakeError(ServerResponseErrorId.LOGINRESPONSEDATAERROR, string.Empty);
            }
            if (resp.status != 0)
            {
                // As in SyncDSMContext, a non-zero status uses its number as the error id.
                return MakeError(resp.status.ToString(), resp.errorMessage);
            }
            return result;
        }

        /// <summary>
        /// Cancels the user's subscription to an offer (the user is the one of the profile).
        /// Request: Cancellation, ProtoCancellationReq{offercode} → ProtoPurchaseResp{status, errorMessage}.
        /// </summary>
        internal static AsyncOperationResult CancelSubscription(string offerCode, string userId)
        {
            ProtoCancellationReq request = new ProtoCancellationReq();
            // The request carries only the offer code.
            request.offercode = offerCode;

            byte[] response;
            AsyncOperationResult result = SendRequest<ProtoCancellationReq>(CANCELLATION_ACTION, CANCELLATION_REQUEST_ID, request, out response);
            if (!result.IsSuccessful)
            {
                return result;
            }
            return GetPurchaseResult(response, CANCELLATION_ACTION);
        }

        /// <summary>
        /// Purchase and Cancellation answers both decode as ProtoPurchaseResp. No answer gives
        /// LOGINRESPONSEDATAERROR, a non-zero status gives its number, and success gives a new
        /// successful result.
        /// </summary>
        private static AsyncOperationResult GetPurchaseResult(byte[] response, string actionId)
        {
            int offset = 0;
            ProtoPurchaseResp resp = GetResponse<ProtoPurchaseResp>(response, actionId, ref offset);
            if (resp == null)
            {
                return MakeError(ServerResponseErrorId.LOGINRESPONSEDATAERROR, string.Empty);
            }
            if (resp.status != 0)
            {
                return MakeError(resp.status.ToString(), resp.errorMessage);
            }
            return new AsyncOperationResult() { IsSuccessful = true };
        }

        /// <summary>
        /// What the account has bought and may use, and a fresh SSO token.
        /// Request: SyncPurchased, ProtoSyncPurchasedReq{appCode} → ProtoSyncPurchasedResp, then the profile block.
        /// With needSubscriptionFlagOnly, only whether the user needs to purchase and the subscription status are taken.
        /// </summary>
        internal static SyncPurchasedResult SyncPurchased(bool needSubscriptionFlagOnly)
        {
            SyncPurchasedResult result = new SyncPurchasedResult();
            ProtoSyncPurchasedReq request = new ProtoSyncPurchasedReq();
            request.appCode = AlroviaService.UserProfile.ProgramCode ?? string.Empty;

            byte[] response;
            AsyncOperationResult sent = SendRequest<ProtoSyncPurchasedReq>(SYNC_PURCHASED_ACTION, SYNC_PURCHASED_REQUEST_ID, request, out response);
            if (!sent.IsSuccessful)
            {
                result.IsSuccessful = false;
                result.Error = sent.Error;
                return result;
            }

            int offset = 0;
            ProtoSyncPurchasedResp resp = GetResponse<ProtoSyncPurchasedResp>(response, SYNC_PURCHASED_ACTION, ref offset);
            // On this failure the stored subscription information stays untouched.
            if (resp == null || resp.status != 0)
            {
                result.IsSuccessful = false;
                result.Error.Id = ServerResponseErrorId.SYNCSUBSCRIPTIONERROR;
                result.Error.Message = resp != null ? (resp.errorMessage ?? string.Empty) : string.Empty;
                return result;
            }

            // The profile block after the purchases updates the user id and SSO token before the
            // purchases are applied.
            ReadProfileBlock(response, ref offset);
            ApplyPurchased(resp, needSubscriptionFlagOnly);

            result.IsSuccessful = true;
            // needReLogin true gives UpdateSsoTokenStatus_Error, and false gives
            // UpdateSsoTokenStatus_OK.
            result.UpdateSsoTokenStatus = resp.needReLogin ? UpdateSsoTokenStatus.UpdateSsoTokenStatus_Error : UpdateSsoTokenStatus.UpdateSsoTokenStatus_OK;
            return result;
        }

        /// <summary>
        /// Takes the account's purchases into the subscription information and keeps it.
        /// </summary>
        private static void ApplyPurchased(ProtoSyncPurchasedResp resp, bool needSubscriptionFlagOnly)
        {
            // The need-purchase flag and the status are always taken, and NeedSyncPurchase follows
            // the flag. The features and the current purchase are taken only when
            // needSubscriptionFlagOnly is false.
            SubscriptionInformation info = User.Current.SubscriptionInfo;
            info.NeedPurchase = resp.needPurchase;
            info.Status = GetSubscriptionStatus(resp.subscriptionStatus);
            NeedSyncPurchase = resp.needPurchase;

            if (!needSubscriptionFlagOnly)
            {
                List<Feature> features = new List<Feature>();
                foreach (ProtoProperty property in resp.featureList)
                {
                    Feature feature = new Feature();
                    feature.Id = property.key ?? string.Empty;
                    feature.Name = property.key ?? string.Empty;
                    FeatureStatus status;
                    // A value that names no FeatureStatus member leaves Feature's default status.
                    // The key serves as both the id and the name.
                    if (Enum.TryParse<FeatureStatus>(property.value, true, out status) && Enum.IsDefined(typeof(FeatureStatus), status))
                    {
                        feature.Status = status;
                    }
                    features.Add(feature);
                }
                info.CurrentFeatures = features;

                // A new PurchaseHistory replaces the previous one, so no field of an older
                // purchase survives into this one.
                PurchaseHistory purchase = new PurchaseHistory();
                purchase.Purchased.Id = resp.offerCode ?? string.Empty;
                purchase.Purchased.Name = resp.purchasedOfferName ?? string.Empty;
                purchase.Purchased.Price = resp.offerPrice.ToString(CultureInfo.InvariantCulture);
                purchase.Purchased.Currency = resp.offerCurrency ?? string.Empty;
                purchase.Purchased.SocCode = resp.socCodeOfCurrentProduct ?? string.Empty;
                purchase.Purchased.HasCancelOption = resp.needCancelSubscription;
                // expiredTime is in milliseconds. A value of 0 or less leaves ExpiredDate unset,
                // and any date is written with the invariant culture.
                if (resp.expiredTime > 0)
                {
                    purchase.ExpiredDate = TimestampHelper.ConvertMSTimestamp2DateTime(resp.expiredTime).ToString(CultureInfo.InvariantCulture);
                }
                info.CurrentPurchase = purchase;
            }
            // The save runs in both modes, so subscriptionInfo.bin always matches what was
            // applied.
            SaveSubscriptionInfo();
        }

        private static SubscriptionStatus GetSubscriptionStatus(string status)
        {
            // Null becomes empty and the text is upper-cased before matching. Anything unmatched,
            // including empty, gives Expired.
            switch ((status ?? string.Empty).ToUpperInvariant())
            {
                case SubscriptionStatusString.ACTIVE:
                    return SubscriptionStatus.Active;
                case SubscriptionStatusString.SUSPENDED:
                    return SubscriptionStatus.Suspended;
                case SubscriptionStatusString.CANCELLED:
                    return SubscriptionStatus.Cancelled;
                case SubscriptionStatusString.CONCLUDED:
                    return SubscriptionStatus.Concluded;
                case SubscriptionStatusString.PENDING:
                    return SubscriptionStatus.Pending;
            }
            return SubscriptionStatus.Expired;
        }

        /// <summary>
        /// All the subscriptions of the user's account.
        /// Request: AccountSubscriptionInfo, ProtoAccountSubscriptionInfoReq{userId}
        /// → ProtoAccountSubscriptionInfoResp{status, errorMessage, subscriptionInfos}.
        /// </summary>
        internal static AsyncOperationResult SyncSubscriptionInfo()
        {
            ProtoAccountSubscriptionInfoReq request = new ProtoAccountSubscriptionInfoReq();
            // The request takes the profile's current UserId as it is.
            request.userId = AlroviaService.UserProfile.UserId;

            byte[] response;
            AsyncOperationResult result = SendRequest<ProtoAccountSubscriptionInfoReq>(SUBSCRIPTION_INFO_ACTION, SUBSCRIPTION_INFO_REQUEST_ID, request, out response);
            if (!result.IsSuccessful)
            {
                return result;
            }

            int offset = 0;
            ProtoAccountSubscriptionInfoResp resp = GetResponse<ProtoAccountSubscriptionInfoResp>(response, SUBSCRIPTION_INFO_ACTION, ref offset);
            if (resp == null)
            {
                return MakeError(ServerResponseErrorId.SYNCSUBSCRIPTIONERROR, string.Empty);
            }
            if (resp.status != 0)
            {
                return MakeError(ServerResponseErrorId.SYNCSUBSCRIPTIONERROR, resp.errorMessage);
            }

            // The list is rebuilt from this answer and replaces Allsubscriptions as a whole, so an
            // answer with no subscriptions empties it.
            List<Subscription> subscriptions = new List<Subscription>();
            foreach (ProtoAccountSubscriptionInfo item in resp.subscriptionInfos)
            {
                Subscription subscription = new Subscription();
                subscription.Ptn = item.ptn ?? string.Empty;
                subscription.Userid = item.userid ?? string.Empty;
                subscription.OfferCode = item.offerCode ?? string.Empty;
                subscription.PurchasedOfferName = item.purchasedOfferName ?? string.Empty;
                subscription.OfferPrice = item.offerPrice;
                subscription.OfferCurrency = item.offerCurrency ?? string.Empty;
                subscription.ExpiredTime = item.expiredTime;
                subscription.NeedCancelSubscription = item.needCancelSubscription;
                subscriptions.Add(subscription);
            }
            User.Current.SubscriptionInfo.Allsubscriptions = subscriptions;
            SaveSubscriptionInfo();

            return result;
        }
        #endregion

        #region Request helpers
        /// <summary>
        /// Sends one request and waits for its answer.
        /// </summary>
        private static AsyncOperationResult SendRequest<T>(string actionId, int requestId, T request, out byte[] response)
        {
            AsyncOperationResult result = new AsyncOperationResult();
            byte[] received = null;

            // protobuf-net serializes the request. The bytes go as the HTTP request's Context,
            // together with the action id and request id.
            MemoryStream stream = new MemoryStream();
            Serializer.Serialize<T>(stream, request);

            HttpCServerRequest httpRequest = new HttpCServerRequest();
            httpRequest.Context = DataUtil.ExtractContentFromStream(stream);
            httpRequest.ActionID = actionId;
            httpRequest.RequestID = requestId;

            using (ManualResetEventSlim done = new ManualResetEventSlim(false))
            {
                // An answer whose sender is not an HttpCServerRequest, or whose RequestID differs,
                // counts as REQUESTIDERROR, and received stays null.
                httpRequest.Responsed += (sender, e) =>
                {
                    HttpCServerRequest doneRequest = sender as HttpCServerRequest;
                    if (doneRequest != null && doneRequest.RequestID == requestId)
                    {
                        received = e.Result;
                        result.IsSuccessful = true;
                    }
                    else
                    {
                        result.IsSuccessful = false;
                        result.Error.Id = ServerResponseErrorId.REQUESTIDERROR;
                    }
                    done.Set();
                };
                // A failure takes the transport's own error object.
                httpRequest.Failed += (sender, e) =>
                {
                    result.IsSuccessful = false;
                    result.Error = e.Error;
                    done.Set();
                };

                httpRequest.Send();
                // Blocks the calling thread until one of the two handlers sets the event. Every
                // exchange here therefore blocks its caller, except those wrapped in Task.Run.
                done.Wait();
            }

            // response is null on every failure.
            response = received;
            return result;
        }

        /// <summary>
        /// Reads the answer's block of the action at offset.
        /// </summary>
        private static T GetResponse<T>(byte[] response, string actionId, ref int offset) where T : class
        {
            // offset advances past what is read, so a caller can read a following block at it, as
            // ReadProfileBlock does after Login and SyncPurchased.
            if (response == null || response.Length == 0)
            {
                return null;
            }

            string receivedAction = ProtoBufUtility.GetActionId(response, ref offset);
            if (receivedAction != actionId)
            {
                return null;
            }

            byte[] content = ProtoBufUtility.GetProtoData(response, ref offset);
            try
            {
                // A decode failure is logged and gives null, which each caller turns into its own
                // error.
                return Serializer.Deserialize<T>(new MemoryStream(content));
            }
            catch (Exception ex)
            {
                ClientLog.GetInstance().AddLog(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Takes the user id and the SSO token of the profile block that may follow an answer.
        /// </summary>
        private static void ReadProfileBlock(byte[] response, ref int offset)
        {
            // When the profile block is absent or of another action, nothing changes and nothing
            // is saved.
            ProtoUserProfile serverProfile = GetResponse<ProtoUserProfile>(response, PROFILE_ACTION, ref offset);
            if (serverProfile == null)
            {
                return;
            }

            UserProfile profile = AlroviaService.UserProfile;
            // An empty value from the server never clears an id or token already held.
            if (!string.IsNullOrEmpty(serverProfile.userId))
            {
                profile.UserId = serverProfile.userId;
            }
            if (!string.IsNullOrEmpty(serverProfile.ssoToken))
            {
                profile.SsoToken = serverProfile.ssoToken;
            }

            // the service locator's sync begun at the start writes the profile too: it writes first, then this
            Task<AsyncOperationResult> syncupServiceLocatorTask = AlroviaService.WaitSyncupServiceLocatorTaskAsync();
            if (syncupServiceLocatorTask != null)
            {
                syncupServiceLocatorTask.Wait();
            }
            // The save and the update run after the wait, so this write of the profile comes last.
            profile.Save();
            AlroviaService.UpdateUserProfileToSDK();
        }

        /// <summary>
        /// Sends a carrier request with the user profile and gives the data of its answer's item.
        /// </summary>
        private static AsyncOperationResult SendDimRequest(string actionId, int requestId, string errorId, out string data)
        {
            data = null;
            byte[] response;
            AsyncOperationResult result = SendRequest<ProtoUserProfile>(actionId, requestId, AlroviaService.UserProfile.Profile, out response);
            if (!result.IsSuccessful)
            {
                return result;
            }

            int offset = 0;
            // A null answer reads as the empty action id, which fails the match below for any
            // non-empty actionId.
            string receivedAction = (response != null) ? ProtoBufUtility.GetActionId(response, ref offset) : string.Empty;
            if (receivedAction != actionId)
            {
                return MakeError(errorId, string.Empty);
            }

            byte[] content = ProtoBufUtility.GetProtoData(response, ref offset);
            // The block's bytes are UTF-8 JSON, decoded with DataContractJsonSerializer through
            // ReadJson.
            DimServerResponse dimResponse = ReadJson<DimServerResponse>(Encoding.UTF8.GetString(content, 0, content.Length));
            if (dimResponse == null || dimResponse.multiData == null)
            {
                return MakeError(errorId, string.Empty);
            }

            foreach (ResponseItem item in dimResponse.multiData)
            {
                // The first non-null item whose actionType is null or equals actionId supplies the
                // data. For example, items with actionType "X" and then null give the second one.
                if (item != null && (item.actionType == null || item.actionType == actionId))
                {
                    data = item.data;
                    return result;
                }
            }
            // No matching item, or an empty list, gives an errorId failure.
            return MakeError(errorId, string.Empty);
        }

        private static T ReadJson<T>(string json) where T : class
        {
            // Null or empty text and any parse error both give null, and the parse error is
            // logged.
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }

            try
            {
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(T));
                return serializer.ReadObject(new MemoryStream(Encoding.UTF8.GetBytes(json))) as T;
            }
            catch (Exception ex)
            {
                ClientLog.GetInstance().AddLog(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// A null message becomes empty, so callers can show it without checking.
        /// </summary>
        private static AsyncOperationResult MakeError(string id, string message)
        {
            AsyncOperationResult result = new AsyncOperationResult();
            result.IsSuccessful = false;
            result.Error.Id = id;
            result.Error.Message = message ?? string.Empty;
            return result;
        }
        #endregion

        #region File helpers
        /// <summary>
        /// The read runs under _fileLock. An exception is logged, and the as cast turns a file of
        /// another type into null, so null stands for every failure.
        /// </summary>
        private static T ReadServiceFile<T>(string file) where T : class
        {
            try
            {
                lock (_fileLock)
                {
                    return StorageFolders.Service.ReadFile<T>(file) as T;
                }
            }
            catch (Exception ex)
            {
                ClientLog.GetInstance().AddLog(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Errors are logged and swallowed, so the caller cannot tell a failed save from a good
        /// one.
        /// </summary>
        private static void SaveServiceFile<T>(T data, string file)
        {
            try
            {
                lock (_fileLock)
                {
                    StorageFolders.Service.SaveFile<T>(data, file);
                }
            }
            catch (Exception ex)
            {
                ClientLog.GetInstance().AddLog(ex.ToString());
            }
        }
        #endregion
    }
}
