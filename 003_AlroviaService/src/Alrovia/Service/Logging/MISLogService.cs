/*
 * Builds MIS log records for app events (login, session and startup info, route and POI searches,
 * POI details and reviews, billboard ads, house ads, map downloads) and hands each one to a single
 * shared MISLogHelper. Each public Report method that passes its null checks creates a MISLog and
 * fills its Items with MISLogItem entries keyed by numeric codes. It then sets Type from a
 * MISLogType and Priority from GetMISLogPriority, and calls the private ReportMISLog, which
 * forwards to the helper. The helper is created once in the static constructor and is the only
 * shared state; saving, filter setup and sending of pending logs are also delegated to it. Most
 * optional fields are skipped when null or empty, so the set of items varies from call to call.
 */
using System.Collections.Generic;
using Alrovia.Service.Search;
using Alrovia.Service.Advertising;
using Alrovia.Foundation.Primitives;
using Alrovia.Foundation.IO;
using System;

namespace Alrovia.Service.Logging
{
    public static class MISLogService
    {
        /// <summary>
        /// The one helper that every call goes through; the static constructor assigns it, so it is
        /// set before any static member below runs.
        /// </summary>
        private static MISLogHelper _mislogHelper = null;

        /// <summary>
        /// Runs once, before the first access to any member of this class, so no Report method has
        /// to check the helper for null.
        /// </summary>
        static MISLogService()
        {
            _mislogHelper = new MISLogHelper();
        }

        /// <summary>
        /// Only delegates persisting to the helper; it neither builds nor reports a log itself.
        /// </summary>
        public static void SaveMISLogs()
        {
            _mislogHelper.SaveMISLog();
        }

        /// <summary>
        /// Single exit point for the Report methods below: each finished MISLog is handed to the
        /// helper here, after its Type, Priority and Items have been set.
        /// </summary>
        static void ReportMISLog(MISLog log)
        {
            _mislogHelper.ReportMISLog(log);
        }

        /// <summary>
        /// Batch form of ReportMISLog; the whole list goes to the helper in one call.
        /// </summary>
        static void ReportMISLogs(IList<MISLog> logs)
        {
            _mislogHelper.ReportMISLogs(logs);
        }

        public static void InitMISLogFilter()
        {
            // The filter is set up first, so the pending logs sent on the next line go out only
            // after that setup has run.
            _mislogHelper.InitMISLogFilter();
            _mislogHelper.SendPendingMISLogs();
        }

        /// <summary>
        /// Calculate Mislog Priority from its type.
        /// </summary>
        private static MISLogPriority GetMISLogPriority(MISLogType type)
        {
            // Checks run top to bottom and the first match wins; the ranges compare the enum's
            // integer value and include both ends. Example: a type whose value is 705 falls in
            // 700–708 and gets Priority_1, 615 gets Priority_2, and 650 matches nothing and falls
            // through to Priority_3. Because the ranges use raw numbers, renumbering MISLogType
            // members can move a type to another priority.
            if (type == MISLogType.MISLogType_SessionStartup)
            {
                return MISLogPriority.MISLogPriority_1;
            }
            else if (((int)type >= 700) && ((int)type <= 708))
            {
                return MISLogPriority.MISLogPriority_1;
            }
            else if (((int)type >= 780) && ((int)type <= 796))
            {
                return MISLogPriority.MISLogPriority_1;
            }
            else if (((int)type >= 610) && ((int)type <= 622))
            {
                return MISLogPriority.MISLogPriority_2;
            }
            else if (((int)type >= 900) && ((int)type <= 903))
            {
                return MISLogPriority.MISLogPriority_2;
            }
            else if ((type == MISLogType.MISLogType_OnboardGetMapData) ||
                    (type == MISLogType.MISLogType_OnboardStartup) ||
                    (type == MISLogType.MISLogType_OnboardDynamicRoute) ||
                    (type == MISLogType.MISLogType_OnboardStaticRoute) ||
                    (type == MISLogType.MISLogType_OnboardDeviation) ||
                    (type == MISLogType.MISLogType_OnboardValidateAddress) ||
                    (type == MISLogType.MISLogType_OnboardValidateAirport))
            {
                return MISLogPriority.MISLogPriority_2;
            }

            // Every type not caught above, including Login and the search and POI types, ends up
            // here.
            return MISLogPriority.MISLogPriority_3;
        }

