/*
 * Wraps a point-of-interest service proxy for three kinds of asynchronous requests (reverse
 * geocoding, address autocompletion used to validate an address, and POI search) and turns its
 * callbacks into result properties and .NET events. Each Send method stores its request id in one
 * shared field, registers this object as a listener and hands the request to the proxy. The
 * matching callback checks the incoming request id against that field, unregisters, fills a result
 * property and raises the event, so handlers read results from properties rather than from event
 * arguments. Only one request is tracked at a time, because each send overwrites the id. Static
 * helpers at the end build SearchParameter objects from search settings.
 */
using System;
using System.Collections.Generic;
using System.Device.Location;
using Tn.NavSdk.Events.CX;
using Tn.NavSdk.Services.CX;
using Alrovia.Service.Search;
using Alrovia.Foundation.Primitives;
using Alrovia.Foundation.Network;
using Alrovia.Foundation.IO;
using Address = Alrovia.Foundation.Primitives.Address;

namespace Alrovia.Service.Addressing
{
    /// <summary>
    /// Settings for one POI search, read by SendSearchRequest. Nullable members left null leave the
    /// matching request field untouched; StartIndex and MaxNumber are always written, so they
    /// default to 0 unless set.
    /// </summary>
    class SearchParameter
    {
        public int SearchId { get; set; }
        public SearchType? SearchType { get; set; }
        public SearchEntryMode? SearchEntryMode { get; set; }
        public SortBy? Sortby { get; set; }
        public SearchMode? SearchMode { get; set; }
        public int? CategoryId { get; set; }
        public int StartIndex { get; set; }
        public int MaxNumber { get; set; }
        public String Query { get; set; }       
        /// <summary>
        /// Used only when present and not unknown; it then becomes the near-POI location of the
        /// request.
        /// </summary>
        public GeoPosition<GeoCoordinate> Position { get; set; }        
        /// <summary>
        /// When set, this existing request object is reused and changed in place instead of
        /// building a new one.
        /// </summary>
        public PoiSearchRequest Request { get; set; }      
        public String TransactionId { get; set; }
    }

    /// <summary>
    /// Listens for proxy callbacks and exposes the outcome of the most recent request through
    /// properties and events.
    /// </summary>
    class PointOfInterestParser : PointOfInterestListener
    {
        #region Fields
        /// <summary>
        /// Id of the request currently awaited; shared by all three request kinds. Callbacks whose
        /// request id differs are ignored, so a response to an earlier request is dropped once a
        /// newer one has been sent.
        /// </summary>
        private int _searchId = -1;
        #endregion Fields

        #region Field for Reverse Geocoding
        public int SearchId { get { return _searchId; } }
        public event EventHandler ReverseGeocodeCompleted;
        public ReverseGeocodingResult ReverseGeocodingResult { get; set; }
        #endregion

        #region Fields for AC-Request
        /// <summary>
        /// A single autocomplete match whose matching score is below this value is rejected by
        /// IsValidACRResult.
        /// </summary>
        private float _minACEMatchingRate = 0.1f; // The ACE matching rate setting
        /// <summary>
        /// Used as the error id when that single-match check fails.
        /// </summary>
        private string _lowMatchingErrorCode = "lowMatchingRateError"; //The ACE low-matching error message
        public event EventHandler ValidateAddressCompleted;
        public GeocodingResult ValidAddressResult { get;  private set; }
        #endregion

        #region Field for Search
        public event EventHandler SearchCompleted;
        public IList<POI> SearchResult { get; private set; }
        public IList<POI> SearchAds { get; private set; }
        public IList<SuggestionItem> SearchSuggestion { get; private set; }
        public AsyncOperationResult SearchAsyncResult { get; private set; }
        public int? MaxAvailableCount { get; private set; }
        #endregion


        #region Construct
        /// <summary>
        /// The lists start empty so readers never see null before the first search completes; each
        /// search response then replaces them with new lists.
        /// </summary>
        public PointOfInterestParser()
        {
            SearchResult = new List<POI>();
            SearchAds = new List<POI>();
            SearchSuggestion = new List<SuggestionItem>();
        }
        #endregion


        #region Methods
        private void Initialize()
        {
            // Registration happens just before each request is sent and is undone in whichever
            // matching callback arrives first.
            PointOfInterestServiceProxy.addListener(this);
        }

        private void Uninitialize()
        {
            PointOfInterestServiceProxy.removeListener(this);
        }

