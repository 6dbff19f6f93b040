// Stands in for the back end's traffic services: the commute alerts (CsvrGetAlerts, CsvrCommuteAlert), the
// traffic summary of a commute (CsvrTrafficSummary), GET_ETA, and speed-trap reports (Traffic_Incident_Report).
// A trip runs straight between its ends at a fixed speed (the engine stand-in's); the incidents of the data set
// and those reported in the last two hours within 1.5 km of it add their delay.
using System;
using System.Collections.Generic;
using System.Linq;
using com.alrovia.framework.protocol;

namespace AlroviaServer
{
    internal static class TrafficActions
    {
        private const string HOME_TO_WORK = "1";
        private const string WORK_TO_HOME = "2";
        private const double DRIVING_KMH = 50;
        private const double WALKING_KMH = 5;
        private const int PEDESTRIAN = 7;
        private const double INCIDENT_RADIUS_M = 1500;
        private const int SPEED_TRAP = 5, WARNING = 3;

        public static void Register(BackEnd server)
        {
            server.Add<ProtoGetAlertsReq>("CsvrGetAlerts", GetAlerts);
            server.Add<ProtoCommuteAlertReq>("CsvrCommuteAlert", SaveAlerts);
            server.Add<ProtoCommuteAlertTrafficSummaryReq>("CsvrTrafficSummary", TrafficSummary);
            server.Add<ProtoETAReq>("GET_ETA", Eta);
            server.Add<ProtoTrafficIncidentReportReq>("Traffic_Incident_Report", ReportIncident);
        }

        /// <summary>
        /// The user's two commute alerts; the first time, home to work at 8:00 am and work to home at 5:30 pm on
        /// weekdays, both off.
        /// </summary>
        private static object GetAlerts(Call call, ProtoGetAlertsReq req)
        {
            return call.Store.Change(() =>
            {
                ProtoGetAlertsResp resp = new ProtoGetAlertsResp();
                resp.commuteAlertInfo.AddRange(Alerts(call.Store, call.Store.User(call.UserKey)));
                return resp;
            });
        }

        private static object SaveAlerts(Call call, ProtoCommuteAlertReq req)
        {
            return call.Store.Change(() =>
            {
                List<ProtoCommuteAlertInfo> alerts = Alerts(call.Store, call.Store.User(call.UserKey));
                foreach (ProtoCommuteAlertInfo info in req.commuteAlertInfo)
                {
                    ProtoCommuteAlertInfo kept = alerts.FirstOrDefault(a => a.id == info.id) ?? alerts.FirstOrDefault(a => a.alertType == info.alertType);
                    if (kept != null)
                    {
                        kept.freq = info.freq ?? kept.freq;
                        kept.time = info.time ?? kept.time;
                        kept.status = info.status;
                    }
                }
                ProtoGetAlertsResp resp = new ProtoGetAlertsResp();
                resp.commuteAlertInfo.AddRange(alerts);
                return resp;
            });
        }

        private static List<ProtoCommuteAlertInfo> Alerts(Store store, UserData user)
        {
            if (user.Alerts.Count == 0)
            {
                user.Alerts.Add(Alert(store.NewId(), HOME_TO_WORK, 8, 0, "am"));
                user.Alerts.Add(Alert(store.NewId(), WORK_TO_HOME, 5, 30, "pm"));
            }
            return user.Alerts;
        }

        private static ProtoCommuteAlertInfo Alert(long id, string type, int hour, int minute, string halfDay)
        {
            return new ProtoCommuteAlertInfo
            {
                id = id,
                alertType = type,
                status = "DISABLED",
                freq = new ProtoCommuteAlertFreq { days = new byte[] { 49, 49, 49, 49, 49, 48, 48 } },
                time = new ProtoCommuteAlertTime { hour = hour, minute = minute, halfDay = halfDay }
            };
        }

        /// <summary>
        /// The alert's trip between the user's home and work: two legs (to the halfway point and on), each named
        /// after the nearest street, with the incidents along it and their delay.
        /// </summary>
        private static object TrafficSummary(Call call, ProtoCommuteAlertTrafficSummaryReq req)
        {
            ProtoCommuteAlertTrafficSummaryResp resp = new ProtoCommuteAlertTrafficSummaryResp();
            UserData user = call.Store.Read(() => call.Store.User(call.UserKey));
            ProtoCommuteAlertInfo alert = call.Store.Read(() => user.Alerts.FirstOrDefault(a => a.id == req.alertId));
            if (alert == null || user.Home == null || user.Office == null)
            {
                return resp;
            }
            bool toWork = alert.alertType != WORK_TO_HOME;
            resp.originStop = toWork ? user.Home : user.Office;
            resp.destinationStop = toWork ? user.Office : user.Home;

