/*
 * Holds app-wide service state in static properties and connects it to the navigation SDK.
 * Initialize sets defaults, registers platform proxies, creates the SDK instance, loads the stored
 * user profile and registers map style files, and it must run before the other AlroviaService
 * members. SyncupServiceLocatorAsync sends one combined request for the service locator, the
 * server-driven parameters and the resource format. A worker task blocks until the reply or a
 * failure arrives, then stores the versions, URL map, parameters and audio/image formats that come
 * back. UserProfile keeps its fields in a protobuf message persisted to a file, TimestampHelper
 * converts between DateTime and Unix-epoch counts, and ProtoBufUtility writes and reads the
 * length-prefixed action/payload frames used on the wire.
 */
using System;
using System.Collections.Generic;
using System.Device.Location;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Microsoft.Phone.Controls;
using ProtoBuf;
using Alrovia.Foundation.IO;
using Alrovia.Foundation.Network;
using Tn.NavSdk.Services.CX;
using Alrovia.Service.Map;
using Alrovia.Service.User;
using com.alrovia.framework.protocol;
using Tn.NavSdk.Events.CX;

namespace Alrovia.Service {
    /// <summary>
    /// Every member is static, so this state lives for the whole process and is shared by all
    /// callers, including the thread that runs the sync task.
    /// </summary>
    public class AlroviaService {
 

        /// <summary>
        /// The settings below are reset by Initialize to new objects, false or empty strings;
        /// nothing here parses the string-valued ones.
        /// </summary>
        public static ProductInformation ProductInfo { get; set; }

        public static UpgradeInformation UpgradeInfo { get; set; }

        public static Server AccessServer { get; set; }

        public static bool IsLoggerEnabled { get; set; }

        public static bool IsSimulatingNavigationEnabled { get; set; }

        public static bool IsApplicationUpgradeRequired { get; set; }

        public static bool IsApplicationUpgradeRecommend { get; set; }

        public static String DefaultGuideTone { get; set; }

        public static String AboutTermUrl { get; set; }

        public static String TermsAndConditionsUrl { get; set; }

        public static String ResumeTripKeepTime { get; set; }

        public static String BillboadAdPollInterval { get; set; }

        public static String PrivacyPolicyUrl { get; set; }

        public static String SkinsForDriverAndZoomLevelsUrl { get; set; }

        public static String ServiceNumber { get; set; }

        public static String SupportEmail { get; set; }

        public static String NeedComFeedbackOption { get; set; }

        public static S4AServer S4AServer { get; set; }

        public static Boolean IsYND { get; set; }

        /// <summary>
        /// Looks the URL up in the service locator map and yields null while that map is null or
        /// empty, so callers must handle a missing value before locators are loaded or synced.
        /// </summary>
        public static Uri ForgotPasswordUrl {
            get {
                if (ServiceLocators.ServiceLocator != null && ServiceLocators.ServiceLocator.Count() > 0)  {
                    return ServiceLocators.GetUri("urlforforgotpassword");
                }
                return null;
            }
        }

        /// <summary>
        /// Both stores are created in Initialize, filled by LoadServiceLocatorAndSdp and written
        /// again by a successful sync.
        /// </summary>
        internal static ServiceMapping ServiceLocators { get; set; }

        internal static ServerDrivenParameter Sdps { get; set; }

        /// <summary>
        /// Launch time in Unix seconds, set once in Initialize from the current UTC time.
        /// </summary>
        internal static long AppLaunchedTimestamp { get; private set; }

        /// <summary>
        /// The sync handler and UpdateUserProfileToSDK both read this same instance, so replacing
        /// it changes what gets pushed to the SDK.
        /// </summary>
        public static UserProfile UserProfile { get; set; }

        public static Tn.CX.NavigationSDK NavigationSDKInstance { get; set; }

