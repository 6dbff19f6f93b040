/*
 * Keeps the user-side state the service uses around server sync. HomeWorkHelper sends
 * not-yet-synced home and work addresses to the server in one blocking SyncPreference request, and
 * also loads and saves them in files. Inventory records downloaded resource ids as a bitmap, along
 * with a total size and a timestamp, and converts this to a comma-separated string and back.
 * ResourceVersionUtil merges, removes and resets typed version entries, and saves them to the
 * current-locale folder. PreferenceGroupName and PreferenceItemId only hold constants.
 * HomeWorkHelper reports its outcome only through ResultStatus, which the response and failure
 * handlers write while SyncHomeWorkAddress waits.
 */
using System.Collections.Generic;
using System.Linq;
using com.alrovia.framework.protocol;
using Alrovia.Foundation.IO;
using Alrovia.Foundation.Primitives;
using Alrovia.Service.Addressing;

namespace Alrovia.Service.User
{
    /// <summary>
    /// HomeAddress and WorkAddress are replaced by sync results, and ResultStatus collects success
    /// or error. A new instance starts with both addresses null and a fresh result object.
    /// </summary>
    internal class HomeWorkHelper
    {
        private const int HOME_POI_ID = -9;
        private const int OFFICE_POI_ID = -10;
        private const string HOME_FILE = "homeaddress.bin";
        private const string WORK_FILE = "workaddress.bin";

        /// <summary>
        /// The locks are static, so access to each file is serialized across every instance. Home
        /// and work use separate locks, so one can be read or written while the other is in use.
        /// </summary>
        private static object _homelock = new object();
        private static object _worklock = new object();

        public SyncableItem HomeAddress { get; set; }
        public SyncableItem WorkAddress { get; set; }

        public AsyncOperationResult ResultStatus { get; set; }

        public HomeWorkHelper()
        {
            HomeAddress = null;
            WorkAddress = null;
            ResultStatus = new AsyncOperationResult();
        }

        /// <summary>
        /// Builds one SyncPreference request from the addresses that are present, not yet Synced
        /// and hold a POI. poiType becomes the request id: home only gives SyncHomeAddress, work
        /// only gives SyncWorkAddress, both give GetHomeAndWorkFromServer, and neither sets type to
        /// 0 with GetHomeAndWorkFromServer. The inputs are stored first so that ParseAddress can
        /// fall back to them when the server returns no address.
        /// </summary>
        internal void SyncHomeWorkAddress(SyncableItem homeAddress, SyncableItem officeAddress)
        {
            var protoMessage = new ProtoSyncPreferenceReq();
            protoMessage.needUpdateHomeAddress = false;
            protoMessage.needUpdateOfficeAddress = false;
            protoMessage.type = 1;

            int poiType = 0;

            HomeAddress = homeAddress;
            WorkAddress = officeAddress;

            // An item whose Content is not a POI is skipped as if it were absent.
            if (homeAddress != null && (homeAddress.Status != SyncableStatus.Synced))
            {
                var home = homeAddress.Content as POI;
                if (home != null)
                {
                    protoMessage.homeAddress = StopsHelper.ConvertPOI2ProtoStop(home);
                    protoMessage.needUpdateHomeAddress = true;
                    poiType = (int)RequestType.SyncHomeAddress;
                }
            }
            if (officeAddress != null && (officeAddress.Status != SyncableStatus.Synced))
            {
                var office = officeAddress.Content as POI;
                if (office != null)
                {
                    protoMessage.officeAddress = StopsHelper.ConvertPOI2ProtoStop(office);
                    protoMessage.needUpdateOfficeAddress = true;
                    poiType = (int)RequestType.SyncWorkAddress;
                }
            }

            // Type 0 is used only when nothing is uploaded; otherwise type stays 1 as set above.
            if (!protoMessage.needUpdateHomeAddress && !protoMessage.needUpdateOfficeAddress)
            {
                protoMessage.type = 0;
                poiType = (int)RequestType.GetHomeAndWorkFromServer;
            }
            // This check runs after the work branch, which on its own would leave SyncWorkAddress
            // as the id when both addresses change.
            if (protoMessage.needUpdateOfficeAddress && protoMessage.needUpdateHomeAddress)
            {
                poiType = (int)RequestType.GetHomeAndWorkFromServer;
            }
            SendRequest(protoMessage, poiType);
        }

