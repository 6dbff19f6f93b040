/*
 * Assigns the integer code for each kind of logged client event, from login and routing through
 * search, POI, billboard, ad and map download events. Codes are grouped in numeric bands, with
 * related events kept in short runs, such as 610 to 614 for onebox events and 700 to 708 for POI
 * actions. The second half adds the names individual pages use. Each of these equals a code from
 * the first half, so several names share one value. Because of that sharing, two such names cannot
 * both be case labels in one switch, and ToString on a shared value may return any of its names.
 */
namespace Alrovia.Service.Logging
{
    /// <summary>
    /// No member has the value zero, so default(MISLogType) and a zero-initialised field hold an
    /// unnamed value.
    /// </summary>
    public enum MISLogType
    {
        MISLogType_Login                       = 5,
        MISLogType_OnboardDynamicRoute         = 10,
        MISLogType_OnboardStaticRoute          = 12,
        MISLogType_OnboardDeviation            = 17,
        MISLogType_OnboardGetMapData           = 31,

        //Kept for backwards compatibility
        MISLogType_OnboardValidateAddress      = 100,

        //Kept for backwards compatibility
        MISLogType_OnboardValidateAirport      = 101,
        /// <summary>
        /// Search sits alone at 201 and inner app status at 400; the numbers between the bands have
        /// no names.
        /// </summary>
        MISLogType_OnboardSearch               = 201,
        MISLogType_InnerAppStatus              = 400,

        //New Data Logging Scheme
        MISLogType_OnboardStartup              = 600,

        //onebox address
        MISLogType_OneboxAddrImpression        = 610,
        /// <summary>
        /// Selection and one-result follow impression at 611 and 612, and the twobox band repeats
        /// this order at 620 to 622.
        /// </summary>
        MISLogType_OneboxAddrSelection         = 611,
        MISLogType_OneboxAddrOneResult         = 612,

        //onebox suggest 
        MISLogType_OneboxSuggImpression        = 613,
        MISLogType_OneboxSuggClick             = 614,

        //twobox address
        MISLogType_TwoboxAddrImpression        = 620,
        MISLogType_TwoboxAddrSelection         = 621,
        MISLogType_TwoboxAddrOneResult         = 622,

        //head unit
        MISLogType_HeadUnitCarConnect          = 650,
        /// <summary>
        /// Head unit events run 650 to 653, with disconnect right after connect.
        /// </summary>
        MISLogType_HeadUnitCarDisconnect       = 651,
        MISLogType_HeadUnitPOISearch           = 652,
        MISLogType_HeadUnitNavigation          = 653,

        //New Location based search Search
        MISLogType_PoiImpression               = 700,
        /// <summary>
        /// Details through map-all run 701 to 708 without gaps; 709 is named only in the alias
        /// block, as POIDetailsHide.
        /// </summary>
        MISLogType_PoiDetails                  = 701,
        MISLogType_PoiViewMap                  = 702,
        MISLogType_PoiDriveTo                  = 703,
        MISLogType_PoiCallTo                   = 704,
        MISLogType_PoiViewMerchant             = 705,
        MISLogType_PoiViewCoupon               = 706,
        MISLogType_PoiViewMenu                 = 707,
        MISLogType_PoiMapAll                   = 708,

        //RTT
        MISLogType_RTT                         = 710,

        //App usage
        MISLogType_SessionStartup              = 720,
        MISLogType_StartupInfo                 = 721,
        MISLogType_AppSessionSummary           = 722,
        MISLogType_PreferenceChange            = 723,
        /// <summary>
        /// Feeback is spelled as it stands; renaming it breaks any code or Enum.Parse input that
        /// uses the name.
        /// </summary>
        MISLogType_Feeback                     = 724,

        //Trip
        MISLogType_RouteRequest                = 730,
        /// <summary>
        /// Trip summary at 731 is followed directly by the measurement band at 732, so no spare
        /// number lies between the two bands.
        /// </summary>
        MISLogType_TripSummary                 = 731,

        //HP Measurement
        MISLogType_MapUpdateTime               = 732,
        MISLogType_MapDisplayTime              = 733,
        MISLogType_SpeedCameraImpression       = 734,
        MISLogType_SpeedLimitImpression        = 735,

        //Telemetry
        MISLogType_HomeScreenTime              = 740,
        MISLogType_ClickStream                 = 741,
        MISLogType_UIUsageReport               = 742,
        MISLogType_FirstTimeLogin              = 743,

        //DSR logging
        MISLogType_DSRGeneric                  = 750,
        MISLogType_POISearchRequest            = 751,
        MISLogType_POISortingResults           = 752,

        //New Logs for POI, including uiflows expanded menu etc
        MISLogType_POIReviewAvailable          = 760,
        MISLogType_POIReviewTabed              = 761,
        MISLogType_POIReviewLinkClicked        = 762,

        //billboard logs
        //flush when open billboard
        MISLogType_BillboardInitViewStart      = 780,
        MISLogType_BillboardInitViewEnd        = 781,
        /// <summary>
        /// Click is 783, which leaves 782 without a name, so Enum.IsDefined returns false for a
        /// cast 782.
        /// </summary>
        MISLogType_BillboardInitViewClick      = 783,
        //flush when open billboard detail
        MISLogType_BillboardDtlViewStart       = 784,
        MISLogType_BillboardDtlViewEnd         = 785,
        /// <summary>
        /// Drive-to is 788, so 786 and 787 are unnamed in the detail group.
        /// </summary>
        MISLogType_BillboardDtlViewDriveTo     = 788,
        MISLogType_BillboardDtlMore            = 789,
        //fluch when leave billboard detail or map
        MISLogType_BillboardPOIViewStart       = 790,
        MISLogType_BillboardPOIViewEnd         = 791,
        MISLogType_BillboardPOIViewDriveTo     = 792,
        MISLogType_BillboardPOIViewCallTo      = 793,
        MISLogType_BillboardPOIViewDealTab     = 794,
        MISLogType_BillboardPOIViewMenuTab     = 795,
        MISLogType_BillboardPOIViewViewMap     = 796,