        /// <summary>
        /// Sends a reverse geocode request for the given coordinates; the answer arrives through
        /// onReverseGeocodeResponse or onReverseGeocodeError, which then raise
        /// ReverseGeocodeCompleted.
        /// </summary>
        public void SendReverseGeocodeRequest(double lat, double lon, int searchId)
        {
            ClientLog.GetInstance().AddLog("[PointOfInterrest]lat=" + lat + " lon=" + lon, 
                                            "SendReverseGeocodeRequest", 
                                            "c:\\EC\\Tn7xWP8\\RC\\trunk\\SampleNav\\1066199\\Components\\Alrovia.Service\\Addressing\\PointOfInterestParser.cs", 89);

            // Stored before sending so the callback, which may arrive at any time after the proxy
            // call, can be matched.
            _searchId = searchId;

            ReverseGeocodeRequest request = new ReverseGeocodeRequest();
            Tn.NavSdk.Events.CX.Location requestLocation = new Tn.NavSdk.Events.CX.Location();
            requestLocation.setLatitude(lat);
            requestLocation.setLongitude(lon);
            request.setLoc(requestLocation);
            request.setRequestId(_searchId);

            // Registered after the request is built and before it is sent, so no callback for this
            // id can arrive before the listener is in place.
            Initialize();

            PointOfInterestServiceProxy.reverseGeocode(request);
        }

        /// <summary>
        /// Validates an address by sending it as an autocomplete request; the outcome ends up in
        /// ValidAddressResult and is signalled by ValidateAddressCompleted.
        /// </summary>
        public void SendValidateAddressRequest(Address location, int searchId)
        {
            // The id is replaced even when no request is sent, so any earlier pending request
            // stops being matched.
            _searchId = searchId;

            Tn.NavSdk.Events.CX.Address partialAddress = PointOfInterestHelper.ConvertAddress2NavsdkAddress(location);
            // If the address cannot be converted, nothing is sent, no listener is registered and
            // no completion event will follow.
            if (partialAddress != null)
            {
                AutocompleteAddressRequest request = new AutocompleteAddressRequest();
                request.setPartialAddress(partialAddress);
                request.setRequestId(searchId);

                Initialize();

                PointOfInterestServiceProxy.autocompleteAddress(request);
            }
        }

        /// <summary>
        /// Fills a POI search request from the parameters, sends it and returns the request object
        /// so the caller can keep it, for example to store it as the SearchRequest of a later
        /// search.
        /// </summary>
        public object SendSearchRequest(SearchParameter search)
        {
            PoiSearchRequest request = new PoiSearchRequest();
            // Reusing the given request keeps all fields it already holds; only the values set
            // below overwrite them.
            if (search.Request != null)
            {
                request = search.Request;
            }

            request.setRequestId(search.SearchId);
            _searchId = search.SearchId;

            if (search.SearchType != null)
            {
                request.setSearchType(search.SearchType.Value);
            }

            if (search.SearchEntryMode != null)
            {
                request.setSearchEntryMode(search.SearchEntryMode.Value);
            }

            if (search.Sortby != null)
            {
                request.setSortBy(search.Sortby.Value);
            }

            if (search.SearchMode != null)
            {
                request.setSearchMode(search.SearchMode.Value);
            }

            if (search.CategoryId != null)
            {
                request.setCategoryToSearch(search.CategoryId.Value);
            }

            // Written unconditionally, so a parameter object with default values asks for index 0
            // and a maximum of 0 results.
            request.setFirstResultIndex(search.StartIndex);
            request.setMaxNumberOfResults(search.MaxNumber);

            if (search.Query != null)
            {
                request.setQueryString(search.Query);
            }

            // An unknown location carries no usable coordinates, so the request gets no near POI
            // and the search is not anchored to a position.
            if (search.Position != null && !search.Position.Location.IsUnknown)
            {
                PointOfInterest near_poi = new PointOfInterest();
                Tn.NavSdk.Events.CX.Location navSDKLocation = new Tn.NavSdk.Events.CX.Location();
                navSDKLocation.setLatitude(search.Position.Location.Latitude);
                navSDKLocation.setLongitude(search.Position.Location.Longitude);
                navSDKLocation.setAltitude(search.Position.Location.Altitude);
                near_poi.setLocation(navSDKLocation);
                request.setNearPoi(near_poi);
            }

