namespace Alrovia.Service.Logging
{
    /// <summary>
    /// Numbering starts at 1, so default(MISLogPriority), which is 0, is none of the named
    /// priorities.
    /// </summary>
    public enum MISLogPriority
    {
        MISLogPriority_1 = 1, 
        MISLogPriority_2 = 2, 
        MISLogPriority_3 = 3 ,
        MISLogPriority_4 = 4 ,
        }
    /// <summary>
    /// Every member has an explicit number, so moving or regrouping lines keeps the values.
    /// Changing a number changes what any stored or logged value maps to. The groups are not laid
    /// out in numeric order, and C# accepts two members with the same number, so check the whole
    /// list before picking a new one.
    /// </summary>
    public enum MISLogAttribute
    {
        // Internel AttrIDs for persistency
        MISLogAttr_InnerPoiIndex              = -10001,   // "InnerPoiIndex", CoreMISAttr_InnerPoiIndex, int
        /// <summary>
        /// The negative range keeps these persistence IDs apart from every positive attribute ID.
        /// The trailing comments list a name string, a CoreMISAttr constant and a value type, but
        /// they are text only and nothing checks them against the code.
        /// </summary>
        MISLogAttr_InnerAddressType           = -10002,   // "InnerAddressType", CoreMISAttr_InnerAddressType, int
        MISLogAttr_InnerAddressSource         = -10003,   // "InnerAddressSource", CoreMISAttr_InnerAddressSource, int

        // Event attributes
        MISLogAttr_EventTypeID                = 10001,
        /// <summary>
        /// The event IDs run from 10001 to 10005 and then jump to 10011, so 10006 to 10010 are
        /// unused.
        /// </summary>
        MISLogAttr_EventID                    = 10002,
        MISLogAttr_EventTimestamp             = 10003,
        MISLogAttr_EventFormattedTime         = 10004,
        MISLogAttr_EventTimeZone              = 10005,
        MISLogAttr_EventCounter               = 10011,
        MISLogAttr_EventDuration              = 10012,