        /// <summary>
        /// Report the LoginLogInfo
        /// </summary>
        /// <param name="info"></param>
        public static void ReportLoginLogInfo(LoginLogInfo info)
        {
            // Seven items are appended in a fixed order. Latitude and longitude come from
            // info.latestLocation and are stored as their ToString text, so info and its location
            // must both be set.
            MISLog log = new MISLog();
            MISLogItem item = null;

            item = new MISLogItem(10204, info.DeviceModel);
            log.Items.Add(item);

            item = new MISLogItem(10101, info.latestLocation.Latitude.ToString());
            log.Items.Add(item);
            item = new MISLogItem(10102, info.latestLocation.Longitude.ToString());
            log.Items.Add(item);

            item = new MISLogItem(10205, info.Platform);
            log.Items.Add(item);

            item = new MISLogItem(10210, info.Carrier);
            log.Items.Add(item);

            item = new MISLogItem(10206, info.ProductVersion);
            log.Items.Add(item);

            item = new MISLogItem(10202, info.ProgramCode);
            log.Items.Add(item);

            log.Type = (int)MISLogType.MISLogType_Login;
            log.Priority = GetMISLogPriority(MISLogType.MISLogType_Login);
            ReportMISLog(log);
        }

        /// <summary>
        /// Unlike most reports here, nothing is null-checked; every field of startUp is written as
        /// given. SessionStartup is the first case tested in GetMISLogPriority, so this log always
        /// gets Priority_1.
        /// </summary>
        public static void ReportSessionStartUp(SessionStartUp startUp)
        {
            MISLog log = new MISLog();
            MISLogItem item = null;

            item = new MISLogItem(10118, startUp.DeviceId);
            log.Items.Add(item);

            item = new MISLogItem(10210, startUp.Carrier);
            log.Items.Add(item);

            item = new MISLogItem(10207, startUp.ProductVersion);
            log.Items.Add(item);

            item = new MISLogItem(10206, startUp.BuildNumber);
            log.Items.Add(item);

            item = new MISLogItem(10205, startUp.Platform);
            log.Items.Add(item);

            item = new MISLogItem(10204, startUp.DeviceModel);
            log.Items.Add(item);

            item = new MISLogItem(10203, startUp.DeviceMake);
            log.Items.Add(item);

            item = new MISLogItem(10202, startUp.ProgramCode);
            log.Items.Add(item);

            log.Type = (int)MISLogType.MISLogType_SessionStartup;
            log.Priority = GetMISLogPriority(MISLogType.MISLogType_SessionStartup);
            ReportMISLog(log);
        }

        /// <summary>
        /// With a non-default shortcut the log holds only the items from PrepareReportShortcutInfo,
        /// and startUpInfo is not read at all. With the default shortcut the four start fields come
        /// from startUpInfo instead. In both cases the type is StartupInfo.
        /// </summary>
        public static void ReportStartUpInfo(StartUpInfo startUpInfo, ShortcutInfo shortCut = ShortcutInfo.Default)
        {
            MISLog log = new MISLog();
            MISLogItem item = null;

            if (ShortcutInfo.Default != shortCut)
            {
                PrepareReportShortcutInfo(shortCut, ref log);
            }
            else
            {
                item = new MISLogItem(10210, startUpInfo.Carrier);
                log.Items.Add(item);

                item = new MISLogItem(10220, startUpInfo.AppStartBy);
                log.Items.Add(item);

                item = new MISLogItem(10221, startUpInfo.AppStartEntryPoint);
                log.Items.Add(item);

                item = new MISLogItem(10222, startUpInfo.AppStartedFrom);
                log.Items.Add(item);
            }

            log.Type = (int)MISLogType.MISLogType_StartupInfo;
            log.Priority = GetMISLogPriority(MISLogType.MISLogType_StartupInfo);
            ReportMISLog(log);
        }

        /// <summary>
        /// Appends four items to logReq: a timestamp made by TimestampHelper from the current local
        /// time, the fixed value "5" under 10221, the device carrier from
        /// AlroviaService.UserProfile, and the code from GetShortcutAttrValue. The carrier here
        /// comes from the profile, not from a StartUpInfo.
        /// </summary>
        private static void PrepareReportShortcutInfo(ShortcutInfo shortCut, ref MISLog logReq)
        {
            MISLogItem item = null;
            item = new MISLogItem(10223, TimestampHelper.ConvertDateTime2TimestampMS(DateTime.Now).ToString());
            logReq.Items.Add(item);

            item = new MISLogItem(10221, "5");
            logReq.Items.Add(item);

            item = new MISLogItem(10210, AlroviaService.UserProfile.DeviceCarrier);
            logReq.Items.Add(item);

            string shortCutValue = GetShortcutAttrValue(shortCut);
            item = new MISLogItem(10220, shortCutValue);
            logReq.Items.Add(item);
        }

        /// <summary>
        /// Maps the three pin shortcuts to their string codes; any other value yields an empty
        /// string. Its caller, PrepareReportShortcutInfo, is reached only for non-Default
        /// shortcuts, so Default never arrives here by that path.
        /// </summary>
        private static string GetShortcutAttrValue(ShortcutInfo shortCut)
        {
            if (shortCut == ShortcutInfo.PinMyNav)
                return "14";
            else if (shortCut == ShortcutInfo.PinMyPlaces)
                return "15";
            else if (shortCut == ShortcutInfo.PinMyMap)
                return "13";
            else
                return string.Empty;
        }