        /// <summary>
        /// Serializes the request with protobuf and sends it. It then blocks the calling thread
        /// until the Responsed or Failed handler for this request sets done, so ResultStatus holds
        /// the outcome when it returns.
        /// </summary>
        private void SendRequest(ProtoSyncPreferenceReq preferenceReq, int id)
        {
            var request = new HttpCServerRequest();
            System.IO.MemoryStream stream = new System.IO.MemoryStream();

            ProtoBuf.Serializer.Serialize(stream, preferenceReq);
            request.Context = stream.ExtractContentFromStream();
            request.ActionID = "SyncPreference";

            // Both handlers compare the sender's RequestID with this value, so an event carrying a
            // different id does not release the wait.
            request.RequestID = (int)id;
            var done = new System.Threading.ManualResetEventSlim(false);

            request.Responsed += (sender, e) =>
            {
                var httpCServerRequest = sender as HttpCServerRequest;
                if (httpCServerRequest != null)
                {
                    if (httpCServerRequest.RequestID == request.RequestID)
                    {

                        // An exception thrown while handling the reply becomes IsSuccessful =
                        // false instead of escaping the event handler, and done is still set
                        // afterwards.
                        try
                        {
                            HandleResponse(e.Result);
                        }
                        catch
                        {
                            this.ResultStatus.IsSuccessful = false;
                        }
                        done.Set();
                    }
                }
            };
            request.Failed += (sender, e) =>
            {
                var httpCServerRequest = sender as HttpCServerRequest;
                if (httpCServerRequest != null)
                {
                    if (httpCServerRequest.RequestID == request.RequestID)
                    {
                        HandleNetworkError(e.Error);
                        done.Set();
                    }
                }
            };

            request.Send();
            done.Wait();
        }

        /// <summary>
        /// Reads the action id and then the payload using the same offset, so GetProtoData starts
        /// right after the id. A null or empty reply, or a reply for another action, leaves
        /// ResultStatus unchanged.
        /// </summary>
        private void HandleResponse(byte[] response)
        {
            if (response != null && (response.Length > 0))
            {
                int offset = 0;
                string responedActionId = ProtoBufUtility.GetActionId(response, ref offset);
                byte[] content = ProtoBufUtility.GetProtoData(response, ref offset);

                if (responedActionId == "SyncPreference")
                {
                    ParseHomeWorkAddress(content);
                }
            }
        }

        /// <summary>
        /// A nonzero status is reported as a server error and leaves the addresses untouched.
        /// Status 0 counts as success even when syncPreference is missing.
        /// </summary>
        private void ParseHomeWorkAddress(byte[] stopsData)
        {
            var stm = new System.IO.MemoryStream(stopsData);
            ProtoSyncPreferenceResp resp = ProtoBuf.Serializer.Deserialize<ProtoSyncPreferenceResp>(stm);

            if (resp.status != 0)
            {
                HandleServerError(resp);
                return;
            }

            if (resp.syncPreference != null)
            {
                ParseAddress(resp.syncPreference);
            }

            this.ResultStatus.IsSuccessful = true;
        }

        /// <summary>
        /// For each address, a value from the server replaces the local one and is marked Synced.
        /// If the server sends no value, a pending local item is replaced by a new Synced item with
        /// the same Content. Because new objects are assigned, the SyncableItem the caller passed
        /// in keeps its old Status. Example: the local home is pending and the server returns only
        /// an office stop; HomeAddress becomes a Synced copy of the local home, and WorkAddress
        /// becomes the converted office stop.
        /// </summary>
        private void ParseAddress(ProtoSyncPreference protoSyncPreference)
        {
            if (protoSyncPreference.homeAddress != null)
            {
                var homePOI = StopsHelper.ConvertProtoStop2POI(protoSyncPreference.homeAddress);
                this.HomeAddress = new SyncableItem() { Content = homePOI, Status = SyncableStatus.Synced };
            }
            else if (this.HomeAddress != null)
            {
                if (this.HomeAddress.Status != SyncableStatus.Synced)
                {
                    var newHomeAddress = new SyncableItem() { Content = this.HomeAddress.Content, Status = SyncableStatus.Synced };
                    this.HomeAddress = newHomeAddress;
                }
            }

            if (protoSyncPreference.officeAddress != null)
            {
                var workPOI = StopsHelper.ConvertProtoStop2POI(protoSyncPreference.officeAddress);
                this.WorkAddress = new SyncableItem() { Content = workPOI, Status = SyncableStatus.Synced };
            }
            else if (this.WorkAddress != null)
            {
                if (this.WorkAddress.Status != SyncableStatus.Synced)
                {
                    var newWorkAddress = new SyncableItem() { Content = this.WorkAddress.Content, Status = SyncableStatus.Synced };
                    this.WorkAddress = newWorkAddress;
                }
            }
        }

