/*
 * Keeps an in-memory, newest-first list of recent searches, each a key paired with a request
 * object, and persists it to an application storage file. Constructing the recorder (the shared
 * Default instance included) reads the file and turns each stored SearchHistoryData into a
 * HistoryItem holding a rebuilt PoiSearchRequest. RecordSearchQuery moves or adds entries at the
 * front and trims the list to ten. SaveAllSearchHistories converts only the PoiSearchRequest
 * entries back into SearchHistoryData and writes them, so other request types live only in memory.
 * The two Build methods map in opposite directions and must be kept field-for-field in step.
 */
using Tn.NavSdk.Events.CX;
using System.Collections.Generic;
using Alrovia.Foundation.Primitives;

namespace Alrovia.Service.Search
{
    /// <summary>
    /// Flat copy of a PoiSearchRequest for storage; enum-valued request fields are kept as their
    /// int values and cast back when loaded.
    /// </summary>
    public class SearchHistoryData
    {
        public int SearchId { get; set; }
        public int SearchType { get; set; }
        public int SearchEntryMode { get; set; }
        public int Sortby { get; set; }
        public int SearchMode { get; set; }
        public int CategoryId { get; set; }
        public int StartIndex { get; set; }
        public int MaxNumber { get; set; }
        public string Query { get; set; }
        public POI Nearpoi { get; set; }
        public string TransactionId { get; set; }

        /// <summary>
        /// Identifies the history entry; it is copied to and from HistoryItem.Key and is not part
        /// of the request itself.
        /// </summary>
        public string Key { get; set; }
    }

    public class HistoryItem
    {
        public string Key { get; set; }
        /// <summary>
        /// Typed as object, but only PoiSearchRequest values are written to the file.
        /// </summary>
        public object SearchRequest { get; set; }
    }

    /// <summary>
    /// helper class for record the current search string and others.
    /// </summary>
    public class SearchHistoryRecorder
    {
        private  List<HistoryItem> _historyList { get; set; }
        /// <summary>
        /// Created at type initialization, so the history file is read the first time the type is
        /// used.
        /// </summary>
        public static SearchHistoryRecorder Default { get; set; } = new SearchHistoryRecorder();

        /// <summary>
        /// define the max number of the recorded items.
        /// </summary>
        private int MAXHISTORYCOUNT = 10;
        private string SEARCH_HISROTY_FILE = "SearchHistory.bin";

        public SearchHistoryRecorder()
        {
            _historyList = new List<HistoryItem>();
            // Entries come back in saved order, which is newest first because recording always
            // inserts at index 0.
            LoadAllSearchHistories();
        }

        private void LoadAllSearchHistories()
        {
            // A null result leaves the list empty; null entries inside a non-null list are
            // skipped.
            List<SearchHistoryData> dataItems = StorageFolders.Application.ReadFile<List<SearchHistoryData>>(SEARCH_HISROTY_FILE) as List<SearchHistoryData>;
            if (dataItems != null)
            {
                for (int i = 0; i < dataItems.Count; i++)
                {
                    SearchHistoryData item = dataItems[i];
                    if (item != null)
                    {
                        _historyList.Add(BuildSearchHistoryItem(item));
                    }
                }
            }
        }

        /// <summary>
        /// Moves the key to the front. Example: with [A,B,C], recording B gives [B,A,C]; with ten
        /// entries and a new key K, the entry at index 9 is dropped and K goes to index 0, so the
        /// count stays ten.
        /// </summary>
        public void RecordSearchQuery(string key, object searchObject)
        {
            if (_historyList != null)
            {
                for (int i = 0; i < _historyList.Count; i++)
                {
                    // Only the first entry with an equal key is removed, so re-recording a key
                    // replaces that entry instead of adding a second one.
                    if (string.Compare(key, _historyList[i].Key) == 0)
                    {
                        _historyList.RemoveAt(i);
                        break;
                    }
                }

                HistoryItem item = new HistoryItem();
                item.Key = key;
                item.SearchRequest = searchObject;

                // Duplicate removal has already run, so re-recording an existing key on a full
                // list drops it to nine and no other entry is lost.
                if (_historyList.Count >= MAXHISTORYCOUNT)
                {
                    _historyList.RemoveAt(MAXHISTORYCOUNT - 1);
                    _historyList.Insert(0, item);
                }
                else
                {
                    _historyList.Insert(0, item);
                }
            }
        }