        /// <summary>
        /// Both values are passed through as given, so the caller formats the retry count as text;
        /// neither is checked for null or empty.
        /// </summary>
        public static void ReportDsrRequest(string useCase, string retryCount)
        {
            MISLog log = new MISLog();
            log.Type = (int)MISLogType.MISLogType_DSRGeneric;
            log.Priority = GetMISLogPriority(MISLogType.MISLogType_DSRGeneric);
            MISLogItem UseCase = new MISLogItem(13031, useCase);
            MISLogItem RetryCount = new MISLogItem(13032, retryCount);
            log.Items.Add(UseCase);
            log.Items.Add(RetryCount);

            ReportMISLog(log);
        }


        /// <summary>
        /// Report first time login Mislog
        /// </summary>
        public static void ReportFirstTimeLogin(bool isFirstTimeLogin)
        {
            //MisLog Parameter 743
            //'""' string, User is a first time user
            MISLog log = new MISLog();

            log.Type = (int)MISLogType.MISLogType_FirstTimeLogin;
            log.Priority = GetMISLogPriority(MISLogType.MISLogType_FirstTimeLogin);

            // true is written as "1" and false as "0". ReportHomeScreen writes the same code with
            // the same encoding, so the two logs differ only in Type and Priority.
            MISLogItem item = new MISLogItem(13003, isFirstTimeLogin ? "1" : "0");
            log.Items.Add(item);

            ReportMISLog(log);
        }

        /// <summary>
        /// Report callhome mislog
        /// </summary>
        /// <param name="isFirstTimeLogin">bool</param>
        public static void ReportHomeScreen(bool isFirstTimeLogin)
        {
            //MisLog Parameter 740
            //'1', No Profile on device(first-time user)
            MISLog log = new MISLog();

            log.Type = (int)MISLogType.MISLogType_HomeScreenTime;
            log.Priority = GetMISLogPriority(MISLogType.MISLogType_HomeScreenTime);

            MISLogItem item = new MISLogItem(13003, isFirstTimeLogin ? "1" : "0");
            log.Items.Add(item);

            ReportMISLog(log);
        }

        /// <summary>
        /// Report route request.
        /// </summary>
        public static void ReportMultiRouteRequest(POI origin, POI destination, string addressSource, string AddressType, string AddressInput)
        {
            // If either end is null the method logs nothing. Otherwise both POIs' Address and
            // Location are read without further checks, so callers must supply them.
            if ((origin != null) && (destination != null))
            {
                MISLog log = new MISLog();
                log.Type = (int)MISLogType.MISLogType_RouteRequest;
                log.Priority = GetMISLogPriority(MISLogType.MISLogType_RouteRequest);

                MISLogItem item = new MISLogItem(10113, addressSource);
                log.Items.Add(item);

                item = new MISLogItem(10112, AddressType);
                log.Items.Add(item);

                item = new MISLogItem(11001, AddressInput);
                log.Items.Add(item);

                // The carrier is taken from the user profile rather than from a parameter.
                item = new MISLogItem(10210, AlroviaService.UserProfile.DeviceCarrier);
                log.Items.Add(item);

                //MISLog Parameter 106 source(origin) Loc
                item = new MISLogItem(10101, origin.Address.Location.Latitude.ToString());
                log.Items.Add(item);
                item = new MISLogItem(10102, origin.Address.Location.Longitude.ToString());
                log.Items.Add(item);

                //MISLog Parameter 106 Targer(destination) Loc
                item = new MISLogItem(10103, destination.Address.Location.Latitude.ToString());
                log.Items.Add(item);
                item = new MISLogItem(10104, destination.Address.Location.Longitude.ToString());
                log.Items.Add(item);

                //MISLog Parameter 106 Targer address detail, here will not split it.
                if (AddressExtension.FormatAddress(destination.Address, true).Length > 0)
                {
                    item = new MISLogItem(10107, AddressExtension.FormatAddress(destination.Address, true));
                    log.Items.Add(item);
                }
                // Each of City, Zip, State and Country is added only when its length is non-zero.
                // A missing part therefore leaves its code out of the log instead of sending an
                // empty value.
                if (destination.Address.City.Length > 0)
                {
                    item = new MISLogItem(10108, destination.Address.City);
                    log.Items.Add(item);
                }
                if (destination.Address.Zip.Length > 0)
                {
                    item = new MISLogItem(10109, destination.Address.Zip);
                    log.Items.Add(item);
                }
                if (destination.Address.State.Length > 0)
                {
                    item = new MISLogItem(10110, destination.Address.State);
                    log.Items.Add(item);
                }
                if (destination.Address.Country.Length > 0)
                {
                    item = new MISLogItem(10111, destination.Address.Country);
                    log.Items.Add(item);
                }


                ReportMISLog(log);
            }
        }