            // Empty and null ids are both skipped, leaving any id already on a reused request.
            if (!string.IsNullOrEmpty(search.TransactionId))
            {
                request.setRelatedTransactionId(search.TransactionId);
            }

            Initialize();

            PointOfInterestServiceProxy.poiSearch(request);
            return request;
        }
        #endregion


        /// <summary>
        /// Handles a failed autocomplete request: builds an unsuccessful GeocodingResult carrying
        /// the error code and, when present, the error text.
        /// </summary>
        public void onAutocompleteAddressError(AutocompleteAddressError cxEvent)
        {
            ClientLog.GetInstance().AddLog( "[PointOfInterestParser] onAutocompleteAddressError",
                "onAutocompleteAddressError",
                "c:\\EC\\Tn7xWP8\\RC\\trunk\\SampleNav\\1066199\\Components\\Alrovia.Service\\Addressing\\PointOfInterestParser.cs", 
                196);


            // Checking hasRequestId first avoids comparing against a default id when the event
            // carries none.
            if (cxEvent.hasRequestId() && _searchId == cxEvent.getRequestId())
            {
                // The listener is removed before handlers run, so a handler may start a new
                // request and register again.
                Uninitialize();
                ClientLog.GetInstance().AddLog("Search ID = " + _searchId + " Error Code : " + cxEvent.getError(),
                    "onAutocompleteAddressError",
                    "c:\\EC\\Tn7xWP8\\RC\\trunk\\SampleNav\\1066199\\Components\\Alrovia.Service\\Addressing\\PointOfInterestParser.cs", 
                    202);


                ValidAddressResult = new GeocodingResult
                {
                    IsSuccessful = false
                };
                // The error code is always copied; the message only when the event has one, so
                // Message can stay unset.
                ValidAddressResult.Error.Id = cxEvent.getError().ToString();
                if (cxEvent.hasErrorString())
                {
                    ValidAddressResult.Error.Message = cxEvent.getErrorString();
                }
                
                // Trigger events
                if (ValidateAddressCompleted != null)
                {
                    ValidateAddressCompleted(this, new EventArgs());
                }

            }
        }