        /// <summary>
        /// Writes into the existing Error object, so ResultStatus.Error must already be non-null.
        /// The status code becomes its Id as text; for example, status 3 gives "3".
        /// </summary>
        private void HandleServerError(ProtoSyncPreferenceResp stopResp)
        {
            this.ResultStatus.IsSuccessful = false;
            this.ResultStatus.Error.Message = stopResp.errorMessage;
            this.ResultStatus.Error.Id = stopResp.status.ToString();
        }

        /// <summary>
        /// Replaces the whole Error object with the network error.
        /// </summary>
        private void HandleNetworkError(Alrovia.Foundation.Network.Error error)
        {
            this.ResultStatus.IsSuccessful = false;
            this.ResultStatus.Error = error;
        }

        /// <summary>
        /// Never returns null. A missing or unreadable file yields an empty item marked Synced,
        /// which SyncHomeWorkAddress then skips.
        /// </summary>
        public SyncableItem LoadHomeAddress()
        {
            SyncableItem poi = null;
            lock (_homelock)
            {
                poi = Load(HOME_FILE);
            }
            if (poi == null)
            {
                poi = new SyncableItem() { Status = SyncableStatus.Synced /* means no home last time */ };
            }
            return poi;
        }

        /// <summary>
        /// A null item is ignored. The file write happens under the lock. The POI is also passed to
        /// BackgroundETAParameters.SaveFile outside the lock, and a Content that is not a POI is
        /// passed as null.
        /// </summary>
        public void SaveHomeAddress(SyncableItem poi)
        {
            if (poi != null)
            {
                lock (_homelock)
                {
                    Save(poi, HOME_FILE);
                }
                BackgroundScheduledTaskAgent.BackgroundETAParameters.SaveFile(new BackgroundScheduledTaskAgent.BackgroundETAParameters { HomeAddress = poi.Content as POI });
            }
        }

        /// <summary>
        /// Uses the same fallback as LoadHomeAddress, with the work file and the work lock.
        /// </summary>
        public SyncableItem LoadWorkAddress()
        {
            SyncableItem poi = null;
            lock (_worklock)
            {
                poi = Load(WORK_FILE);
            }
            if (poi == null)
            {
                poi = new SyncableItem() { Status = SyncableStatus.Synced /* means no work last time */ };
            }
            return poi;


        }

        /// <summary>
        /// Mirrors SaveHomeAddress for the work file, setting only WorkAddress on the background
        /// ETA parameters.
        /// </summary>
        public void SaveWorkAddress(SyncableItem poi)
        {
            if (poi != null)
            {
                lock (_worklock)
                {
                    Save(poi, WORK_FILE);
                }
                BackgroundScheduledTaskAgent.BackgroundETAParameters.SaveFile(new BackgroundScheduledTaskAgent.BackgroundETAParameters { WorkAddress = poi.Content as POI });
            }
        }

        /// <summary>
        /// Returns null for an empty file name, a missing file or any read error, because
        /// exceptions are swallowed here. The public loaders turn null into a default item.
        /// </summary>
        private SyncableItem Load(string file)
        {
            SyncableItem poi = null;
            if (file.Length > 0)
            {
                try
                {
                    poi = StorageFolders.Service.ReadFile<SyncableItem>(file) as SyncableItem;
                }
                catch
                {
                    // nothing
                }
            }
            return poi;
        }

        /// <summary>
        /// Write errors are swallowed, so the caller is not told when a save fails.
        /// </summary>
        private void Save(SyncableItem poi, string file)
        {
            if (poi != null)
            {
                try
                {
                    StorageFolders.Service.SaveFile<SyncableItem>(poi, file);
                }
                catch
                {
                    // nothing
                }
            }
        }
    }

