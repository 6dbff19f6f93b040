// Stands in for the back end's web pages the app opens in the browser: about, terms, privacy, skins, forgotten
// password, a POI's reviews (the review link of PoiDetails20), and a shared ETA's short link.
using System.Linq;
using System.Net;
using System.Text;

namespace AlroviaServer
{
    internal static class Pages
    {
        /// <summary>
        /// The page, or null when there is none by that name.
        /// </summary>
        public static string Answer(BackEnd server, string name)
        {
            string text;
            if (server.Data.Resources.Pages.TryGetValue(name, out text))
            {
                return Html(name, "<p>" + WebUtility.HtmlEncode(text) + "</p>");
            }
            if (name.StartsWith("eta/"))
            {
                string eta = ShareEtaEndpoints.Page(server, name.Substring(4));
                return eta == null ? null : Html("ETA", eta);
            }
            long id;
            if (name.StartsWith("reviews/") && long.TryParse(name.Substring(8), out id))
            {
                Place poi = server.Data.FindPoi(id);
                if (poi != null && poi.Reviews.Count > 0)
                {
                    StringBuilder body = new StringBuilder();
                    body.Append("<h1>" + WebUtility.HtmlEncode(poi.Name) + "</h1><p>" + poi.Rating + " stars, " + poi.Reviews.Count + " reviews</p>");
                    foreach (Review review in poi.Reviews)
                    {
                        body.Append("<p>" + review.Stars + " - " + WebUtility.HtmlEncode(review.Text) + " (" + WebUtility.HtmlEncode(review.User) + ")</p>");
                    }
                    return Html(poi.Name, body.ToString());
                }
            }
            return null;
        }

        private static string Html(string title, string body)
        {
            return "<html><head><title>" + WebUtility.HtmlEncode(title) + "</title></head><body>" + body + "</body></html>";
        }
    }
}