        /// <summary>
        /// The sync, the SDK update methods and the lookups all dereference objects created here,
        /// so this must run first.
        /// </summary>
        public static void Initialize() {
            ProductInfo = new ProductInformation();
            UpgradeInfo = new UpgradeInformation();
            AccessServer = new Server();
            IsLoggerEnabled = false;
            IsSimulatingNavigationEnabled = false;
            IsApplicationUpgradeRequired = false;
            IsApplicationUpgradeRecommend = false;
            DefaultGuideTone = String.Empty;
            AboutTermUrl = String.Empty;
            TermsAndConditionsUrl = String.Empty;
            ResumeTripKeepTime = String.Empty;
            BillboadAdPollInterval = String.Empty;
            PrivacyPolicyUrl = String.Empty;
            SkinsForDriverAndZoomLevelsUrl = String.Empty;
            ServiceNumber = String.Empty;
            SupportEmail = String.Empty;
            NeedComFeedbackOption = String.Empty;

            // Listeners and the SDK instance are set up before UserProfile.Load, which on success
            // pushes the loaded profile to the SDK.
            AudioPlayerServiceProxy.addListener(new AudioPlayerProxy());
            AudioRecorderServiceProxy.addListener(new AudioRecorderProxy());
            SystemServiceProxy.addListener(new SystemHelper());
            SensorServiceProxy.addListener(new SensorHelper());

            NavigationSDKInstance = Tn.CX.NavigationSDK.CreateHybridInstance();
            NavigationSDKInstance.StartBuildingAtInterval(100);
            
            ServiceLocators = new ServiceMapping();
            Sdps = new ServerDrivenParameter();
            // UserProfile must be assigned before Load runs, because Load calls
            // UpdateUserProfileToSDK, which reads the static UserProfile, that is, this same
            // object.
            UserProfile = new UserProfile();
            AppLaunchedTimestamp = TimestampHelper.ConvertDateTime2Timestamp(DateTime.UtcNow);
            UserProfile.Load();
            InitializeMapConfigs();
        }

        /// <summary>
        /// Registers one style file for each of seven map configuration types with the map control,
        /// then sets the map cache limit.
        /// </summary>
        private static void InitializeMapConfigs() {
            List<MapConfig> configs = new List<MapConfig>();

            MapConfig config = new MapConfig();
            config.Type = MapConfigType.Resolution;
            config.FilePath = "480x800.json";

            configs.Add(config);

            config = new MapConfig();
            config.Type = MapConfigType.Overall;
            config.FilePath = "config_default.json";
            configs.Add(config);

           config = new MapConfig();
           config.Type = MapConfigType.Daytime;
           config.FilePath = "config_day.json";

            configs.Add(config);
            config = new MapConfig();
            config.Type = MapConfigType.Nighttime;
            config.FilePath = "config_night.json";

            configs.Add(config);
            config = new MapConfig();
            config.Type = MapConfigType.Maps;
            config.FilePath = "config_map_view.json";

            configs.Add(config);
            config = new MapConfig();
            config.Type = MapConfigType.Navigation;
            config.FilePath = "config_nav_view.json";

            configs.Add(config);

            config = new MapConfig();
            config.Type = MapConfigType.Aerial;
            config.FilePath = "config_SAT.json";

            configs.Add(config);

            MapControl.InitializeMapConfigs(configs);

            MapControl.SetMaxCacheSize(31457280);
        }
        

        /// <summary>
        /// Calls Load on the stores created in Initialize, so it must run after Initialize.
        /// </summary>
        public static void LoadServiceLocatorAndSdp() {
            ServiceLocators.Load();
            Sdps.Load();
        }

        /// <summary>
        /// Holds the last sync task started, so a later caller can await that same run through
        /// WaitSyncupServiceLocatorTaskAsync.
        /// </summary>
        private static Task<AsyncOperationResult> _syncupServiceLocatorTask;

        /// <summary>
        /// Runs the blocking request on a started task so the caller is not held while the worker
        /// waits for the reply; each call replaces the stored task with a new one.
        /// </summary>
        public static Task<AsyncOperationResult> SyncupServiceLocatorAsync() {
            _syncupServiceLocatorTask = new Task<AsyncOperationResult>(() =>
            {
                var result = SendServiceLocatorAndSdpAndResourceFormatRequest();
                return result;
            });
            _syncupServiceLocatorTask.Start();
            return _syncupServiceLocatorTask;
        }

        /// <summary>
        /// Starts nothing; it returns the task from the most recent SyncupServiceLocatorAsync call,
        /// and that task is null until the method has run once.
        /// </summary>
        public static Task<AsyncOperationResult> WaitSyncupServiceLocatorTaskAsync() {
            return _syncupServiceLocatorTask;
        }

