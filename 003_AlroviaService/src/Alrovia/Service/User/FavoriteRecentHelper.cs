/*
 * Keeps a user's favorites and recent stops in step with a server and in local files.
 * FetchAllStops and SyncFavoriteRecents each send one protobuf request over HttpCServerRequest and
 * block until a response or failure arrives. Both record the outcome in ResultStatus. A full fetch
 * refills FavoriteList, RecentList and the home and office addresses. A sync sends the local
 * changes, then fills the SyncDelete/SyncAdd/SyncUpdate lists from the reply. MergeFavorite and
 * MergeRecent then apply whichever result is present to the caller's lists and save merged data
 * through file helpers guarded by static locks. Favorite category lists keep "My Favorites" at
 * index 0 and "Received Addresses" at index 1.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using ProtoBuf;
using Alrovia.Foundation.Network;
using Alrovia.Foundation.Primitives;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using StatusCode = com.alrovia.framework.protocol.ProtoStatusCode;
using com.alrovia.framework.protocol;
using System.Linq;
using Alrovia.Service.Addressing;
using Alrovia.Foundation.IO;

namespace Alrovia.Service.User
{
    /// <summary>
    /// Each instance holds the result of one fetch or sync. The static locks below are shared by
    /// all instances, so file access is serialized across them.
    /// </summary>
    class FavoriteRecentHelper
    {
        /// <summary>
        /// There is one lock per file, so saving favorites never waits on a recents or flag save.
        /// </summary>
        private static object _favoritesLock = new object();
        private static object _recentsLock = new object();
        private static object _flagLock = new object();

        /// <summary>
        /// These two names are the default categories. They are matched case-insensitively when
        /// reading server data and by substring when filling the category request.
        /// </summary>
        private const string FAVIRATE_CATEGORY_NAME = "My Favorites";
        private const string SHARED_CATEGORY_NAME = "Received Addresses";

        /// <summary>
        /// These are the file names passed to StorageFolders.Service for the favorites list, the
        /// recents list and the fetch-all flag.
        /// </summary>
        private const string FAVIRATES_FILE = "favorites.bin";
        private const string RECENTS_FILE = "recents.bin";
        private const string STOP_FLAG_FILE = "flag.bin";

        #region Public properties

        /// <summary>
        /// Each fetch or sync writes IsSuccessful here, and Error on failure. MergeFavorite and
        /// MergeRecent do nothing unless IsSuccessful is true.
        /// </summary>
        public AsyncOperationResult ResultStatus { get; set; }

        public POI HomeAddress { get; set; }

        public POI OfficeAddress { get; set; }

        /// <summary>
        /// A non-empty list makes MergeFavorite replace the caller's favorites outright.
        /// SyncFavoriteRecents empties it, which selects the merge path instead.
        /// </summary>
        private  List<FavoriteCategory> _favoriteList;
        public List<FavoriteCategory> FavoriteList 
        {
            get
            {
                return _favoriteList;
            }
            set
            {
                // Assigning an empty list adds the two default categories into that same list
                // object, so index 0 and index 1 exist for the code that relies on them. Assigning
                // null leaves it null.
                _favoriteList = value;
                SetDefaultCategories(_favoriteList);
            }

        }

        /// <summary>
        /// This is filled by a full fetch and emptied by SyncFavoriteRecents. A non-empty list
        /// makes MergeRecent replace the caller's recents.
        /// </summary>
        public List<SyncableItem> RecentList { get; set; }


        /// <summary>
        /// After a sync these hold the server's deleted, added and updated favorites. Each is laid
        /// out like FavoriteList, with the favorites category at index 0 and the shared category at
        /// index 1.
        /// </summary>
        public List<FavoriteCategory> SyncDeleteFavorites { get; private set; }

        public List<FavoriteCategory> SyncAddFavorites { get; private set; }

        public List<FavoriteCategory> SyncUpdateFavorites { get; private set; }


        /// <summary>
        /// These are the server's deleted and added recents from the last sync. MergeRecent applies
        /// them to the caller's list.
        /// </summary>
        public List<SyncableItem> SyncDeleteRecents { get; private set; }

        public List<SyncableItem> SyncAddRecents { get; private set; }

        public bool CheckFlag { get; set; }
        #endregion
                                                             
        /// <summary>
        /// Setting FavoriteList through its setter gives a new helper the two default categories.
        /// MergeFavorite therefore takes its replace path unless a sync has emptied the list.
        /// </summary>
        public FavoriteRecentHelper()
        {
            ResultStatus = new AsyncOperationResult();
            HomeAddress = null;
            OfficeAddress = null;
            FavoriteList = new List<FavoriteCategory>();
            RecentList = new List<SyncableItem>();

            SyncDeleteFavorites = new List<FavoriteCategory>();
            SyncAddFavorites = new List<FavoriteCategory>();
            SyncUpdateFavorites = new List<FavoriteCategory>();

            SyncDeleteRecents = new List<SyncableItem>();
            SyncAddRecents = new List<SyncableItem>();

            CheckFlag = false;
        }

        #region Fetch All Stops

        /// <summary>
        /// Sends a FetchAllStops request and blocks the calling thread until either the Responsed
        /// or the Failed handler sets the event. It must not be called on a thread those events
        /// need in order to be raised.
        /// </summary>
        internal void FetchAllStops()
        {
            HttpCServerRequest request = new HttpCServerRequest();

            ProtoFetchAllStopsReq fetchAllStopsReq = new ProtoFetchAllStopsReq();

            MemoryStream memStream = new MemoryStream();
            Serializer.Serialize(memStream, fetchAllStopsReq);
            
            // The serialized empty request becomes the request body. RequestID is what the
            // handlers compare against.
            request.Context = DataUtil.ExtractContentFromStream(memStream);
            request.ActionID = "FetchAllStops";
            request.RequestID = (int)NavSDKHttpCRequestId.ATT_HTTPC_FETCHALLSTOPS;

            ManualResetEventSlim done = new ManualResetEventSlim(false);

            // Handlers check that the sender's RequestID matches before acting, so events from
            // other requests are ignored. An exception while parsing marks the result
            // unsuccessful. The event is still set, so Wait returns.
            request.Responsed += (sender, args) =>
            {
                HttpCServerRequest doneRequest = sender as HttpCServerRequest;
                if (doneRequest != null && doneRequest.RequestID == request.RequestID)
                {
                    try
                    {
                        HandleFatchAllStops(args.Result);
                    }
                    catch (Exception)
                    {
                        ResultStatus.IsSuccessful = false;
                    }
                    done.Set();
                }
            };

            // A transport failure copies the network error into ResultStatus and releases the
            // waiting thread.
            request.Failed += (sender, args) =>
            {
                HttpCServerRequest doneRequest = sender as HttpCServerRequest;
                if (doneRequest != null && doneRequest.RequestID == request.RequestID)
                {
                    HandleFetchAllStopsError(args.Error);
                    done.Set();
                }
            };
            request.Send();

            done.Wait();
        }


        private void HandleFetchAllStopsError(Alrovia.Foundation.Network.Error error)
        {
            ResultStatus.IsSuccessful = false;
            ResultStatus.Error = error;
        }

        /// <summary>
        /// The same length variable is passed by ref to both calls, so GetProtoData works from the
        /// value GetActionId left in it. A reply whose action id is not "FetchAllStops", or an
        /// empty reply, leaves ResultStatus untouched.
        /// </summary>
        private void HandleFatchAllStops(byte[] response)
        {
            if (response != null && response.Length > 0)
            {
                int length = 0;

                string actionId = ProtoBufUtility.GetActionId(response,ref length);

                byte[] protoData = ProtoBufUtility.GetProtoData(response, ref length);

                if (actionId == "FetchAllStops")
                {
                    ParseNetworkResult(protoData);
                }
            }
        }

        /// <summary>
        /// A non-zero status goes to HandleServerError and stops parsing. Otherwise success is
        /// recorded first, then each part present in the reply replaces the matching local data.
        /// Missing parts keep their previous values.
        /// </summary>
        private void ParseNetworkResult(byte[] stopsData)
        {
            if (stopsData != null && stopsData.Count() > 0)
            {
                MemoryStream stream = new MemoryStream(stopsData);
                ProtoFetchAllStopsResp stopResp = Serializer.Deserialize<ProtoFetchAllStopsResp>(stream);
                if ((long)stopResp.status != 0)
                {
                    HandleServerError(stopResp);
                    return;
                }

                ResultStatus.IsSuccessful = true;
                if (stopResp.homeStops != null)
                {
                    HandleHomeAddress(stopResp.homeStops);
                }

                if (stopResp.workStops != null)
                {
                    HandleWorkAddress(stopResp.workStops);
                }

                if (stopResp.favoriteCategory != null)
                {
                    HandleFavoriteCategoryForSyncAll(stopResp.favoriteCategory);
                }

                if (stopResp.favoriteStops != null)
                {
                    HandleFavoritesForSyncAll(stopResp.favoriteStops);
                }
                if (stopResp.recentStops != null)
                {
                    HandleRecentsForSyncAll(stopResp.recentStops);
                }
            }
        }

        private void HandleHomeAddress(ProtoStop homeStop)
        {
            HomeAddress = StopsHelper.ConvertProtoStop2POI(homeStop);
        }

        private void HandleWorkAddress(ProtoStop workStop)
        {
           OfficeAddress = StopsHelper.ConvertProtoStop2POI(workStop);
        }

        /// <summary>
        /// FavoriteList is emptied and refilled with only the two default categories. The favorites
        /// that follow are then sorted into index 0 or 1.
        /// </summary>
        private void HandleFavoriteCategoryForSyncAll(List<ProtoFavoriteCategory> list)
        {
            FavoriteList.Clear();          
             SetDefaultCategories(FavoriteList);                                  
        }

        /// <summary>
        /// Each stop tagged "Received Addresses" goes to FavoriteList[1] and every other stop,
        /// including ones in custom categories, goes to FavoriteList[0]. This relies on the
        /// defaults being at those indexes.
        /// </summary>
        private void HandleFavoritesForSyncAll(List<ProtoStopPoiWrapper> list)
        {
            if (list.Count > 0 && FavoriteList != null)
            {
                foreach (ProtoStopPoiWrapper item in list)
                {

                    if (FindCategory(item, SHARED_CATEGORY_NAME))
                    {
                        SyncableItem newItem = ConvertFavorite2SyncableItem(item, FavoriteList[1]);
                        FavoriteList[1].Items.Add(newItem);                       
                    }
                    else
                    {
                        SyncableItem newItem = ConvertFavorite2SyncableItem(item, FavoriteList[0]);
                        FavoriteList[0].Items.Add(newItem);                                                 
                    }                       
                }
            }
        }

        /// <summary>
        /// RecentList is cleared only when the server sent at least one recent. An empty list from
        /// the server keeps the existing recents.
        /// </summary>
        private void HandleRecentsForSyncAll(List<ProtoStopPoiWrapper> list)
        {
            if (list.Count > 0)
            {
                RecentList.Clear();
                foreach (ProtoStopPoiWrapper item in list)
                {                  
                    SyncableItem newItem = ConvertPoiWrapper2SyncableItem(item);
                    // Server recents are marked as read and tagged with the "Recent" category on
                    // their POI.
                    newItem.HasRead = true;
                    if (newItem.Content != null)
                    {
                        (newItem.Content as POI).AppendCategory("Recent");
                    }
                    RecentList.Add(newItem);
                }
            }
        }

        

        /// <summary>
        /// Adds "Shared" or "Favorite" to the POI's categories according to the target category's
        /// name. This is on top of the categories already copied from the wrapper.
        /// </summary>
        private SyncableItem ConvertFavorite2SyncableItem(ProtoStopPoiWrapper item, FavoriteCategory category)
        {
            SyncableItem newItem = ConvertPoiWrapper2SyncableItem(item);
            if (category.Name.Contains(SHARED_CATEGORY_NAME))
            {
                if (newItem.Content != null)
                {
                    (newItem.Content as POI).AppendCategory("Shared");
                }
            }
            else
            {
                if (newItem.Content != null)
                {
                    (newItem.Content as POI).AppendCategory("Favorite");                              
                }
            }

            return newItem;
        }

        /// <summary>
        /// Does an ordinal, case-insensitive search of the wrapper's category names. For example,
        /// categories {"work", "received addresses"} searched for "Received Addresses" stops at i =
        /// 1, which is not equal to count 2, so it returns true.
        /// </summary>
        private static bool FindCategory(ProtoStopPoiWrapper item, string categoryName)
        {
            int count = item.categories.Count;
            int i = 0;
            for (i = 0; i < count; ++i)
            {
                if (string.Compare(item.categories[i], categoryName, StringComparison.OrdinalIgnoreCase) == 0)
                    break;
            }
            if (i != count)
            { 
                return true;
            }

            return false;
        }

        /// <summary>
        /// This records the server's error message and status as the error id, and marks the fetch
        /// failed.
        /// </summary>
        private void HandleServerError(ProtoFetchAllStopsResp stopResp)
        {
            ResultStatus.IsSuccessful = false;
            ResultStatus.Error.Message = stopResp.errorMessage;
            ResultStatus.Error.Id = stopResp.status.ToString();
        }

        /// <summary>
        /// Returns null for a null wrapper. Otherwise it builds an item from the id and the
        /// millisecond timestamps. Content comes from the rich POI if present, else from the plain
        /// stop. If both are null, Content stays unset.
        /// </summary>
        private SyncableItem ConvertPoiWrapper2SyncableItem(ProtoStopPoiWrapper stopWrapper)
        {
            if (stopWrapper == null)
            {
                return null;
            }

            SyncableItem syncItem = new SyncableItem();
            syncItem.Id = stopWrapper.id.ToString();
            syncItem.Created = TimestampHelper.ConvertMSTimestamp2DateTime(stopWrapper.createTime);
            syncItem.Modified = TimestampHelper.ConvertMSTimestamp2DateTime(stopWrapper.updateTime);
            if (stopWrapper.poi != null)
            {
               POI aPOI = ConvertBasePoi2POI(stopWrapper.poi);
               // A non-empty label from the server replaces the name taken from the POI data.
               if (stopWrapper.label != null && stopWrapper.label.Length > 0)
               {
                   aPOI.Name = stopWrapper.label;        
               }

               syncItem.Created = TimestampHelper.ConvertMSTimestamp2DateTime(stopWrapper.createTime);
               syncItem.Modified = TimestampHelper.ConvertMSTimestamp2DateTime(stopWrapper.updateTime);

               AppendCategorys2POI(stopWrapper, aPOI);            
               syncItem.Content = aPOI;
            }
            else if (stopWrapper.stop != null)
            {
               // A plain stop has no label handling, so its name comes only from the stop
               // conversion.
               POI aPOI = StopsHelper.ConvertProtoStop2POI(stopWrapper.stop);
               AppendCategorys2POI(stopWrapper, aPOI);      
               syncItem.Content = aPOI;
            }

            return syncItem;
        }

        /// <summary>
        /// Converts server category names to local tokens: "My Favorites" becomes "Favorite" and
        /// "Received Addresses" becomes "Shared", both case-insensitively. Any other name is added
        /// trimmed. AppendCateogrys2Wrapper performs the reverse mapping.
        /// </summary>
        private void AppendCategorys2POI(ProtoStopPoiWrapper item, POI poi)
        {
            if (item != null && poi != null && item.categories != null && item.categories.Count > 0)
            {
                foreach (string category in item.categories)
                {
                    if (string.Compare(FAVIRATE_CATEGORY_NAME, category, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        poi.AppendCategory("Favorite");
                    }
                    else if (string.Compare(SHARED_CATEGORY_NAME, category, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        poi.AppendCategory("Shared");
                    }
                    else
                    {
                        poi.AppendCategory(category.Trim());
                    }
                }
            }
        }

        /// <summary>
        /// Starts from the business POI when one is present, so its address, brand and phone carry
        /// over. It then sets the identity from poiId, copies only the non-null extra-info strings,
        /// and sets the rating.
        /// </summary>
        internal static POI ConvertBasePoi2POI(ProtoBasePoi basePOI)
        {
            if (basePOI == null)
            {
                return null;
            }

            POI aPOI = new POI();
            if (basePOI.bizPoi != null)
            {
                aPOI = ConvertBizPoi2POI(basePOI.bizPoi);
            }

            aPOI.Identity = basePOI.poiId.ToString();

            if (basePOI.basePoiExtraInfo != null)
            {
                if (basePOI.basePoiExtraInfo.message != null)
                {
                    aPOI.Description = basePOI.basePoiExtraInfo.message;
                }
                if (basePOI.basePoiExtraInfo.shortMessage != null)
                {
                    aPOI.OrganicAds = basePOI.basePoiExtraInfo.shortMessage;
                }
                if (basePOI.basePoiExtraInfo.sourceAdId != null)
                {
                    aPOI.AdsId = basePOI.basePoiExtraInfo.sourceAdId;
                }
            }
            aPOI.AverageRating = basePOI.avgRating;

            return aPOI;
        }

        /// <summary>
        /// The address conversion replaces the blank POI, so brand and phone are set on the
        /// converted one. A missing address leaves them on a new POI.
        /// </summary>
        private static POI ConvertBizPoi2POI(ProtoBizPoi bizPoi)
        {
            POI aPOI = new POI();

            if (bizPoi.address != null)
            {
                aPOI = StopsHelper.ConvertProtoStop2POI(bizPoi.address);
            }
            
            if (bizPoi.brand != null)
            {
                aPOI.Name = bizPoi.brand;
            }

            if (bizPoi.phoneNumber != null)
            {
                aPOI.Phone = bizPoi.phoneNumber;
            }
            return aPOI;
        }
        #endregion

        #region SyncFavoriteRecent

        /// <summary>
        /// Packs every locally changed favorite, recent and custom category into one request. Both
        /// sync-time fields are sent as 0. FavoriteList and RecentList are cleared before sending,
        /// which makes the later MergeFavorite and MergeRecent calls take their merge path.
        /// </summary>
        internal void SyncFavoriteRecents()
        {
            ProtoSyncNewStopsReq syncNewStops = new ProtoSyncNewStopsReq();
     
            FillFavoriteSyncData(syncNewStops, FavoriteList);
            FillRecentsSyncData(syncNewStops, RecentList);
            FillCategory(syncNewStops, FavoriteList);

            syncNewStops.lastFavCategoriesSynTime = 0;
            syncNewStops.lastFavoritesSyncTime = 0;

            FavoriteList.Clear();
            RecentList.Clear();

            HandleSendRequest(syncNewStops);                                

        }

        /// <summary>
        /// Works the same way as FetchAllStops: it serializes the request, sends it, and blocks
        /// until the matching Responsed or Failed handler sets the event.
        /// </summary>
        private void HandleSendRequest(ProtoSyncNewStopsReq syncNewStops)
        {
            HttpCServerRequest request = new HttpCServerRequest();
            MemoryStream memStream = new MemoryStream();
            Serializer.Serialize(memStream, syncNewStops);
            request.Context = DataUtil.ExtractContentFromStream(memStream);
            request.ActionID = "SyncNewStops";
            request.RequestID = (int)NavSDKHttpCRequestId.ATT_HTTPC_SYNCNEWSTOPS;
            ManualResetEventSlim done = new ManualResetEventSlim(false);

            request.Responsed += (sender, args) =>
            {
                HttpCServerRequest doneRequest = sender as HttpCServerRequest;
                if (doneRequest != null && doneRequest.RequestID == request.RequestID)
                {
                    try
                    {
                        HandleSyncNewStopsResponse(args.Result);
                    }
                    catch (Exception)
                    {
                        ResultStatus.IsSuccessful = false;
                    }
                    done.Set();
                }
            };

            request.Failed += (sender, args) =>
            {
                HttpCServerRequest doneRequest = sender as HttpCServerRequest;
                if (doneRequest != null && doneRequest.RequestID == request.RequestID)
                {
                    HandleSyncNewStopsError(args.Error);
                    done.Set();
                }
            };
            request.Send();

            done.Wait();
        }

        /// <summary>
        /// Favorites are grouped by Status across every category. Delete, New and Update each go to
        /// their own request list, and items with any other status are not sent. New items get id
        /// -1 whatever their local id was.
        /// </summary>
        private void FillFavoriteSyncData(ProtoSyncNewStopsReq syncNewStops, List<FavoriteCategory> categoryList)
        {
            foreach (FavoriteCategory category in categoryList)
            {
                List<SyncableItem> items = category.Items;

                foreach (SyncableItem item in items)
                {
                    if (item.Status == SyncableStatus.Delete)
                    {
                        ProtoStopPoiWrapper favorite = ConvertFavoriteItem(item, (int)UpdateType.UPDATE_TYPE_DELETE); 
                        syncNewStops.deletedFavorites.Add(favorite);
                    }
                    else if (item.Status == SyncableStatus.New)
                    {
                        ProtoStopPoiWrapper favorite = ConvertFavoriteItem(item, (int)UpdateType.UPDATE_TYPE_ADD);
                        favorite.id = -1;
                        syncNewStops.addedFavorites.Add(favorite);
                    }
                    else if (item.Status == SyncableStatus.Update)
                    {
                        ProtoStopPoiWrapper favorite = ConvertFavoriteItem(item, (int)UpdateType.UPDATE_TYPE_MODIFY);
                        syncNewStops.updatedFavorites.Add(favorite);
                    }
                }
            }
        }

        /// <summary>
        /// The wrapper is typed PROTO_POI when the conversion produced a rich POI and PROTO_STOP
        /// otherwise. The given UpdateType value is stored as its status.
        /// </summary>
        private ProtoStopPoiWrapper ConvertFavoriteItem(SyncableItem favorite, int status)
        {
            ProtoStopPoiWrapper wrapper = ConvertSyncableItem2PoiWrapper(favorite);

            wrapper.type = (int)ProtoStopPoiType.PROTO_STOP;
            if (wrapper.poi != null)
            {
                wrapper.type = (int)ProtoStopPoiType.PROTO_POI;
            }
            wrapper.status = status;
            
            return wrapper;         
        }

        /// <summary>
        /// Uses the same Status grouping as favorites, but with the recent lists and recent types.
        /// Added recents also get id -1.
        /// </summary>
        private void FillRecentsSyncData(ProtoSyncNewStopsReq syncNewStops, List<SyncableItem> recentList)
        {
            foreach (SyncableItem recent in recentList)
            {              
                if (recent.Status == SyncableStatus.New)
                {
                    ProtoStopPoiWrapper newRecent = ConvertRecentItem(recent, (int)UpdateType.UPDATE_TYPE_ADD);
                    newRecent.id = -1;
                    syncNewStops.addedRecentStops.Add(newRecent);
                }
                else if (recent.Status == SyncableStatus.Delete)
                {
                    ProtoStopPoiWrapper deleteRecent = ConvertRecentItem(recent, (int)UpdateType.UPDATE_TYPE_DELETE);
                    syncNewStops.deletedRecentStops.Add(deleteRecent);
                }
                else if (recent.Status == SyncableStatus.Update)
                {
                    ProtoStopPoiWrapper updateRecent = ConvertRecentItem(recent, (int)UpdateType.UPDATE_TYPE_MODIFY);
                    syncNewStops.updatedRecentStops.Add(updateRecent);
                }
            }           
        }

        /// <summary>
        /// This is the recent-list counterpart of ConvertFavoriteItem, choosing PROTO_POI_RECENT or
        /// PROTO_STOP_RECENT.
        /// </summary>
        private ProtoStopPoiWrapper ConvertRecentItem(SyncableItem recent, int status)
        {
            ProtoStopPoiWrapper wrapper = ConvertSyncableItem2PoiWrapper(recent);
       
            wrapper.type = (int)ProtoStopPoiType.PROTO_STOP_RECENT;
            if (wrapper.poi != null)
            {
                wrapper.type = (int)ProtoStopPoiType.PROTO_POI_RECENT;
            }
            wrapper.status = status;

            return wrapper;
        }

        /// <summary>
        /// Each category whose name contains neither default name is sent as newly added, with id
        /// -1 and both timestamps set to now. Contains is case-sensitive, so a differently cased
        /// default name would be sent.
        /// </summary>
        private void FillCategory(ProtoSyncNewStopsReq syncNewStops, List<FavoriteCategory> favoriteList)
        {
            foreach (FavoriteCategory cate in favoriteList)
            {
                if (!cate.Name.Contains(FAVIRATE_CATEGORY_NAME) && !cate.Name.Contains(SHARED_CATEGORY_NAME))
                {
                    syncNewStops.addedFavoriteCategories.Add(new ProtoFavoriteCategory()
                    {
                        name = cate.Name,
                        id = -1,
                        createTime = TimestampHelper.ConvertDateTime2TimestampMS(DateTime.Now),
                        updateTime = TimestampHelper.ConvertDateTime2TimestampMS(DateTime.Now),
                        status = (int)UpdateType.UPDATE_TYPE_ADD
                    }
                  );
                }
            }
        }

        /// <summary>
        /// The item id is parsed as a long, and an unparsable id becomes 0. The POI's Identity
        /// decides the shape: one that parses to 0, or fails to parse, is sent as a plain stop, and
        /// any other value as a rich POI. The POI name is always sent as the label.
        /// </summary>
        private ProtoStopPoiWrapper ConvertSyncableItem2PoiWrapper(SyncableItem item)
        {
            if (item == null)
            {
                return null;
            }

            ProtoStopPoiWrapper wrapper = new ProtoStopPoiWrapper();

            long id = 0;
            long.TryParse(item.Id, out id);
            wrapper.id = id;
            wrapper.createTime = TimestampHelper.ConvertDateTime2TimestampMS(item.Created);
            wrapper.updateTime = TimestampHelper.ConvertDateTime2TimestampMS(item.Modified);

            POI poiItem = item.Content as POI;
            long poiID = 0;
            long.TryParse(poiItem.Identity, out poiID);
            if (0 ==  poiID)
            {
                wrapper.stop = StopsHelper.ConvertPOI2ProtoStop(poiItem);
            }
            else
            {
                wrapper.poi = ConvertPOI2BasePoi(poiItem);
            }


            AppendCateogrys2Wrapper(poiItem, wrapper);

            wrapper.label = poiItem.Name;
            return wrapper;
        }

        /// <summary>
        /// Splits the POI's category string on ';' and maps "Favorite" back to "My Favorites" and
        /// "Shared" back to "Received Addresses". Other tokens are sent unchanged. The compare here
        /// is case-sensitive. Nothing is added if wrapper.categories is null.
        /// </summary>
        private void AppendCateogrys2Wrapper(POI poi, ProtoStopPoiWrapper wrapper)
        {
            if (poi != null && wrapper  != null && wrapper.categories != null)
            {
                string[] arr = poi.Category.Split(';');
                if (arr.Length > 0)
                {
                    foreach (string category in arr)
                    {
                        if (string.Compare(category, "Favorite") == 0)
                        {
                            wrapper.categories.Add(FAVIRATE_CATEGORY_NAME);
                        }
                        else if (string.Compare(category, "Shared") == 0)
                        {
                            wrapper.categories.Add(SHARED_CATEGORY_NAME);
                        }
                        else
                        {
                            wrapper.categories.Add(category);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only non-empty strings are copied into the extra info, so empty fields stay unset on the
        /// wire. The rating is cast to int, which drops any fractional part.
        /// </summary>
        private ProtoBasePoi ConvertPOI2BasePoi(POI poi)
        {
            ProtoBasePoi basePoi = new ProtoBasePoi();
            long id = 0;
            long.TryParse(poi.Identity, out id);
            basePoi.poiId = id;
            basePoi.basePoiExtraInfo = new ProtoBasePoiExtraInfo();
            if (poi.OrganicAds.Length > 0)
            {
                basePoi.basePoiExtraInfo.shortMessage = poi.OrganicAds;
            }

            if (poi.AdsId.Length > 0)
            {
                basePoi.basePoiExtraInfo.sourceAdId = poi.AdsId;
            }

            if (poi.Description.Length > 0)
            {
                basePoi.basePoiExtraInfo.message = poi.Description;
            }
            basePoi.avgRating = (int)poi.AverageRating;
            basePoi.bizPoi = ConvertPOI2BizPoi(poi);

            return basePoi;
        }

        /// <summary>
        /// The address always comes from the POI. Brand and phone are set only when the POI has
        /// non-empty values.
        /// </summary>
        private ProtoBizPoi ConvertPOI2BizPoi(POI poi)
        {
            ProtoBizPoi bizPoi = new ProtoBizPoi();
            
            bizPoi.address = StopsHelper.ConvertPOI2ProtoStop(poi);

            if (poi.Name.Length > 0)
            {
                bizPoi.brand = poi.Name;
            }

            if (poi.Phone.Length > 0)
            {
                bizPoi.phoneNumber = poi.Phone;
            }
         
            return bizPoi;
        }

        private void HandleSyncNewStopsError(Alrovia.Foundation.Network.Error error)
        {
            ResultStatus.IsSuccessful = false;
            ResultStatus.Error = error;
        }

        /// <summary>
        /// Reads the reply frame the same way as the fetch response does. Any action id other than
        /// "SyncNewStops" is ignored.
        /// </summary>
        private void HandleSyncNewStopsResponse(byte[] response)
        {
            if (response != null && response.Length > 0)
            {
                int length = 0;

                string actionId = ProtoBufUtility.GetActionId(response,ref length);

                byte[] protoData = ProtoBufUtility.GetProtoData(response,ref length);

                if (actionId == "SyncNewStops")
                {
                    ParseSyncNewStopsResult(protoData);
                }
            }
        }

        /// <summary>
        /// A non-zero status records a server error. Otherwise success is set before the change
        /// lists are copied, and a reply without syncNewStops leaves the previous Sync lists as
        /// they were.
        /// </summary>
        private void ParseSyncNewStopsResult(byte[] stopsData)
        {
            if (stopsData != null && stopsData.Count() > 0)
            {
                MemoryStream stream = new MemoryStream(stopsData);
                ProtoSyncNewStopsResp stopResp = Serializer.Deserialize<ProtoSyncNewStopsResp>(stream);
                if ((long)stopResp.status != 0)
                {
                    HandleServerError(stopResp);
                    return;
                }

                ResultStatus.IsSuccessful = true;
                if (stopResp.syncNewStops != null)
                {
                    HandleAllSyncData(stopResp.syncNewStops);
                }
            }
        }

        /// <summary>
        /// Each change list present in the reply is handled in turn. A list that is absent leaves
        /// the matching Sync list holding its earlier contents.
        /// </summary>
        private void HandleAllSyncData(ProtoSyncNewStops protoSyncNewStops)
        {
            if (protoSyncNewStops.deletedFavoriteCategories != null)
            {
                HandleDeleteFavoriteCategory(protoSyncNewStops.deletedFavoriteCategories);
            }

            if (protoSyncNewStops.addedFavoriteCategories != null)
            {
                HandleAddFavoriteCategory(protoSyncNewStops.addedFavoriteCategories);
            }

            if (protoSyncNewStops.updatedFavoriteCategories != null)
            {
                HandleUpdateFavoriteCategory(protoSyncNewStops.updatedFavoriteCategories);
            }

            if (protoSyncNewStops.deletedFavorites != null)
            {
                HandleDeleleFavorites(protoSyncNewStops.deletedFavorites);
            }

            if (protoSyncNewStops.addedFavorites != null)
            {
                HandleAddFavorites(protoSyncNewStops.addedFavorites);
            }

            if (protoSyncNewStops.updatedFavorites != null)
            {
                HandleUpdateFavirites(protoSyncNewStops.updatedFavorites);
            }

            if (protoSyncNewStops.deletedRecentStops != null)
            {
                HandleDeleteRecents(protoSyncNewStops.deletedRecentStops);
            }

            if (protoSyncNewStops.addedRecentStops != null)
            {
                HandleAddRecents(protoSyncNewStops.addedRecentStops);
            }
        }

        /// <summary>
        /// Each favorite result list is emptied first, so it holds only this reply's items, laid
        /// out by FillFavoriteResultList.
        /// </summary>
        private void HandleDeleleFavorites(List<ProtoStopPoiWrapper> list)
        {
            SyncDeleteFavorites.Clear();
            FillFavoriteResultList(list, SyncDeleteFavorites);
        }

        private void HandleAddFavorites(List<ProtoStopPoiWrapper> list)
        {
            SyncAddFavorites.Clear();
            FillFavoriteResultList(list, SyncAddFavorites);
        }

        private void HandleUpdateFavirites(List<ProtoStopPoiWrapper> list)
        {
            SyncUpdateFavorites.Clear();
            FillFavoriteResultList(list, SyncUpdateFavorites);
        }

        /// <summary>
        /// Deleted recents are marked read. Only their ids are used later, by MergeDeleteRecents.
        /// </summary>
        private void HandleDeleteRecents(List<ProtoStopPoiWrapper> list)
        {
            SyncDeleteRecents.Clear();

            foreach (ProtoStopPoiWrapper item in list)
            {
                SyncableItem newItem = ConvertPoiWrapper2SyncableItem(item);
                newItem.HasRead = true;
                SyncDeleteRecents.Add(newItem);
            }
        }

        /// <summary>
        /// Added recents get the same read flag and "Recent" tag that a full fetch gives them.
        /// </summary>
        private void HandleAddRecents(List<ProtoStopPoiWrapper> list)
        {
            SyncAddRecents.Clear();

            foreach (ProtoStopPoiWrapper item in list)
            {
                SyncableItem newItem = ConvertPoiWrapper2SyncableItem(item);
                newItem.HasRead = true;
                if (newItem.Content != null)
                {
                    (newItem.Content as POI).AppendCategory("Recent");                    
                }
                SyncAddRecents.Add(newItem);
            }
        }

        private void HandleUpdateFavoriteCategory(List<ProtoFavoriteCategory> list)
        {
        }

        private void HandleAddFavoriteCategory(List<ProtoFavoriteCategory> list)
        {

        }

        private void HandleDeleteFavoriteCategory(List<ProtoFavoriteCategory> list)
        {

        }

        private void HandleServerError(ProtoSyncNewStopsResp stopResp)
        {
            ResultStatus.IsSuccessful = false;
            ResultStatus.Error.Message = stopResp.errorMessage;
            ResultStatus.Error.Id = stopResp.status.ToString();
        }

        /// <summary>
        /// Adds the two default categories to the just-cleared list. Items tagged "Received
        /// Addresses" are then placed at index 1 and all others at index 0, which is the layout the
        /// Merge methods index into.
        /// </summary>
        private void FillFavoriteResultList(List<ProtoStopPoiWrapper> list, IList<FavoriteCategory> categories)
        {
            SetDefaultCategories(categories);
        
            foreach (ProtoStopPoiWrapper item in list)
            {
                SyncableItem newItem = ConvertPoiWrapper2SyncableItem(item);
                if (FindCategory(item, SHARED_CATEGORY_NAME))
                {
                    categories[1].Items.Add(newItem);
                }
                else
                {
                    categories[0].Items.Add(newItem);
                }
            }
        }
        #endregion

        #region Read or Save File

        /// <summary>
        /// Null data or an empty file name writes nothing. A storage exception is logged and not
        /// rethrown, so a failed save is silent to callers.
        /// </summary>
        private void SaveFile<T>(T data, string file)
        {
            if (file != null && file.Length > 0)
            {
                try 
                {
                    if (data != null)
                    {
                        StorageFolders.Service.SaveFile<T>(data, file);
                    }
                }
                catch (System.Exception e)
                {
                    ClientLog.GetInstance().AddLog(e.Message);
                }
            }
        }

        /// <summary>
        /// Returns default(T) when storage throws, which is logged, or when the stored object is
        /// not a T. For reference types that means null, and for bool it means false.
        /// </summary>
        private T ReadFile<T>(string file)
        {
            T result = default(T);
            if (file.Length > 0)
            {
                try
                {
                    object obj = StorageFolders.Service.ReadFile<T>(file);
                    if (obj is T)
                    {
                        result = (T)obj;
                    }
                   
                }
                catch (System.Exception e)
                {
                    ClientLog.GetInstance().AddLog(e.Message);
                }
            }
            return result;
        }

        /// <summary>
        /// A null list is not saved. The static lock keeps concurrent saves and reads of the
        /// favorites file from overlapping.
        /// </summary>
        public void SaveFavorites(List<FavoriteCategory> list)
        {
            if (list != null)
            {
                lock (_favoritesLock)
                {
                    SaveFile<List<FavoriteCategory>>(list, FAVIRATES_FILE);
                }
            }
        }

        /// <summary>
        /// A missing or unreadable file gives an empty list, never null.
        /// </summary>
        public List<FavoriteCategory> ReadFavorites()
        {
            List<FavoriteCategory> result = null;
            lock (_favoritesLock)
            {
                result = ReadFile<List<FavoriteCategory>>(FAVIRATES_FILE);
            }

            if (result == null)
            {
                result = new List<FavoriteCategory>();
            }

            return result;
        }

        public void SaveRecents(List<SyncableItem> list)
        {
            if (list != null)
            {
                lock (_recentsLock)
                {
                    SaveFile<List<SyncableItem>>(list, RECENTS_FILE);
                }
            }
        }

        public List<SyncableItem> ReadRecents()
        {
            List<SyncableItem> result = null;
            lock (_recentsLock)
            {
                result = ReadFile<List<SyncableItem>>(RECENTS_FILE);
            }
            if (result == null)
            {
                result = new List<SyncableItem>();
            }

            return result;
        }

        /// <summary>
        /// Returns the inverse of the stored flag. When nothing was saved, or reading fails,
        /// ReadFile gives false, so the result is true. After SetFetchAllStopsFlag(true) it returns
        /// false.
        /// </summary>
        public bool IsFetchAllStops()
        { 
            bool flag = true;
            lock (_flagLock)
            {
                flag = !ReadFile<bool>(STOP_FLAG_FILE);
            }
            return flag;
        }

        public void SetFetchAllStopsFlag(bool isFlag)
        {
            lock (_flagLock)
            {
                SaveFile<bool>(isFlag, STOP_FLAG_FILE);
            }
        }

        #endregion

        #region Merge Methods

        /// <summary>
        /// Adds the two default categories only to an empty list. A list that already has entries,
        /// even without them, is left alone.
        /// </summary>
        private void SetDefaultCategories(IList<FavoriteCategory> favoritelist)
        {
            if (favoritelist != null && favoritelist.Count == 0)
            {
                favoritelist.Add(new FavoriteCategory{Name = FAVIRATE_CATEGORY_NAME});   
                favoritelist.Add(new FavoriteCategory { Name = SHARED_CATEGORY_NAME });   
            }                      
        }

        /// <summary>
        /// After a full fetch, the helper's non-empty FavoriteList replaces the caller's categories
        /// and nothing is saved here. After a sync it takes the merge path: defaults are ensured,
        /// then deletes, adds and updates are applied in that order, and a copy is saved on a
        /// background task. Nothing happens if the helper is null or did not succeed.
        /// </summary>
        public static void MergeFavorite(IList<FavoriteCategory> favorites, FavoriteRecentHelper helper)
        {
           
            if (helper != null && helper.ResultStatus.IsSuccessful && favorites != null)
            {
                if (helper.FavoriteList.Count > 0)
                {
                    favorites.Clear();
                    foreach(FavoriteCategory cate in helper.FavoriteList)
                    {
                        favorites.Add(cate);
                    }
                }
                else
                {
                    helper.SetDefaultCategories(favorites);
                    helper.MergeDeleteFavorites(favorites);
                    helper.MergeAddFavorites(favorites);
                    helper.MergeUpdateFavorites(favorites);
                    // The copy is built inside the task and saved under the favorites lock.
                    Task.Run(() =>
                        {
                            List<FavoriteCategory> favoriteCategories = new List<FavoriteCategory>();
                            foreach (FavoriteCategory cate in favorites)
                            {
                                favoriteCategories.Add(cate);
                            }
                            helper.SaveFavorites(favoriteCategories);
                        });
                }
            }
        }

        /// <summary>
        /// Removes from the caller's "My Favorites" and "Received Addresses" categories any item
        /// whose id matches one in SyncDeleteFavorites index 0 or index 1, respectively.
        /// </summary>
        private void MergeDeleteFavorites(IList<FavoriteCategory> favorites)
        {
            if (SyncDeleteFavorites.Count > 0 && favorites != null)
            {
                FavoriteCategory categoryOut = GetFavoriteCategory(favorites, FAVIRATE_CATEGORY_NAME);
                FavoriteCategory categoryIn = SyncDeleteFavorites[0];
                MeregeDeleteFavorite(categoryIn, categoryOut);


                FavoriteCategory categoryOutShare = GetFavoriteCategory(favorites, SHARED_CATEGORY_NAME);
                FavoriteCategory categoryInShare = SyncDeleteFavorites[1];
                MeregeDeleteFavorite(categoryInShare, categoryOutShare);
            }
        }

        /// <summary>
        /// Adds go to "My Favorites" through MergeAddFavorite, which matches by address and name.
        /// Received addresses go through MergeAddShareAddress, which matches by id.
        /// </summary>
        private void MergeAddFavorites(IList<FavoriteCategory> favorites)
        {
            if (SyncAddFavorites.Count == 0)
            {
                return;
            }
            FavoriteCategory categoryOut = GetFavoriteCategory(favorites, FAVIRATE_CATEGORY_NAME);
            FavoriteCategory categoryIn = SyncAddFavorites[0];
            MergeAddFavorite(categoryIn, categoryOut);


            FavoriteCategory categoryOutShare = GetFavoriteCategory(favorites, SHARED_CATEGORY_NAME);
            FavoriteCategory categoryInShare = SyncAddFavorites[1];
            MergeAddShareAddress(categoryInShare, categoryOutShare);
        }

        /// <summary>
        /// Updates are applied to each default category by id. Items with no match are not added.
        /// </summary>
        private void MergeUpdateFavorites(IList<FavoriteCategory> favorites)
        {
            if (SyncUpdateFavorites.Count > 0 && favorites != null)
            {
                FavoriteCategory categoryOut = GetFavoriteCategory(favorites, FAVIRATE_CATEGORY_NAME);
                FavoriteCategory categoryIn = SyncUpdateFavorites[0];
                MergeUpdateFavorite(categoryIn, categoryOut);


                FavoriteCategory categoryOutShare = GetFavoriteCategory(favorites, SHARED_CATEGORY_NAME);
                FavoriteCategory categoryInShare = SyncUpdateFavorites[1];
                MergeUpdateFavorite(categoryInShare, categoryOutShare);
            }
        }

        /// <summary>
        /// Returns the first category whose name matches case-insensitively, or null when none
        /// does.
        /// </summary>
        private FavoriteCategory GetFavoriteCategory(IList<FavoriteCategory> favorites, string name)
        {
            FavoriteCategory cate = null;
            foreach (FavoriteCategory category in favorites)
            {
                if (string.Compare(category.Name, name, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    cate = category;
                    break;
                }
            }
            return cate;
        }

        /// <summary>
        /// Nothing happens when either category is null or empty. The loop stops early once every
        /// local item has been removed.
        /// </summary>
        private void MeregeDeleteFavorite(FavoriteCategory favCategoryIn, FavoriteCategory favCategoryOut)
        {
            if (favCategoryIn != null && favCategoryOut != null && favCategoryIn.Items.Count > 0 && favCategoryOut.Items.Count > 0) 
            {
                foreach (SyncableItem item in favCategoryIn.Items)
                {
                    if (favCategoryOut.Items.Count == 0)
                    {
                        break;
                    }

                    // Ids are compared as parsed longs. An unparsable id becomes 0, so it matches
                    // the first local item whose id also parses to 0 or fails to parse.
                    long id = 0;
                    long.TryParse(item.Id, out id);
                    SyncableItem itemOut = FindSyncableItemWithId(favCategoryOut.Items, id);
                    if (itemOut != null)
                    {
                        favCategoryOut.Items.Remove(itemOut);
                    }
                }
            }
        }

        /// <summary>
        /// Finds the first item whose Id parses to the given value. For example, with ids "7", "x",
        /// "9" and id 0, the item "x" at i = 1 is returned, because i is not equal to length 3.
        /// </summary>
        private static SyncableItem FindSyncableItemWithId(IList<SyncableItem> items, long id)
        {
            int length = items.Count;
            int i = 0;
            for (i = 0; i < length; i++)
            {
                long aId = 0;
                long.TryParse(items[i].Id, out aId);
                if (aId == id)
                    break;
            }
            if (i != length)
            {
                return items[i];
            }

            return null;
        }

        /// <summary>
        /// A local match by address and name is overwritten only while it is not yet Synced. A
        /// Synced match is kept as it is, and an item with no match is appended.
        /// </summary>
        private void MergeAddFavorite(FavoriteCategory categoryIn, FavoriteCategory categoryOut)
        {
            if (categoryIn != null && categoryIn.Items.Count > 0)
            {
                foreach (SyncableItem item in categoryIn.Items)
                {
                    SyncableItem existItem = FindSyncableItem(item, categoryOut.Items);
                    if (existItem != null)
                    {
                        if (existItem.Status != SyncableStatus.Synced)
                        {
                            existItem.Status = item.Status;
                            existItem.Modified = item.Modified;
                            existItem.Created = item.Created;
                            existItem.Content = item.Content;
                            existItem.Id = item.Id;
                            existItem.HasRead = item.HasRead;
                        }
                    }
                    else
                    {
                        categoryOut.Items.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike MergeAddFavorite, this matches by id and overwrites a match whatever its status.
        /// Unmatched shared items are appended.
        /// </summary>
        private void MergeAddShareAddress(FavoriteCategory categoryIn, FavoriteCategory categoryOut)
        {
            if (categoryIn != null && categoryIn.Items.Count > 0)
            {
                foreach (SyncableItem item in categoryIn.Items)
                {
                    long aId = 0;
                    long.TryParse(item.Id, out aId);
      
                    SyncableItem existItem = FindSyncableItemWithId(categoryOut.Items, aId);
                    if (existItem != null)
                    {
                        existItem.Status = item.Status;
                        existItem.Modified = item.Modified;
                        existItem.Created = item.Created;
                        existItem.Content = item.Content;
                        existItem.Id = item.Id;
                        existItem.HasRead = item.HasRead;
                    }
                    else
                    {
                        categoryOut.Items.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first list item whose POI has the same address and whose name matches
        /// case-insensitively. It returns null for a null item, an item with null content, or an
        /// empty list.
        /// </summary>
        private SyncableItem FindSyncableItem(SyncableItem item, IList<SyncableItem> list)
        {
            SyncableItem syncItem = null;
            if (item != null && item.Content != null && list.Count > 0)
            {
                POI poi1 = item.Content as POI;

                foreach (SyncableItem aItem in list)
                {
                    POI poi2 = aItem.Content as POI;

                    if (poi2 != null && IsSameAddress(poi1.Address, poi2.Address) && string.Compare(poi1.Name, poi2.Name, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        syncItem = aItem;
                        break;
                    }
                }
            }

            return syncItem;
        }
        
        /// <summary>
        /// Both locations must be known and GetDistanceTo must return less than 2. Then the trimmed
        /// street, city, state, country and zip must each compare equal. If either location is
        /// unknown, the addresses never count as the same.
        /// </summary>
        private bool IsSameAddress(Address left, Address right)
        {
            if (left == null || right == null)
            {
                return false;
            }

            bool isSame = false;      

            if (!left.Location.IsUnknown && !right.Location.IsUnknown)
            {
                isSame = (left.Location.GetDistanceTo(right.Location) < 2);
            }

            if (isSame)
            {
                if (left.Street.Trim().CompareTo(right.Street.Trim()) != 0
                    || left.City.Trim().CompareTo(right.City.Trim()) != 0
                    || left.State.Trim().CompareTo(right.State.Trim()) != 0
                    || left.Country.Trim().CompareTo(right.Country.Trim()) != 0
                    || left.Zip.Trim().CompareTo(right.Zip.Trim()) != 0)
                {
                    isSame = false;
                }
            }

            return isSame;
        }

        /// <summary>
        /// Only items already present locally, matched by id, are overwritten. Updates with no
        /// match are dropped.
        /// </summary>
        private void MergeUpdateFavorite(FavoriteCategory CategoryIn, FavoriteCategory CategoryOut)
        {
            if (CategoryIn != null && CategoryIn.Items.Count > 0 && CategoryOut != null && CategoryOut.Items.Count > 0)
            {
                foreach (SyncableItem item in CategoryIn.Items)
                {
                    long aId = 0;
                    long.TryParse(item.Id, out aId);
                    SyncableItem existItem = FindSyncableItemWithId(CategoryOut.Items, aId);
                    if (existItem != null)
                    {
                        existItem.Status = item.Status;
                        existItem.Modified = item.Modified;
                        existItem.Created = item.Created;
                        existItem.Content = item.Content;
                        existItem.Id = item.Id;
                        existItem.HasRead = item.HasRead;
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same two paths as MergeFavorite. A non-empty RecentList from a full fetch
        /// replaces the caller's list. Otherwise deletes are applied before adds, and the result is
        /// saved on a background task.
        /// </summary>
        public static void MergeRecent(IList<SyncableItem> recents, FavoriteRecentHelper helper)
        {
         
            if (helper != null && helper.ResultStatus.IsSuccessful && recents != null)
            {
                if (helper.RecentList.Count > 0)
                {
                    recents.Clear();
                    foreach (SyncableItem item in helper.RecentList)
                    {
                        recents.Add(item);
                    }                    
                }
                else
                {
                    helper.MergeDeleteRecents(recents);
                    helper.MergeAddRecents(recents); 
                    Task.Run(()=>
                        {
                            List<SyncableItem> items = new List<SyncableItem>();
                            foreach (SyncableItem item in recents)
                            {
                                items.Add(item);
                            }
                            helper.SaveRecents(items);                           
                        });  
                }
            }
        }

        /// <summary>
        /// Removes the local recent whose id matches each server-deleted recent, and stops once the
        /// local list is empty.
        /// </summary>
        private void MergeDeleteRecents(IList<SyncableItem> recents)
        {
            if (SyncDeleteRecents.Count > 0 && recents != null && recents.Count > 0)
            {
                foreach (SyncableItem item in SyncDeleteRecents)
                {
                    if (recents.Count == 0)
                        break;

                    long id = 0;
                    long.TryParse(item.Id, out id);
                    SyncableItem itemOut = FindSyncableItemWithId(recents, id);
                    if (itemOut != null)
                    {
                        recents.Remove(itemOut);
                    }
                }
            }
        }

        /// <summary>
        /// Matches by address and name. A match takes the server's id, timestamps and content and
        /// is marked Synced, but its HasRead is not copied. Unmatched items are appended.
        /// </summary>
        private void MergeAddRecents(IList<SyncableItem> recents)
        {
            if (SyncAddRecents.Count > 0 && recents != null)
            {
                foreach (SyncableItem item in SyncAddRecents)
                {
                    SyncableItem existItem = FindSyncableItem(item, recents);
                    if (existItem != null)
                    {
                        existItem.Id = item.Id;
                        existItem.Modified = item.Modified;
                        existItem.Content = item.Content;
                        existItem.Created = item.Created;
                        existItem.Status = SyncableStatus.Synced;
                    }
                    else
                    {
                        recents.Add(item);
                    }
                }
            }
        }

        #endregion
    }
}