    /// <summary>
    /// Bitmap of resource ids: the key resId &gt;&gt; 5 selects a 32-bit word, and bit resId &amp;
    /// 31 marks the id within it. Size is the running byte total of added resources, MaxIndex is
    /// the highest word key used, and TimeStamp is a string passed through unchanged into
    /// GetInventory.
    /// </summary>
    internal class Inventory
    {
        private Dictionary<int, int> inventoryMap; 
        private int MaxIndex { get; set; }
        private int Size { get; set; }
        private string TimeStamp { get; set; }
        
        internal Inventory()
        {
            this.MaxIndex = 0;
            this.Size = 0;
            this.TimeStamp = "0";
            this.inventoryMap = new Dictionary<int, int>();
        }
        
        internal void SetTimeStamp(string ts)
        {
            this.TimeStamp = ts;
        }

        /// <summary>
        /// Example: resId 70 gives word 2, bit 6 (value 64). If that bit is already set, the call
        /// either does nothing or, with clearLocalCopy, clears the bit and subtracts the stored
        /// file's length; resSize is ignored in both cases. Otherwise the bit is set and resSize is
        /// added to Size.
        /// </summary>
        internal void AddItem(int resId, int resSize, bool clearLocalCopy)
        {
            int quotient = resId >> 5;
            int value = 0;
            if (this.inventoryMap.ContainsKey(quotient))
            {
                value = this.inventoryMap[quotient];
                // True exactly when the bit for resId is already set in the word.
                if (value == (value | (1 << (resId & 31))))
                {
                    if (clearLocalCopy)
                    {
                        // Dictionary.Add throws on an existing key, so the entry is removed before
                        // the updated word is added back. A word that drops to 0 stays in the map.
                        this.inventoryMap.Remove(quotient);

                        value = value & ~(1 << (resId & 31));
                        this.inventoryMap.Add(quotient, value);

                        if (this.MaxIndex < quotient)
                        {
                            this.MaxIndex = quotient;
                        }

                        // The amount subtracted comes from the file named resId.AudioFormat in
                        // StaticAudios, not from the size given when the id was added. A missing
                        // or empty file leaves Size unchanged.
                        byte[] dat = (byte[])StorageFolders.StaticAudios.ReadFile<byte[]>(resId + "." + AlroviaService.UserProfile.AudioFormat);
                        if (dat != null && dat.Count() > 0)
                        {
                            this.Size -= dat.Count();
                        }
                    }

                    return;
                }
                else
                {
                    // remove the incorrect flags
                    this.inventoryMap.Remove(quotient);
                }
            }
            // When the entry existed, value still holds the old word, so the other bits are kept
            // and only this id's bit is added. Bit 31 makes the word negative; GetInventory prints
            // it with a minus sign and ParseInventory reads it back.
            value = value | (1 << (resId & 31));
            this.inventoryMap.Add(quotient, value);

            if (this.MaxIndex < quotient)
            {
                this.MaxIndex = quotient;
            }
            this.Size += resSize;
        }

        /// <summary>
        /// Writes one decimal word per key from 0 to MaxIndex, using 0 for missing keys, then Size
        /// and TimeStamp, all separated by commas. Example: words {0:5, 2:64}, MaxIndex 2, Size 300
        /// and TimeStamp "0" give "5,0,64,300,0". A new inventory gives "0,0,0".
        /// </summary>
        internal string GetInventory()
        {
            string invent = string.Empty;
            for (int i = 0; i <= this.MaxIndex; ++i)
            {
                int val = 0;
                if (this.inventoryMap.ContainsKey(i))
                {
                    val = this.inventoryMap[i];
                }
                invent += val.ToString();
                invent += ",";                
            }
            invent += this.Size.ToString();
            invent += ",";
            invent += this.TimeStamp;
            return invent;
        }

        /// <summary>
        /// Clears the given instance in place and returns it; null is returned unchanged.
        /// </summary>
        internal static Inventory ResetInventory(Inventory inv)
        {
            if (inv != null) 
            {
                inv.MaxIndex = 0;
                inv.Size = 0;
                inv.TimeStamp = "0";
                inv.inventoryMap = new Dictionary<int, int>();
            }
            return inv;
        }

