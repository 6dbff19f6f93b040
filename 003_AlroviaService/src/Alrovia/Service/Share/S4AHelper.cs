/*
 * Builds query-string requests to the S4A server, one asking for a short link to a destination and
 * one posting ETA updates. GetTinyUrlAsync wraps the event-based HttpNetworkRequest in a task that
 * completes with the link or with null. UpdateETA sends its request from a thread-pool task and
 * ignores the reply. Both build their parameters through Dic2URLParameter, which escapes each
 * value.
 */
using System;
using System.Threading.Tasks;
using System.Device.Location;
using System.Collections.Generic;
using Alrovia.Foundation.Network;
using System.Linq;
using System.Globalization;
using System.Text;
using Alrovia.Foundation.IO;
using Alrovia.Foundation.Primitives;

namespace Alrovia.Service.Share
{
    public class S4AHelper
    {
        private const string GET_TINY_URL = "v1/tinyurl";
        private const string SHARE_ETA = "v1/shareETA";

        public static Task<string> GetTinyUrlAsync(POI destination)
        {
            // The handlers below finish this task with a result, null on failure or an unexpected
            // body, so callers test for null instead of catching exceptions.
            TaskCompletionSource<string> tcs = new TaskCompletionSource<string>();

            HttpNetworkRequest request = new HttpNetworkRequest();
            String url = String.Format("{0}/{1}?{2}", AlroviaService.S4AServer.URL, GET_TINY_URL, BuildGetTinyUrlParam(destination));
            request.RequestUri = new Uri(url);
            request.Responsed += (sender, args) =>
            {
                byte[] result = args.Result;
                string value = Encoding.UTF8.GetString(result, 0, result.Length);

                if (value.StartsWith("http://"))
                {
                    // TrySetResult ignores a second completion if both events fire.
                    tcs.TrySetResult(value);
                }
                else
                {
                    tcs.TrySetResult(null);
                }
            };

            request.Failed += (sender, args) =>
            {
                tcs.TrySetResult(null);
            };

            ClientLog.GetInstance().AddLog("Get tiny url: "+String.Format("{0}/{1}", AlroviaService.S4AServer.URL, GET_TINY_URL));
            request.Send();

            return tcs.Task;
        }

        public static void UpdateETA(string session, string onMyWayStatus, string userName, string eta,
            GeoPosition<GeoCoordinate> location, string routeId)
        {
            // Returns at once without attaching any handlers, so the outcome of the request is
            // never reported to the caller.
            Task.Run(() =>
                {

                HttpNetworkRequest request = new HttpNetworkRequest();
                String url = String.Format("{0}/{1}?{2}", AlroviaService.S4AServer.URL, SHARE_ETA, BuildUpdateETAParam(session, onMyWayStatus, userName, eta, location, routeId));
                request.RequestUri = new Uri(url);
                ClientLog.GetInstance().AddLog("Update ETA: "+request.RequestUri.ToString());
                request.Send();
                });
        }

        private static string BuildGetTinyUrlParam(POI destination)
        {
            GeoCoordinate coordinate=destination.Address.Location;
            // Invariant culture keeps a dot as the decimal separator: coordinates 37.5 and -122.25
            // become "37.5,-122.25" after the @ in any locale.
            string dt = String.Format(CultureInfo.InvariantCulture, "{0}@{1},{2}", destination.Address.FormatAddress(false), coordinate.Latitude, coordinate.Longitude);
            
            long value=long.MinValue;
            // A destination whose Identity parses as a long is sent with its Name; otherwise its
            // street is used as the name.
            string name = long.TryParse(destination.Identity, out value) ? destination.Name : destination.Address.Street;

            // The timestamps value is the current local time in ticks, and each value is escaped
            // later by Dic2URLParameter.
            Dictionary<string, string> configs = new Dictionary<string, string>()
            {
                {"token", AlroviaService.S4AServer.Token},
                {"dt", dt},
                {"name", name},
                {"context", "shareETA"},
                {"timestamps",DateTime.Now.Ticks.ToString()}
            };

            return Dic2URLParameter(configs);
        }

        private static string BuildUpdateETAParam(string session, string status, string userName, string eta,
            GeoPosition<GeoCoordinate> location, string routeId)
        {
            // Source is the product name followed by "4WP"; all numeric position values use
            // invariant culture so decimals keep a dot.
            IDictionary<string, string> configs = new Dictionary<string, string>(15)
            {
                {"session", session},
                {"source", String.Format("{0}4{1}",AlroviaService.ProductInfo.ProductName,"WP")},
                {"name", userName},
                {"status", status},
                {"eta", eta},
                {"lat", location.Location.Latitude.ToString(CultureInfo.InvariantCulture)},
                {"lon", location.Location.Longitude.ToString(CultureInfo.InvariantCulture)},
                {"speed", location.Location.Speed.ToString(CultureInfo.InvariantCulture)},
                {"horizontalaccuracy", location.Location.HorizontalAccuracy.ToString(CultureInfo.InvariantCulture)},
                {"routeid",routeId}
            };

            return Dic2URLParameter(configs);
        }

        /// <summary>
        /// Joins "key=escapedValue" pairs with "&amp;"; a null value becomes empty and keys are
        /// used as given. Example: {"a":"x y","b":null} yields "a=x%20y&amp;b=".
        /// </summary>
        private static string Dic2URLParameter(IDictionary<string, string> dictinary)
        {
            var parts = from keyvalue in dictinary
                        select String.Join("=", keyvalue.Key, keyvalue.Value == null ? "" : Uri.EscapeDataString(keyvalue.Value));
            return String.Join("&", parts);
        }
    }
}