        /// <summary>
        /// Classifies a POI as a string code; the first match wins. A non-empty Identity gives "2".
        /// Otherwise an address with a known location gives "1" when it has a street and "5" when
        /// it does not. Anything else gives "6", and a null POI gives null. Example: no Identity, a
        /// known location and an empty Street return "5".
        /// </summary>
        static string GetAddressInfo(POI poi)
        {
            string address = null;
            if (null != poi)
            {
                if (!string.IsNullOrEmpty(poi.Identity))
                {
                    address = "2";//TOLLFREE_PHONENUMBER
                }
                else if (poi.Address != null && !poi.Address.Location.IsUnknown)
                {
                    if (!string.IsNullOrEmpty(poi.Address.Street))
                    {
                        address = "1";//POSTAL
                    }
                    else
                    {
                        address = "5";//LATLONG
                    }
                }
                else
                {
                    address = "6";//UNKNOWN
                }
            }

            return address;
        }

        public static void ReportSearchRequest(SearchRequestLogInfo searchReqInfo)
        {
            if (null != searchReqInfo)
            {
                MISLog log = new MISLog();

                log.Type = (int)MISLogType.MISLogType_POISearchRequest;
                log.Priority = GetMISLogPriority(MISLogType.MISLogType_POISearchRequest);

                string value = searchReqInfo.SearchReqFrom;
                string address;
                // A null or empty source is replaced, so the 10113 item is always present.
                if (string.IsNullOrEmpty(value))
                    value = "6";//SEARCH_POI_UNKNOWN
                MISLogItem item = new MISLogItem(10113, 
                    value);
                log.Items.Add(item);

                address = null;
                // address serves as scratch here: it becomes "3" for Local or Category mode, and
                // otherwise stays null and is turned into "7" by the next check. Item 70023 is
                // therefore always added.
                if (searchReqInfo.SearchMode == SearchMode.Local || searchReqInfo.SearchMode == SearchMode.Category)
                {
                    address = "3";
                }
                if (string.IsNullOrEmpty(address))
                    address = "7";//SEARCH_POI_FROM_MAP_UI
                item = new MISLogItem(70023, 
                    address);
                log.Items.Add(item);

                // NearPOI is non-null on this branch, so GetAddressInfo cannot return null here.
                // Without a NearPOI the code is "7", which GetAddressInfo itself never produces.
                if (null != searchReqInfo.NearPOI)
                {
                    address = GetAddressInfo(searchReqInfo.NearPOI);
                    item = new MISLogItem(10112, address);
                    log.Items.Add(item);
                }
                else
                {
                    item = new MISLogItem(10112,
                        "7"); //UNKNOWN
                    log.Items.Add(item);
                }

                // TransactionId is tested only for null, so an empty id is still added. PageSize
                // below is added only when it is non-empty.
                if (null != searchReqInfo.TransactionId)
                {
                    item = new MISLogItem(70004, searchReqInfo.TransactionId);
                    log.Items.Add(item);
                }

                if (!string.IsNullOrEmpty(searchReqInfo.PageSize))
                {
                    item = new MISLogItem(70011, searchReqInfo.PageSize);
                    log.Items.Add(item);
                }

                ReportMISLog(log);
            }
        }

        /// <summary>
        /// Turns the sort option into the lowercase name stored in the log. Price maps to
        /// "gasbyprice", and Default or any unlisted value falls back to "relevance", which is also
        /// the starting value.
        /// </summary>
        static string GetSortByString(SortbyOption sortBy)
        {
            string sortByString = "relevance";
            switch (sortBy)
            {
                case SortbyOption.Relevance:
                    sortByString = "relevance";
                    break;
                case SortbyOption.Rating:
                    sortByString = "rating";
                    break;
                case SortbyOption.Price:
                    sortByString = "gasbyprice";
                    break;
                case SortbyOption.Popularity:
                    sortByString = "popularity";
                    break;
                case SortbyOption.Distance:
                    sortByString = "distance";
                    break;
                case SortbyOption.Default:
                default:
                    sortByString = "relevance";
                    break;
            }
            return sortByString;
        }

        public static void ReportSortPOIResult(SearchRequestLogInfo searchRequest)
        {
            if (null != searchRequest)
            {
                MISLog log = new MISLog();
                log.Type = (int)MISLogType.MISLogType_POISortingResults;
                log.Priority = GetMISLogPriority(MISLogType.MISLogType_POISortingResults);

                // GetSortByString never returns null or empty, so the 70009 sort item is always
                // present, even when the other two are skipped.
                string sortBy = GetSortByString(searchRequest.SortBy);

                MISLogItem item = null;
                item = new MISLogItem(70009, sortBy);
                log.Items.Add(item);

                if (!string.IsNullOrEmpty(searchRequest.TransactionId))
                {
                    item = new MISLogItem(70004, searchRequest.TransactionId);
                    log.Items.Add(item);
                }

                if (!string.IsNullOrEmpty(searchRequest.Count))
                {
                    item = new MISLogItem(70014, searchRequest.Count);
                    log.Items.Add(item);
                }

                ReportMISLog(log);
            }
        }

