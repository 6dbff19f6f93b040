/*
 * Carries what a feedback request needs to the feedback page through the static Current instance.
 * That includes the type string FeedbackPage compares with "generic", "poidetail" and "poilist",
 * the search keyword it inserts into labels, and place, paging and transaction details.
 * ShowFeedbackPage makes the page currently in the root frame navigate to the feedback page.
 */
using System;
using Alrovia.Foundation.Primitives;
using System.Device.Location;
using Microsoft.Phone.Controls;
using System.Windows;

namespace Alrovia.UI.Feedback
{
    public class FeedbackSession
    {
        public static FeedbackSession Current { get; set; }

        public string feedbackType { get; set; }
        public POI PoiDetail { get; set; }
        public GeoCoordinate PoiListLocation { get; set; }
        public string SearchKeyword { get; set; }
        public string SearchCatName { get; set; }
        public string PageIndex { get; set; }
        public string TransactionId { get; set; }

        /// <summary>
        /// Strings start empty rather than null, so the type comparisons and the keyword Run get
        /// empty text by default.
        /// </summary>
        public FeedbackSession()
        {
            PoiDetail = null;
            feedbackType = string.Empty;
            PoiListLocation = new GeoCoordinate();
            SearchKeyword = string.Empty;
            SearchCatName = string.Empty;
            PageIndex = string.Empty;
            TransactionId = string.Empty;
        }

        public void ShowFeedbackPage()
        {
            PhoneApplicationFrame frame = System.Windows.Application.Current.RootVisual as PhoneApplicationFrame;
            PhoneApplicationPage PlayPage = frame.Content as PhoneApplicationPage;
            PlayPage.NavigationService.Navigate(new Uri(PageUri.FeedbackPage, UriKind.Relative));
        }
    }
}