        //monetization - Ad juggler
        MISLogType_AdjugglerDisplay            = 850,
        MISLogType_AdjugglerClick              = 851,

        // map download
        MISLogType_MapDownloadRequest               = 900,
        /// <summary>
        /// The two requests take 900 and 901, and their success codes follow at 902 and 903 in the
        /// same order.
        /// </summary>
        MISLogType_MapDownloadUpdateRequest         = 901,

        MISLogType_MapDownloadSuccess               = 902,
        MISLogType_MapDownloadUpdateSuccess         = 903,

        //names the pages use for the logs above
        DYMResults                             = MISLogType_OneboxAddrImpression,
        SelectOneAddress                       = MISLogType_OneboxAddrSelection,
        /// <summary>
        /// SelectOnePOI shares 611 with SelectOneAddress, so the value alone cannot tell an address
        /// selection from a POI selection.
        /// </summary>
        SelectOnePOI                           = MISLogType_OneboxAddrSelection,
        SuggestDYMResults                      = MISLogType_OneboxSuggImpression,
        TMID_820_DYM_MUTI_ADDRESS_RESULT       = MISLogType_TwoboxAddrImpression,
        TMID_821_SELECT_ONE_ADDRESS_RESULT     = MISLogType_TwoboxAddrSelection,
        TMID_822_DYM_ONE_ADDRESS_RESULT        = MISLogType_TwoboxAddrOneResult,
        SEARCH_POILIST_LANDED                  = MISLogType_PoiImpression,
        /// <summary>
        /// SEARCH_POILIST_SELECTED and POIDetailsShow both resolve to 701.
        /// </summary>
        SEARCH_POILIST_SELECTED                = MISLogType_PoiDetails,
        SEARCH_POILIST_FOCUSED                 = MISLogType_PoiViewMap,
        POIDetailsShow                         = MISLogType_PoiDetails,
        POIDetails_ADD_DESTINATION             = MISLogType_PoiDriveTo,
        POIDetails_CALL                        = MISLogType_PoiCallTo,
        POIDetailsAd                           = MISLogType_PoiViewMerchant,
        POIDetailsDeal                         = MISLogType_PoiViewCoupon,
        POIDetailsMenu                         = MISLogType_PoiViewMenu,
        /// <summary>
        /// POIDetailsHide is the only name here with its own literal, 709, which no MISLogType_
        /// member uses.
        /// </summary>
        POIDetailsHide                         = 709,
        MISLogTypePOIReviewAvailable           = MISLogType_POIReviewAvailable,
        MISLogTypePOIReviewTab                 = MISLogType_POIReviewTabed,
        MISLogTypePOIReviewClick               = MISLogType_POIReviewLinkClicked,
        BillBoardAd_NavigationStartType        = MISLogType_BillboardInitViewStart,
        BillBoardAd_NavigationType             = MISLogType_BillboardInitViewEnd,
        /// <summary>
        /// Navigation_Type and BillBoardAd_NavigationType both equal 781.
        /// </summary>
        Navigation_Type                        = MISLogType_BillboardInitViewEnd,
        BillBoardAd_NavigationSpreadType       = MISLogType_BillboardInitViewClick,
        /// <summary>
        /// VBB_CLICK and BillBoardAd_NavigationSpreadType both equal 783.
        /// </summary>
        VBB_CLICK                              = MISLogType_BillboardInitViewClick,
        BillBoardAd_NavigationDetailStartType  = MISLogType_BillboardDtlViewStart,
        BillBoardAd_NavigationMoreInfoExitType = MISLogType_BillboardDtlViewEnd,
        BillBoardAd_NavigationGoDriveType      = MISLogType_BillboardDtlViewDriveTo,
        BillBoardAd_NavigationMoreInfoType     = MISLogType_BillboardDtlMore,
        /// <summary>
        /// POIDetailsVBBDrive and MIS_LOG_VBB_POI_BASIC_NAVI both equal 792, and the call pair
        /// below both equal 793.
        /// </summary>
        POIDetailsVBBDrive                     = MISLogType_BillboardPOIViewDriveTo,
        MIS_LOG_VBB_POI_BASIC_NAVI             = MISLogType_BillboardPOIViewDriveTo,
        POIDetailsVBBCall                      = MISLogType_BillboardPOIViewCallTo,
        MIS_LOG_VBB_POI_CALL                   = MISLogType_BillboardPOIViewCallTo,
        POIDetailsVBBDeal                      = MISLogType_BillboardPOIViewDealTab,
        POIDetailsVBBMenu                      = MISLogType_BillboardPOIViewMenuTab,
        /// <summary>
        /// _5_Ads maps to the click code 851, while the next line maps to the display code 850.
        /// </summary>
        _5_Ads                                 = MISLogType_AdjugglerClick,
        DashBoardAssistant_HouseAdsImpression  = MISLogType_AdjugglerDisplay,
        /// <summary>
        /// Only the request code has a page name here; the update and success codes have no alias.
        /// </summary>
        MapDownload                            = MISLogType_MapDownloadRequest,
    };
}