        // Device attributes
        MISLogAttr_SessionID                  = 10200,      // "_SessionID_", CoreMISAttr_SessionID, string
        MISLogAttr_PTN                        = 10201,      // "_PTN_", CoreMISAttr_PTN, string
        MISLogAttr_ProgramCode                = 10202,      // "_ProgramCode_", CoreMISAttr_ProgramCode, string
        MISLogAttr_DeviceMake                 = 10203,      // "_DeviceMake_", CoreMISAttr_DeviceMake, string
        MISLogAttr_DeviceModel                = 10204,      // "_DeviceModel_", CoreMISAttr_DeviceModel, string
        MISLogAttr_DeviceOS                   = 10205,      // "_DeviceOS_", CoreMISAttr_DeviceOS, int
        MISLogAttr_AppVersion                 = 10206,      // "_AppVersion_", CoreMISAttr_AppVersion, string
        MISLogAttr_ClientVersion              = 10207,      // "_ClientVersion_", CoreMISAttr_ClientVersion, string
        MISLogAttr_DeviceOSVersion            = 10208,      // "_DeviceOSVersion_", CoreMISAttr_DeviceOSVersion, string
        /// <summary>
        /// 10209 is skipped, so AirCarrier is 10210 and not the number right after DeviceOSVersion.
        /// </summary>
        MISLogAttr_AirCarrier                 = 10210,      // "_AirCarrier_", CoreMISAttr_AirCarrier, string
        // Application launch flow
        MISLogAttr_StartedBy                  = 10220,      // "_StartedBy_", CoreMISAttr_StartedBy, string
        /// <summary>
        /// Launch flow takes 10220 to 10223 and session counters take 10230 to 10232, leaving 10224
        /// to 10229 free.
        /// </summary>
        MISLogAttr_StartupEntryPoint          = 10221,      // "_StartupEntryPoint_", CoreMISAttr_StartupEntryPoint, string
        MISLogAttr_StartedFrom                = 10222,      // "_StartedFrom_", CoreMISAttr_StartedFrom, string
        MISLogAttr_StartTime                  = 10223,      // "_StartTime_", CoreMISAttr_StartTime, long(64bit int)
        MISLogAttr_AppSessionSearchCount      = 10230,      // "_AppSessionSearchCount_", CoreMISAttr_AppSessionSearchCount, int
        MISLogAttr_AppSessionTimeToShowHome   = 10231,      // "_AppSessionTimeToShowHome_", CoreMISAttr_AppSessionTimeToShowHome, int (after touch map)
        MISLogAttr_AppSessionExitPage  = 10232,      // "_AppSessionExitPage_", CoreMISAttr_AppSessionExitPage, string
        //Preference
        MISLogAttr_PreferenceID               = 10240,      // "_PreferenceID_", CoreMISAttr_PreferenceID, int
        /// <summary>
        /// The constant names shorten Preference to Pref, while the trailing name strings spell it
        /// out.
        /// </summary>
        MISLogAttr_PrefOldValue               = 10241,      // "_PreferenceOldValue_", CoreMISAttr_PrefOldValue, string
        MISLogAttr_PrefNewValue               = 10242,      // "_PreferenceNewValue_", CoreMISAttr_PrefNewValue, string
        //Feedback
        MISLogAttr_FeedbackAppContext         = 10250,         // "_FeedbackAppContext_", CoreMISAttr_FeedbackAppContext, string
        /// <summary>
        /// Feedback attributes take 10250 to 10254.
        /// </summary>
        MISLogAttr_FeedbackUseCase            = 10251,         // "_FeedbackUseCase_", CoreMISAttr_FeedbackUseCase, string
        MISLogAttr_FeedbackInvoked            = 10252,         // "_FeedbackInvoked_", CoreMISAttr_FeedbackInvoked, string
        MISLogAttr_FeedbackType               = 10253,         // "_FeedbackType_", CoreMISAttr_FeedbackType, string
        MISLogAttr_FeedbackSecondaryContext   = 10254,         // "_FeedbackSecondaryContext_", CoreMISAttr_FeedbackSecondaryContext, string
        // CarConnect events
        MISLogAttr_CarConnectSessionID        = 10300,
        /// <summary>
        /// 10301 is not used, so the CarConnect group covers 10300 and 10302 to 10311.
        /// </summary>
        MISLogAttr_CarConnectProductCategory  = 10302,
        MISLogAttr_CarConnectBrand            = 10303,
        MISLogAttr_CarConnectTech             = 10304,
        MISLogAttr_CarConnectMedium           = 10305,
        MISLogAttr_CarConnectDeviceModel      = 10306,
        MISLogAttr_CarConnectVIN              = 10307,
        MISLogAttr_CarConnectHeadunitUID      = 10308,
        MISLogAttr_CarConnectHybridFlag       = 10309,
        MISLogAttr_CarConnectSessionDuration  = 10310,
        MISLogAttr_CarConnectProtoclVersion   = 10311,

