namespace Alrovia.UI.Search
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using Microsoft.Phone.Controls;

    using Alrovia.Foundation.Primitives;
    using Alrovia.Service.Logging;
    using Alrovia.Service.Navigation;
    using Alrovia.Service.Search;
    using Alrovia.UI.Navigation;
    using Alrovia.UI.Share;

    using Microsoft.Phone.Tasks;

    /// <summary>
    /// Class POIModel.
    /// </summary>
    public class POIModel
    {
        /// <summary>
        /// Gets or sets the poi search result list.
        /// </summary>
        /// <value>The poi search result list.</value>
        public List<POI> POISearchResultList { get; set; }

        /// <summary>
        /// Gets or sets the current location.
        /// </summary>
        /// <value>The current location.</value>
        public POI CurrentLocation { get; set; }

        /// <summary>
        /// Gets or sets the type of the search sort.
        /// </summary>
        /// <value>The type of the search sort.</value>
        public SortbyOption SearchSortType { get; set; }

        /// <summary>
        /// Gets or sets the search key.
        /// </summary>
        /// <value>The search key.</value>
        public string SearchKey { get; set; }

        /// <summary>
        /// Gets or sets the search category.
        /// </summary>
        /// <value>The search category.</value>
        public int SearchCategory { get; set; }

        /// <summary>
        /// Gets or sets the type of the search along.
        /// </summary>
        /// <value>The type of the search along.</value>
        public SearchAlongOption SearchAlongType { get; set; }

        /// <summary>
        /// Gets or sets the search nearby poi.
        /// </summary>
        /// <value>The search nearby poi.</value>
        public POI SearchNearbyPOI { get; set; }
        /// <summary>
        /// Gets or sets the poi search request object.
        /// </summary>
        /// <value>The poi search request object.</value>
        public object POISearchRequestObject { get; set; }
        /// <summary>
        /// Gets or sets the querystring.
        /// </summary>
        /// <value>The querystring.</value>
        public string Querystring { get; set; }

        /// <summary>
        /// Gets or sets the maximum available poi result.
        /// </summary>
        /// <value>The maximum available poi result.</value>
        public int MaxAvailablePOIResult { get; set; }

        /// <summary>
        /// Gets or sets the current.
        /// </summary>
        /// <value>The current.</value>
        public static POIModel Current { get; set; }

        /// <summary>
        /// Gets or sets the current poi.
        /// </summary>
        /// <value>The current poi.</value>
        public POIListItem CurrentPOI { get; set; }

        /// <summary>
        /// Gets or sets the search along destpoi.
        /// </summary>
        /// <value>The search along destpoi.</value>
        public POI SearchAlongDesPOI { get; set; }

        /// <summary>
        /// Gets or sets the search along oripoi.
        /// </summary>
        /// <value>The search along oripoi.</value>
        public POI SearchAlongOriPOI { get; set; }

        /// <summary>
        /// Gets or sets the search along route.
        /// </summary>
        /// <value>The search along route.</value>
        public Route SearchAlongRoute { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [has more].
        /// </summary>
        /// <value><c>true</c> if [has more]; otherwise, <c>false</c>.</value>
        public bool HasMore { get; set; }

        /// <summary>
        /// Gets or sets the current poi log info.
        /// </summary>
        /// <value>The current poi log info.</value>
        public  POIDetailsLogInfo CurrentPoiLogInfo { get; set; }

        /// <summary>
        /// Gets or sets the search transaction id
        /// </summary>
        public string SearchTransactionId { get; set; }  

        /// <summary>
        /// Initializes a new instance of the <see cref="POIModel"/> class.
        /// </summary>
        public POIModel()
        {
            // Every new model replaces the static Current, so Current always refers to the most
            // recently constructed instance.
            Current = this;
            this.CurrentPOI = new POIListItem();
            this.POISearchResultList = new List<POI>();
            this.CurrentLocation = new POI();
            this.SearchNearbyPOI = new POI();

            this.SearchSortType = SortbyOption.SORTBY_DISTANCE;

            // This stays 10 until GetSearchResult copies the service's count.
            this.MaxAvailablePOIResult = 10; // the default value
            // This stays true until GetSearchResult copies the service's flag.
            this.HasMore = true;

            CurrentPoiLogInfo = new POIDetailsLogInfo();
            // The tick count is fixed once per model and reused by every suggestion lookup this
            // model makes.
            this.SearchTransactionId = DateTime.Now.Ticks.ToString();
        } 

        /// <summary>
        /// Gets the search result.
        /// </summary>
        public void GetSearchResult()
        {
            if (SearchSession.Current != null && SearchSession.Current.SearchSvr != null)
            {
                var poiresult = SearchSession.Current.SearchSvr.Results;
                // The list is cleared before copying so it holds only the latest results. When
                // there is no session or service, the list, count and HasMore keep their previous
                // values.
                this.POISearchResultList.Clear();
                this.MaxAvailablePOIResult = poiresult.MaxAvailableCount;
                for (int i = 0; i < poiresult.Content.Count(); i++)
                {
                    POISearchResultList.Add(poiresult.Content[i]);
                }
                this.HasMore = poiresult.HasMoreResult;
            }
        }  

        /// <summary>
        /// Formats the error string.
        /// </summary>
        /// <param name="poiresult">The poiresult.</param>
        private void FormatErrorString(ref SearchResult poiresult)
        {
            // A null result, which happens when there is no session or service, is left null, so
            // callers get null back. A successful result with null or empty content is turned into
            // a failure. Error.Message is written directly, so this relies on Error being set on
            // every result.
            if (poiresult != null)
            {
                if (poiresult.IsSuccessful)
                {
                    if (poiresult.Content == null || poiresult.Content.Count == 0)
                    {
                        poiresult.IsSuccessful = false;
                        // SearchKey fills the first placeholder of the no-match message.
                        poiresult.Error.Message = string.Format(StringResource.GetString("IDS_MESSAGE_NOMATCH_FOUND"), this.SearchKey);                        
                    }
                }
                else
                {
                    poiresult.Error.Message = StringResource.GetString("IDS_MESSAGE_SERVICECONNECT_ERROR");
                }
            }          
        }

        /// <summary>
        /// Gets the more async.
        /// </summary>
        /// <returns>SearchResult.</returns>
        public async Task<SearchResult> GetMoreAsync()
        {
            SearchResult listresult = null;
            if (SearchSession.Current != null && SearchSession.Current.SearchSvr != null)
            {
                listresult = await SearchSession.Current.SearchSvr.GetMoreAsync();
            }

            // Success flags and messages are adjusted in place on the result object; the null
            // check covers the case where no request was made.
            this.FormatErrorString(ref listresult);

            return listresult;
        }

        /// <summary>
        /// Sorts by the current search sort type async.
        /// </summary>
        /// <returns>Task&lt;SearchResult&gt;.</returns>
        public async Task<SearchResult> SorybyAsync()
        {
            SearchResult listresult = null;
            if (SearchSession.Current != null && SearchSession.Current.SearchSvr != null)
            {
                // The session records the chosen order before the sort request is awaited.
                SearchSession.Current.Sortby = this.SearchSortType;
                listresult = await SearchSession.Current.SearchSvr.SortAsync(this.SearchSortType);
            }

            this.FormatErrorString(ref listresult);
            return listresult;
        }

        /// <summary>
        /// Makes the call.
        /// </summary>
        /// <param name="phonenumber">The phonenumber.</param>
        public void MakeCall(string phonenumber)
        {
            if (!string.IsNullOrEmpty(phonenumber))
            {
                PhoneCallTask phonoCallTask = new PhoneCallTask();
                // The number is reformatted for display before the dial prompt opens. The call is
                // logged only when the task is shown.
                phonoCallTask.PhoneNumber = PhoneNumberFormatter.ToUSADisplayFormat(phonenumber);
                phonoCallTask.Show();
                MISLogService.ReportPOIDetails(MISLogType.POIDetails_CALL, CurrentPoiLogInfo);
            }
            else
            {
                // Null or empty numbers only show a message, and nothing is logged.
                MessageBox.Show(StringResource.GetString("IDS_MESSAGE_PHONE_UNAVAILABLE"));    
            }
        } 

        /// <summary>
        /// Navigations this instance.
        /// </summary>
        public void Navigation()
        {
            // Without a selected POI this does nothing: no session is created and nothing is
            // logged.
            if (this.CurrentPOI != null && this.CurrentPOI.POI != null)
            {
                // A new session replaces any existing one, so earlier destination and address
                // fields are dropped.
                NavigationSession.Current = new NavigationSession();
                NavigationSession.Current.Destination = this.CurrentPOI.POI;
                NavigationSession.Current.AddressSource = "5";
                NavigationSession.Current.AddressType = "2";
                NavigationSession.Current.AddressInput = "3";

                // Destination and the address fields are set beforehand so they are in place when
                // planning starts.
                NavigationSession.Current.StartRoutePlanning();
                MISLogService.ReportPOIDetails(MISLogType.POIDetails_ADD_DESTINATION, CurrentPoiLogInfo);
            }
        }

        /// <summary>
        /// Homes this instance.
        /// </summary>
        public void Home()
        {
            // This requires the root visual to be a PhoneApplicationFrame showing a
            // PhoneApplicationPage. Otherwise the as casts yield null and the next line throws.
            var frame = Application.Current.RootVisual as PhoneApplicationFrame;
            var page = frame.Content as PhoneApplicationPage;
            page.NavigationService.Navigate(new Uri(PageUri.HomePage, UriKind.Relative));
        }

        /// <summary>
        /// Shares this instance.
        /// </summary>
        public void Share()
        {
            // Without a selected POI, no share session is started.
            if (this.CurrentPOI != null && this.CurrentPOI.POI != null)
            {
                ShareSession session = new ShareSession();
                session.SharingPOI = this.CurrentPOI.POI;
                session.StartShare();
            }
        }

        /// <summary>
        /// Settings this instance.
        /// </summary>
        public void Settings()
        {
             // This has the same frame and page requirement as Home.
             var frame = Application.Current.RootVisual as PhoneApplicationFrame;
             var page = frame.Content as PhoneApplicationPage;
             page.NavigationService.Navigate(new Uri(PageUri.SettingsPage, UriKind.Relative));
        }

        /// <summary>
        /// Searches the suggestion list async.
        /// </summary>
        /// <param name="keyword">The keyword.</param>
        /// <returns>Task&lt;SuggestionResult&gt;.</returns>
        public async Task<SuggestionResult> SearchSuggestionListAsync(string keyword)
        {
            Suggestion suggestion = new Suggestion();
            // Lookups carry this model's transaction id so they can be matched to the same search.
            suggestion.TransactionId = SearchTransactionId;
            var result = await suggestion.LookupAsync(keyword);
            return result;
        }

        /// <summary>
        /// Gets the distance.
        /// </summary>
        /// <param name="destPOI">The dest poi.</param>
        /// <returns>The formatted distance.</returns>
        public string GetDistance(POI destPOI)
        {
            // Distance is measured from SearchNearbyPOI, not CurrentLocation. Both POIs need
            // Address and Location set. The constructor supplies a bare POI for SearchNearbyPOI.
            double Distance = SearchDisplayHelper.GetDistance(destPOI.Address.Location.Latitude, destPOI.Address.Location.Longitude, this.SearchNearbyPOI.Address.Location.Latitude, this.SearchNearbyPOI.Address.Location.Longitude);
            return SearchDisplayHelper.FormatDistance(Distance);
        }

        /// <summary>
        /// Gets or sets the current session.
        /// </summary>
        /// <value>The current session.</value>
        public object CurrentSession { get; set; }

        /// <summary>
        /// indicate the page type which part is from.
        /// </summary>
        private string _fromPageType = string.Empty;

    }
}
