/*
 * Wraps a loading popup around the search service held in SearchSession.Current. Each search call
 * shows the popup with a loading text, awaits the service, rewrites the result's error state and
 * then dismisses the popup. The constructor makes sure the session has a transaction id before any
 * search runs. SearchAsync copies the session's request settings onto the service, while
 * GetMoreAsync and SorybyAsync call that same service object without setting anything else on it.
 * FormatErrorString decides whether a reply counts as a usable result and supplies the message
 * shown when it does not.
 */
using System;
using System.Threading.Tasks;
using Alrovia.Service.Search;
using Alrovia.UI.Controls;

namespace Alrovia.UI.Search
{
    internal class SearchingPopup : LoadingPopup
    {
        public SearchingPopup()
            : base("")
        {
            // An existing id is kept, so a reused session sends the same id again. A new id comes
            // from the current POI model's search transaction id or, when there is no model, from
            // the current tick count as a string.
            if (string.IsNullOrEmpty(SearchSession.Current.TransactionId))
            {
                if (POIModel.Current != null)
                {
                    SearchSession.Current.TransactionId = POIModel.Current.SearchTransactionId;
                }
                else
                {
                    SearchSession.Current.TransactionId = DateTime.Now.Ticks.ToString();
                }
            }
        }

        public async Task<SearchResult> SearchAsync()
        {
            // Without a service nothing is shown and null is returned, so callers must handle a
            // null result.
            var svr = SearchSession.Current.SearchSvr;
            if (svr == null)
            {
                return null;
            }

            LoadingText = StringResource.GetString("IDS_LOADING");
            Show();
            // A prebuilt request takes precedence, and the session's category, along-route
            // options, key and sort order are then not copied. The location and transaction id
            // below apply in both cases.
            if (SearchSession.Current.SearchRequest != null)
            {
                svr.SearchRequest = SearchSession.Current.SearchRequest;
            }
            else
            {
                if (SearchSession.Current.Category != null)
                {
                    svr.Category = SearchSession.Current.Category;
                }
                if (SearchSession.Current.SearchAlongPageType == SearchAlongPageType.SearchAlong)
                {
                    svr.AlongRouteOption = SearchSession.Current.SearchAlongOptions;
                    // IsAlongRoute is true only for the Ahead option, while the other along-route
                    // options still set AlongRouteOption.
                    svr.IsAlongRoute = svr.AlongRouteOption == SearchAlongOption.Ahead;
                }
                if (SearchSession.Current.SearchKey != null)
                {
                    svr.Key = SearchSession.Current.SearchKey;
                }
                svr.Sortby = SearchSession.Current.Sortby;
            }

            // The nearby POI's location is used only when it is known; otherwise svr.Location
            // keeps whatever value it already held.
            if (SearchSession.Current.NearbyPOI != null
                && !SearchSession.Current.NearbyPOI.Address.Location.IsUnknown)
            {
                svr.Location = new System.Device.Location.GeoPosition<System.Device.Location.GeoCoordinate>()
                {
                    Location = SearchSession.Current.NearbyPOI.Address.Location,
                };
            }

            if (!string.IsNullOrEmpty(SearchSession.Current.TransactionId))
            {
                svr.TransactionId = SearchSession.Current.TransactionId;
            }

            var result = await svr.SearchAsync();

            if (result != null)
            {
                FormatErrorString(ref result);
            }

            Dismiss();

            return result;
        }

        public async Task<SearchResult> GetMoreAsync()
        {
            if (SearchSession.Current == null || SearchSession.Current.SearchSvr == null)
            {
                return null;
            }
            LoadingText = StringResource.GetString("IDS_LOADING");
            Show();
            var result = await SearchSession.Current.SearchSvr.GetMoreAsync();
            if (null != result)
            {
                FormatErrorString(ref result);
            }
            Dismiss();
            return result;
        }

        public async Task<SearchResult> SorybyAsync(SortbyOption sortby)
        {
            if (SearchSession.Current == null || SearchSession.Current.SearchSvr == null)
            {
                return null;
            }
            // The new sort order is stored in the session before the request, so a later
            // SearchAsync without a prebuilt request sends it too.
            SearchSession.Current.Sortby = sortby;
            LoadingText = StringResource.GetString("IDS_LOADING");
            Show();
            var result = await SearchSession.Current.SearchSvr.SortAsync(sortby);
            if (null != result)
            {
                FormatErrorString(ref result);
            }
            Dismiss();
            return result;
        }


        /// <summary>
        /// A successful reply with neither content nor suggestions is turned into a failure whose
        /// message names the category, or the search key when no category is set. A successful
        /// reply that has content or suggestions marks the session as having a result. Any failed
        /// reply gets the service-connection message in place of whatever message it carried.
        /// </summary>
        private void FormatErrorString(ref SearchResult poiresult)
        {
            if (poiresult.IsSuccessful)
            {
                if (poiresult.Content == null || poiresult.Content.Count == 0)
                {
                    if (poiresult.suggestions == null || poiresult.suggestions.Count == 0)
                    {
                        poiresult.IsSuccessful = false;
                        string name = null;
                        if (SearchSession.Current.Category != null)
                        {
                            name = SearchSession.Current.Category.Name;
                        }
                        else
                        {
                            name = SearchSession.Current.SearchKey;
                        }
                        poiresult.Error.Message = string.Format(StringResource.GetString("IDS_MESSAGE_NOMATCH_FOUND"), name);
                    }
                    else
                    {
                        SearchSession.Current.HasResult = true;
                    }
                }
                else
                {
                    SearchSession.Current.HasResult = true;
                }
            }
            else
            {
                poiresult.IsSuccessful = false;
                poiresult.Error.Message = StringResource.GetString("IDS_MESSAGE_SERVICECONNECT_ERROR");
            }
        }
    }
}