        // Navi events
        MISLogAttr_FromAddressInput           = 11001, // "_FromAddressInput_", CoreMISAttr_FromAddressInput, string
        /// <summary>
        /// Navigation IDs start at 11001, then continue from 11011 to 11033 with no gaps.
        /// </summary>
        MISLogAttr_InitialTripDist            = 11011, // "Initial_Trip_Distance", CoreMISAttr_InitialTripDist, int
        MISLogAttr_MetersSinceStart           = 11012, // "Meters_since_start", CoreMISAttr_MeterSinceStart, int
        MISLogAttr_InitialETA                 = 11013, // "Initial_ETA", CoreMISAttr_InitialETA, int
        MISLogAttr_FalseDevCount              = 11014, // "False_Deviation_Count", CoreMISAttr_FalseDevCount, int
        MISLogAttr_NewRouteDevCount           = 11015, // "New_Route_Deviation_Count", CoreMISAttr_NewRouteDevCount, int
        MISLogAttr_DeviationCount             = 11016, // "Deviation_Count", CoreMISAttr_DeviationCount
        MISLogAttr_DeviationLoc               = 11017, // "Deviation_Location", CoreMISAttr_DeviationLoc
        MISLogAttr_TripEndMethod              = 11018, // "Trip_End_Method", CoreMISAttr_TripEndMethod, string
        MISLogAttr_TMCSegments                = 11019, // "TMC_Segments", CoreMISAttr_TMCSegments, array of string
        MISLogAttr_TrafficDelayFlag           = 11020, // "Traffic_Delay_Flag", CoreMISAttr_TrafficDelayFlag, int
        MISLogAttr_TrafficDelayTime           = 11021, // "Traffic_Delay_Time", CoreMISAttr_TrafficDelayTime, int
        MISLogAttr_TrafficIncidentsCount      = 11022, // "Traffic_Incidents_Count", CoreMISAttr_TrafficIncidentsCount, int
        MISLogAttr_SpeedTrapCount             = 11023, // "Speed_Trap_Count", CoreMISAttr_SpeedTrapCount
        MISLogAttr_RedlightCameraCount        = 11024, // "Redlight_Camera_Count", CoreMISAttr_RedlightCameraCount, int
        MISLogAttr_CPDDistance                = 11025, // "CPD_Distance", CoreMISAttr_CPDDistance, int
        MISLogAttr_NavigationExitReason       = 11026, // "Navigation_Exit_Reason", CoreMISAttr_NaviExitReason
        MISLogAttr_ArrivalFlag                = 11027, // "Arrival_Flag", CoreMISAttr_ArrivalFlag
        MISLogAttr_ArrivalGeofenceDist        = 11028, // "Arrival_Geofence_Distance", CoreMISAttr_ArrivalGeofenceDist
        MISLogAttr_RemainingDistToTgtOnExit   = 11029, // "Remaining_distance_to_target_on_exit", CoreMISAttr_RemainingDistToTgtOnExit
        MISLogAttr_TotalStopCount             = 11030, // "Total_Stop_Count”, CoreMISAttr_TotalStopCount
        MISLogAttr_TotalStopTime              = 11031, // "Total_Stop_Time”, CoreMISAttr_TotalStopTime
        MISLogAttr_TotalSearchCount           = 11032, // "Total_POI_Search_Count”, CoreMISAttr_TotalSearchCount
        MISLogAttr_TotalResumeCount           = 11033, // Total_Resume_Count, CoreMISAttr_TotalResumeCount

        /// <summary>
        /// Map update min, avg and max take 11041 to 11043, while display time and region take
        /// 11051 and 11052.
        /// </summary>
        MISLogAttr_MapUpdateMIN               = 11041, // "Map_Update_MIN", CoreMISAttr_MapupdateMIN
        MISLogAttr_MapUpdateAVG               = 11042, // "Map_Update_AVG", CoreMISAttr_MapupdateAVG
        MISLogAttr_MapUpdateMAX               = 11043, // "Map_Update_MAX", CoreMISAttr_MapupdateMAX
        MISLogAttr_MapDisplayTime             = 11051, // "Map_Display_Time", CoreMISAttr_MapDisplayTime
        MISLogAttr_MapRegionID                = 11052, // "Map_Region_ID", CoreMISAttr_MapRegionID
        MISLogAttr_SpeedTrapID                = 11061, // "_SpeedTrapID_", CoreMISAttr_SpeedTrapID, string
        MISLogAttr_SpeedTrapAppScreen         = 11062, // "_SpeedTrapAppScreen_", CoreMISAttr_SpeedTrapAppScreen, string
        MISLogAttr_SpeedTrapAlert             = 11063, // "_SpeedTrapAlert_", CoreMISAttr_SpeedTrapAlert, int
        MISLogAttr_SpeedLimitCount            = 11071, // "Speed_Limit_Count", CoreMISAttr_SpeedLimitCount
        MISLogAttr_SpeedAVG                   = 11072, // "Speed_AVG", CoreMISAttr_SpeedAVG
        MISLogAttr_SpeedMax                   = 11073, // "Speed_MAX", CoreMISAttr_SpeedMax
        MISLogAttr_SpeedLimit                 = 11074, // "Speed_Limit", CoreMISAttr_SpeedLimit
        MISLogAttr_AlertAVGTime               = 11075, // alert_avg_time
        MISLogAttr_AlertAVGMax                = 11076, // alert_max_time
        MISLogAttr_OneboxSuggestionKeyword    = 11077,
        /// <summary>
        /// These three count down from 11070 to 11068 and sit below SpeedLimitCount at 11071.
        /// Together with the lines above, every number from 11068 to 11077 is used even though the
        /// lines run out of order.
        /// </summary>
        MISLogAttr_SpeedLimitSegmentID        = 11070,
        MISLogAttr_SpeedLimitStartTime        = 11069,
        MISLogAttr_SpeedLimitEndTime          = 11068,