        /// <summary>
        /// Builds one request carrying the current versions of three resources, sends it, and
        /// blocks the calling thread until the Responsed or Failed handler sets the event; it then
        /// returns the result that handler stored.
        /// </summary>
        private static AsyncOperationResult SendServiceLocatorAndSdpAndResourceFormatRequest() {

            var responseBack = new System.Threading.ManualResetEventSlim(false);
            // Each ProtoSyncResourceInfo names a resource type and carries the version held in the
            // current user's resource versions; the response handler records the returned versions
            // through AppendVersions.
            ProtoCombinationSyncResourceReq proto = new ProtoCombinationSyncResourceReq();
            var serviceLocatorReq = new ProtoSyncResourceInfo();
            serviceLocatorReq.type = "SERVICE_LOCATOR";
            var serviceLocatorCurVer = ResourceVersionUtil.GetType(User.User.Current.resourceVersions, VersionType.ServiceLocator);
            serviceLocatorReq.version.Add(serviceLocatorCurVer);
            proto.syncResourceInfo.Add(serviceLocatorReq);

            var sdpReq = new ProtoSyncResourceInfo();
            sdpReq.type = "SERVER_DRIVEN_PARAMETER";
            var sdpReqCurVer = ResourceVersionUtil.GetType(User.User.Current.resourceVersions, VersionType.ServerDrivenParameter);
            sdpReq.version.Add(sdpReqCurVer);
            proto.syncResourceInfo.Add(sdpReq);

            var formatReq = new ProtoSyncResourceInfo();
            formatReq.type = "RESOURCE_FORMAT";
            var formatCurVer = ResourceVersionUtil.GetType(User.User.Current.resourceVersions, VersionType.ResourceFormat);
            formatReq.version.Add(formatCurVer);
            proto.syncResourceInfo.Add(formatReq);

            // The protobuf body goes into Context; the response handler checks RequestID 3007
            // again and compares the returned action ID with this ActionID.
            var networkRequest = new HttpCServerRequest();
            {
                MemoryStream stream = new MemoryStream();
                Serializer.Serialize<ProtoCombinationSyncResourceReq>(stream, proto);
                networkRequest.Context = DataUtil.ExtractContentFromStream(stream);
                networkRequest.ActionID = "CombinationSyncResource";
                networkRequest.RequestID = 3007;
            }

            // Both handlers capture this variable, and whichever fires replaces it, so the value
            // read after Wait is that replacement.
            var callresult = new AsyncOperationResult();
            
            networkRequest.Responsed += (sender, args) =>
                {
                    // Any exception during parsing, such as a repeated key in ParseSdp, is
                    // swallowed and reported as a failure on the original result object; the event
                    // is set in either case, so the waiting thread is released.
                    try
                    {
                        callresult = HandleServiceLocatorAndSdpAndResourceFormatResponse(sender, args);
                    }
                    catch (Exception)
                    {
                        callresult.IsSuccessful = false;
                    }
                    responseBack.Set();
                };
            networkRequest.Failed += (sender, args) =>
                {
                    callresult = HandleServiceLocatorAndSdpAndResourceFormatError(sender, args);
                    responseBack.Set();
                };

            // The handlers are attached before Send, so even an immediate reply reaches them; Wait
            // has no timeout, so the thread stays blocked until one of the two events fires.
            responseBack.Reset();
            networkRequest.Send();
            responseBack.Wait();
            responseBack.Set();

            return callresult;
        }

        /// <summary>
        /// Decodes the framed reply and deserializes a ProtoSyncResourceResp. A wrong request ID
        /// gives Error.Id "1", and a non-zero status gives "9" with the server's message.
        /// IsSuccessful becomes true once the payload has been processed. The result is returned
        /// untouched when the reply is empty, the action differs or the payload is empty.
        /// </summary>
        private static AsyncOperationResult HandleServiceLocatorAndSdpAndResourceFormatResponse(object sender, NetworkResponseArgs args) {
            AsyncOperationResult callback = new AsyncOperationResult();
            HttpCServerRequest request = sender as HttpCServerRequest;
            if (3007 != request.RequestID) {
                callback.IsSuccessful = false;
                callback.Error.Id = "1";
                return callback;
            }

            // GetActionId advances offset and GetProtoData reads from there, so the two reads must
            // stay in this order; for example, the 23-byte action ID "CombinationSyncResource"
            // leaves offset at 27 before the payload length is read.
            int offset = 0;
            byte[] source = args.Result;
            if (source.Count() > 0) {
                string receivedAction = ProtoBufUtility.GetActionId(source, ref offset);
                if (("CombinationSyncResource" == receivedAction) == false) {
                    return callback;
                }

                byte[] bdata = ProtoBufUtility.GetProtoData(source, ref offset);
                if (bdata.Count() > 0) {
                    MemoryStream stream = new MemoryStream(bdata);
                    ProtoSyncResourceResp response = Serializer.Deserialize<ProtoSyncResourceResp>(stream);
                    if (response.status != 0) {   //server return error information    
                        callback.IsSuccessful = false;
                        callback.Error.Id = "9";
                        if (response.errorMessage != null && response.errorMessage.Length > 0) {
                            callback.Error.Message = response.errorMessage;
                        }
                        return callback;
                    }

                    // ver is reused for each resource type, so its type and version are set
                    // together just before each AppendVersions call; each version is saved as soon
                    // as it arrives, before the URL and parameter maps are stored.
                    Dictionary<string, string> servicedict = new Dictionary<string, string>();
                    Dictionary<string, string> sdpdict = new Dictionary<string, string>();
                    Alrovia.Service.User.Version ver = new Alrovia.Service.User.Version();
                    if(response.serviceMapping != null) {
                        if(response.serviceMapping.serviceVersion != null) {
                            ver.type = VersionType.ServiceLocator;
                            ver.version = response.serviceMapping.serviceVersion;
                            ResourceVersionUtil.AppendVersions(User.User.Current.resourceVersions, ver.type, ver.version);
                            ResourceVersionUtil.SaveResourceVersions();
                        }
                        ParseServiceMapping(response.serviceMapping, servicedict);
                    }
                    if(response.sdp != null) {
                        if(response.sdp.version != null) {
                            ver.type = VersionType.ServerDrivenParameter;
                            ver.version = response.sdp.version;
                            ResourceVersionUtil.AppendVersions(User.User.Current.resourceVersions, ver.type, ver.version);
                            ResourceVersionUtil.SaveResourceVersions();
                        }
                        ParseSdp(response.sdp, sdpdict);
                    }
                    // The stores are written only when something was parsed, so a reply without a
                    // mapping or parameters keeps the previous values.
                    if(servicedict.Count() > 0) {
                        ServiceLocators.Save(servicedict);
                    }
                    if(sdpdict.Count() > 0) {
                        Sdps.Save(sdpdict);
                    }
                    // Audio and image formats are considered only when the reply carries a
                    // resource format version, and each is copied only if non-empty; the profile
                    // is saved and resent to the SDK only when at least one of them was supplied.
                    if(response.paramsVersion != null) {
                        ver.type = VersionType.ResourceFormat;
                        ver.version = response.paramsVersion;
                        ResourceVersionUtil.AppendVersions(User.User.Current.resourceVersions, ver.type, ver.version);
                        ResourceVersionUtil.SaveResourceVersions();

                        if((response.audioFormat != null && response.audioFormat.Length > 0) || (response.imageType != null && response.imageType.Length > 0)) {
                            if(response.audioFormat != null && response.audioFormat.Length > 0)
                                UserProfile.AudioFormat = response.audioFormat;
                            if(response.imageType != null && response.imageType.Length > 0)
                                UserProfile.ImageType = response.imageType;
                            UserProfile.Save();
                            AlroviaService.UpdateUserProfileToSDK();
                        }
                    }

                    callback.IsSuccessful = true;
                }
            }

            return callback;
        }