        /// <summary>
        /// The caller picks the log type, which sets both Type and Priority. Both poiDetails and
        /// its poi are required. Each optional string is added only when non-empty, and the ad flag
        /// and a timestamp are always appended at the end.
        /// </summary>
        public static void ReportPOIDetails(MISLogType logtype, POIDetailsLogInfo poiDetails)
        {
            if (null != poiDetails && null != poiDetails.poi)
            {
                MISLog log = new MISLog();
                log.Type = (int)logtype;
                log.Priority = GetMISLogPriority(logtype);

                MISLogItem item = null;

                if (!string.IsNullOrEmpty(poiDetails.poi.Identity))
                {
                    item = new MISLogItem(70001, poiDetails.poi.Identity);
                    log.Items.Add(item);
                }
                if (!string.IsNullOrEmpty(poiDetails.poi.AdsId))
                {
                    item = new MISLogItem(70002, poiDetails.poi.AdsId);
                    log.Items.Add(item);
                }

                // GetPoiAdsSource returns an empty string when the lookup fails, and this check
                // then leaves out the 70003 item.
                string adsSource = GetPoiAdsSource(poiDetails);
                if (!string.IsNullOrEmpty(adsSource))
                {
                    item = new MISLogItem(70003, adsSource);
                    log.Items.Add(item);
                }
                if (!string.IsNullOrEmpty(poiDetails.TransactionId))
                {
                    item = new MISLogItem(70004, poiDetails.TransactionId);
                    log.Items.Add(item);
                }
                if (!string.IsNullOrEmpty(poiDetails.PageName))
                {
                    item = new MISLogItem(70005, poiDetails.PageName);
                    log.Items.Add(item);
                }
                if (!string.IsNullOrEmpty(poiDetails.PageIndex))
                {
                    item = new MISLogItem(70006, poiDetails.PageIndex);
                    log.Items.Add(item);
                }
                if (!string.IsNullOrEmpty(poiDetails.Rating))
                {
                    item = new MISLogItem(70007, poiDetails.Rating);
                    log.Items.Add(item);
                }
                if (!string.IsNullOrEmpty(poiDetails.Distance))
                {
                    item = new MISLogItem(70008, poiDetails.Distance);
                    log.Items.Add(item);
                }
                if (!string.IsNullOrEmpty(poiDetails.PageNumber))
                {
                    item = new MISLogItem(70010, poiDetails.PageNumber);
                    log.Items.Add(item);
                }
                if (!string.IsNullOrEmpty(poiDetails.PageSize))
                {
                    item = new MISLogItem(70011, poiDetails.PageSize);
                    log.Items.Add(item);
                }
                // A POI counts as an ad when its AdsId is non-empty; the enum is stored as its
                // integer value in text form.
                POIType type = POIType.POI_nonAdType;
                if (!string.IsNullOrEmpty(poiDetails.poi.AdsId))
                {
                    type = POIType.POI_AdType;
                }
                item = new MISLogItem(70012, Convert.ToInt32(type).ToString());
                log.Items.Add(item);

                // DateTime.Now.Ticks counts 100-nanosecond intervals of local time, so this value
                // is on a different scale from a Unix-style timestamp.
                item = new MISLogItem(70013, System.DateTime.Now.Ticks.ToString());
                log.Items.Add(item);

                ReportMISLog(log);
            }
        }

        /// <summary>
        /// Reads the ad source from the POI's Detail when it is a POIDetail. If Detail has another
        /// type, the as-cast yields null and the next line throws. That exception, or any other
        /// raised in the lookup, is written to ClientLog and an empty string is returned.
        /// </summary>
        private static string GetPoiAdsSource(POIDetailsLogInfo poiDetails)
        {
            string adsSource = string.Empty;
            try
            {
                POIDetail detail = poiDetails.poi.Detail as POIDetail;
                adsSource = detail.Main.AdSource;
            }
            catch (System.Exception ex)
            {
                ClientLog.GetInstance().AddLog("[MISLog] GetPoiAdsSource:" + ex.ToString());
            }
            return adsSource;
        }

        /// <summary>
        /// Returns without logging when the input or its POIId is missing. ReviewType is written
        /// twice: its string form with "_button" appended under 70050, and plain under 70051. For
        /// example, a ReviewType whose text is Like gives "Like_button" and "Like".
        /// </summary>
        public static void ReportPOIReview(MISLogType logtype, POIReviewMislogInfo poiRatingDetail)
        {
            if (null == poiRatingDetail || string.IsNullOrEmpty(poiRatingDetail.POIId))
            {
                return;
            }
            MISLog log = new MISLog();
            log.Type = (int)logtype;
            log.Priority = GetMISLogPriority(logtype);
            MISLogItem item = null;

            item = new MISLogItem(70001, poiRatingDetail.POIId);
            log.Items.Add(item);

            if (!string.IsNullOrEmpty(poiRatingDetail.TransactionId))
            {
                item = new MISLogItem(70004, poiRatingDetail.TransactionId);
                log.Items.Add(item);
            }

            item = new MISLogItem(70050, poiRatingDetail.ReviewType.ToString() + "_button");
            log.Items.Add(item);

            item = new MISLogItem(70051, poiRatingDetail.ReviewType.ToString());
            log.Items.Add(item);
            ReportMISLog(log);
        }

