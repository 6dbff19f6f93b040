/*
 * Holds the state for one POI details visit in a single static instance, Current: the POI, where
 * it was opened from, and flags for tile and favourites. Its constructor starts from the POI-list
 * origin with empty strings and false flags. GoToPOIDetailPage then navigates the app's current
 * page to the POI details page.
 */
using System.Windows;
using Microsoft.Phone.Controls;
using Alrovia.Foundation.Primitives;

namespace Alrovia.UI.Search
{
    public class POIDetailSession
    {

        /// <summary>
        /// One process-wide session, replaced by assigning a new instance.
        /// </summary>
        public static POIDetailSession Current { get; set; }

        public POIDetailFromType FromType { get; set; }
        public POI POI { get; set; }
        public string POIIndex { get; set; }
        public string ADSource { get; set; }
        public bool IsFromTile { get; set; }
        public bool IsPoiInFav { get; set; }
        public string SyncableItemId { get; set; }

        public POIDetailSession()
        {
            // A new session defaults to the POI-list origin, and its string fields are empty
            // rather than null.
            FromType = POIDetailFromType.POIList;
            POIIndex = string.Empty;
            ADSource = string.Empty;
            SyncableItemId = string.Empty;
            IsFromTile = false;
            IsPoiInFav = false;
        }

        /// <summary>
        /// Requires the root visual to be a PhoneApplicationFrame that shows a
        /// PhoneApplicationPage; the navigation URI carries no query parameters.
        /// </summary>
        public void GoToPOIDetailPage()
        {
            PhoneApplicationFrame rootFrame = System.Windows.Application.Current.RootVisual as PhoneApplicationFrame;
            PhoneApplicationPage appPage = rootFrame.Content as PhoneApplicationPage;
            appPage.NavigationService.Navigate(new System.Uri(PageUri.POIDetailsMainPage, System.UriKind.Relative));
        }
    }
}