        /// <summary>
        /// Reverses GetInventory. The last segment is TimeStamp, the one before it is Size, and
        /// each earlier segment i becomes word i when it parses to a nonzero int. Example:
        /// "5,0,64,300,0" rebuilds words {0:5, 2:64}, MaxIndex 2, Size 300 and TimeStamp "0". Null,
        /// empty input or fewer than three segments give a new empty inventory.
        /// </summary>
        internal static Inventory ParseInventory(string version)
        {
            Inventory inv = new Inventory();
            if (string.IsNullOrEmpty(version))
            {
                return inv;
            }
            string[] segments = version.Split(new char[] { ',' });
            if (segments.Count() > 2)
            {
                for (int i = 0; i < segments.Count() - 2; ++i)
                {
                    int ver;
                    int.TryParse(segments[i], out ver);
                    // Zero and unparsable words are left out of the map, and GetInventory prints
                    // them as 0 again.
                    if (ver != 0)
                    {
                        inv.inventoryMap.Add(i, ver);
                    }
                }
                // MaxIndex counts every word segment, including trailing zeros, so the string
                // round-trips with the same number of fields.
                inv.MaxIndex = segments.Count() - 3;

                int size;
                int.TryParse(segments[segments.Count() - 2], out size);
                inv.Size = size;

                inv.TimeStamp = segments[segments.Count() - 1];
            }
            return inv;
        }
    }

    /// <summary>
    /// the group id.
    /// </summary>
    public class PreferenceGroupName
    {
        public const string PreferenceProfileGroup = "Profile";
        public const string PreferenceGeneralGroup = "General";
        public const string PreferenceNavigationGroup = "Navigation";
        public const string PreferenceAudioGroup = "Audio";
    }

    /// <summary>
    /// the preference item id
    /// </summary>
    public class PreferenceItemId
    {
        // root group;
        public const int prefGroupRootId = 1000;
        public const int prefGroupProfileId = 1;
        public const int prefGroupGeneralId = 2;
        public const int prefGroupNavigationId = 3;
        public const int prefGroupAudio = 4;
        public const int prefGroupHomeWorkIdId = 5;

        // children items:
        public const int prefAvoidId = 15;
        public const int prefUserNameId = 120;
        public const int prefLastNameId = 26;
        public const int prefFirstNameId = 25;
        public const int prefEmailId = 24;
        public const int prefCsrId = 29;
        public const int prefLanguageId = 9;
        public const int prefPushNotificationId = 133;
        public const int prefLocationId = 132;
        public const int prefAudioId = 3;
        public const int prefDistanceUnitsId = 1;
        public const int prefRouteSettingId = 0;
        public const int prefSpeedLimitId = 104;
        public const int prefLaneAssistId = 103;
        public const int prefTrafficCameraId = 100;
        public const int prefTrafficAlertId = 7;
        public const int prefHideGroupId = 8000;
        public const int prefBackLightId = 13;
        public const int prefRegionId = 10;
        public const int prefMapColorId = 23;
        public const int prefMapStyleId = 2;
        public const int prefDuringCallId = 18;
        public const int prefSpeedTrapId = 101;
        public const int prefHomeAddressId = 134;
        public const int prefWorkAddressId = 135;
        public const int prefFavIconsOnMapId = 136;  // show fav locations on map
        public const int prefLockScreenId = 137; // lock screen during navigation
        public const int prefSpeedAudibleWarning = 138; // voice alert when speeding

        public const int prefClearRmsId = 2147483605; // 2**31 - 43;
        public const int prefBaseUrlInputId = 2147483610; // 2**31 - 38;
        public const int prefBaseUrlSelId = 2147483615; // 2**31 - 33;
        public const int prefEnableLogId = 2147483620; //2**31 - 28;
        public const int prefFlagGroupId = 2147483625; // 2**31 - 23;
        public const int prefMapDownloadServerId = 2147483629; // 2**31 - 19;
        public const int prefSyncPoisFlag = 2147483630;
        public const int prefGpsTypeId = 2147483635; // 2**31 - 13;
        public const int prefMViewerId = 2147483636; // static image parser
        public const int prefCarIconId = 2147483639; // 2**31 - 9;
        public const int prefGuidetoneId = 2147483640; // 2**31 - 8;
        public const int prefOffBoardId = 2147483641; // 2**31 - 7;
        public const int prefSimuNavId = 2147483642;  // 2**31 - 6;
        public const int prefSdpId = -1;

