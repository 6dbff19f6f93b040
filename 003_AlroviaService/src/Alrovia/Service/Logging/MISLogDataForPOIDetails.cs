using System;
using System.Device.Location;
using System.Linq;
using Alrovia.Foundation.Primitives;
using Alrovia.Service.Search;
using Alrovia.Foundation;

namespace Alrovia.Service.Logging
{
    /// <summary>
    /// Request-side context for a search log entry. Every property defaults to null or zero until
    /// set, and nothing here checks that related fields agree.
    /// </summary>
    public class SearchRequestLogInfo
    {
        /// <summary>
        /// POIDetails, DT = Detail button, MAP = Map view, DS = Details swipe, DR = Search results.
        /// </summary>
        public string SearchReqFrom { get; set; }

        /// <summary>
        /// Enum defined in CX:
        /// MODE_ALONG_ROUTE
        /// MODE_BY_AREA
        /// MODE_BY_CATEGORY
        /// MODE_BY_NAME
        /// MODE_BY_ADDRESS
        /// MODE_NEAR_POI
        /// MODE_BY_ID
        /// MODE_BY_CORRIDOR
        /// </summary>
        public int SearchMode { get; set; }

        /// <summary>
        /// VALID only when FROM == NEAST_POI.
        /// </summary>
        public POI NearPOI { get; set; }

        public string TransactionId { get; set; }

        public SortbyOption SortBy { get; set; }

        public string SearchArea { get; set; }

        /// <summary>
        /// Count and PageSize are held as text; nothing in this type parses or range-checks them.
        /// </summary>
        public string Count { get; set; }

        public string PageSize { get; set; }
    }

    /// <summary>
    /// Context for a POI detail page log entry. PageNumber, PageSize, PageIndex, Rating, Distance
    /// and ViewTime are all free text with no format enforced here.
    /// </summary>
    public class POIDetailsLogInfo
    {
        public POI poi { get; set; }

        /// <summary>
        /// POIDetails, POIDetailsToc, POIDetailsReview, POIDetailsMore
        /// </summary>
        public string PageName { get; set; }

        public string PageNumber { get; set; }

        /// <summary>
        /// For POI detail, POI type is poi;
        /// For POI detail toc, POI type is poi gallary;
        /// For POI detail review, POI type is poi review;
        /// For POI detail more, POI type is poi more poi;
        /// </summary>
        public string PageSize { get; set; }

        /// <summary>
        /// Index of reviews.
        /// </summary>
        public string PageIndex { get; set; }

        public string TransactionId { get; set; }

        public string Rating { get; set; }

        public string Distance { get; set; }

        public string ViewTime { get; set; }
    }

    public class POIReviewMislogInfo
    {
        public string POIId { get; set; }
        public string TransactionId { get; set; }
        /// <summary>
        /// ReviewType is an enum, so an unset instance holds that enum's zero value rather than
        /// null.
        /// </summary>
        public ReviewType ReviewType { get; set; }
    }

    public class SuggestionLogInfo
    {
        public string Suggestion { get; set; }
        public string TransactionId { get; set; }
    }

    public class SearchResultLogInfo
    {
        /// <summary>
        /// Can be POI name, address or any useful string.
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// POI: with valid category.
        /// address: with null category.
        /// </summary>
        public POI Poi { get; set; }

        /// <summary>
        /// From 1 to n.
        /// </summary>
        public string Index { get; set; }

        public string TransactionId { get; set; }

        public string Count { get; set; }
    }

    /// <summary>
    /// Entry point: appPack, browser, shortcut
    /// Start from: desktop, recent used list, background
    /// Start by: search, discover, map, mapads, mylocation, mymaps, settings
    /// </summary>
    public class StartUpInfo
    {
        public string Carrier { get; set; }
        public string AppStartedFrom { get; set; }
        public string AppStartEntryPoint { get; set; }
        public string AppStartBy { get; set; }
    }

    public class SessionStartUp
    {
        public string DeviceId { get; set; }
        public string Carrier { get; set; }
        public string ProductVersion { get; set; }
        public string BuildNumber { get; set; }
        public string Platform { get; set; }
        public string DeviceModel { get; set; }
        public string DeviceMake { get; set; }
        public string ProgramCode { get; set; }
    }

    public class LoginLogInfo
    {
        public string DeviceModel { get; set; }
        public string LoginResult { get; set; }
        /// <summary>
        /// GeoCoordinate is a reference type, so this stays null until a location is assigned.
        /// </summary>
        public GeoCoordinate latestLocation { get; set; }
        public string Platform { get; set; }
        public string Carrier { get; set; }
        public string ProductVersion { get; set; }
        public string ProgramCode { get; set; }
    }

    /// <summary>
    /// Duration, Time1 and Time2 are independent strings; no relation between them is computed or
    /// checked here.
    /// </summary>
    public class FirstTimeLoginLogInfo
    {
        public string Duration { get; set; }
        public string Time1 { get; set; }
        public string Time2 { get; set; }
        public string FtueFlag { get; set; }
        public GeoCoordinate latestLocation { get; set; }
    }
}