        /// <summary>
        /// Coordinates are added only when the POI, its address and a known location are all
        /// present. The label uses 10117, the same code ReportSelectOneAddress uses for a formatted
        /// address.
        /// </summary>
        public static void ReportDYMResults(MISLogType type, SearchResultLogInfo dymResult)
        {
            if (null != dymResult)
            {
                MISLog log = new MISLog();
                log.Type = (int)type;
                log.Priority = GetMISLogPriority(type);

                MISLogItem item = null;

                if (!string.IsNullOrEmpty(dymResult.TransactionId))
                {
                    item = new MISLogItem(70004, dymResult.TransactionId);
                    log.Items.Add(item);
                }
                if (!string.IsNullOrEmpty(dymResult.Count))
                {
                    item = new MISLogItem(70014, dymResult.Count);
                    log.Items.Add(item);
                }
                if (!string.IsNullOrEmpty(dymResult.Label))
                {
                    item = new MISLogItem(10117, dymResult.Label);
                    log.Items.Add(item);
                }
                if (null != dymResult.Poi && null != dymResult.Poi.Address && !dymResult.Poi.Address.Location.IsUnknown)
                {
                    item = new MISLogItem(10101,
                        dymResult.Poi.Address.Location.Latitude.ToString());
                    log.Items.Add(item);
                    item = new MISLogItem(10102,
                        dymResult.Poi.Address.Location.Longitude.ToString());
                    log.Items.Add(item);
                }

                ReportMISLog(log);
            }
        }

        /// <summary>
        /// Requires suggestionInfo; the suggestion text and the transaction id are each optional
        /// and are skipped when empty.
        /// </summary>
        public static void ReportClickSuggestion(SuggestionLogInfo suggestionInfo)
        {
            if (null != suggestionInfo)
            {
                MISLog log = new MISLog();
                log.Type = (int)MISLogType.MISLogType_OneboxSuggClick;
                log.Priority = GetMISLogPriority(MISLogType.MISLogType_OneboxSuggClick);

                MISLogItem item = null;
                if (!string.IsNullOrEmpty(suggestionInfo.Suggestion))
                {
                    item = new MISLogItem(11077, suggestionInfo.Suggestion);
                    log.Items.Add(item);
                }
                if (!string.IsNullOrEmpty(suggestionInfo.TransactionId))
                {
                    item = new MISLogItem(70004, suggestionInfo.TransactionId);
                    log.Items.Add(item);
                }

                ReportMISLog(log);
            }
        }

        public static void ReportSelectOneAddress(MISLogType type, SearchResultLogInfo result)
        {
            // Only result and Poi are null-checked; Poi.Address is read directly, so callers must
            // set it.
            if (null != result && null != result.Poi)
            {
                MISLog log = new MISLog();
                log.Type = (int)type;
                log.Priority = GetMISLogPriority(type);

                MISLogItem item = null;
                if (result.Poi.Address.Location != null && !result.Poi.Address.Location.IsUnknown)
                {
                    item = new MISLogItem(10101,
                        result.Poi.Address.Location.Latitude.ToString());
                    log.Items.Add(item);
                    item = new MISLogItem(10102,
                        result.Poi.Address.Location.Longitude.ToString());
                    log.Items.Add(item);
                }

                string address = AddressExtension.FormatAddress(result.Poi.Address, true);
                if (!string.IsNullOrEmpty(address))
                {
                    item = new MISLogItem(10117, address);
                    log.Items.Add(item);
                }

                if (!string.IsNullOrEmpty(result.TransactionId))
                {
                    item = new MISLogItem(70004,
                        result.TransactionId);
                    log.Items.Add(item);
                }

                // The result index is logged only for the one-result onebox address type, even
                // when other types carry an Index.
                if (MISLogType.MISLogType_OneboxAddrOneResult == type
                    && !string.IsNullOrEmpty(result.Index))
                {
                    item = new MISLogItem(70006,
                        result.Index);
                    log.Items.Add(item);
                }

                // The count is always "1" for this log, whatever the result holds.
                item = new MISLogItem(70014, "1");
                log.Items.Add(item);

                ReportMISLog(log);
            }
        }

        #region Virtual Billboard MIsLog

