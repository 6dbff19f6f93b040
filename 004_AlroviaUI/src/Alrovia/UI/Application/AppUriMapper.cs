/*
 * Rewrites protocol-activation URIs into MainPage.xaml URIs that AppEntryPathCreator can parse.
 * Only strings that start with /Protocol? after URL-decoding are changed. Among those, the
 * ms-drive-to, ms-walk-to and scout:navTo forms have their launch prefix replaced by
 * /MainPage.xaml, and entry and routestyle keys are appended.
 */
using System;
using System.Linq;
using System.Windows.Navigation;
using Alrovia.Service;
using Alrovia.Service.Logging;
using Alrovia.Foundation.Primitives;
using Alrovia.UI.Search;
using Alrovia.UI.Navigation;
using Alrovia.Foundation.UI;
using System.Windows;



namespace Alrovia.UI.Application
{
    public class AppUriMapper : UriMapperBase
    {
        public override Uri MapUri(System.Uri uri)
        {
            // The URI is decoded first so the scheme prefixes can be matched and replaced as plain
            // text.
            string url = HttpUtility.UrlDecode(uri.OriginalString);

            if (url.StartsWith("/Protocol?"))
            {
                return MapProtocolUri(url);
            }

            // Non-protocol URIs are returned as the original object, not the decoded string.
            return uri;
        }

        private Uri MapProtocolUri(string uriString)
        {
            if (uriString.Contains("ms-drive-to:?"))
            {
                return MapProtocolMsDriveToUri(uriString);
            }
            else if (uriString.Contains("ms-walk-to:?"))
            {
                return MapProtocolMsWalkToUri(uriString);
            }
            else if (uriString.Contains("scout:navTo?"))
            {
                return MapProtocolLanrodexDriveToUri(uriString);
            }
            // Other protocol strings are passed on decoded, without being mapped.
            return new Uri(uriString, UriKind.RelativeOrAbsolute);
        }

        private Uri MapProtocolMsDriveToUri(string uriString)
        {
            // For example, "/Protocol?encodedLaunchUri=ms-drive-to:?destination.latitude=1"
            // becomes "/MainPage.xaml?destination.latitude=1&entry=BingMaps&routestyle=drive".
            string uriMapping = uriString.Replace("/Protocol?encodedLaunchUri=ms-drive-to:", "/MainPage.xaml");
            uriMapping += "&entry=BingMaps&routestyle=drive" ;
            return new Uri(uriMapping, UriKind.Relative);
        }

        private Uri MapProtocolMsWalkToUri(string uriString)
        {
            string uriMapping = uriString.Replace("/Protocol?encodedLaunchUri=ms-walk-to:", "/MainPage.xaml");
            uriMapping += "&entry=BingMaps&routestyle=walk";
            return new Uri(uriMapping, UriKind.Relative);
        }

        private Uri MapProtocolLanrodexDriveToUri(string uriString)
        {
            string uriMapping = uriString.Replace("/Protocol?encodedLaunchUri=scout:navTo", "/MainPage.xaml");
            uriMapping += "&entry=S4A&routestyle=drive";
            return new Uri(uriMapping, UriKind.Relative);
        }
    }
}
