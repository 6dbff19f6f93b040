/*
 * Parameter types for feedback submission: a shared base holds email, items, transaction id and
 * user agent, and each subclass adds the context of one feedback kind.
 * FeedbackHelper.SubmitFeedbackAsync chooses its request builder by which subclass is passed.
 */
using System.Collections.Generic;
using System.Device.Location;
using Alrovia.Foundation.Primitives;

namespace Alrovia.Service.Help
{
    public abstract class FeedbackSubmitParams
    {
        public FeedbackSubmitParams()
        {
            // The list starts empty so CreateProtoFeedback can iterate it when no items are added;
            // assigning null would make that iteration throw.
            Feedback = new List<FeedbackItem>();
        }

        public string Email { get; set; }

        public IList<FeedbackItem> Feedback { get; set; }

        public string TransactionId { get; set; }

        public string UserAgent { get; set; }
    }

    public class GenericFeedbackSubmitParams : FeedbackSubmitParams
    {
        public GeoCoordinate CurrentLocation { get; set; }
    }

    public class POIListFeedbackSubmitParams : FeedbackSubmitParams
    {
        public GeoCoordinate SearchLocation { get; set; }

        public string SearchKeyword { get; set; }

        public string SearchCatName { get; set; }

        /// <summary>
        /// Kept as a string and copied unchanged into the request's pageIndex.
        /// </summary>
        public string PageIndex { get; set; }
    }

    public class POIDetailFeedbackSubmitParams : FeedbackSubmitParams
    {
        public POIDetailFeedbackSubmitParams()
        {
            // Created up front so callers can fill its fields directly; the submit builder also
            // reads Poi.Address.Location.
            Poi = new POI();
        }

        public POI Poi { get; set; }
    }

    /// <summary>
    /// Adds no fields; its builder sends only the base fields.
    /// </summary>
    public class RatingMeFeedbackSubmitParams : FeedbackSubmitParams
    {

    }
}
