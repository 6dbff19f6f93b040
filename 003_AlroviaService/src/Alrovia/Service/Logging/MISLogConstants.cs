/*
 * String codes used as field values for logging, grouped by name prefix. The codes are strings
 * rather than an enum, and the same digits repeat across groups: "1" is a page name, a route
 * source, an address type and more. A value therefore only has meaning together with the group it
 * was taken from.
 */
namespace Alrovia.Service.Logging
{
    /// <summary>
    /// Every member is a public const string. C# copies const values into each calling assembly at
    /// compile time, so changing a value here requires rebuilding every assembly that uses it.
    /// </summary>
    public class MISLogConstants
    {
        /// <summary>
        /// Page-name codes skip "2": List is "0", Detail "1", Map "3", Coupon "4" and Menu "5".
        /// </summary>
        public const string PoiPageNameList = "0";
        public const string PoiPageNameDetail = "1";
        public const string PoiPageNameMap = "3";
        public const string PoiPageNameCoupon = "4";
        public const string PoiPageNameMenu = "5";

        /// <summary>
        /// Route-request origin codes run without gaps from "1" to "11". Other is the last, at
        /// "11".
        /// </summary>
        public const string RouteReqFromRecentPlaces = "1";
        public const string RouteReqFromResumeTrip = "2";
        public const string RouteReqFromFavorites = "3";
        public const string RouteReqFromReceivedAddresses = "4";
        public const string RouteReqFromSearchPoi = "5";
        public const string RouteReqFromMapAddress = "6";
        public const string RouteReqFromEmail = "7";
        public const string RouteReqFromCalendar = "8";
        public const string RouteReqFromContacts = "9";
        public const string RouteReqFromApiOrUrl = "10";
        public const string RouteReqFromOther = "11";

        /// <summary>
        /// Address-type codes for route requests run from "1" to "6".
        /// </summary>
        public const string RouteReqAddrCity = "1";
        public const string RouteReqAddrPoi = "2";
        public const string RouteReqAddrIntersection = "3";
        public const string RouteReqAddrAirport = "4";
        public const string RouteReqAddrAddress = "5";
        public const string RouteReqAddrOther = "6";

        public const string RouteReqAddrInputBySpeakIn = "1";
        public const string RouteReqAddrInputByTypeIn = "2";
        public const string RouteReqAddrInputBySearch = "3";

        /// <summary>
        /// These search address codes pick up at "7" and "8", right after RouteReqAddrOther's "6".
        /// That keeps them distinct from the route address-type values.
        /// </summary>
        public const string SearchReqAddrCurrentLocation = "7";
        public const string SearchReqAddrAlongRoute = "8";

        /// <summary>
        /// The search-area codes number the along-route case "3". SearchReqAddrAlongRoute above
        /// uses "8" for along-route instead.
        /// </summary>
        public const string SearchReqAreaCurrentLocation = "1";
        public const string SearchReqAreaOther = "2";
        public const string SearchReqAreaAlongRoute = "3";

        public const string AppStartByConvenienceKey = "1";
        public const string AppStartByCalendar = "2";
        public const string AppStartByEmail = "3";
        public const string AppStartByCommuteAlert = "4";
        public const string AppStartByAddressBook = "5";
        public const string AppStartByShareAddress = "6";
        public const string AppStartByManual = "7";
        public const string AppStartByOther = "8";

        /// <summary>
        /// Entry-point codes run "1" to "8", then jump to "13" through "15" for the shortcut
        /// values. Nothing here defines "9" to "12".
        /// </summary>
        public const string ValueEntryPointDriveTo = "1";
        public const string ValueEntryPointSearch = "2";
        public const string ValueEntryPointShareAddr = "3";
        public const string ValueEntryPointMapIt = "4";
        public const string ValueEntryPointHome = "5";
        public const string ValueEntryPointTrafficSummary = "6";
        public const string ValueEntryPointOther = "7";
        public const string ValueEntryPointGetDirections = "8";
        public const string ValueMyMapsShortcut = "13";
        public const string ValueMyNavShortcut = "14";
        public const string ValueMyPlacesShortcut = "15";

        /// <summary>
        /// These launch-state codes are zero-based: foreground is "0" and background is "1".
        /// </summary>
        public const string AppStartFromForeGround = "0";
        public const string AppStartFromBackGround = "1";

        /// <summary>
        /// Unlike most groups, search types and sort types are stored as words, not digit strings.
        /// Search types are upper case and sort types are lower case.
        /// </summary>
        public const string POISearchTypeDYM = "DYM";
        public const string POISearchTypePOI = "POI";
        public const string POISearchTypeADDR = "ADDR";

        public const string POISortTypeDistance = "distance";
        public const string POISortTypeRating = "rating";
        public const string POISortTypePopularity = "popularity";
        public const string POISortTypeRelevance = "relevance";
        public const string POISortTypeGasbyprice = "gasbyprice";

        /// <summary>
        /// The search kinds ("1", "2") and the address-entry kinds ("3" to "6") share one number
        /// series, so no value appears in both.
        /// </summary>
        public const string DSRSearchNameOrCategory = "1";
        public const string DSRSearchAddress = "2";
        public const string DSRAddressEntryDriveTo = "3";
        public const string DSRAddressEntrySearch = "4";
        public const string DSRAddressEntryMap = "5";
        public const string DSRAddressEntryOther = "6";

        /// <summary>
        /// The three billboard exit kinds are coded "1" to "3".
        /// </summary>
        public const string BillboardNaturalExit = "1";
        public const string BillboardForcedExit = "2";
        public const string BillboardMinimizeExit = "3";

    }
}
