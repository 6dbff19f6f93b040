/*
 * Talks to the commute-alert server through three blocking request/response exchanges: fetching
 * alert settings, fetching the traffic summary for one alert, and saving settings back. Each call
 * serialises a protobuf request, sends it through HttpCServerRequest, and blocks the calling
 * thread on a ManualResetEventSlim until the Responsed or Failed handler sets it. A response is
 * decoded only after its request ID and the action ID at the front of the result bytes have both
 * been checked. GetAlerts caches the raw alert message for each direction, and SaveAlerts edits
 * and resends those cached messages, so a successful GetAlerts has to come first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;

using com.alrovia.framework.protocol;

using ProtoBuf;

using Alrovia.Foundation.IO;
using Alrovia.Foundation.Network;
using Alrovia.Foundation.Primitives;
using Alrovia.Service.Addressing;
using Alrovia.Service.Navigation;

namespace Alrovia.Service.Commute
{
    internal class CommuteHelper
    {
        /// <summary>
        /// These are the alertType values in server messages that mark the two commute directions.
        /// Any other value leaves a setting's Type at its constructor default.
        /// </summary>
        private const String HOME_TO_WORK_TYPE = "1";
        private const String WORK_TO_HOME_TYPE = "2";

        /// <summary>
        /// SaveAlerts writes these status strings, and the response parser compares against
        /// FLAG_ENABLED when it sets IsActive.
        /// </summary>
        private const String FLAG_ENABLED = "ENABLED";
        private const String FLAG_DISABLED = "DISABLED";

        /// <summary>
        /// Holds the last alert message received for each direction. HandleGetAlertsResponse sets
        /// these, and SaveAlerts changes them in place. Resending them keeps every field of the
        /// server's message except the ones SaveAlerts overwrites.
        /// </summary>
        private ProtoCommuteAlertInfo _homeToWorkInfo;
        private ProtoCommuteAlertInfo _workToHomeInfo;

        /// <summary>
        /// Returns the parsed settings, or null when the request fails, the response does not
        /// match, or parsing throws. An exception from the handler is logged rather than
        /// propagated, so done is still set.
        /// </summary>
        public IList<CommuteSetting> GetAlerts()
        {
            IList<CommuteSetting> commuteList = null;

            ProtoGetAlertsReq protoRequest = new ProtoGetAlertsReq();
            protoRequest.disableOldAlerts = true;

            MemoryStream requestBuffer = new MemoryStream();
            // encode the request
            Serializer.Serialize<ProtoGetAlertsReq>(requestBuffer, protoRequest);

            // create a thread signal, will unlocked when got a response from network
            ManualResetEventSlim done = new ManualResetEventSlim(false);

            HttpCServerRequest request = new HttpCServerRequest();

            request.ActionID = "CsvrGetAlerts";
            request.RequestID = 101;
            request.Context = DataUtil.ExtractContentFromStream(requestBuffer);
            // Both handlers end by setting done. If neither handler fires, the Wait below never
            // returns.
            request.Responsed += (sender, e) =>
            {
                ClientLog.GetInstance().AddLog("[CommuteService] get alerts responsed");

                // call local handling function
                try
                {
                    commuteList = HandleGetAlertsResponse(sender, e);
                }
                catch (Exception ex)
                {
                    ClientLog.GetInstance().AddLog(ex.Message);
                }

                done.Set();
            };
            request.Failed += (sender, e) =>
            {
                ClientLog.GetInstance().AddLog("[CommuteService] get alerts failed!");

                done.Set();
            };
            // Send is followed by a Wait with no timeout, so this method blocks its thread until a
            // handler runs. CommuteService calls it from inside a Task.
            request.Send();

            // wait the thread signal
            done.Wait();

            return commuteList;
        }

        public CommuteReport GetAlertSummary(CommuteSetting setting)
        {
            if (setting == null)
            {
                return null;
            }

            return GetAlertSummary(setting.Id);
        }

        /// <summary>
        /// Requests the traffic summary for one alert and returns null on failure or mismatch. This
        /// response handler has no try block of its own; HandleGetAlertTrafficSummaryResponse
        /// catches its parsing errors internally.
        /// </summary>
        public CommuteReport GetAlertSummary(int alertId)
        {
            CommuteReport summary = null;

            ProtoCommuteAlertTrafficSummaryReq protoRequest = new ProtoCommuteAlertTrafficSummaryReq();
            protoRequest.distanceUnit = 1;
            protoRequest.alertId = alertId;

            MemoryStream requestBuffer = new MemoryStream();
            // encode the request
            Serializer.Serialize<ProtoCommuteAlertTrafficSummaryReq>(requestBuffer, protoRequest);

            // create a thread signal, will unlocked when got a response from network
            ManualResetEventSlim done = new ManualResetEventSlim(false);

            HttpCServerRequest request = new HttpCServerRequest();

            request.ActionID = "CsvrTrafficSummary";
            request.RequestID = 102;
            request.Context = DataUtil.ExtractContentFromStream(requestBuffer);
            request.Responsed += (sender, args) =>
            {
                ClientLog.GetInstance().AddLog("[CommuteService] get alert summary responsed");

                // call local handling function
                summary = HandleGetAlertTrafficSummaryResponse(sender, args);

                done.Set();
            };
            request.Failed += (sender, args) =>
            {
                ClientLog.GetInstance().AddLog("[CommuteService] get alert summary failed!");

                done.Set();
            };
            request.Send();

            // wait the thread signal
            done.Wait();

            return summary;
        }

        /// <summary>
        /// Returns false without any network call if list is null or either cached alert message is
        /// missing, which is the case until a GetAlerts call has returned both directions. Both
        /// cached messages are sent whether or not list holds a setting for them. isOK becomes true
        /// on any response; the response body is never inspected.
        /// </summary>
        public bool SaveAlerts(IList<CommuteSetting> list)
        {
            if (list == null
                || _workToHomeInfo == null
                || _homeToWorkInfo == null)
            {
                return false;
            }

            ProtoCommuteAlertReq protoRequest = new ProtoCommuteAlertReq();

            ProtoCommuteAlertInfo cInfo;

            foreach (CommuteSetting cs in list)
            {
                cInfo = null;
                if (cs.Type == CommuteType.HomeToWork)
                {
                    cInfo = _homeToWorkInfo;
                }
                else if (cs.Type == CommuteType.WorkToHome)
                {
                    cInfo = _workToHomeInfo;
                }

                if (cInfo != null)
                {
                    // Days are written Monday to Sunday as ASCII '1' (49) or '0' (48), the same
                    // encoding HandleGetAlertsResponse reads back. Weekdays only gives the bytes
                    // of "1111100".
                    cInfo.freq.days = new byte[]{
                        (cs.Frequency.Monday ? (byte)49 : (byte)48),
                        (cs.Frequency.Tuesday ? (byte)49 : (byte)48),
                        (cs.Frequency.Wednesday ? (byte)49 : (byte)48),
                        (cs.Frequency.Thursday ? (byte)49 : (byte)48),
                        (cs.Frequency.Friday ? (byte)49 : (byte)48),
                        (cs.Frequency.Saturday ? (byte)49 : (byte)48),
                        (cs.Frequency.Sunday ? (byte)49 : (byte)48)
                    };

                    // Converts the 24-hour DeliveryTime to a 12-hour clock plus a half-day marker.
                    // 18:30 becomes hour 6, minute 30, "pm"; 00:15 becomes hour 12, minute 15,
                    // "am"; 12:00 stays hour 12, "pm".
                    Int32 hour = cs.DeliveryTime.Hour;
                    hour = hour % 12;
                    if (hour == 0)
                    {
                        hour = 12;
                    }
                    cInfo.time.hour = hour;
                    cInfo.time.minute = cs.DeliveryTime.Minute;
                    // The invariant "tt" format yields "AM" or "PM", which is lowered to "am" or
                    // "pm".
                    cInfo.time.halfDay = cs.DeliveryTime.ToString("tt", DateTimeFormatInfo.InvariantInfo).ToLower();

                    cInfo.status = cs.IsActive ? FLAG_ENABLED : FLAG_DISABLED;
                }
            }

            // The cached messages are added after being edited above, so the request carries the
            // new values.
            protoRequest.commuteAlertInfo.Add(_homeToWorkInfo);
            protoRequest.commuteAlertInfo.Add(_workToHomeInfo);

            MemoryStream requestBuffer = new MemoryStream();
            // encode the request
            Serializer.Serialize<ProtoCommuteAlertReq>(requestBuffer, protoRequest);

            // create a thread signal, will unlocked when got a response from network
            ManualResetEventSlim done = new ManualResetEventSlim(false);

            Boolean isOK = false;

            HttpCServerRequest request = new HttpCServerRequest();

            request.ActionID = "CsvrCommuteAlert";
            request.RequestID = 103;
            request.Context = DataUtil.ExtractContentFromStream(requestBuffer);
            request.Responsed += (sender, e) =>
            {
                ClientLog.GetInstance().AddLog("[CommuteService] save alerts responsed");

                isOK = true;

                done.Set();
            };
            request.Failed += (sender, e) =>
            {
                ClientLog.GetInstance().AddLog("[CommuteService] save alerts failed!");

                isOK = false;

                done.Set();
            };
            request.Send();

            // wait the thread signal
            done.Wait();

            return isOK;
        }

        /// <summary>
        /// Decodes a GetAlerts response into one CommuteSetting per alert message. It returns null
        /// if the request ID is not 101, the result is empty, the action ID differs, or the payload
        /// is empty. It returns an empty list when the message's alert list is empty. As a side
        /// effect it replaces the cached messages that SaveAlerts resends.
        /// </summary>
        private IList<CommuteSetting> HandleGetAlertsResponse(object sender, NetworkResponseArgs args)
        {
            HttpCServerRequest request = sender as HttpCServerRequest;

            if (101 != request.RequestID)
            {
                return null;
            }

            IList<CommuteSetting> list = null;

            Byte[] byteResult = args.Result;

            Int32 offset = 0;

            if (byteResult != null && byteResult.Length > 0)
            {
                // parse the action ID from result
                String actionID = ProtoBufUtility.GetActionId(byteResult, ref offset);

                // judge if it's the specified response, if not, exit
                if (actionID.Equals("CsvrGetAlerts"))
                {
                    // get the Proto length of the response, if it's not defined or zero, exit
                    Byte[] dataBytes = ProtoBufUtility.GetProtoData(byteResult, ref offset);
                    if (dataBytes.Length > 0)
                    {
                        MemoryStream buffer = new MemoryStream(dataBytes);
                        ProtoGetAlertsResp result = Serializer.Deserialize<ProtoGetAlertsResp>(buffer);

                        if (result.commuteAlertInfo != null)
                        {
                            list = new List<CommuteSetting>();

                            CommuteSetting setting;
                            Int32 hour, min;
                            String half;
                            StringBuilder sb;
                            Int32 i;
                            String strFreq;
                            foreach (ProtoCommuteAlertInfo info in result.commuteAlertInfo)
                            {
                                setting = new CommuteSetting();

                                // An alertType other than "1" or "2" still produces a setting,
                                // with Type left at HomeToWork from the constructor, but it
                                // updates neither cache.
                                if (info.alertType.Equals(HOME_TO_WORK_TYPE))
                                {
                                    setting.Type = CommuteType.HomeToWork;

                                    _homeToWorkInfo = info;
                                }
                                else if (info.alertType.Equals(WORK_TO_HOME_TYPE))
                                {
                                    setting.Type = CommuteType.WorkToHome;

                                    _workToHomeInfo = info;
                                }

                                setting.Id = (Int32)info.id;

                                hour = info.time.hour;
                                min = info.time.minute;
                                half = info.time.halfDay;
                                // Rebuilds a time string from the 12-hour parts and parses it with
                                // the invariant culture; for example, hour 6, minute 5 and halfDay
                                // "pm" give "6:5 pm".
                                setting.DeliveryTime = Convert.ToDateTime(hour + ":" + min + " " + half, CultureInfo.InvariantCulture);

                                // Day flags are read only when exactly seven bytes are present.
                                // Otherwise every day flag and all three summary flags stay false.
                                if (info.freq.days.Length == 7)
                                {
                                    setting.Frequency.Monday = (info.freq.days[0] == 49);
                                    setting.Frequency.Tuesday = (info.freq.days[1] == 49);
                                    setting.Frequency.Wednesday = (info.freq.days[2] == 49);
                                    setting.Frequency.Thursday = (info.freq.days[3] == 49);
                                    setting.Frequency.Friday = (info.freq.days[4] == 49);
                                    setting.Frequency.Saturday = (info.freq.days[5] == 49);
                                    setting.Frequency.Sunday = (info.freq.days[6] == 49);

                                    // The bytes are turned back into a '0'/'1' string so the
                                    // summary flags can be set by exact pattern. "1111100" sets
                                    // only IsWeekdays, while a pattern such as "1010100" leaves
                                    // all three false.
                                    sb = new StringBuilder();

                                    for (i = 0; i < info.freq.days.Length; ++i)
                                    {
                                        sb.Append((Char)info.freq.days[i]);
                                    }

                                    strFreq = sb.ToString();

                                    setting.Frequency.IsWeekdays = strFreq.Equals("1111100");
                                    setting.Frequency.IsWeekends = strFreq.Equals("0000011");
                                    setting.Frequency.IsDaily = strFreq.Equals("1111111");
                                }

                                // Any status other than "ENABLED" counts as inactive.
                                setting.IsActive = (info.status.Equals(FLAG_ENABLED));

                                list.Add(setting);
                            }
                        }
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Decodes a traffic summary response into a CommuteReport. It returns null on a mismatched
        /// request or action ID, on empty data, or when parsing throws; the exception is logged.
        /// </summary>
        private CommuteReport HandleGetAlertTrafficSummaryResponse(object sender, NetworkResponseArgs args)
        {
            HttpCServerRequest request = sender as HttpCServerRequest;

            if (102 != request.RequestID)
            {
                return null;
            }

            CommuteReport report = null;

            Byte[] byteResult = args.Result;

            Int32 offset = 0;

            if (byteResult != null && byteResult.Length > 0)
            {
                try
                {
                    // parse the action ID from result
                    String actionID = ProtoBufUtility.GetActionId(byteResult, ref offset);

                    // judge if it's the specified response, if not, exit
                    if (actionID.Equals("CsvrTrafficSummary"))
                    {
                        // get the Proto length of the response, if it's not defined or zero, exit
                        Byte[] dataBytes = ProtoBufUtility.GetProtoData(byteResult, ref offset);
                        if (dataBytes.Length > 0)
                        {
                            MemoryStream buffer = new MemoryStream(dataBytes);
                            ProtoCommuteAlertTrafficSummaryResp result = Serializer.Deserialize<ProtoCommuteAlertTrafficSummaryResp>(buffer);

                            report = new CommuteReport();
                            // The origin and destination stops go through StopsHelper, where a
                            // missing stop gives a null POI.
                            report.Destination = StopsHelper.ConvertProtoStop2POI(result.destinationStop);
                            report.Origination = StopsHelper.ConvertProtoStop2POI(result.originStop);
                            // Delay and travel time are read as whole seconds; for example,
                            // totalDelay 125 gives 2 minutes 5 seconds.
                            report.TrafficDelay = new TimeSpan(0, 0, (Int32)result.trafficSummary.totalDelay);
                            report.TravelTime = new TimeSpan(0, 0, result.trafficSummary.travelTime);
                            Int32 incidentTotalCount = 0;
                            // SegmentIndex is the segment's position in the server's list, and
                            // IncidentCount totals the incidents across all segments.
                            // DistanceToIncident is set to 0 for every incident here.
                            for (Int32 i = 0; i < result.trafficSummary.trafficSegments.Count; ++i)
                            {
                                ProtoTrafficSegment segment = result.trafficSummary.trafficSegments[i];
                                TrafficSegment ts = new TrafficSegment();
                                ts.AverageSpeed = DM6_TO_KPH(segment.avgSpeed);
                                ts.SlowestSpeed = DM6_TO_KPH(segment.slowestSpeed);
                                ts.Distance = segment.length;
                                ts.FreeFlowSpeed = DM6_TO_KPH(segment.postedSpeed);
                                ts.SegmentIndex = i;
                                ts.StreetName = segment.name;

                                foreach (ProtoTrafficIncident incident in segment.incidents)
                                {
                                    incidentTotalCount++;
                                    TrafficIncident ti = new TrafficIncident();
                                    ti.Description = incident.msg;
                                    ti.Severity = (IncidentSeverity)incident.severity;
                                    ti.Type = (IncidentType)incident.type;
                                    ti.DistanceToIncident = 0;

                                    ts.Incidents.Add(ti);
                                }

                                report.Traffics.Add(ts);
                            }

                            report.IncidentCount = incidentTotalCount;
                        }
                    }
                }
                catch (Exception e)
                {
                    ClientLog.GetInstance().AddLog(e.Message);
                }
            }

            return report;
        }

        /// <summary>
        /// Scales a speed by 12976/32768 in integer arithmetic, rounding down. For 100, 100 × 12976
        /// = 1,297,600, which shifted right by 15 gives 39. The product is an Int32, so inputs
        /// above about 165,494 wrap around before the shift.
        /// </summary>
        private Int32 DM6_TO_KPH(Int32 speed)
        {
            Int32 RIGHT_SHIFT_NUMBER = 15;
            Int32 CONVERT_UNIT = 12976;

            // convert to KPH
            speed *= CONVERT_UNIT;
            // truncate it with the right shift number 15
            speed = speed >> RIGHT_SHIFT_NUMBER;

            return speed;
        }
    }
}