        /// <summary>
        /// Records the end of a billboard display. It adds the common ad items first, then exit
        /// code "1", "2" or "3" for a natural, forced or minimise exit; any other exit type adds no
        /// 80002 item. The elapsed time follows as text. It returns early when the ad result or its
        /// ad is missing.
        /// </summary>
        public static void ReportVBBMislogEnd(MISLogType logType, BillBoardAdsResult adResult, 
            BillboardExitType exitValue, long elapsedtime)
        {
            if (null == adResult || null == adResult.BillBoardAd)
            {
                return;
            }

            MISLog log = new MISLog();
            MISLogItem item = null;

            MakeCommonItemsForVBB(adResult, ref log);

            if (BillboardExitType.BillboardNaturalExit == exitValue)
            {
                item = new MISLogItem(80002, "1");
                log.Items.Add(item);
            }
            else if (BillboardExitType.BillboardForcedExit == exitValue)
            {
                item = new MISLogItem(80002, "2");
                log.Items.Add(item);
            }
            else if (BillboardExitType.BillboardMinimizeExit == exitValue)
            {
                item = new MISLogItem(80002, "3");
                log.Items.Add(item);
            }

            item = new MISLogItem(80003, elapsedtime.ToString());
            log.Items.Add(item);

            log.Priority = GetMISLogPriority(logType);
            log.Type = (int)logType;
            ReportMISLog(log);
        }

        /// <summary>
        /// Start counterpart of ReportVBBMislogEnd: it carries only the common ad items, with no
        /// exit code and no duration.
        /// </summary>
        public static void ReportVBBMislogStart(MISLogType logType, BillBoardAdsResult adResult)
        {
            if (null == adResult || null == adResult.BillBoardAd)
            {
                return;
            }

            MISLog log = new MISLog();
            MakeCommonItemsForVBB(adResult, ref log);
            log.Priority = GetMISLogPriority(logType);
            log.Type = (int)logType;

            ReportMISLog(log);
        }

        /// <summary>
        /// Common ad items come first, then the event items (user, device, location, ad flag), all
        /// under the caller's log type.
        /// </summary>
        public static void ReportVBBEventMislog(BillBoardAdsResult adResults, MISLogType logType)
        {
            if (null == adResults || null == adResults.BillBoardAd)
            {
                return;
            }

            MISLog log = new MISLog();

            MakeCommonItemsForVBB(adResults, ref log);
            MakeEventItemsForVBB(adResults, ref log);

            log.Priority = GetMISLogPriority(logType);
            log.Type = (int)logType;
            ReportMISLog(log);
        }

        /// <summary>
        /// Builds the same kind of event log from a plain POI instead of a billboard result, with
        /// the ad source passed in. Only poiResult is null-checked; its Address and Location are
        /// read directly. The ad flag follows the non-empty AdsId rule used in ReportPOIDetails.
        /// </summary>
        public static void ReportPOIVBBEventMislog(POI poiResult, string adSource,
            MISLogType logType)
        {
            if (null == poiResult)
            {
                return;
            }

            MISLog log = new MISLog();
            MISLogItem item = null;

            if (!string.IsNullOrEmpty(poiResult.AdsId))
            {
                item = new MISLogItem(70002, poiResult.AdsId);
                log.Items.Add(item);
            }

            if (!string.IsNullOrEmpty(adSource))
            {
                item = new MISLogItem(70003, adSource);
                log.Items.Add(item);
            }

            if (!string.IsNullOrEmpty(poiResult.Identity))
            {
                item = new MISLogItem(70001, poiResult.Identity);
                log.Items.Add(item);
            }

            if (!string.IsNullOrEmpty(poiResult.Address.Location.Latitude.ToString()))
            {
                item = new MISLogItem(10101, poiResult.Address.Location.Latitude.ToString());
                log.Items.Add(item);
            }

            if (!string.IsNullOrEmpty(poiResult.Address.Location.Longitude.ToString()))
            {
                item = new MISLogItem(10102, poiResult.Address.Location.Longitude.ToString());
                log.Items.Add(item);
            }
            POIType type = POIType.POI_nonAdType;

            if (!string.IsNullOrEmpty(poiResult.AdsId))
            {
                type = POIType.POI_AdType;
            }
            item = new MISLogItem(70012, Convert.ToInt32(type).ToString());
            log.Items.Add(item);

            log.Type = (int)logType;
            log.Priority = GetMISLogPriority(logType);
            ReportMISLog(log);
        }