        /// <summary>
        /// On the failure path the network error is copied into a new result marked unsuccessful.
        /// </summary>
        private static AsyncOperationResult HandleServiceLocatorAndSdpAndResourceFormatError(object sender, NetworkErrorArgs args) {
            AsyncOperationResult callback = new AsyncOperationResult();
            callback.IsSuccessful = false;
            callback.Error = args.Error;
            return callback;
        }

        /// <summary>
        /// Flattens the mapping into name-to-URL pairs. For each item with at least one urlItem,
        /// every urlEntry key is cut at its first dot and mapped to the urlItem at the same index
        /// plus serviceDomainName. Every action maps to the first urlItem plus the domain. A later
        /// entry replaces an earlier one with the same key; for example, entry "search.v2" with
        /// urlItem "p/" and domain "d" stores "search" mapped to "p/d".
        /// </summary>
        internal static void ParseServiceMapping(ProtoServiceMapping serviceMapping, Dictionary<String, String> serviceDict) {
            for (int i = 0; i < serviceMapping.serviceItems.Count; i++) {
                ProtoServiceItem item = serviceMapping.serviceItems.ElementAt(i);
                if (item.urlItem.Count > 0) {
                    string url = "";
                    // urlEntry and urlItem are read with the same index j, so an item needs at
                    // least as many urlItem values as urlEntry values; otherwise ElementAt throws,
                    // and the Responsed handler's catch turns that into a failed sync.
                    for (int j = 0; j < item.urlEntry.Count; j++) {
                        string key = item.urlEntry.ElementAt(j);
                        int index = key.IndexOf(".");
                        if (index != -1) {
                            key = key.Remove(index);
                        }
                        url = item.urlItem.ElementAt(j) + item.serviceDomainName;
                        if (serviceDict.ContainsKey(key)) {
                            serviceDict.Remove(key);
                        }
                        serviceDict.Add(key, url);
                    }
                    url = item.urlItem.ElementAt(0) + item.serviceDomainName;
                    for (int j = 0; j < item.actions.Count; j++) {
                        string key = item.actions.ElementAt(j);
                        if(serviceDict.ContainsKey(key)) {
                            serviceDict.Remove(key);
                        }
                        serviceDict.Add(key, url);
                    }
                }
            }
        }

        /// <summary>
        /// Splits each string at its first '=', so "a=b=c" gives key "a" and value "b=c"; strings
        /// without '=' are skipped. Add throws on a repeated key, and the sync's Responsed handler
        /// reports that as a failure.
        /// </summary>
        internal static void ParseSdp(ProtoSdpMessage sdp, Dictionary<String, String> sdpDict) {
            for (int i = 0; i < sdp.commonKeyValue.Count; i++) {
                string kv = sdp.commonKeyValue.ElementAt(i);
                int index = kv.IndexOf("=");
                if (index != -1) {
                    string key = kv.Substring(0, index);
                    string value = kv.Substring(index + 1);
                    sdpDict.Add(key, value);
                }
            }
        }