        /// <summary>
        /// Returns the live list, not a copy, so changes made by callers are what a later save
        /// writes.
        /// </summary>
        public List<HistoryItem> GetAllSearchHisrories()
        {
            return _historyList;
        }

        public void SaveAllSearchHistories()
        {
            // With an empty list nothing is written, so the file keeps whatever it held before.
            if (_historyList != null && _historyList.Count>0)
            {
                List<SearchHistoryData> dataItems = new List<SearchHistoryData>();
                for (int i = 0; i < _historyList.Count; i++)
                {
                    // Entries whose request is not a PoiSearchRequest are left out of the saved
                    // file.
                    PoiSearchRequest request = _historyList[i].SearchRequest as PoiSearchRequest;
                    if (request != null)
                    {
                        dataItems.Add(BuildSearchHistoryData(_historyList[i]));
                    }
                }

                StorageFolders.Application.SaveFile<List<SearchHistoryData>>(dataItems, SEARCH_HISROTY_FILE);
            }
        }


        /// <summary>
        /// Expects SearchRequest to be a PoiSearchRequest, which SaveAllSearchHistories checks
        /// before calling; Nearpoi stays null when the request has no near POI.
        /// </summary>
        public SearchHistoryData BuildSearchHistoryData(HistoryItem historyItem)
        {
            SearchHistoryData item = new SearchHistoryData();
            PoiSearchRequest request = historyItem.SearchRequest as PoiSearchRequest;
            
            item.CategoryId=request.getCategoryToSearch();
            item.MaxNumber=request.getMaxNumberOfResults();
            if (request.getNearPoi()!=null)
            {
                item.Nearpoi = PointOfInterestHelper.ConvertPointOfInterest2POI(request.getNearPoi()); 
            }
            item.Query=request.getQueryString();
            item.SearchEntryMode=(int)request.getSearchEntryMode();
            item.SearchId=request.getRequestId();
            item.SearchMode=(int)request.getSearchMode();
            item.SearchType=(int)request.getSearchType();
            item.Sortby=(int)request.getSortBy();
            item.StartIndex=request.getFirstResultIndex();
            item.TransactionId=request.getRelatedTransactionId();
            item.Key = historyItem.Key;
            return item;
        }

        /// <summary>
        /// Inverse of BuildSearchHistoryData: every stored field goes through the matching setter,
        /// and the near POI is set only when one was stored.
        /// </summary>
        public HistoryItem BuildSearchHistoryItem(SearchHistoryData dataItem)
        {
            HistoryItem item = new HistoryItem();
            item.Key = dataItem.Key;
            PoiSearchRequest request = new PoiSearchRequest();

            request.setCategoryToSearch(dataItem.CategoryId);
            request.setMaxNumberOfResults(dataItem.MaxNumber);
            if (dataItem.Nearpoi!=null)
            {
                request.setNearPoi(PointOfInterestHelper.ConvertPOI2PointOfInterest(dataItem.Nearpoi));
            }
            request.setQueryString(dataItem.Query);
            request.setSearchEntryMode((SearchEntryMode)dataItem.SearchEntryMode);
            request.setRequestId(dataItem.SearchId);
            request.setSearchMode((SearchMode)dataItem.SearchMode);
            request.setSearchType((SearchType)dataItem.SearchType);
            request.setSortBy((SortBy)dataItem.Sortby);
            request.setFirstResultIndex(dataItem.StartIndex);
            request.setRelatedTransactionId(dataItem.TransactionId);
            item.SearchRequest=request;
            return item;
        }
    }
}
