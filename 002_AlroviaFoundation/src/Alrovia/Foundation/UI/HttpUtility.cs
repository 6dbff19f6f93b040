using System.Net;

namespace Alrovia.Foundation.UI
{
    /// <summary>
    /// Encodes and decodes the texts of URIs (the app's deep links)
    /// </summary>
    public static class HttpUtility
    {
        /// <summary>
        /// The text with its %XX escapes and '+' decoded
        /// </summary>
        public static string UrlDecode(string url)
        {
            return WebUtility.UrlDecode(url);
        }
    }
}
