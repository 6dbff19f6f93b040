// Stands in for the back end's share-ETA (S4A) server, which the app's S4AHelper calls with plain GETs under v1/:
// tinyurl gives a short link on this server for the place shared, shareETA keeps the latest ETA of a link's session;
// the link's page (pages/eta/SESSION) shows the place and that ETA (no time left once the trip has ARRIVED or was stopped, REMOVE_ME).
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Net;

namespace AlroviaServer
{
    internal static class ShareEtaEndpoints
    {
        public static string Answer(BackEnd server, string name, NameValueCollection query)
        {
            if (name == "tinyurl")
            {
                // dt is "<address>@lat,lon"
                string dt = query["dt"] ?? string.Empty;
                int at = dt.LastIndexOf('@');
                if (at < 0)
                {
                    throw new FormatException("dt is not address@lat,lon: " + dt);
                }
                SharedEta eta = new SharedEta { Place = query["name"], Address = dt.Substring(0, at), Location = dt.Substring(at + 1) };
                server.Store.Change(() =>
                {
                    eta.Session = server.Store.NewId().ToString(CultureInfo.InvariantCulture);
                    server.Store.Etas.Add(eta);
                    return eta;
                });
                return server.BaseUrl + "pages/eta/" + eta.Session;
            }
            if (name == "shareETA")
            {
                string session = query["session"];
                long seconds;
                long.TryParse(query["eta"], NumberStyles.Integer, CultureInfo.InvariantCulture, out seconds);
                return server.Store.Change(() =>
                {
                    SharedEta eta = server.Store.Etas.FirstOrDefault(e => e.Session == session);
                    if (eta == null)
                    {
                        throw new ArgumentException("no such session: " + session);
                    }
                    eta.From = query["name"];
                    eta.Status = query["status"];
                    eta.Eta = seconds;
                    eta.Position = query["lat"] + "," + query["lon"];
                    eta.Time = Store.Now();
                    return "OK";
                });
            }
            return null;
        }

        /// <summary>
        /// The page of a short link: the place and the latest ETA sent for it; null when there is no such session.
        /// </summary>
        public static string Page(BackEnd server, string session)
        {
            SharedEta eta = server.Store.Read(() => server.Store.Etas.FirstOrDefault(e => e.Session == session));
            if (eta == null)
            {
                return null;
            }
            string text = "<h1>" + WebUtility.HtmlEncode(eta.Place) + "</h1><p>" + WebUtility.HtmlEncode(eta.Address) + " (" + WebUtility.HtmlEncode(eta.Location) + ")</p>";
            if (eta.Time == 0)
            {
                return text + "<p>Not started yet</p>";
            }
            DateTimeOffset arrival = DateTimeOffset.FromUnixTimeMilliseconds(eta.Time).AddSeconds(eta.Eta);
            string left = eta.Status == "ARRIVED" || eta.Status == "REMOVE_ME" ? "" : ", arriving in " + (eta.Eta + 59) / 60 + " min (at " + arrival.ToString("HH:mm", CultureInfo.InvariantCulture) + " UTC)";
            return text + "<p>" + WebUtility.HtmlEncode(eta.From) + ": " + WebUtility.HtmlEncode(eta.Status) + left + ", last at " + WebUtility.HtmlEncode(eta.Position) + "</p>";
        }
    }
}