        /// <summary>
        /// Copies every locator entry into a single ServiceLocatorUpdateRequest for the SDK and
        /// logs each key with its stored URL; Locale must be non-null, because its Length is read
        /// for the traffic map entry.
        /// </summary>
        public static void UpdateServiceLocatorToSDK() {
            ServiceLocatorUpdateRequest req = new ServiceLocatorUpdateRequest();
            ClientLog.GetInstance().AddLog("------------------------------ServiceLocator------------------------------");
            foreach(KeyValuePair<string, Uri> item in ServiceLocators.ServiceLocator) {
                Tn.NavSdk.Events.CX.Service service = new Tn.NavSdk.Events.CX.Service();
                // Only vectorTrafficMap gets the locale, appended to the stored URL text as is;
                // with Locale "en_US", a URL ending in "?" becomes one ending in "?locale=en_US&".
                // The log line below still shows the stored URL without it.
                if(item.Key == "vectorTrafficMap") {                    
                    string serviceUrl = item.Value.OriginalString;
                    if(UserProfile.Locale.Length > 0) {
                        serviceUrl = serviceUrl + "locale=" + UserProfile.Locale + "&";
                    }
                    service.setName(item.Key);
                    service.setUrl(serviceUrl);
                } else {
                    service.setName(item.Key);
                    service.setUrl(item.Value.OriginalString);
                }
                req.appendServices(service);
                ClientLog.GetInstance().AddLog("key = " + item.Key + " | url = " + item.Value.OriginalString);
            }
            UserManagementServiceProxy.serviceLocatorUpdate(req);
        }

        /// <summary>
        /// Copies the profile fields into one SDK update request, leaving out the credential
        /// fields; Load calls it after a successful read, and the sync calls it after supplying new
        /// audio or image formats.
        /// </summary>
        public static void UpdateUserProfileToSDK() {
            UserProfileUpdateRequest req = new UserProfileUpdateRequest();
            req.setMin(UserProfile.Min);
            req.setUserId(UserProfile.UserId);
            req.setPassword(UserProfile.Password);
            req.setEqpin(UserProfile.Eqpin);
            req.setLocale(UserProfile.Locale);
            req.setRegion(UserProfile.Region);
            req.setSsoToken(UserProfile.SsoToken);
            req.setGuideTone(UserProfile.GuideTone);
            req.setProgramCode(UserProfile.ProgramCode);
            req.setProduct(UserProfile.Product);
            req.setPlatform(UserProfile.Platform);
            req.setDevice(UserProfile.Device);
            req.setVersion(UserProfile.Version);
            req.setBuildNumber(UserProfile.BuildNumber);
            req.setGpsType(UserProfile.GpsType);
            req.setAudioFormat(UserProfile.AudioFormat);
            req.setImageType(UserProfile.ImageType);
            req.setAudioLevel(UserProfile.AudioLevel);
            req.setDataProcessType(UserProfile.DataProcessType);
            req.setScreenWidth(UserProfile.ScreenWidth);
            req.setScreenHeight(UserProfile.ScreenHeight);
            req.setDeviceCarrier(UserProfile.DeviceCarrier);
            req.setDeviceId(UserProfile.DeviceID);
            req.setMacID(UserProfile.MacID);
            req.setOpenUdid(UserProfile.OpenUDID);
            req.setPtnSource(UserProfile.PtnSource);
            UserManagementServiceProxy.userProfileUpdate(req);
        }

        /// <summary>
        /// Forwards a platform position to the SDK location service and moves the map's vehicle
        /// marker. Course becomes the heading, accuracy and speed are narrowed to float, the
        /// timestamp becomes Unix seconds, and the provider is always sent as unknown.
        /// </summary>
        public static void UpdateLocationToSDK(GeoPosition<GeoCoordinate> location) {
            LocationUpdatedRequest req = new LocationUpdatedRequest();
            Position p = new Position();
            p.setAltitude(location.Location.Altitude);
            p.setLatitude(location.Location.Latitude);
            p.setLongitude(location.Location.Longitude);
            p.setHeading((float)location.Location.Course);
            p.setHorAccuracy((float)location.Location.HorizontalAccuracy);
            p.setSpeedInMS((float)location.Location.Speed);
            p.setTimestamp(TimestampHelper.ConvertDateTime2Timestamp(location.Timestamp.UtcDateTime));
            req.setLocation(p);
            req.setProvider(Tn.NavSdk.Events.CX.ProviderType.EPT_UNKNOWN);
            LocationServiceProxy.locationUpdated(req);
            MapHelper.GetInstance().UpdateVehicleLocation(location.Location);
        }