        /// <summary>
        /// Handles a successful autocomplete response: the result counts as valid only if it passes
        /// the single-match score check and yields at least one converted address.
        /// </summary>
        public void onAutocompleteAddressResponse(AutocompleteAddressResponse cxEvent)
        {
            ClientLog.GetInstance().AddLog("[PointOfInterestParser] onAutocompleteAddressResponse",
                "onAutocompleteAddressResponse",
                "c:\\EC\\Tn7xWP8\\RC\\trunk\\SampleNav\\1066199\\Components\\Alrovia.Service\\Addressing\\PointOfInterestParser.cs", 
                224);

            if (cxEvent.hasRequestId() && cxEvent.getRequestId() == _searchId)
            {
                Uninitialize();

                ClientLog.GetInstance().AddLog("Search ID = " + _searchId + " MatchCount : " + cxEvent.matchesCount(),
                    "onAutocompleteAddressResponse",
                    "c:\\EC\\Tn7xWP8\\RC\\trunk\\SampleNav\\1066199\\Components\\Alrovia.Service\\Addressing\\PointOfInterestParser.cs", 
                    230);

                // For example, one match with score 0.05 fails the check against 0.1 and gives an
                // error result with the low-matching error id; with score 0.5, or with two
                // matches, the addresses are parsed.
                if (IsValidACRResult(cxEvent))
                {
                    // Valid results
                    List<Address> addresses = ParseACResult(cxEvent);
                    ValidAddressResult = new GeocodingResult
                    {
                        IsSuccessful = true
                    };
                    ValidAddressResult.Result = addresses;
                    // A response with no usable addresses is reported as unsuccessful but carries
                    // no error id.
                    if (addresses.Count == 0)
                    {
                        ValidAddressResult.IsSuccessful = false;
                    }
                }
                else
                {
                    // Invalid result
                    ValidAddressResult = new GeocodingResult
                    {
                        IsSuccessful = false
                    };
                    ValidAddressResult.Error.Id = _lowMatchingErrorCode;
                }

                // Trigger events
                if (ValidateAddressCompleted != null)
                {
                    ValidateAddressCompleted(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Converts each match to an Address, skipping null matches and matches whose POI cannot be
        /// converted, so the list may be shorter than matchesCount.
        /// </summary>
        List<Address> ParseACResult(AutocompleteAddressResponse cxEvent)
        {
            var retValue = new List<Address>();

            // The match count is read once, when the loop starts.
            for (int i = cxEvent.matchesCount(), n = 0; n < i; ++n)
            {
                PoiSearchResult result = cxEvent.getMatches(n);
                if (result != null)
                {
                    PointOfInterest poi = result.getPoi();
                    Address validAddress = PointOfInterestHelper.ConvertPOI2Address(poi);
                    if (validAddress != null)
                    {
                        retValue.Add(validAddress);
                    }
                }
            }
            return retValue;
        }

        /// <summary>
        /// Only a response with exactly one match is tested; zero or several matches always pass,
        /// and a single match without a score also passes.
        /// </summary>
        bool IsValidACRResult(AutocompleteAddressResponse cxEvent)
        {
            bool retValue = true;
            if (cxEvent.matchesCount() == 1)
            {
                // If there's only one match result, ensure that it passes the ACE matching test.
                PoiSearchResult matchedResult = cxEvent.getMatches(0);
                if (matchedResult != null && matchedResult.getPoi().getAddress().hasMatchingScore()
                    && matchedResult.getPoi().getAddress().getMatchingScore() < _minACEMatchingRate)
                {
                    retValue = false;
                }
            }
            return retValue;
        }

        /// <summary>
        /// Handles a failed POI search: builds an unsuccessful SearchAsyncResult and copies the
        /// error text and code only when the event carries them.
        /// </summary>
        public void onPoiSearchError(PoiSearchError cxEvent)
        {
            if (cxEvent.hasRequestId() && _searchId == cxEvent.getRequestId())
            {
                // SearchResult, SearchAds and SearchSuggestion are not cleared here, so after an
                // error they still hold the previous search's lists.
                Uninitialize();
                SearchAsyncResult = new AsyncOperationResult {
                    IsSuccessful = false
                };

                if (cxEvent.hasErrorString())
                {
                    SearchAsyncResult.Error.Message = cxEvent.getErrorString();
                }
                if (cxEvent.hasError())
                {
                    SearchAsyncResult.Error.Id = cxEvent.getError().ToString();
                }

                //raise event
                if (SearchCompleted != null)
                {
                    SearchCompleted(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Handles a successful POI search: replaces the result, ad and suggestion lists and the
        /// total count, then raises SearchCompleted.
        /// </summary>
        public void onPoiSearchResponse(PoiSearchResponse cxEvent)
        {
       
            ClientLog.GetInstance().AddLog("[PointOfInterestParser] onPoiSearchResponse",
                "onPoiSearchResponse",
                "c:\\EC\\Tn7xWP8\\RC\\trunk\\SampleNav\\1066199\\Components\\Alrovia.Service\\Addressing\\PointOfInterestParser.cs", 
                336);

            if (cxEvent.hasRequestId() && _searchId == cxEvent.getRequestId())
            {
                Uninitialize();
                
                // All result properties are filled before the event is raised so handlers can read
                // them at once.
                ParseGeneralResult(cxEvent);

                ParseAdsResult(cxEvent);

                ParseSuggestion(cxEvent);

                // Total number of results the service reports as available, which may exceed the
                // number returned in this page.
                MaxAvailableCount = cxEvent.getTotalAvailableResults();
                
                SearchAsyncResult = new AsyncOperationResult
                {
                    IsSuccessful = true
                };
                //raise event
                if (SearchCompleted != null)
                {
                    SearchCompleted(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Handles a failed reverse geocode: builds an unsuccessful ReverseGeocodingResult with the
        /// error code and, when present, the message.
        /// </summary>
        public void onReverseGeocodeError(ReverseGeocodeError cxEvent)
        {
            if (cxEvent.hasRequestId() && _searchId == cxEvent.getRequestId())
            {
                Uninitialize();
                this.ReverseGeocodingResult = new ReverseGeocodingResult 
                {
                    IsSuccessful = false
                };
                this.ReverseGeocodingResult.Error.Id = cxEvent.getError().ToString();
                if (cxEvent.hasErrorString())
                {
                    this.ReverseGeocodingResult.Error.Message = cxEvent.getErrorString();
                }

                //raise event
                if (ReverseGeocodeCompleted != null)
                {
                    ReverseGeocodeCompleted(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Handles a reverse geocode answer; a POI in the response is converted to the result
        /// address.
        /// </summary>
        public void onReverseGeocodeResponse(ReverseGeocodeResponse cxEvent)
        {
            if (cxEvent.hasRequestId() && _searchId == cxEvent.getRequestId())
            {
                Uninitialize();
                this.ReverseGeocodingResult = new ReverseGeocodingResult 
                {
                    IsSuccessful = true
                };
                if (cxEvent.hasPoi())
                {
                    var poi = cxEvent.getPoi();
                    this.ReverseGeocodingResult.Result = PointOfInterestHelper.ConvertPOI2Address(poi);

                    //raise events
                    if (ReverseGeocodeCompleted != null)
                    {
                        ReverseGeocodeCompleted(this, new EventArgs());
                    }
                }
                else if (ReverseGeocodeCompleted != null)
                {
                    this.ReverseGeocodingResult.IsSuccessful = false;
                    ReverseGeocodeCompleted(this, new EventArgs());
                }
            }
        }

        public void onSearchSuggestion(Tn.NavSdk.Events.CX.SearchSuggestion cxEvent)
        {
           
        }

        /// <summary>
        /// Rebuilds SearchSuggestion from the response; each suggestion keeps its label and, if it
        /// has one, the follow-up search request and its near POI converted to a POI.
        /// </summary>
        void ParseSuggestion(PoiSearchResponse cxEvent)
        {
            int resultCount = cxEvent.suggestionCount();
            // A new list is assigned rather than clearing the old one, so a list obtained from an
            // earlier search keeps its contents.
            SearchSuggestion = new List<SuggestionItem>();
            if (resultCount > 0)
            {
                for (int i = 0; i < resultCount; ++i)
                {
                    var sugguest = cxEvent.getSuggestion(i);
                    var sItem = new SuggestionItem();
                    sItem.DisplayLabel = sugguest.getDisplayLabel();
                    
                    if (sugguest.hasSearchRequest())
                    {    
                        sItem.SearchRequest = sugguest.getSearchRequest();
                        // The near POI is read from the suggestion's request only when that
                        // request is non-null and has one.
                        if (sItem.SearchRequest != null && sugguest.getSearchRequest().hasNearPoi())
                        {
                            sItem.NearPOI = PointOfInterestHelper.ConvertPointOfInterest2POI(sugguest.getSearchRequest().getNearPoi());
                        }
                    }
                    SearchSuggestion.Add(sItem);
                }
            }
        }

        /// <summary>
        /// Rebuilds SearchAds from the sponsored results, skipping entries without a POI and
        /// copying an entry's short message into OrganicAds.
        /// </summary>
        void ParseAdsResult(PoiSearchResponse cxEvent)
        {
            int resultCount = cxEvent.sponsoredResultsCount();
            SearchAds = new List<POI>();
            if (resultCount > 0)
            {
                for (int i = 0; i < resultCount; ++i)
                {
                    SponsoredResult result = cxEvent.getSponsoredResults(i);
                    if (result.hasPoi())
                    {
                        var poi = PointOfInterestHelper.ConvertPointOfInterest2POI(result.getPoi());
                        if (result.hasShortMessage())
                        {
                            poi.OrganicAds = result.getShortMessage();
                        }
                        SearchAds.Add(poi);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds SearchResult from the organic results, skipping entries without a POI; the
        /// order of the response is kept.
        /// </summary>
        void ParseGeneralResult(PoiSearchResponse cxEvent)
        {
            int resultCount = cxEvent.resultsCount();
            SearchResult = new List<POI>();
            if (resultCount > 0)
            {
                for (int i = 0; i < resultCount; ++i)
                {
                    var result = cxEvent.getResults(i);
                    if (result.hasPoi())
                    {
                        SearchResult.Add(PointOfInterestHelper.ConvertPointOfInterest2POI(result.getPoi()));
                    }
                }
            }
        }
        #region Extensions

        /// <summary>
        /// Maps search-service settings to a SearchParameter; StartIndex and MaxNumber are not set
        /// here and stay 0 unless the caller assigns them.
        /// </summary>
        internal static SearchParameter MakeSearchParameter(SearchService search, int id)
        {
            SearchParameter sp = new SearchParameter
            {
                SearchId = id,
                SearchType = CalculateType(search),
                SearchEntryMode = CalculateEntryMode(search),
                Sortby = CalculateSortby(search),
                SearchMode = CalculateMode(search),
                CategoryId = CalCulateCategoryId(search),
                Query = CalculateKey(search),
                Position = search.Location,
                Request = search.SearchRequest as PoiSearchRequest,
                TransactionId = search.TransactionId
            };

            return sp;
        }

        /// <summary>
        /// Turns an empty key into null, so SendSearchRequest leaves the query string unset.
        /// </summary>
        static string CalculateKey(SearchService search)
        {
            string retValue = null;
            if (search.Key != null && search.Key.Length > 0)
            {
                retValue = search.Key;
            }
            return retValue;
        }

        /// <summary>
        /// A category whose id does not parse still yields a value: "42" gives 42, while "abc"
        /// gives 0 because TryParse sets the out value to 0 on failure.
        /// </summary>
        static int? CalCulateCategoryId(SearchService search)
        {
            int? retValue = null;
            if (search.Category != null)
            {
                int id = 0;
                int.TryParse(search.Category.Id, out id);
                retValue = id;
            }
            return retValue;
        }

        /// <summary>
        /// Along-route searches use the Ahead option to search only ahead, and every other option
        /// to search the full route; other searches use Normal.
        /// </summary>
        static SearchMode? CalculateMode(SearchService search)
        {
            SearchMode? retValue = null;
            if (search.IsAlongRoute)
            {
                if (search.AlongRouteOption == SearchAlongOption.Ahead)
                {
                    retValue = SearchMode.AlongRouteAhead;
                }
                else
                {
                    retValue = SearchMode.AlongRouteFull;
                }
            }
            else
            {
                retValue = SearchMode.Normal;
            }
            return retValue;
        }

        /// <summary>
        /// Maps the service's sort option one to one; any option not listed falls back to Default.
        /// </summary>
        static SortBy? CalculateSortby(SearchService search)
        {
            SortBy? retValue = SortBy.Default;
            switch (search.Sortby)
            {
                case SortbyOption.Default:
                    retValue = SortBy.Default;
                    break;
                case SortbyOption.Distance:
                    retValue = SortBy.Distance;
                    break;
                case SortbyOption.Rating:
                    retValue = SortBy.Rating;
                    break;
                case SortbyOption.Popularity:
                    retValue = SortBy.Popularity;
                    break;
                case SortbyOption.Relevance:
                    retValue = SortBy.Relevance;
                    break;
                case SortbyOption.Price:
                    retValue = SortBy.Price;
                    break;
                default:
                    break;
            }
            return retValue;
        }

        /// <summary>
        /// A search without a stored request is key-only; with a stored request the entry mode
        /// stays null and the reused request keeps its own.
        /// </summary>
        static SearchEntryMode? CalculateEntryMode(SearchService search)
        {
            SearchEntryMode? retValue = null;
            if (search.SearchRequest == null)
            {
                retValue = SearchEntryMode.EntryModeKeyOnly;
            }
            return retValue;
        }

        /// <summary>
        /// A category makes it a category search; otherwise a general search.
        /// </summary>
        static SearchType? CalculateType(SearchService search)
        {
            SearchType? retValue = null;
            if (search.Category != null)
            {
                retValue = SearchType.CategorySearch;
            }
            else
            {
                retValue = SearchType.General;
            }
            return retValue;
        }

        /// <summary>
        /// Builds parameters for an in-app suggestion search with fixed type, entry mode, sort and
        /// mode, and no category or stored request.
        /// </summary>
        internal static SearchParameter MakeSuggestParameter(Suggestion search, int id, string key)
        {
            SearchParameter sp = new SearchParameter
            {
                SearchId = id,
                SearchType = SearchType.InAppSuggest,
                SearchEntryMode = SearchEntryMode.EntryModeKeyOnly,
                Sortby = SortBy.Default,
                SearchMode = SearchMode.Normal,
                CategoryId = null,
                Query = key,
                Position = search.Location,
                Request = null,
                TransactionId = search.TransactionId
            };

            return sp;
        }

        /// <summary>
        /// Builds parameters for an airport search; TransactionId is left null here, so
        /// SendSearchRequest does not set a related transaction id.
        /// </summary>
        internal static SearchParameter MakeAirportsParameter(SearchService search, int id, string key)
        {
            SearchParameter sp = new SearchParameter
            {
                SearchId = id,
                SearchType = SearchType.AirportSearch,
                SearchEntryMode = SearchEntryMode.EntryModeKeyOnly,
                Sortby = SortBy.Default,
                SearchMode = SearchMode.Normal,
                CategoryId = null,
                Query = key,
                Position = search.Location,
                Request = null
            };

            return sp;
        }

        #endregion
    }    
}