        // Performance
        MISLogAttr_LoadResourceTime1          = 13001, // load resource for first time
        /// <summary>
        /// Performance uses 13001 to 13003, and the UI attributes use 13011 to 13013.
        /// </summary>
        MISLogAttr_LoadResourceTime2          = 13002, // load resource for second time
        MISLogAttr_IsFirstTimeLogin           = 13003, // is first time login
        MISLogAttr_UIID                       = 13011, // "UIID", CoreMISAttr_UIID, string
        MISLogAttr_UIContainer                = 13012, // "UIContainer", CoreMISAttr_UIContainer, string
        MISLogAttr_UIUseCase                  = 13013, // "UIUseCase", CoreMISAttr_UIUseCase, string

        // DSR
        MISLogAttr_DsrUsecase                 = 13031,          // about DSR recognition
        MISLogAttr_DsrAttempCount             = 13032,          // about DSR recognition start attempted count. in startup session

        // ad campaign
        MISLogAttr_AdCampaign                 = 14050,
        /// <summary>
        /// The ad campaign group runs from 14050 to 14058 in order.
        /// </summary>
        MISLogAttr_AdCampaignVersion          = 14051,
        MISLogAttr_AdCampaignEntryPoint       = 14052,
        MISLogAttr_AdActionName               = 14053,
        MISLogAttr_AdActionItemName           = 14054,
        MISLogAttr_AdPageName                 = 14055,
        MISLogAttr_AdUserAccountType          = 14056,
        MISLogAttr_AdPosition                 = 14057,
        MISLogAttr_AdFreeEligibilityFlag      = 14058,  // Indicates if user is eligible for Ad-Free promotions

        // NBP events
        MISLogAttr_GenericLat                 = 10101, // "_Lat_", CoreMISAttr_GenericLat, double
        /// <summary>
        /// This group uses 10101 to 10123, which falls between the event IDs and the device IDs at
        /// 10200 and up, even though it is written after the ad campaign group.
        /// </summary>
        MISLogAttr_GenericLon                 = 10102, // "_Lon_", CoreMISAttr_GenericLon, double
        MISLogAttr_GenericEndLat              = 10103, // "_EndLat_", CoreMISAttr_GenericEndLat, double
        MISLogAttr_GenericEndLon              = 10104, // "_EndLon_", CoreMISAttr_GenericEndLon, double
        MISLogAttr_GenericBatteryStart        = 10105, // "_BatteryStart_", CoreMISAttr_GenericBatteryStart, int
        MISLogAttr_GenericBatteryEnd          = 10106, // "_BatteryEnd_", CoreMISAttr_GenericBatteryEnd, int
        MISLogAttr_GenericStreet              = 10107, // "_Street_", CoreMISAttr_GenericStreet, string
        MISLogAttr_GenericCity                = 10108, // "_City_", CoreMISAttr_GenericCity, string
        MISLogAttr_GenericZip                 = 10109, // "_ZipCode_", CoreMISAttr_GenericZip, string
        MISLogAttr_GenericState               = 10110, // "_State_", CoreMISAttr_GenericState, string
        MISLogAttr_GenericCountryCode         = 10111, // "_Country_", CoreMISAttr_GenericCountryCode, string
        MISLogAttr_GenericAddressType         = 10112, // "_AddrType_", CoreMISAttr_GenericAddressType, int
        MISLogAttr_GenericAddressSource       = 10113, // "_AddrSource_", CoreMISAttr_GenericAddressSource, int
        MISLogAttr_GenericRouteID             = 10114, // "Route_ID", CoreMISAttr_GenericRouteID
        /// <summary>
        /// 10115 and 10116 are skipped before GenericDisplayString.
        /// </summary>
        MISLogAttr_GenericDisplayString       = 10117, // "UITitle", CoreMISAttr_GenericDisplayString
        MISLogAttr_ClientUUID                 = 10118,
        MISLogAttr_GenericUserID              = 10119,
        MISLogAttr_GenericGPSLossCount        = 10120,
        MISLogAttr_GenericGPSLossTime         = 10121,
        MISLogAttr_GenericNetworkLossCount    = 10122,
        MISLogAttr_GenericNetworkLossTime     = 10123,

        // Search, Ads