        /// <summary>
        /// Returns an empty string when the key is absent, so callers cannot tell a missing
        /// parameter from an empty one.
        /// </summary>
        public static string GetServerDrivenParameter(string key) {
            string result = string.Empty;
            if(Sdps.Parameters.ContainsKey(key)) {
                result = Sdps.Parameters[key];
            }
            return result;
        }

    }

    public class TimestampHelper {

        /// <summary>
        /// The summed ticks form an unspecified-kind value, which ToLocalTime treats as UTC; for
        /// example, 60000 gives one minute after the Unix epoch, shown in local time.
        /// </summary>
        public static DateTime ConvertMSTimestamp2DateTime(long timestampMS) {
            DateTime utcTime = new DateTime(timestampMS * TimeSpan.TicksPerMillisecond + new DateTime(1970, 1, 1).Ticks);
            DateTime dt = utcTime.ToLocalTime();
            return dt;
        }

        /// <summary>
        /// ToUniversalTime treats unspecified-kind input as local; integer division drops
        /// sub-millisecond ticks, so one minute after the epoch gives 60000.
        /// </summary>
        public static long ConvertDateTime2TimestampMS(DateTime now) {
            long datetimeMS;
            DateTime utcTime = now.ToUniversalTime();
            datetimeMS = (utcTime.Ticks - new DateTime(1970, 1, 1).Ticks) / TimeSpan.TicksPerMillisecond;
            return datetimeMS;
        }

        /// <summary>
        /// Works like the millisecond version but scales by ticks per second, so 60 gives one
        /// minute after the epoch in local time.
        /// </summary>
        public static DateTime ConvertTimestamp2DataTime(long timestamp) {
            DateTime utcTime = new DateTime(timestamp * TimeSpan.TicksPerSecond + new DateTime(1970, 1, 1).Ticks);
            DateTime dt = utcTime.ToLocalTime();
            return dt;
        }

        /// <summary>
        /// Whole seconds since the epoch; division truncates toward zero, so 1.9 seconds after the
        /// epoch gives 1, and times before the epoch give negative values.
        /// </summary>
        public static long ConvertDateTime2Timestamp(DateTime now) {
            long datetime;
            DateTime utcTime = now.ToUniversalTime();
            datetime = (utcTime.Ticks - new DateTime(1970, 1, 1).Ticks) / TimeSpan.TicksPerSecond;
            return datetime;
        }
    }

    /// <summary>
    /// Apart from IsEmpty and Profile, each property reads or writes the matching field of one
    /// ProtoUserProfile, so that message is the only store, and Save and GetUserProfileContext
    /// serialize exactly what the properties hold.
    /// </summary>
    public class UserProfile {
        /// <summary>
        /// Save and Load both use this file name through StorageFolders.Service.
        /// </summary>
        public const string UserProfileFile = "userProfile.bin";

        public Boolean IsEmpty { get; set; }

        public String Min {
            get {
                return Profile.min;
            }
            set {
                Profile.min = value;
            }
        }

        public String UserId {
            get {
                return Profile.userId;
            }
            set {
                Profile.userId = value;
            }
        }

        public String Password {
            get {
                return Profile.password;
            }
            set {
                Profile.password = value;
            }
        }

        public String Eqpin {
            get {
                return Profile.eqpin;
            }
            set {
                Profile.eqpin = value;
            }
        }

        public String Locale {
            get {
                return Profile.locale;
            }
            set {
                Profile.locale = value;
            }
        }

        public String Region {
            get {
                return Profile.region;
            }
            set {
                Profile.region = value;
            }
        }

        public String SsoToken {
            get {
                return Profile.ssoToken;
            }
            set {
                Profile.ssoToken = value;
            }
        }

        public String GuideTone {
            get {
                return Profile.guideTone;
            }
            set {
                Profile.guideTone = value;
            }
        }

        public String ProgramCode {
            get {
                return Profile.programCode;
            }
            set {
                Profile.programCode = value;
            }
        }

        public String Product {
            get {
                return Profile.product;
            }
            set {
                Profile.product = value;
            }
        }

        public String Platform {
            get {
                return Profile.platform;
            }
            set {
                Profile.platform = value;
            }
        }

        public String Device {
            get {
                return Profile.device;
            }
            set {
                Profile.device = value;
            }
        }

        public String Version {
            get {
                return Profile.version;
            }
            set {
                Profile.version = value;
            }
        }

        public String BuildNumber {
            get {
                return Profile.buildNumber;
            }
            set {
                Profile.buildNumber = value;
            }
        }

        public String GpsType {
            get {
                return Profile.gpsType;
            }
            set {
                Profile.gpsType = value;
            }
        }

