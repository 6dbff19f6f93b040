/*
 * Holds the state of one search, exposed through the static Current, and routes the service's
 * results to the next page. Creating a session replaces Current, so most methods read and write
 * Current rather than the instance they run on. A search runs through SearchbyDYMRequest, which
 * builds a fresh session, awaits the searching popup and then calls HandleSearchResult. That
 * method uses the result count and the first item's Identity to choose a POI detail page, an
 * address detail page, the POI list, or a did-you-mean selection list. Choosing a suggestion in
 * that list starts SearchbyDYMRequest again with the suggestion's own request.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Microsoft.Phone.Controls;
using Alrovia.Foundation.Primitives;
using Alrovia.Service.Search;
using Alrovia.UI.Addressing;
using Alrovia.UI.Application;
using Alrovia.Service.Navigation;

namespace Alrovia.UI.Search
{
    class SearchSession
    {
        /// <summary>
        /// Process-wide current session, replaced by every constructor call, so an older instance's
        /// methods still act on whichever session was created last.
        /// </summary>
        public static SearchSession Current { get; set; }
        public SearchService SearchSvr { get; set;}
        public string LinkedPageName {get;set;}
        public SearchAlongPageType SearchAlongPageType {get;set;}
        public SearchAlongOption SearchAlongOptions { get; set; }
        public POI SearchAlongOri {get;set;}
        public POI SearchAlongDes {get;set;}
        public Route SearchAlongRoute { get; set; }
        public POICategory Category {get;set;}
        public string SearchKey { get; set; }
        public SortbyOption Sortby {get;set;}
        public bool HasResult {get;set;}
        public SearchingPopup SearchingPop { get; set; }
        public POI NearbyPOI { get; set; }
        public bool IsPintoStart { get; set; }
        public object SearchRequest { get; set; }
        public string TransactionId { get; set; }
        public AlroviaPhonePage ParentPage { get; set; }
        public bool IsSearchCanceled {get;set;}
        public bool IsFuzzySearch { get; set; }
        /// <summary>
        /// Registers itself as Current and defaults sorting to distance; any session built earlier
        /// stops being Current at this point.
        /// </summary>
        public SearchSession()
        {
            SearchSession.Current = this;
            Sortby = SortbyOption.Distance;
        }
        /// <summary>
        /// Navigates to LinkedPageName relative to the app root; a null name does nothing.
        /// </summary>
        public void Start()
        {
            if (LinkedPageName != null)
            {
                PhoneApplicationFrame frame = System.Windows.Application.Current.RootVisual as PhoneApplicationFrame;
                AlroviaPhonePage page=frame.Content as AlroviaPhonePage;
                Uri uri=new Uri(LinkedPageName, UriKind.Relative);
                // If the frame already shows the target page, the page is asked to refresh instead
                // of being navigated to again.
                if (page.NavigationService.Source == uri)
                {
                    page.Refresh();
                    return;
                }
                page.NavigationService.Navigate(new Uri(LinkedPageName, UriKind.Relative));
            }
        }
        /// <summary>
        /// Copies route origin, destination, options and route from prevsession into Current and
        /// marks Current as a search-along session. The origin also becomes NearbyPOI. A null
        /// prevsession leaves Current unchanged.
        /// </summary>
        private void CopySearchAlongParam(SearchSession prevsession)
        {
            if (prevsession != null)
            {
                SearchSession.Current.SearchAlongOri = prevsession.SearchAlongOri;
                SearchSession.Current.SearchAlongDes = prevsession.SearchAlongDes;
                SearchSession.Current.SearchAlongOptions = prevsession.SearchAlongOptions;
                SearchSession.Current.SearchAlongPageType = SearchAlongPageType.SearchAlong;
                SearchSession.Current.NearbyPOI = prevsession.SearchAlongOri;
                SearchSession.Current.SearchAlongRoute = prevsession.SearchAlongRoute;
            }
        }
        public void RestorePrevSessionInfo(SearchSession prevsession)
        {
            // Context is carried over only when Current already has a ParentPage, since that
            // page's navigation source decides what is copied.
            if (prevsession != null&&SearchSession.Current.ParentPage!=null)
            {
                if (prevsession.SearchAlongPageType == SearchAlongPageType.SearchAlong)
                {
                    string sourceUri = SearchSession.Current.ParentPage.NavigationService.Source.OriginalString;
                    // Search-along parameters are kept only when the search starts from the
                    // search-along page or the POI list; from anywhere else the new session keeps
                    // its own values.
                    if (sourceUri == PageUri.SearchAlongPage || sourceUri == PageUri.POIListPage)
                    {
                        CopySearchAlongParam(prevsession);
                    }
                    return;
                }
                else if (prevsession.SearchAlongPageType == SearchAlongPageType.SearchNearby)
                {
                    string sourceUri = SearchSession.Current.ParentPage.NavigationService.Source.OriginalString;
                    // For a nearby search only the nearby POI is carried over, and only from the
                    // search-along page.
                    if (sourceUri == PageUri.SearchAlongPage)
                    {
                        SearchSession.Current.NearbyPOI=prevsession.NearbyPOI;
                    }
                }
            }
        }
        public void HandleSearchResult()
        {
            // A missing service, result or content ends handling silently, with no message and no
            // navigation.
            if (SearchSession.Current.SearchSvr == null || SearchSession.Current.SearchSvr.Results==null ||SearchSession.Current.SearchSvr.Results.Content == null)
            {
                return;
            }
            SearchResult result = SearchSession.Current.SearchSvr.Results;
            if (!result.IsSuccessful)
            {
                SearchSession.Current.ParentPage.ShowMessagePopup(result.Error.Message, string.Empty);
                //refresh home page when search error
                if (SearchSession.Current.ParentPage.GetType() == typeof(Home.HomePage)
                   || SearchSession.Current.ParentPage.GetType() == typeof(Home.ScoutHomePage))
                {
                    SearchSession.Current.ParentPage.Refresh();
                }
                return;
            }
            // Identity is parsed as a long: a nonzero value marks the item as a POI, while zero or
            // a string that does not parse (TryParse then leaves value at 0) marks it as a plain
            // address. For example, Identity "4021" gives 4021 and opens POI detail, while an
            // empty Identity gives 0 and opens address detail.
            long value = 0;
            if (1 == (result.Content.Count))
            {
                long.TryParse(result.Content[0].Identity, out value);
                if (0 != value)
                {
                    POIDetailSession.Current = new POIDetailSession();
                    POIDetailSession.Current.FromType = POIDetailFromType.OneBoxSearch;
                    POIDetailSession.Current.POI = result.Content[0];
                    POIDetailSession.Current.POIIndex = string.Empty;
                    POIDetailSession.Current.GoToPOIDetailPage();
                }
                else
                {
                    // Logs the single-address pick with the search's transaction id before opening
                    // address detail.
                    Alrovia.Service.Logging.SearchResultLogInfo logdata = new Alrovia.Service.Logging.SearchResultLogInfo();
                    logdata.Poi = result.Content[0];
                    logdata.TransactionId = SearchSession.Current.TransactionId;
                    logdata.Label = result.Content[0].Address.FormatAddress(true);
                    Alrovia.Service.Logging.MISLogService.ReportSelectOneAddress(Alrovia.Service.Logging.MISLogType.SelectOneAddress, logdata);
                    Alrovia.UI.Addressing.AddrDetailSession.Current = new Alrovia.UI.Addressing.AddrDetailSession();
                    Alrovia.UI.Addressing.AddrDetailSession.Current.DetailAddress = result.Content[0];
                    Alrovia.UI.Addressing.AddrDetailSession.Current.ShowAddrDetailPage();
                }

            }
            // With several results, POIs go to the list page through Start and addresses go to a
            // did-you-mean selection list; only the first item's Identity is checked for the whole
            // set.
            if (1 < (result.Content.Count))
            {
                long.TryParse(result.Content[0].Identity, out value);
                if (0 != value)
                {
                    // LinkedPageName must be set before Start, which reads it to navigate.
                    SearchSession.Current.HasResult = true;
                    SearchSession.Current.LinkedPageName = PageUri.POIListPage;
                    SearchSession.Current.Start();
                }
                else
                {
                    ShowMultiAddressInDYM(result);
                }
            }
            else
            {
                // Reached for zero or one result; only an empty result that has suggestions opens
                // the suggestion list.
                if (result.Content.Count == 0 && result.suggestions.Count >0)
                {
                    ShowMultiSuggestionInDYM(result);
                }
            }
        }
        /// <summary>
        /// Starts a fresh search for key with a prebuilt request; a null searchRequest does
        /// nothing. Being async void, it returns to the caller at the first await, and exceptions
        /// are not passed back to that caller.
        /// </summary>
        public async void SearchbyDYMRequest(string key, object searchRequest)
        {
            if (searchRequest != null)
            {
                AlroviaPhonePage basePage = SearchSession.Current.ParentPage;
                if (basePage != null)
                {
                    // The base page's application bar is switched with false before the search and
                    // with true after it, bracketing the await.
                    SearchDisplayHelper.DisableBaseApplicationbar(basePage, false);
                }
                // The previous session is kept so its location and route context can seed the new
                // one, whose constructor replaces Current.
                var tempSession = SearchSession.Current;
                SearchSession.Current = new SearchSession();
                SearchSession.Current.NearbyPOI = new Alrovia.Foundation.Primitives.POI();
                // The search centre is the previous nearby POI's location, or the map's default
                // centre when there was none.
                if (null != tempSession.NearbyPOI)
                {
                    SearchSession.Current.NearbyPOI.Address.Location = tempSession.NearbyPOI.Address.Location;
                }
                else
                {
                    SearchSession.Current.NearbyPOI.Address.Location = Alrovia.UI.Search.MapCenter.Default.MapCenterLocation;
                }
                SearchSession.Current.SearchSvr = new SearchService();
                SearchSession.Current.SearchingPop = new SearchingPopup();
                SearchSession.Current.SearchRequest = searchRequest;
                SearchSession.Current.ParentPage = basePage;
                SearchSession.Current.SearchKey = key;
                SearchSession.Current.IsFuzzySearch = true;
                // A suggestion picked during a search along a route stays tied to that route.
                if (tempSession.SearchAlongPageType == Alrovia.UI.Search.SearchAlongPageType.SearchAlong)
                {
                    CopySearchAlongParam(tempSession);
                }
                // Control returns here once the popup's search finishes; HandleSearchResult then
                // reads the outcome from Current's SearchSvr.
                await SearchSession.Current.SearchingPop.SearchAsync();
                if (SearchSession.Current.ParentPage != null)
                {
                    SearchDisplayHelper.DisableBaseApplicationbar(SearchSession.Current.ParentPage, true);
                }
                // A cancelled search skips result handling entirely, so no page opens.
                if(!SearchSession.Current.IsSearchCanceled)
                {
                    this.HandleSearchResult();
                }
            }
        }
        /// <summary>
        /// show multiple address results from server side did you mean
        /// </summary>
        /// <param name="result"></param>
        private void ShowMultiAddressInDYM(SearchResult result)
        {
            // Logs the did-you-mean result count, query text and search centre before the
            // selection page opens.
            Alrovia.Service.Logging.SearchResultLogInfo dymLogInfo = new Alrovia.Service.Logging.SearchResultLogInfo();
            dymLogInfo.Count = result.Content.Count.ToString();
            dymLogInfo.TransactionId = SearchSession.Current.TransactionId;
            dymLogInfo.Label = SearchSession.Current.SearchKey;
            dymLogInfo.Poi = SearchSession.Current.NearbyPOI;
            Alrovia.Service.Logging.MISLogService.ReportDYMResults(Alrovia.Service.Logging.MISLogType.DYMResults, dymLogInfo); 

            // A new mediator holds the candidate addresses and the selection page; the Next call
            // at the end starts its flow.
            AddressSelectMediator.Current = new AddressSelectMediator();
            AddressSelectMediator.Current.ItemsForSelection = result.Content;
            PageInfo info = new PageInfo();

            info.PageUri = PageUri.SelectOneAddrPage;
            info.Title = StringResource.GetString ("IDS_SEARCH");
            AddressSelectMediator.Current.AppendPage(info);

            AddressSelectMediator.Current.POISelectCompleted = (selector, args) =>
            {
                if (AddressSelectMediator.Current.AddressSelected != null)
                {
                    // The chosen address is found by reference among the results so its position
                    // can be logged; if none matches, index stays "0".
                    string index = "0";
                    for (int i = 0; i < result.Content.Count; i++) 
                    {
                        if (AddressSelectMediator.Current.AddressSelected == result.Content[i])
                        {
                            index = i.ToString();
                            break;
                        }
                    }
                    Alrovia.Service.Logging.SearchResultLogInfo resultInfo = new Alrovia.Service.Logging.SearchResultLogInfo();
                    resultInfo.Poi = AddressSelectMediator.Current.AddressSelected;
                    resultInfo.TransactionId = SearchSession.Current.TransactionId;
                    resultInfo.Index = index;
                    Alrovia.Service.Logging.MISLogService.ReportSelectOneAddress(Alrovia.Service.Logging.MISLogType.SelectOnePOI, resultInfo);
                    AddrDetailSession.Current = new AddrDetailSession();
                    AddrDetailSession.Current.DetailAddress = AddressSelectMediator.Current.AddressSelected;
                    AddrDetailSession.Current.ShowAddrDetailPage();
                    // Here rollback happens only after a selection, once address detail has been
                    // requested.
                    AddressSelectMediator.Current.RollbackToCurrent();
                }
            };
            AddressSelectMediator.Next();
        }
        /// <summary>
        /// Shows server suggestions as selectable rows and runs the chosen suggestion as a new
        /// search.
        /// </summary>
        private void ShowMultiSuggestionInDYM(SearchResult result)
        {
            Alrovia.Service.Logging.SearchResultLogInfo dymLogInfo = new Alrovia.Service.Logging.SearchResultLogInfo();
            dymLogInfo.Count = result.Content.Count.ToString();
            if (Current!=null)
                dymLogInfo.TransactionId = SearchSession.Current.TransactionId;
            dymLogInfo.Label = SearchSession.Current.SearchSvr.Key;
            Alrovia.Service.Logging.MISLogService.ReportDYMResults(Alrovia.Service.Logging.MISLogType.SuggestDYMResults, dymLogInfo); 
            // Each suggestion becomes a placeholder POI whose street holds the display label, so
            // the address selection page can list it. The dictionary maps each placeholder back to
            // its suggestion index; for three suggestions the placeholders map to 0, 1 and 2.
            var suggestRequestList = new System.Collections.Generic.Dictionary<POI, int>();
            IList<POI> suggestions = new System.Collections.Generic.List<POI>();
            for (int i = 0; i < result.suggestions.Count; i++)
            {
                POI poi = new POI();
                suggestRequestList[poi] = i;
                poi.Address.Street = result.suggestions[i].DisplayLabel;
                suggestions.Add(poi);
            }
            AddressSelectMediator.Current = new AddressSelectMediator();
            AddressSelectMediator.Current.ItemsForSelection = suggestions;
            PageInfo info = new PageInfo();
            info.PageUri = PageUri.SelectOneAddrPage;
            info.Title = StringResource.GetString ("IDS_SEARCH");
            AddressSelectMediator.Current.AppendPage(info);

            AddressSelectMediator.Current.POISelectCompleted = (selector, args) =>
            {
                if (AddressSelectMediator.Current.AddressSelected != null)
                {
                    int index = 0;
                    // When the selected item is not a key, TryGetValue leaves index at 0, so the
                    // first suggestion is the one logged.
                    suggestRequestList.TryGetValue(AddressSelectMediator.Current.AddressSelected,out index);
                    Alrovia.Service.Logging.SearchResultLogInfo resultInfo = new Alrovia.Service.Logging.SearchResultLogInfo();
                    resultInfo.Poi = AddressSelectMediator.Current.AddressSelected;
                    resultInfo.TransactionId = SearchSession.Current.TransactionId;
                    resultInfo.Index = index.ToString();
                    Alrovia.Service.Logging.MISLogService.ReportClickSuggestion(new Alrovia.Service.Logging.SuggestionLogInfo(){Suggestion = result.suggestions[index].DisplayLabel, TransactionId=SearchSession.Current.TransactionId});
                    if(suggestRequestList.Count>index)
                    {
                        // The suggestion's own request is sent, and its result goes through
                        // HandleSearchResult again, which can lead to another suggestion list.
                        this.SearchbyDYMRequest(result.suggestions[index].DisplayLabel,result.suggestions[index].SearchRequest);
                    }
                }
                // Unlike the address list, this rollback runs even when nothing was selected.
                AddressSelectMediator.Current.RollbackToCurrent();
            };
            AddressSelectMediator.Next();
        }
    }
}