            double aLat = Geo.Degrees(resp.originStop.lat), aLon = Geo.Degrees(resp.originStop.lon);
            double bLat = Geo.Degrees(resp.destinationStop.lat), bLon = Geo.Degrees(resp.destinationStop.lon);
            double mLat = (aLat + bLat) / 2, mLon = (aLon + bLon) / 2;
            resp.trafficSummary = new ProtoTrafficSummary();
            List<Hit> hits = Incidents(call, aLat, aLon, bLat, bLon);
            double[][] legs = { new[] { aLat, aLon, mLat, mLon }, new[] { mLat, mLon, bLat, bLon } };
            foreach (double[] leg in legs)
            {
                ProtoTrafficSegment segment = new ProtoTrafficSegment();
                double length = Geo.Meters(leg[0], leg[1], leg[2], leg[3]);
                double freeFlow = length / (DRIVING_KMH / 3.6);
                int delay = 0;
                // an incident counts on the leg it is nearest to
                foreach (Hit hit in hits.Where(h => legs.OrderBy(l => Geo.MetersToLine(h.Lat, h.Lon, l[0], l[1], l[2], l[3])).First() == leg))
                {
                    segment.incidents.Add(hit.Incident);
                    delay += hit.Delay;
                }
                segment.length = (int)Math.Round(length);
                segment.delay = delay;
                segment.travelTime = (int)Math.Round(freeFlow) + delay;
                segment.postedSpeed = Dm6(DRIVING_KMH);
                segment.avgSpeed = segment.travelTime == 0 ? segment.postedSpeed : Dm6(length / segment.travelTime * 3.6);
                segment.slowestSpeed = delay == 0 ? segment.avgSpeed : segment.avgSpeed / 2;
                segment.time = Store.Now();
                segment.name = NearestStreet(call.Data, (leg[0] + leg[2]) / 2, (leg[1] + leg[3]) / 2);
                resp.trafficSummary.trafficSegments.Add(segment);
                resp.trafficSummary.travelTime += segment.travelTime;
                resp.trafficSummary.totalDelay += delay;
            }
            return resp;
        }

        /// <summary>
        /// Each trip's time at the fixed speed (static), and with the delays of the incidents along it (dynamic).
        /// </summary>
        private static object Eta(Call call, ProtoETAReq req)
        {
            ProtoETAResp resp = new ProtoETAResp();
            foreach (ProtoETAReqItem item in req.etaReqItems)
            {
                if ((item.originLat == 0 && item.originLon == 0) || (item.destLat == 0 && item.destLon == 0))
                {
                    resp.status = 1;
                    resp.errorMessage = "Origin and destination are needed";
                    resp.etaResults.Clear();
                    return resp;
                }
                double aLat = Geo.Degrees(item.originLat), aLon = Geo.Degrees(item.originLon);
                double bLat = Geo.Degrees(item.destLat), bLon = Geo.Degrees(item.destLon);
                bool walking = item.routeStyle == PEDESTRIAN;
                long staticEta = (long)Math.Round(Geo.Meters(aLat, aLon, bLat, bLon) / ((walking ? WALKING_KMH : DRIVING_KMH) / 3.6));
                int delay = walking ? 0 : Incidents(call, aLat, aLon, bLat, bLon).Sum(h => h.Delay);
                resp.etaResults.Add(new ProtoETAResult { staticEta = staticEta, dynamicEta = staticEta + delay });
            }
            return resp;
        }

        private static object ReportIncident(Call call, ProtoTrafficIncidentReportReq req)
        {
            ProtoTrafficIncidentReportResp resp = new ProtoTrafficIncidentReportResp();
            if ((req.lat == 0 && req.lon == 0) || string.IsNullOrEmpty(req.incidentType))
            {
                resp.status = 1;
                return resp;
            }
            return call.Store.Change(() =>
            {
                call.Store.Reports.Add(new Report { Incident = req, Time = Store.Now(), From = call.UserKey });
                return resp;
            });
        }

        private static List<Hit> Incidents(Call call, double aLat, double aLon, double bLat, double bLon)
        {
            List<Hit> hits = new List<Hit>();
            foreach (Incident incident in call.Data.Resources.Incidents)
            {
                ProtoTrafficIncident found = new ProtoTrafficIncident { msg = incident.Message, severity = incident.Severity, type = incident.Type };
                hits.Add(new Hit { Incident = found, Delay = incident.Delay, Lat = incident.Lat, Lon = incident.Lon });
            }
            long since = Store.Now() - (long)TimeSpan.FromHours(2).TotalMilliseconds;
            foreach (Report report in call.Store.Read(() => call.Store.Reports.Where(r => r.Time >= since).ToList()))
            {
                bool trap = report.Incident.incidentType == "1";
                ProtoTrafficIncident found = new ProtoTrafficIncident { msg = trap ? "Speed trap reported" : "Hazard reported", severity = 1, type = trap ? SPEED_TRAP : WARNING };
                hits.Add(new Hit { Incident = found, Lat = Geo.Degrees(report.Incident.lat), Lon = Geo.Degrees(report.Incident.lon) });
            }
            return hits.Where(h => Geo.MetersToLine(h.Lat, h.Lon, aLat, aLon, bLat, bLon) <= INCIDENT_RADIUS_M).ToList();
        }

        private class Hit
        {
            public ProtoTrafficIncident Incident;
            public int Delay;
            public double Lat, Lon;
        }

        private static string NearestStreet(DataSet data, double lat, double lon)
        {
            Place nearest = data.StreetAddresses().OrderBy(p => p.MetersTo(lat, lon)).First();
            return EngineEndpoints.StreetName(nearest.Street);
        }

        /// <summary>
        /// km/h in the servers' DM6 unit, which the app turns back with speed * 12976 >> 15.
        /// </summary>
        private static int Dm6(double kmh)
        {
            return (int)Math.Round(kmh * 32768 / 12976);
        }
    }
}