        public String AudioFormat {
            get {
                return Profile.audioFormat;
            }
            set {
                Profile.audioFormat = value;
            }
        }

        public String ImageType {
            get {
                return Profile.imageType;
            }
            set {
                Profile.imageType = value;
            }
        }

        public String AudioLevel {
            get {
                return Profile.audioLevel;
            }
            set {
                Profile.audioLevel = value;
            }
        }

        public String DataProcessType {
            get {
                return Profile.dataProcessType;
            }
            set {
                Profile.dataProcessType = value;
            }
        }

        public String ScreenWidth {
            get {
                return Profile.screenWidth;
            }
            set {
                Profile.screenWidth = value;
            }
        }

        public String ScreenHeight {
            get {
                return Profile.screenHeight;
            }
            set {
                Profile.screenHeight = value;
            }
        }

        public String DeviceCarrier {
            get {
                return Profile.deviceCarrier;
            }
            set {
                Profile.deviceCarrier = value;
            }
        }

        public String DeviceID {
            get {
                return Profile.deviceID;
            }
            set {
                Profile.deviceID = value;
            }
        }

        public String MacID {
            get {
                return Profile.macID;
            }
            set {
                Profile.macID = value;
            }
        }

        public String CredentialType {
            get {
                return Profile.credentialType;
            }
            set {
                Profile.credentialType = value;
            }
        }

        public String CredentialID {
            get {
                return Profile.credentialID;
            }
            set {
                Profile.credentialID = value;
            }
        }

        public String CredentialValue {
            get {
                return Profile.credentialValue;
            }
            set {
                Profile.credentialValue = value;
            }
        }

        public String CredentialPassword {
            get {
                return Profile.credentialPassword;
            }
            set {
                Profile.credentialPassword = value;
            }
        }

        public String OpenUDID {
            get {
                return Profile.openUDID;
            }
            set {
                Profile.openUDID = value;
            }
        }

        public int PtnSource {
            get {
                return Profile.ptnSource;
            }
            set {
                Profile.ptnSource = value;
            }
        }

        /// <summary>
        /// The properties dereference this directly, so setting it to null makes them throw; Save
        /// skips a null profile.
        /// </summary>
        public ProtoUserProfile Profile { get; set; }

        public UserProfile() {
            this.Profile = new ProtoUserProfile();
            IsEmpty = true;
        }

        /// <summary>
        /// Copies every field, credentials included, into a new message, so later edits to either
        /// profile leave the other alone; IsEmpty is not copied and stays false.
        /// </summary>
        public UserProfile(UserProfile userProfile) {
            Profile = new ProtoUserProfile();
            this.Profile.min = userProfile.Min;
            this.Profile.userId = userProfile.UserId;
            this.Profile.password = userProfile.Password;
            this.Profile.eqpin = userProfile.Eqpin;
            this.Profile.locale = userProfile.Locale;
            this.Profile.region = userProfile.Region;
            this.Profile.ssoToken = userProfile.SsoToken;
            this.Profile.guideTone = userProfile.GuideTone;
            this.Profile.programCode = userProfile.ProgramCode;
            this.Profile.product = userProfile.Product;
            this.Profile.platform = userProfile.Platform;
            this.Profile.device = userProfile.Device;
            this.Profile.version = userProfile.Version;
            this.Profile.buildNumber = userProfile.BuildNumber;
            this.Profile.gpsType = userProfile.GpsType;
            this.Profile.audioFormat = userProfile.AudioFormat;
            this.Profile.imageType = userProfile.ImageType;
            this.Profile.audioLevel = userProfile.AudioLevel;
            this.Profile.dataProcessType = userProfile.DataProcessType;
            this.Profile.screenWidth = userProfile.ScreenWidth;
            this.Profile.screenHeight = userProfile.ScreenHeight;
            this.Profile.deviceCarrier = userProfile.DeviceCarrier;
            this.Profile.deviceID = userProfile.DeviceID;
            this.Profile.macID = userProfile.MacID;
            this.Profile.credentialType = userProfile.CredentialType;
            this.Profile.credentialID = userProfile.CredentialID;
            this.Profile.credentialValue = userProfile.CredentialValue;
            this.Profile.credentialPassword = userProfile.CredentialPassword;
            this.Profile.openUDID = userProfile.OpenUDID;
            this.Profile.ptnSource = userProfile.PtnSource;
        }

        /// <summary>
        /// Serializes the message and wraps it in a frame with action ID "profile";
        /// ProtoBufUtility.Serialize defines the byte layout.
        /// </summary>
        public byte[] GetUserProfileContext() {
            string action = "profile";
            MemoryStream stream = new MemoryStream();
            ProtoBuf.Serializer.Serialize<ProtoUserProfile>(stream, this.Profile);
            byte[] temp = ProtoBufUtility.Serialize(action, stream);
            return temp;
        }