        /** the preference id the client. the range use 10,000 + offset */
        private const int preClientIdBase = 10000;
        public const int prefFullNameId = 10001;
        public const int prefSubscriptionsId = 10002;

        public const int prefChangeAccountId = 10003;
        public const int prefRouteSettingsAndAvoid = 10004;
        public const int prefCommuteAlertId = 10005;
        public const int prefNewUser = 10006;
        public const int prefExistingUser = 10007;
        /** the emty login id */
        public const int prefGlobalLoginEntranceId = 10008;

        // 4.5 release
        private const int prefClientIdBase45 = 20000;
        public const int prefNameAndEmailId = 20001; // name & email in PA
        public const int prefTrafficAndMapsId = 20002; // traffic&maps in Maps&Navigation
        public const int prefGroupSpeedAndLimitId = 20003;  // speed and limit in Alerts&Warnings
        public const int prefFeedback = 20005; // feedback group
        public const int prefVersionAndData = 20006; // version & data usage
        public const int prefSupportInformation = 20007; // need support? view support stuff...
        public const int prefSurveySwitch = 20010; // feedback group in advanced, users can decide show satisfaction survey or not.
        // second level sub category
        public const int prefMyNavigatorGroupId = 20101;
        public const int prefSettingsGroupId = 20102;
        public const int prefNavigatorInfoGroupId = 20103;
        public const int prefSupportGroupId = 20104; // support
        // third level
        public const int prefAboutId = 20203; //in the info group
        public const int prefTermsAndConditionsId = 20204; // in the info group
        public const int prefPrivacyPoliceId = 20205; // in the info group
        public const int prefMapsAndNavigationId = 20206; // settings: maps&navigation
        public const int prefAlertsAndWarningId = 20207; // settings: alerts&warning
        public const int prefGeneralId = 20208; // settings: general 
        public const int prefEditAccoutId = 20209; // account edit
        public const int prefHelpId = 20210; // help
        public const int prefDiagnosticId = 20211; // help
    }

    /// <summary>
    /// util class for resourceVersions of prefernce
    /// </summary>
    public class ResourceVersionUtil
    {
        // file name to save resourceVersions, persist across language/data version changes
        public const string ResourceVersionsInfo = "resourceVersions.bin";
        public Dictionary<VersionType, string> VersionDict { get; set; }

        public ResourceVersionUtil()
        {
            this.VersionDict = new Dictionary<VersionType, string>();
        }

        #region Util methods
        /// <summary>
        /// Copies every entry into dict. A type that appears more than once, or that is already in
        /// dict, ends with the last version seen. A null manager or null Versions list adds
        /// nothing.
        /// </summary>
        public static void AppendToVersionsDict(Dictionary<VersionType, string> dict, SyncResourceVersions versionsManager)
        {
            if ((versionsManager != null) && (versionsManager.Versions != null))
            {
                int count = versionsManager.Versions.Count;
                for (int i = 0; i < count; ++i)
                {
                    var v = versionsManager.Versions.ElementAt(i);
                    dict.Remove(v.type);
                    dict[v.type] = v.version;
                }
            }
        }

        /// <summary>
        /// Removes from dict every type found in versionsManager, whatever its version. The
        /// temporary dictionary only collects the distinct types.
        /// </summary>
        public static void RemoveVersionsFromDict(Dictionary<VersionType, string> dict, SyncResourceVersions versionsManager)
        {
            Dictionary<VersionType, string> duplicated = new Dictionary<VersionType, string>();
            AppendToVersionsDict(duplicated, versionsManager);
            foreach (var v in duplicated)
            {
                dict.Remove(v.Key);
            }
        }

        /// <summary>
        /// Types that are not in dict are skipped.
        /// </summary>
        public static void RemoveVersionsFromDict(Dictionary<VersionType, string> dict, List<VersionType> list)
        {
            var count = list.Count;
            for (int i = 0; i < count; ++i)
            {
                var v = list.ElementAt(i);
                if (dict.ContainsKey(v))
                {
                    dict.Remove(v);
                }
            }
        }

