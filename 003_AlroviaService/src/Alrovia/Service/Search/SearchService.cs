/*
 * Runs point-of-interest searches through PointOfInterestParser, keeps the paging position and
 * result caps for each instance, and holds category and airport caches that all instances share. A
 * caller sets Key, Category, Location and related properties, then calls SearchAsync; GetMoreAsync
 * continues from the stored position, and SortAsync starts again at zero with a new sort order.
 * Each search builds a parameter from the instance and sends it. Its task completes when the
 * parser raises SearchCompleted, and MergeResult then advances the position, caps the total,
 * inserts at most one sponsored item and sets the more-results and did-you-mean flags. Static
 * methods load hot categories, subcategories and airports on a worker thread into static
 * properties, which the category suggestion search reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using System.Device.Location;
using Alrovia.Foundation.Primitives;
using Alrovia.Service.Addressing;

namespace Alrovia.Service.Search
{
    public class SearchService
    {
        #region Constant
        /// <summary>
        /// Default page size, and the fallback whenever NumberOfResults is set below 1.
        /// </summary>
        private const int SEARCH_MAX_COUNT = 10;
        /// <summary>
        /// Upper bound on the server's reported total, so paging stops at 99 records even if the
        /// server reports more.
        /// </summary>
        private const int RESULT_MAX_COUNT = 99;
        /// <summary>
        /// Parent id given to the top level of SearchSubCategory, so a top-level entry whose id
        /// parses to -2 matches only when it is popular.
        /// </summary>
        private const long MORE_CATEGORY_ID = -2;
        private const int TIMEOUT = 60 * 1000;
        private int _numberOfResults;
        /// <summary>
        /// Index of the next record to request: reset to 0 by first and sort searches, advanced in
        /// MergeResult and clamped by CheckSearchEnd.
        /// </summary>
        private int _currentPos;
        #endregion

        #region public static property
        /// <summary>
        /// Shared by all instances and replaced as a whole by GetHotCategoriesAsync or
        /// LoadHotCategoryItems; its "more" entry receives the merged subcategories.
        /// </summary>
        public static IList<POICategory> HotCategory { get; private set; }
        public static IList<POI> Airports { get; set; }
        #endregion

        #region public property
        public int NumberOfResults
        {
            get
            {
                return _numberOfResults;
            }
            set
            {
                // Zero or negative values fall back to the default, e.g. 0 becomes 10 while 25
                // stays 25.
                _numberOfResults = value < 1 ? SEARCH_MAX_COUNT : value;
            }
        }
        public GeoPosition<GeoCoordinate> Location { get; set; }
        public string Key { get; set; }
        public POICategory Category { get; set; }
        public SortbyOption Sortby { get; set; }
        public bool IsAlongRoute { get; set; }
        public SearchAlongOption AlongRouteOption { get; set; }
        public string TransactionId { get; set; }
        public object SearchRequest { get; set; }
        /// <summary>
        /// Replaced by a new object on each completed search, so after GetMoreAsync it holds only
        /// the newest page.
        /// </summary>
        public SearchResult Results { get; private set; }
        #endregion

        #region public static method HotCategory
        /// <summary>
        /// The helper runs on a worker thread, and HotCategory is replaced only on success, so a
        /// failed refresh keeps the previous list.
        /// </summary>
        public async static Task<HotCategoryResult> GetHotCategoriesAsync(bool forceUpdate = false)
        {
            var result = await Task.Run(() =>
                    {
                        var helper = new HotCategoryHelper();
                        var ret = helper.GetHotCategories(forceUpdate);
                        return ret;
                    });

            if (result.IsSuccessful)
            {
                HotCategory = result.HotCategories;
            }

            return result;
        }
        #endregion

        #region public static method SubCategory
        /// <summary>
        /// Subcategories are stored only on success with a non-empty list, and only if HotCategory
        /// already has a "more" entry to hold them.
        /// </summary>
        public async static Task<SubCategoryResult> GetSubCategoriesAsync(bool forceUpdate = false)
        {
            var result = await Task.Run(() =>
            {
                var helper = new SubCategoryHelper();
                var ret = helper.GetSubCategory(forceUpdate);
                return ret;
            });

            if (result.IsSuccessful && result.SubCategory != null && result.SubCategory.SubCategories.Count > 0)
            {
                MergeToHotCategory(result.SubCategory);
            }
            
            return result;
        }
        #endregion

        #region public static method SearchCategorySuggestion
        /// <summary>
        /// Key must not be null, and an empty key returns an empty list; matches come from the
        /// cached "more" subcategories, or from a fresh fetch when that cache is empty.
        /// </summary>
        public async static Task<List<POICategory>> SearchCategorySuggestion(string key)
        {
            var result = new List<POICategory>();
            if (key.Length > 0)
            {
                Func<List<POICategory>> func = null;
                List<POICategory> categoyFolder = null;
                if (HotCategory != null && HotCategory.Count > 0)
                {
                    var moreCategory = FindMoreCategory();
                    if (moreCategory != null && moreCategory.SubCategories.Count > 0)
                    {
                        categoyFolder = moreCategory.SubCategories;
                    }
                }
                if (categoyFolder == null || categoyFolder.Count == 0)
                {
                    // This fetch also merges the subcategories into the cache, so later calls can
                    // skip it when a "more" entry exists.
                    var subCategoryResult = await GetSubCategoriesAsync();
                    if (subCategoryResult.IsSuccessful && subCategoryResult.SubCategory != null && subCategoryResult.SubCategory.SubCategories.Count() > 0)
                    {
                        categoyFolder = subCategoryResult.SubCategory.SubCategories;
                    }
                }

                if (categoyFolder != null && categoyFolder.Count > 0)
                {
                    // The tree is walked on a worker thread, and the same list is filled and
                    // returned.
                    result = await Task.Run(func ?? (func = () =>
                    {
                        SearchSubCategory(categoyFolder, key, MORE_CATEGORY_ID, result);
                        return result;
                    }));
                }
            }

            return result;
        }
        #endregion

        #region public static method GetAirportsAsync
        /// <summary>
        /// Airports is cached only when the call succeeds with at least one airport.
        /// </summary>
        public async static Task<AirportsResult> GetAirportsAsync(GeoCoordinate current = null)
        {
            var result = await Task.Run(() =>
            {
                var helper = new AirportsHelper();

                return helper.GetAirportsList(current);
            });

            if (result.IsSuccessful && result.Airports.Count > 0)
            {
                Airports = result.Airports;
            }

            return result;
        }
        #endregion

        #region static constructor
        /// <summary>
        /// Both caches start as empty lists, so the first reads find Count 0 before any load.
        /// </summary>
        static SearchService()
        {
            HotCategory = new List<POICategory>();
            Airports = new List<POI>();
        }
        #endregion

        #region constructor
        public SearchService()
        {
            NumberOfResults = SEARCH_MAX_COUNT;
            Key = null;
            Category = null;
            Sortby = SortbyOption.Default;
            IsAlongRoute = false;
            AlongRouteOption = SearchAlongOption.Ahead;
            Results = new SearchResult();
            Location = null;
            SearchRequest = null;
            _currentPos = 0;
            TransactionId = string.Empty;
        }
        #endregion


        #region public method SearchAsync
        /// <summary>
        /// Starts from the first record.
        /// </summary>
        public Task<SearchResult> SearchAsync() {
            return DoFirstSearch();
        }
        #endregion

        #region public method GetMoreAsync
        public Task<SearchResult> GetMoreAsync() {
            return DoMoreSearch();
        }
        #endregion

        #region public method SortAsync
        public Task<SearchResult> SortAsync(SortbyOption sortby) {
            return DoSortSearch(sortby);
        }
        #endregion

        #region public method SearchAirportsAsync
        /// <summary>
        /// Runs the blocking DoSearchAirports on a worker thread so the caller's thread is not held
        /// while it waits.
        /// </summary>
        public Task<AirportsResult> SearchAirportsAsync() {
            return Task.Run<AirportsResult>(() => {return this.DoSearchAirports();});
        }
        #endregion

        #region private method DoFirstSearch
        private Task<SearchResult> DoFirstSearch()
        {
            _currentPos = 0;
            return DoSearchAction(3008);
        }
        #endregion

        #region private method DoMoreSearch
        private Task<SearchResult> DoMoreSearch() {
            return DoSearchAction(3009);
        }
        #endregion

        #region private method DoSortSearch
        private Task<SearchResult> DoSortSearch(SortbyOption sortby) {
            // Sortby is set before DoSearchAction builds the parameter from this instance, and the
            // position resets so the new order is read from its start.
            this.Sortby = sortby;
            _currentPos = 0;
            return DoSearchAction(3009);
        }
        #endregion

        #region private method DoSearchAction
        /// <summary>
        /// The parameter's start index and count come from the paging state, and the returned task
        /// completes only when the parser raises SearchCompleted.
        /// </summary>
        private Task<SearchResult> DoSearchAction(int searchId) {
            var searchTaskSource = new TaskCompletionSource<SearchResult>();
            var resultParser = new PointOfInterestParser();
            var parameter = PointOfInterestParser.MakeSearchParameter(this,searchId);
            parameter.StartIndex = _currentPos;
            parameter.MaxNumber = NumberOfResults;

            // The handler is attached before SendSearchRequest so that a completion raised during
            // the send is not missed.
            resultParser.SearchCompleted += (sender, e) =>
            {
                var resultObject = sender as PointOfInterestParser;
                // A fresh result replaces the old one before the flags are copied, so a failed
                // search carries no data from the previous page.
                this.Results = new SearchResult(); 
                this.Results.IsSuccessful = resultObject.SearchAsyncResult.IsSuccessful;
                this.Results.Error = resultObject.SearchAsyncResult.Error;
                if (this.Results.IsSuccessful)
                {
                    this.MergeResult(resultObject);
                }
                // TrySetResult means that if the event fires again, only the first completion sets
                // the task.
                searchTaskSource.TrySetResult(Results);
            };

            object actionRequest = resultParser.SendSearchRequest(parameter);
            // History records Key when set, otherwise the category name; with neither, nothing is
            // recorded.
            if (string.IsNullOrEmpty(Key))
            {
                if (Category != null && !string.IsNullOrEmpty(Category.Name))
                {
                    SearchHistoryRecorder.Default.RecordSearchQuery(Category.Name, actionRequest);
                }
            }
            else
            {
                SearchHistoryRecorder.Default.RecordSearchQuery(Key, actionRequest);
            }
            return searchTaskSource.Task;
        }
        #endregion

        #region private method MergeResult
        private void MergeResult(PointOfInterestParser resultParser) {

            // The position advances first, so CheckSearchEnd, MergeAds and the HasMoreResult test
            // all see the post-page position.
            _currentPos = CalculateNextPos(resultParser);

            //pois
            HandlePOIResult(resultParser);

            //suggestions
            this.Results.suggestions = resultParser.SearchSuggestion;

            // When suggestions exist, their count replaces the capped server total.
            if (resultParser.SearchSuggestion.Count > 0)
            {
                this.Results.MaxAvailableCount = resultParser.SearchSuggestion.Count;
            }

            // The last item is checked because an ad is only inserted at the front; an identity
            // that fails to parse or parses to 0 marks the page as did-you-mean.
            this.Results.isDYM = false;
            if (Results.Content.Count > 0)
            {
                var last = Results.Content.Last();
                long tmp = 0;
                long.TryParse(last.Identity, out tmp);
                this.Results.isDYM = tmp == 0;
            }

            // E.g. position 20 with 35 available sets HasMoreResult; position 99 with 99 available
            // clears it.
            this.Results.HasMoreResult = _currentPos < this.Results.MaxAvailableCount;
            // Any suggestion forces did-you-mean and ends paging, whatever the position.
            if (Results.suggestions.Count > 0)
            {
                this.Results.isDYM = true;
                this.Results.HasMoreResult = false;
            }
        }
        #endregion

        #region private method HandlePOIResult
        private void HandlePOIResult(PointOfInterestParser resultParser)
        {
            // Without a server count, MaxAvailableCount keeps the value of the fresh SearchResult;
            // a count of 250 is capped to 99.
            var count = resultParser.MaxAvailableCount;
            if (count.HasValue)
            {
                Results.MaxAvailableCount = resultParser.MaxAvailableCount.Value;
                if (Results.MaxAvailableCount > RESULT_MAX_COUNT)
                {
                    Results.MaxAvailableCount = RESULT_MAX_COUNT;
                }
            }

            // Trimming runs before ads are merged, so only search items are removed.
            CheckSearchEnd(resultParser, Results.MaxAvailableCount);
            Results.Content = MergeAds(resultParser);
            FillDetailObject(Results.Content);
        }
        #endregion

        #region private method CheckSearchEnd
        /// <summary>
        /// make the _currentPos value same to server.
        /// </summary>
        /// <param name="resultParser">result object after parsing xml.</param>
        /// <param name="maxCount">Maximum number of records ready</param>
        private void CheckSearchEnd(PointOfInterestParser resultParser,int maxCount)
        {
            // E.g. position 100 after advancing and maxCount 99 on a 10-item page: remove is 1,
            // the last item is dropped and the position becomes 99; if remove exceeds the page
            // size, nothing is removed but the position is still clamped.
            if (_currentPos > maxCount)
            {
                var tmpResult = resultParser.SearchResult;
                if (tmpResult.Count > 0)
                {
                    int remove = _currentPos - maxCount;
                    if (remove <= resultParser.SearchResult.Count)
                    {
                        int startIndex = tmpResult.Count - remove;
                        int endIndex = tmpResult.Count - 1;
                        for (int i = endIndex; i >= startIndex; i--)
                        {
                            tmpResult.RemoveAt(i);
                        }
                    }
                }

                _currentPos = maxCount;
            }
        }
        #endregion

        #region private method FillDetailObject
        private void FillDetailObject(IList<POI> list)
        {
            if (list != null && list.Count > 0)
            {
                foreach (var item in list)
                {
                    // Identity must not be null; items with an empty identity get no Detail.
                    if (item.Identity.Length > 0)
                    {
                        item.Detail = new POIDetail(item);
                    }
                }
            }
        }
        #endregion

        #region private method MergeAds
        /// <summary>
        /// merge ads to searchresult
        /// </summary>
        /// <param name="resultParser"></param>
        /// <returns>search pois.</returns>
        private IList<POI> MergeAds(PointOfInterestParser resultParser)
        {
            // The parser's own list is returned and changed in place, not copied.
            var pois = resultParser.SearchResult;

            if (resultParser.SearchResult.Count > 0)
            {
                pois = resultParser.SearchResult;

                // merge advertisment objects
                if (resultParser.SearchAds.Count > 0)
                {
                    // The page number picks which ad to show so that ads rotate between pages:
                    // position 10 with page size 10 gives 1, which with 3 ads selects index 1.
                    var moreIdx = _currentPos / NumberOfResults;

                    var adsCount = resultParser.SearchAds.Count;
                    if (adsCount > 0)
                    {
                        var suggestIdx = moreIdx % adsCount;

                        resultParser.SearchAds[suggestIdx].AppendCategory("Sponsor");
                        pois.Insert(0, resultParser.SearchAds[suggestIdx]);
                    }
                }
            }

            return pois;
        }
        #endregion

        #region private method CalculateNextPos
        /// <summary>
        /// Advances by the page's item count, capped at NumberOfResults, plus the suggestion count;
        /// e.g. position 10 with 7 items and 2 suggestions gives 19.
        /// </summary>
        private int CalculateNextPos(PointOfInterestParser resultParser)
        {
            var resultPos = _currentPos;
            if (resultParser.SearchResult.Count > 0)
            {
                if (resultParser.SearchResult.Count < NumberOfResults)
                {
                    resultPos += resultParser.SearchResult.Count;
                }
                else
                {
                    resultPos += NumberOfResults;
                }
            }

            if (resultParser.SearchSuggestion.Count > 0)
            {
                resultPos += resultParser.SearchSuggestion.Count;
            }

            return resultPos;
        }
        #endregion

        #region private method DoSearchAirports
        /// <summary>
        /// Blocks the calling thread until the completion handler sets the event, then returns the
        /// filled result.
        /// </summary>
        private AirportsResult DoSearchAirports()
        {
            var result = new AirportsResult();
            var resultParser = new PointOfInterestParser();
            // Key is passed as the airport query.
            var parameter = PointOfInterestParser.MakeAirportsParameter(this, 3012, this.Key);
            using (ManualResetEventSlim done = new ManualResetEventSlim(false))
            {
                resultParser.SearchCompleted += (sender, e) =>
                {
                    var resultObject = sender as PointOfInterestParser;
                    result.IsSuccessful = resultObject.SearchAsyncResult.IsSuccessful;
                    result.Error = resultObject.SearchAsyncResult.Error;
                    if (result.IsSuccessful)
                    {
                        result.Airports = resultObject.SearchResult;
                    }
                    done.Set();
                };

                done.Reset();
                resultParser.SendSearchRequest(parameter);
                done.Wait();
            }

            return result;
        }
        #endregion

        #region private method MergeToHotCategory
        /// <summary>
        /// Replaces, rather than extends, the "more" entry's subcategory list; with no such entry
        /// the data is dropped.
        /// </summary>
        private static void MergeToHotCategory(POICategory poiCategory)
        {
            if (poiCategory != null)
            {
                var moreCategory = FindMoreCategory();
                if (moreCategory != null)
                {
                    moreCategory.SubCategories = poiCategory.SubCategories;
                }
            }
        }
        #endregion

        #region private method SearchSubCategory
        /// <summary>
        /// Recursive, case-insensitive substring match by name. Only SubPOICategory items and their
        /// children are visited; id -1 never matches but its children are still searched; children
        /// are searched with the parent's parsed id, and names already in result are skipped.
        /// </summary>
        private static void SearchSubCategory(List<POICategory> categoyFolder, string key, long parentId, List<POICategory> result)
        {
            if (categoyFolder.Count > 0)
            {
                foreach (var item in categoyFolder)
                {
                    SubPOICategory subItem = item as SubPOICategory;
                    if (subItem != null)
                    {
                        string curName = item.Name.ToUpper();
                        
                        long tmpId = 0;
                        long.TryParse(item.Id, out tmpId);
                        if (curName.Contains(key.ToUpper()) && tmpId != -1)
                        {
                            if (tmpId != parentId || subItem.IsPopular)
                            {
                                if (!FindItemInResult(item, result))
                                {
                                    result.Add(item);
                                }
                            }
                        }
                        if (item.SubCategories.Count > 0)
                        {
                            SearchSubCategory(item.SubCategories, key, tmpId, result);
                        }
                    }
                }
            }
        }
        #endregion

        #region private method FindItemInResult
        /// <summary>
        /// Names are compared with the default culture-sensitive, case-sensitive comparison.
        /// </summary>
        private static bool FindItemInResult(POICategory item,List<POICategory> result)
        {
            var target = result.Find(obj => {
                if(string.Compare(obj.Name,item.Name)==0)
                {
                    return true;
                }
                return false;
            });
            return null != target;
        }
        #endregion

        #region private method FindMoreCategory
        /// <summary>
        /// Scans from the end and returns the last entry whose Id does not parse to a non-zero
        /// number, or null if every Id does.
        /// </summary>
        private static POICategory FindMoreCategory()
        {
            POICategory moreCategory = null;
            if (HotCategory != null && HotCategory.Count > 0)
            {
                for (int i = HotCategory.Count - 1; i >= 0; i--)
                {
                    long key = 0;
                    long.TryParse(HotCategory[i].Id, out key);
                    if (key == 0)
                    {
                        moreCategory = HotCategory[i];
                        break;
                    }
                }
            }

            return moreCategory;
        }
        #endregion

        #region public method LoadHotCategoryItems
        /// <summary>
        /// Loads synchronously from local storage and keeps the existing list when nothing is
        /// loaded.
        /// </summary>
        public void LoadHotCategoryItems()
        {
            var helper = new HotCategoryHelper();
            var tmpHot = helper.LoadFromLocal();
            if (tmpHot != null)
            {
                HotCategory = tmpHot.HotCategories;
            }
        }
        #endregion
    }
}