        /// <summary>
        /// Writes the raw protobuf bytes without a frame, so Load can deserialize the file
        /// directly.
        /// </summary>
        public void Save() {
            if (this.Profile != null) {
                MemoryStream stream = new MemoryStream();
                ProtoBuf.Serializer.Serialize<ProtoUserProfile>(stream, this.Profile);
                StorageFolders.Service.SaveFile<MemoryStream>(stream, UserProfileFile);
            }
        }

        /// <summary>
        /// When ReadFile returns null, IsEmpty is set true. If the bytes fail to deserialize, the
        /// profile is reset, the current user's credential file is removed (User.Current is created
        /// first if null) and IsEmpty is set true. A zero-length file leaves the profile and
        /// IsEmpty as they were, and success pushes the profile to the SDK.
        /// </summary>
        internal void Load() {
            MemoryStream memStream = (MemoryStream)StorageFolders.Service.ReadFile<MemoryStream>(UserProfileFile);
            if (null != memStream) {
                memStream.Position = 0;
                using (BinaryReader reader = new BinaryReader(memStream)) {
                    int readLength = (int)memStream.Length;
                    byte[] result = reader.ReadBytes(readLength);
                    if (result.Count() > 0) {
                        MemoryStream stream = new MemoryStream(result);
                        try
                        {
                            this.Profile = ProtoBuf.Serializer.Deserialize<ProtoUserProfile> (stream);
                            AlroviaService.UpdateUserProfileToSDK ();
                            IsEmpty = false;
                        }
                        catch {
                            this.Profile = new ProtoUserProfile ();
                            if (User.User.Current == null) {
                                User.User.Current = new User.User ();
                            }
                            User.User.Current.RemoveCredentialFile ();
                            IsEmpty = true;
                        }
                    }
                }
            } else {
                IsEmpty = true;
            }

        }
    }

    /// <summary>
    /// Frames have this layout: a 4-byte action ID length, the action ID in UTF-8, a 4-byte payload
    /// length, then the payload. The read methods advance an offset owned by the caller, so fields
    /// can be read in sequence.
    /// </summary>
    public static class ProtoBufUtility {
        /// <summary>
        /// For example, action "profile" with a 10-byte payload gives 4 + 7 + 4 + 10 = 25 bytes,
        /// with the payload starting at index 15; only the first Length bytes of the stream's
        /// buffer are copied, and an empty payload leaves just the two headers.
        /// </summary>
        public static byte[] Serialize(string actionId, MemoryStream stream) {
            int length = (int)stream.Length;
            byte[] souce = new byte[stream.Length + actionId.Length + 8];
            int offset = 0;
            DataUtil.writeInt(souce, actionId.Length, offset);
            offset = offset + 4;
            byte[] action = System.Text.Encoding.UTF8.GetBytes(actionId);
            Buffer.BlockCopy(action, 0, souce, offset, action.Length);
            offset = offset + action.Length;
            DataUtil.writeInt(souce, length, offset);
            offset = offset + 4;
            if (length != 0) {
                Buffer.BlockCopy(stream.GetBuffer(), 0, souce, offset, length);
            }
            return souce;
        }

        /// <summary>
        /// Reads a length and then that many UTF-8 bytes, moving offset past both. With fewer than
        /// 4 bytes left it returns an empty string and leaves offset unchanged. A length that does
        /// not fit is caught, returning an empty string with offset just past the length field.
        /// </summary>
        public static string GetActionId(byte[] source, ref int offset) {
            string actionId;

            int length = 0;
            if (offset < 0 || source.Length - offset < 4) {
                return string.Empty;
            }
            length = DataUtil.readInt(source, offset);
            offset = offset + 4;
            try {
                actionId = System.Text.Encoding.UTF8.GetString(source, offset, length);
                offset = offset + length;
            } catch {
                actionId = string.Empty;
            }
            return actionId;
        }

        /// <summary>
        /// Returns an empty array when fewer than 4 bytes remain, leaving offset unchanged, or when
        /// the length is negative or longer than what is left, moving offset past the length field
        /// only. For example, offset 11 in the 25-byte profile frame reads length 10, returns bytes
        /// 15 to 24 and leaves offset at 25.
        /// </summary>
        public static byte[] GetProtoData(byte[] source, ref int offset) {
            int length = 0;
            if (offset < 0 || source.Length - offset < 4) {
                return new byte[0];
            }
            length = DataUtil.readInt(source, offset);
            offset = offset + 4;
            if (length < 0 || length > source.Length - offset) {
                return new byte[0];
            }
            byte[] data = new byte[length];
            Buffer.BlockCopy(source, offset, data, 0, length);
            offset = offset + (int)length;
            return data;
        }
    }

}