        /// <summary>
        /// Builds one Version per entry, in dictionary enumeration order. This relies on a new
        /// SyncResourceVersions having a non-null Versions list.
        /// </summary>
        public static SyncResourceVersions GetVersionsFromDict(Dictionary<VersionType, string> dict)
        {
            SyncResourceVersions f = new SyncResourceVersions();
            foreach (var d in dict)
            {
                Version v = new Version();
                v.type = d.Key;
                v.version = d.Value;
                f.Versions.Add(v);
            }
            return f;
        }

        /// <summary>
        /// The later source wins: if orig has type X at "1" and appended has X at "5", the result
        /// has X at "5". Duplicates within either input collapse to one entry.
        /// </summary>
        public static SyncResourceVersions MergeVersions(SyncResourceVersions orig, SyncResourceVersions appended)
        {
            Dictionary<VersionType, string> dict = new Dictionary<VersionType, string>();
            AppendToVersionsDict(dict, orig);
            AppendToVersionsDict(dict, appended);
            return GetVersionsFromDict(dict);
        }

        /// <summary>
        /// Returns a new container in which type is set to v, and added if it was absent; f itself
        /// is not changed.
        /// </summary>
        public static SyncResourceVersions MergeVersions(SyncResourceVersions f, VersionType type, string v)
        {
            Dictionary<VersionType, string> dict = new Dictionary<VersionType, string>();
            AppendToVersionsDict(dict, f);
            dict.Remove(type);
            dict[type] = v;
            return GetVersionsFromDict(dict);
        }

        /// <summary>
        /// Keeps every other entry in order, duplicates included; f's list is not changed.
        /// </summary>
        public static SyncResourceVersions RemoveVersion(SyncResourceVersions f, VersionType type)
        {
            SyncResourceVersions newVersions = new SyncResourceVersions();
            for (int i = 0, count = f.Versions.Count(); i < count; ++i)
            {
                var v = f.Versions.ElementAt(i);
                if (v.type != type)
                {
                    newVersions.Versions.Add(v);
                }
            }
            return newVersions;
        }

        /// <summary>
        /// Sets only the first entry of that type to "0" and returns f itself. If the type is
        /// absent, f is left as it was.
        /// </summary>
        public static SyncResourceVersions ResetVersion(SyncResourceVersions f, VersionType type)
        {
            for (int i = 0, count = f.Versions.Count(); i < count; ++i)
            {
                var v = f.Versions.ElementAt(i);
                if (v.type == type)
                {
                    v.version = "0";
                    break;
                }
            }
            return f;
        }

        /// <summary>
        /// Assigns "0" to each entry's version and adds the entries to a new container in the same
        /// order.
        /// </summary>
        public static SyncResourceVersions ResetAllVersions(SyncResourceVersions f)
        {
            SyncResourceVersions newVer = new SyncResourceVersions();

            for (int i = 0, count = f.Versions.Count(); i < count; ++i)
            {
                var v = f.Versions.ElementAt(i);
                v.version = "0";
                newVer.Versions.Add(v);
            }
            return newVer;
        }

        /// <summary>
        /// Keeps f1's types that do not occur in f2. Duplicates within f1 collapse to the last
        /// version.
        /// </summary>
        public static SyncResourceVersions RemoveVersions(SyncResourceVersions f1, SyncResourceVersions f2)
        {
            Dictionary<VersionType, string> dict = new Dictionary<VersionType, string>();
            AppendToVersionsDict(dict, f1);
            RemoveVersionsFromDict(dict, f2);
            return GetVersionsFromDict(dict);
        }

        public static SyncResourceVersions RemoveVersions(SyncResourceVersions f, List<VersionType> list)
        {
            Dictionary<VersionType, string> dict = new Dictionary<VersionType, string>();
            AppendToVersionsDict(dict, f);
            RemoveVersionsFromDict(dict, list);

            return GetVersionsFromDict(dict);
        }

        /// <summary>
        /// Updates the first entry with this type or, if none matched, appends a new one. i
        /// reaching the count means the loop ended without a break.
        /// </summary>
        public static void AppendVersions(
            SyncResourceVersions versionManager,
            VersionType type,
            string val)
        {
            int i = 0;
            for (; i < versionManager.Versions.Count(); ++i)
            {
                var v = versionManager.Versions[i];
                if (v.type == type)
                {
                    v.version = val;
                    break;
                }
            }
            if (i >= versionManager.Versions.Count())
            {
                Version firstVer = new Version();
                firstVer.type = type;
                firstVer.version = val;
                versionManager.Versions.Add(firstVer);
            }
        }

