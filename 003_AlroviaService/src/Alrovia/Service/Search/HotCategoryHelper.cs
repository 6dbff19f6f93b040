/*
 * Keeps a locally cached list of hot POI categories and refreshes it from the server.
 * GetHotCategories loads the cache file under a shared static lock. When the list is empty or
 * forceUpdate is set, it fetches synchronously and returns the fetched list; otherwise it returns
 * the cached list and starts a background fetch. A fetch sends a protobuf sync request carrying
 * the cached version and blocks up to 70 seconds until the response or failure handler signals. A
 * parsed non-empty response is written to the file and replaces _hotCategoryRawData, while
 * _asyncResult holds the outcome of the latest fetch.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using ProtoBuf;

using com.alrovia.framework.protocol;

using Alrovia.Foundation.Network;
using Alrovia.Service.Search;

namespace Alrovia.Service.Search
{
    internal class HotCategoryHelper
    {
        /// <summary>
        /// Name of the cache file used by both ReadFile and SaveFile.
        /// </summary>
        private const string HOTCATEGORY_FILE_NAME = @"hotcategories.bin";

        /// <summary>
        /// Outcome of the most recent fetch. The handlers replace it rather than change it, so
        /// GetHotCategories reports whichever fetch finished last.
        /// </summary>
        private AsyncOperationResult _asyncResult;

        /// <summary>
        /// Last loaded or downloaded data; its Version goes into the next request.
        /// </summary>
        private HotCategoryData _hotCategoryRawData;

        internal HotCategoryHelper()
        {
            _asyncResult = new AsyncOperationResult();
            _hotCategoryRawData = new HotCategoryData();
        }

        #region GetAndSaveHotCategoryRequest

        internal HotCategoryResult GetHotCategories(bool forceUpdate = false)
        {
            HotCategoryResult hotCategoryReult = new HotCategoryResult();
            // Reloads from disk on every call and replaces any in-memory data, so the version sent
            // below comes from the file.
            _hotCategoryRawData = LoadFromLocal();
            if (_hotCategoryRawData.HotCategories.Count == 0 || forceUpdate)
            {
                // Blocking fetch. On success ParseDownloadResult replaces _hotCategoryRawData, so
                // the next line reads the new list; on failure or timeout the loaded list,
                // possibly empty, is returned.
                GetHotcategoryFromNetwork();
                hotCategoryReult.HotCategories = _hotCategoryRawData.HotCategories;
            }
            else
            {
                hotCategoryReult.HotCategories = _hotCategoryRawData.HotCategories;
                // Fire-and-forget refresh: the caller gets the cached list now, and new data is
                // saved for a later call. The error copied below therefore comes from an earlier
                // fetch, not this one.
                GetHotcategoryFromNetworkAsync();
            }

            // Success only means there are categories to return, even when the network fetch
            // failed.
            hotCategoryReult.IsSuccessful = hotCategoryReult.HotCategories.Count > 0;
            hotCategoryReult.Error = _asyncResult.Error;
            return hotCategoryReult;
        }

        private void GetHotcategoryFromNetworkAsync()
        {
            Task.Run(() => GetHotcategoryFromNetwork());
        }
        #endregion

        # region LoadFromFile
        /// <summary>
        /// Static, so reads and writes from all instances are serialized against one another.
        /// </summary>
        private static object _lock = new object();
        public HotCategoryData LoadFromLocal()
        {
            HotCategoryData result = null;
            lock (_lock)
            {
                result = ReadFromFile();
            }

            // ReadFromFile yields null for a missing or unreadable file; an empty HotCategoryData
            // is returned instead so callers never get null.
            if (result != null)
            {
                return result;
            }
            else
            {
                return new HotCategoryData();
            }
        }
        #endregion

        #region ReadFromFile
        private HotCategoryData ReadFromFile()
        {
            HotCategoryData result = null;
            try
            {
                // Any exception is swallowed and yields null. The as cast also yields null if the
                // stored object has another type.
                result = StorageFolders.CurrentLocale.ReadFile<HotCategoryData>(HOTCATEGORY_FILE_NAME) as HotCategoryData;
            }
            catch 
            {
            }

            return result;
        }
        #endregion

        #region SaveToFile
        private void SaveToLocal(HotCategoryData result)
        {
            lock (_lock)
            {
                WriteToFile(result);
            }
        }
        #endregion

        #region WriteToFile
        private void WriteToFile(HotCategoryData result)
        {
            try
            {
                // Write errors are ignored; ParseDownloadResult still updates the in-memory data
                // afterward.
                StorageFolders.CurrentLocale.SaveFile<HotCategoryData>(result, HOTCATEGORY_FILE_NAME);
            }
            catch
            {
            }
        }
        #endregion


        #region MakeRequest
        internal void GetHotcategoryFromNetwork()
        {
            ProtoCombinationSyncResourceReq protoSyncResourceReq = new ProtoCombinationSyncResourceReq();

            ProtoSyncResourceInfo protoSyncResourceInfo = new ProtoSyncResourceInfo();
            protoSyncResourceInfo.type = "HOT_POI_CATEGORY";
            // Sends the cached version, or "0" when nothing is cached.
            protoSyncResourceInfo.version.Add(GetVersion());
            protoSyncResourceReq.syncResourceInfo.Add(protoSyncResourceInfo);

            MemoryStream stream = new MemoryStream();
            Serializer.Serialize<ProtoCombinationSyncResourceReq>(stream, protoSyncResourceReq);

            MakeRequest(DataUtil.ExtractContentFromStream(stream));
        }

        private string GetVersion()
        {
            // An empty Version becomes "0"; a cached Version of "12" is sent as "12".
            if (_hotCategoryRawData.Version.Length > 0)
            {
                return _hotCategoryRawData.Version;
            }
            else
            {
                return "0";
            }
        }

        private void MakeRequest(byte[] resource)
        {
            // The event turns the callback-based request into a blocking call for the caller.
            ManualResetEventSlim done = new ManualResetEventSlim(false);
            HttpCServerRequest request = new HttpCServerRequest();
            request.Context = resource;
            request.ActionID = "CombinationSyncResource";
            request.RequestID = 3010;
            // Both handlers close over this request and the event, and act only when the sender's
            // RequestID matches.
            request.Responsed += (sender, e) => { HandleResponsed(request, sender, e, done); };
            request.Failed += (sender, e) => { HandleError(request, sender, done, e); };
            request.Send();
            // Waits at most 70 seconds. On timeout it returns with _asyncResult and the data
            // unchanged.
            done.Wait(new TimeSpan(0, 0, 70));
        }

        private void HandleError(HttpCServerRequest request, object sender, ManualResetEventSlim done, NetworkErrorArgs e)
        {
            HttpCServerRequest req = sender as HttpCServerRequest;
            if (req != null && req.RequestID == request.RequestID)
            {
                // A fresh object carrying the network error, so a result from an earlier fetch is
                // not altered.
                _asyncResult = new AsyncOperationResult();
                _asyncResult.Error = e.Error;
                _asyncResult.IsSuccessful = false;
                done.Set();
            }
        }

        private void HandleResponsed(HttpCServerRequest request, object sender, NetworkResponseArgs e, ManualResetEventSlim done)
        {
            HttpCServerRequest req = sender as HttpCServerRequest;
            if (req != null && req.RequestID == request.RequestID)
            {
                // Marked successful before parsing, so a null Result or a different action ID
                // counts as success with no data change.
                _asyncResult = new AsyncOperationResult() { IsSuccessful = true };
                int checkResult;
                if (e.Result != null)
                {
                    checkResult = 0;
                    try
                    {
                        // checkResult is passed by ref to both helpers but not inspected
                        // afterward.
                        var actionId = ProtoBufUtility.GetActionId(e.Result, ref checkResult);
                        var protoData = ProtoBufUtility.GetProtoData(e.Result, ref checkResult);

                        if (actionId == "CombinationSyncResource")
                        {
                            ParseDownloadResult(protoData);
                            _asyncResult.IsSuccessful = true;
                        }
                    }
                    catch
                    {
                        // Any parse exception marks failure; the cached data and file stay as they
                        // were.
                        _asyncResult.IsSuccessful = false;
                    }
                }
                // Set on every matching response, including a null Result, to release the waiting
                // thread.
                done.Set();
            }
        }

        private void ParseDownloadResult(byte[] response)
        {
            // An empty payload, a missing hotCategory or no usable items all leave the existing
            // data untouched.
            if (response.Count() > 0)
            {
                MemoryStream stream = new MemoryStream(response);
                ProtoSyncResourceResp protoSyncResourceResp = Serializer.Deserialize<ProtoSyncResourceResp>(stream);
                if (protoSyncResourceResp.hotCategory != null)
                {
                    ProtoHotPoiCategoryCollection categoryCollectioin = protoSyncResourceResp.hotCategory;
                    if (categoryCollectioin.hotCategories.Count > 0)
                    {
                        List<POICategory> hotCategoryList = new List<POICategory>();
                        ParseHotCategory(categoryCollectioin.hotCategories, hotCategoryList);
                        if (hotCategoryList.Count > 0)
                        {
                            HotCategoryData result = new HotCategoryData();
                            result.HotCategories = hotCategoryList;
                            result.Version = categoryCollectioin.version;
                            // Saved first, then adopted in memory, so the new version goes out
                            // with the next request.
                            SaveToLocal(result);
                            _hotCategoryRawData = result;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Recurses through ParseEachItem for sub-categories, so the output nesting mirrors the
        /// server's.
        /// </summary>
        private void ParseHotCategory(IList<ProtoHotPoiCategory> inHotCategories, IList<POICategory> outHotCategories)
        {
            if (inHotCategories.Count > 0)
            {
                foreach (ProtoHotPoiCategory item in inHotCategories)
                {
                    ParseEachItem(item, outHotCategories);
                }
            }
        }

        private void ParseEachItem(ProtoHotPoiCategory item, IList<POICategory> hotCategoryList)
        {
            // Null items are skipped rather than added.
            if (item != null && hotCategoryList != null)
            {
                POICategory hotcategory = new POICategory();
                hotcategory.Id = item.id.ToString();
                hotcategory.Name = item.name;
                if (item.imageId != null && item.imageId.Length > 0)
                {
                    ParseImagePath(item.imageId, hotcategory);
                }

                // SubCategories is never null; it stays empty for leaf items.
                hotcategory.SubCategories = new List<POICategory>();
                if (item.subHotCategories.Count > 0)
                {
                    ParseHotCategory(item.subHotCategories, hotcategory.SubCategories);
                }

                hotCategoryList.Add(hotcategory);

            }
        }

        private void ParseImagePath(string path, POICategory item)
        {
            // "a,b" gives focus a and unfocus b, and "a" uses a for both. Three or more parts
            // leave both images unset.
            string[] paths = path.Split(',');
            if (paths.Length == 2)
            {
                item.FocusImage = paths[0];
                item.UnfocusImage = paths[1];
            }
            else if (paths.Length == 1)
            {
                item.FocusImage = paths[0];
                item.UnfocusImage = paths[0];
            }
        }
        #endregion
    }
}