        MISLogAttr_POIID                      = 70001, // "POI_id", CoreMISAttr_POIID
        MISLogAttr_ADSID                      = 70002, // "Ad_ID", CoreMISAttr_ADSID
        MISLogAttr_ADSource                   = 70003, // "Ad_Source", CoreMISAttr_ADSource
        MISLogAttr_SearchUID                  = 70004, // "Search_UID", CoreMISAttr_SearchUID
        MISLogAttr_PageName                   = 70005, // "Page_Name", CoreMISAttr_PageName
        MISLogAttr_PageIndex                  = 70006, // "Page_Index", CoreMISAttr_PageIndex
        MISLogAttr_POIRating                  = 70007, // "POI_Rating", CoreMISAttr_POIRating
        MISLogAttr_POIDistance                = 70008, // "POI_Distance", CoreMISAttr_POIDistance
        MISLogAttr_POISorting                 = 70009, // "POI_Sorting", CoreMISAttr_POISorting
        MISLogAttr_PageNumber                 = 70010, // "Page_Number", CoreMISAttr_PageNumber
        MISLogAttr_PageSize                   = 70011, // "Page_Size", CoreMISAttr_PageSize
        MISLogAttr_POIType                    = 70012, // "POI_Type", CoreMISAttr_POIType
        MISLogAttr_ViewTime                   = 70013, // "View_Time", CoreMISAttr_ViewTime,
        MISLogAttr_ResultNumber               = 70014, // "Result_Number", CoreMISAttr_ResultNumber
        MISLogAttr_DSRInitiatedFlag           = 70015, // "DSR_Initiated_Flag", CoreMISAttr_DSRInitiatedFlag
        MISLogAttr_ResultType                 = 70016, // "Result_Type", CoreMISAttr_ResultType
        MISLogAttr_SearchKeyword              = 70017, // "Search_Keyword", CoreMISAttr_SearchKeyword
        MISLogAttr_SearchCategory             = 70018, // "Search_Category", CoreMISAttr_SearchCategory
        /// <summary>
        /// 70019 to 70022 are skipped, so SearchArea is 70023.
        /// </summary>
        MISLogAttr_SearchArea                 = 70023, // "Search_Area", CoreMISAttr_SearchArea

        // RTT
        MISLogAttr_RTTActionID                = 70030, // "RTT_Action_ID", CoreMISAttr_RTTActionID
        /// <summary>
        /// RTT attributes take 70030 to 70034.
        /// </summary>
        MISLogAttr_RTTActionName              = 70031, // "RTT_Action_Name", CoreMISAttr_RTTActionName
        MISLogAttr_RTTRequestSize             = 70032, // "RTT_Request_Size", CoreMISAttr_RTTRequestSize
        MISLogAttr_ResponseSize               = 70033, // "Response_Size", CoreMISAttr_ResponseSize
        MISLogAttr_RoundtripTime              = 70034, // "Round_Trip_Time", CoreMISAttr_RoundTripTime

        // POI Rating
        MISLogAttr_RatingButtonName           = 70050, // "Rating_Button_Name", CoreMISAttr_RatingButtonName
        /// <summary>
        /// POI rating uses 70050 and 70051, and the billboard group below uses 80001 to 80003.
        /// </summary>
        MISLogAttr_RatingType                 = 70051, // "Rating_Type", CoreMISAttr_RatingType

        // Billboard
        MISLogAttr_BillboardADSID             = 80001,
        MISLogAttr_BillboardExitType          = 80002,
        MISLogAttr_BillboardElapsedTime       = 80003,
    }

    /// <summary>
    /// Only the first member has an explicit value. The next two take 1 and 2 by position, so
    /// inserting a member before BillboardMinimizeExit renumbers it along with every alias that
    /// points at it.
    /// </summary>
    public enum BillboardExitType
    {
        BillboardNaturalExit = 0,
        BillboardForcedExit,
        BillboardMinimizeExit,

        // how the navigation page's billboard ended
        AdTimeout = BillboardNaturalExit,
        /// <summary>
        /// The aliases share numbers with the three exits above. ToString on such a value may
        /// return either name, and a switch cannot list both BillboardForcedExit and MapZoomedOut.
        /// </summary>
        MapZoomedOut = BillboardForcedExit,
        CollapseClicked = BillboardMinimizeExit
    }
}