        /// <summary>
        /// Appends one new entry per type without checking whether that type is already present.
        /// Each version is looked up in cacheVersions through GetType, so a type missing there gets
        /// "0".
        /// </summary>
        public static void AppendI18NVersions(SyncResourceVersions versionManager, List<VersionType> types,
            SyncResourceVersions cacheVersions)
        {
            for (int i = 0; i < types.Count(); ++i)
            {
                var ver = new Version();
                ver.type = types.ElementAt(i);
                string s = GetType(cacheVersions, types[i]);
                ver.version = s;
                versionManager.Versions.Add(ver);
            }
        }

        /// <summary>
        /// Upserts each type with the same value, calling AppendVersions once per type.
        /// </summary>
        public static void AppendVersions(
            SyncResourceVersions versionManager,
            List<VersionType> types,
            string val)
        {
            for (int i = 0; i < types.Count(); ++i)
            {
                AppendVersions(versionManager, types[i], val);
            }
        }

        /// <summary>
        /// Produces the prefix and count, then each entry as its integer type value, a colon and
        /// the version, each followed by " ## ". For example, two entries give "SyncResource
        /// versions:2 a:x ##  b:y ## ", where a and b are the integer type values.
        /// </summary>
        public static string ToString(SyncResourceVersions versionManager)
        {
            string ver = "SyncResource versions:";
            int count = versionManager.Versions.Count();
            ver += count.ToString();
            for (int i = 0; i < count; ++i)
            {
                var v = versionManager.Versions.ElementAt(i);
                ver += " ";
                // this is un-protected vault data, no worry..
                ver += ((int)v.type).ToString();
                ver += ":";
                ver += v.version;
                ver += " ## ";
            }
            return ver;
        }

        /// <summary>
        /// The first match returns true; a null manager or null list gives false.
        /// </summary>
        public static bool HasType(SyncResourceVersions versionManager,
            VersionType type)
        {
            if ((versionManager != null) && (versionManager.Versions != null))
            {
                for (int i = 0, count = versionManager.Versions.Count(); i < count; ++i)
                {
                    var v = versionManager.Versions.ElementAt(i);
                    // this is un-protected vault data, no worry..
                    if (v.type == type)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first matching version, or "0" when the manager, its list or the type is
        /// missing. "0" is also the value ResetVersion writes, so a missing type and a reset type
        /// look the same.
        /// </summary>
        public static string GetType(
            SyncResourceVersions versionManager,
            VersionType type)
        {
            if ((versionManager != null) && (versionManager.Versions != null))
            {
                for (int i = 0, count = versionManager.Versions.Count(); i < count; ++i)
                {
                    var v = versionManager.Versions.ElementAt(i);
                    // this is un-protected vault data, no worry..
                    if (v.type == type)
                    {
                        return v.version;
                    }
                }
            }
            return "0";
        }
        #endregion

        #region Utilities for saving and retrieving preferences
        // DE9163, save resource versions in serialized format into file
        public static void SaveResourceVersions()
        {
            // Serializes User.Current.resourceVersions as XML and writes it to the current-locale
            // folder under ResourceVersionsInfo.
            var stm = XmlSerializerHelper.Serialize<SyncResourceVersions>(User.Current.resourceVersions);
            StorageFolders.CurrentLocale.SaveFile<System.IO.Stream>(stm, ResourceVersionsInfo);
        }

        // DE9163, load resource versions from file serialized by SaveResourceVersion
        public static void LoadResourceVersions()
        {
            // If there is no file, User.Current.resourceVersions is left as it was. A file that
            // deserializes to null resets it to an empty container.
            var stm = StorageFolders.CurrentLocale.ReadFile<System.IO.Stream>(ResourceVersionsInfo)
                as System.IO.Stream;
            if (stm != null)
            {
                User.Current.resourceVersions = XmlSerializerHelper.Deserialize<SyncResourceVersions>(stm);
                if (User.Current.resourceVersions == null)
                {
                    User.Current.resourceVersions = new SyncResourceVersions();
                }
            }
        }

        #endregion
    }
}