        /// <summary>
        /// User and device ids come from AlroviaService.UserProfile, and location and AdsId come
        /// from the ad's Detail.Address. The callers check only BillBoardAd, so Detail and
        /// everything below it must be set.
        /// </summary>
        private static void MakeEventItemsForVBB(BillBoardAdsResult adResult, ref MISLog logReq)
        {
            MISLogItem item = null;

            //MISLog Parameter 10119 - Mobile Subscriber Number
            item = new MISLogItem(10119, AlroviaService.UserProfile.UserId);
            logReq.Items.Add(item);

            //MISLog Parameter 10118 Device Identifier
            item = new MISLogItem(10118, AlroviaService.UserProfile.DeviceID);
            logReq.Items.Add(item);


            //MISLog Parameter 10101 lat
            //ppe:  Advertisement's Latitude or POI Latitude
            if (!string.IsNullOrEmpty(adResult.BillBoardAd.Detail.Address.Address.Location.Latitude.ToString()))
            {
                item = new MISLogItem(10101, adResult.BillBoardAd.Detail.Address.Address.Location.Latitude.ToString());
                logReq.Items.Add(item);
            }

            //MisLog 10102 long
            //ppe: Advertisement's Longitude or POI Longitude
            if (!string.IsNullOrEmpty(adResult.BillBoardAd.Detail.Address.Address.Location.Longitude.ToString()))
            {
                item = new MISLogItem(10102, adResult.BillBoardAd.Detail.Address.Address.Location.Longitude.ToString());
                logReq.Items.Add(item);
            }

            //MISlog 70012
            //ppe: “1” - AD POI
            // “2” – regular POI
            POIType type = POIType.POI_nonAdType;
            if (!string.IsNullOrEmpty(adResult.BillBoardAd.Detail.Address.AdsId))
            {
                type = POIType.POI_AdType;
            }
            item = new MISLogItem(70012, Convert.ToInt32(type).ToString());
            logReq.Items.Add(item);
        }

        /// <summary>
        /// Adds the ad id, ad source and POI id from the billboard ad, each converted with
        /// ToString. All three billboard report methods call this first, so these items lead the
        /// log.
        /// </summary>
        private static void MakeCommonItemsForVBB(BillBoardAdsResult adResult, ref MISLog logReq)
        {
            MISLogItem item = null;
            //MislogParameter 70002
            if (!string.IsNullOrEmpty(adResult.BillBoardAd.AdsId.ToString()))
            {
                item = new MISLogItem(70002, adResult.BillBoardAd.AdsId.ToString());
                logReq.Items.Add(item);
            }

            //MislogParameter 70003
            if (!string.IsNullOrEmpty(adResult.BillBoardAd.AdsSource.ToString()))
            {
                item = new MISLogItem(70003, adResult.BillBoardAd.AdsSource.ToString());
                logReq.Items.Add(item);
            }

            //MislogParameter 70001
            if (!string.IsNullOrEmpty(adResult.BillBoardAd.Detail.POIId.ToString()))
            {
                item = new MISLogItem(70001, adResult.BillBoardAd.Detail.POIId.ToString());
                logReq.Items.Add(item);
            }
        }

        #endregion

        #region House Ad Mislog

        /// <summary>
        /// Campaign and action are optional. The screen name "HomeMain" and the product from the
        /// user profile are always added.
        /// </summary>
        public static void ReportHouseAds(MISLogType type, string campaign, string actionName)
        {
            MISLog log = new MISLog();
            MISLogItem item = null;

            if (!string.IsNullOrEmpty(campaign))
            {
                item = new MISLogItem(14050, campaign);
                log.Items.Add(item);
            }
            if (!string.IsNullOrEmpty(actionName))
            {
                item = new MISLogItem(14053, actionName);
                log.Items.Add(item);
            }

            item = new MISLogItem(14055, "HomeMain");
            log.Items.Add(item);

            item = new MISLogItem(14056, AlroviaService.UserProfile.Product);
            log.Items.Add(item);

            log.Priority = GetMISLogPriority(type);
            log.Type = (int)type;
            ReportMISLog(log);
        }

        #endregion

        #region Map Download MISLog

        /// <summary>
        /// The region is optional; without one the log carries only its type and priority.
        /// </summary>
        public static void ReportMapDownload(MISLogType type, string region)
        {
            MISLog log = new MISLog();
            log.Type = (int)type;
            log.Priority = GetMISLogPriority(type);

            if (!string.IsNullOrEmpty(region))
            {
                MISLogItem item = new MISLogItem(11052, region);
                log.Items.Add(item);
            }

            ReportMISLog(log);
        }
        #endregion


        /// <summary>
        /// Sends a log with no items. Its type is in GetMISLogPriority's onboard list, so it gets
        /// Priority_2 unless its numeric value falls in an earlier range.
        /// </summary>
        public static void ReportGetMapData()
        {
            MISLog log = new MISLog() { Type = (int)MISLogType.MISLogType_OnboardGetMapData, Priority = GetMISLogPriority(MISLogType.MISLogType_OnboardGetMapData) };
            ReportMISLog(log);
        }

        /// <summary>
        /// Same item-less pattern as ReportGetMapData, for the onboard startup type.
        /// </summary>
        public static void ReportOnBoardStartUp()
        {
            MISLog log = new MISLog() { Type = (int)MISLogType.MISLogType_OnboardStartup, Priority = GetMISLogPriority(MISLogType.MISLogType_OnboardStartup) };
            ReportMISLog(log);
        }
    }
}
