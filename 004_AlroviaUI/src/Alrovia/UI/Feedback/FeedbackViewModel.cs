/*
 * Holds the three feedback item lists a feedback page can show and replaces them with the lists
 * from the template the help service returns. It submits the user's answers with parameters built
 * for the feedback type of the current FeedbackSession. The lists start empty, so they can be used
 * before LoadFeedbackTemplate finishes or when no template comes back.
 * InsertTxbInfoForGeneralFeedback changes the generic list in place, so calling it after a load
 * puts the info line into the loaded list.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Alrovia.Foundation.Locationing;
using Alrovia.Service;
using Alrovia.Service.Help;
using Alrovia.UI.Application;

namespace Alrovia.UI.Feedback
{
    /// <summary>
    /// The feedback page's items (from the feedback template) and their submission, for the type of FeedbackSession.Current
    /// </summary>
    public class FeedbackViewModel : ViewModel
    {
        public List<FeedbackItem> GenericFeedbackItems { get; set; }
        public List<FeedbackItem> POIDetailFeedbackItems { get; set; }
        public List<FeedbackItem> POIListFeedbackItems { get; set; }

        public FeedbackViewModel()
        {
            this.GenericFeedbackItems = new List<FeedbackItem>();
            this.POIDetailFeedbackItems = new List<FeedbackItem>();
            this.POIListFeedbackItems = new List<FeedbackItem>();
        }

        public async Task LoadFeedbackTemplate()
        {
            FeedbackTemplate feedbackTemplate = await HelpService.GetFeedbackTemplateAsync();
            // A null template leaves the lists as they were; on a first load these are the empty
            // lists from the constructor.
            if (feedbackTemplate != null)
            {
                this.GenericFeedbackItems = feedbackTemplate.GenericFeedbackItemList;
                this.POIDetailFeedbackItems = feedbackTemplate.POIDetailFeedbackItemList;
                this.POIListFeedbackItems = feedbackTemplate.POIListFeedbackItemList;
            }
        }

        /// <summary>
        /// Puts a line under the generic feedback's question saying which application and version the feedback is about
        /// </summary>
        public void InsertTxbInfoForGeneralFeedback()
        {
            // The label is the application name, a space, the version text, then the client
            // version and build number joined by a dot. For example, client version 3.1 with build
            // 42 ends in "3.1.42".
            FeedbackItem info = new FeedbackItem()
            {
                ID = string.Empty,
                Type = FeedbackItemType.TEXTBLOCK,
                Label = AlroviaApplication.Current.ApplicationName + " " + StringResource.GetString("IDS_VERSION") +
                    AlroviaService.ProductInfo.ClientVersion + "." + AlroviaService.ProductInfo.BuildNumber,
                Value = string.Empty
            };
            // When the first item is a LABEL (the question), the info goes after it at index 1.
            // Otherwise, including an empty list, it goes first at index 0.
            int index = (this.GenericFeedbackItems.Count > 0 && this.GenericFeedbackItems[0].Type == FeedbackItemType.LABEL) ? 1 : 0;
            this.GenericFeedbackItems.Insert(index, info);
        }

        public async Task<AsyncOperationResult> SubmitFeedBack(string emailText, List<FeedbackItem> feedbackItems)
        {
            FeedbackSession session = FeedbackSession.Current;
            FeedbackSubmitParams commonParams;
            // The session's type picks the parameter class. POI detail sends the detailed POI, POI
            // list sends the search location, keyword, category name and page index, and any other
            // type is sent as generic.
            if (session.feedbackType == FeedbackType.POIDETAIL)
            {
                commonParams = new POIDetailFeedbackSubmitParams() { Poi = session.PoiDetail };
            }
            else if (session.feedbackType == FeedbackType.POILIST)
            {
                commonParams = new POIListFeedbackSubmitParams()
                {
                    SearchLocation = session.PoiListLocation,
                    SearchKeyword = session.SearchKeyword,
                    SearchCatName = session.SearchCatName,
                    PageIndex = session.PageIndex
                };
            }
            else
            {
                GenericFeedbackSubmitParams genericParams = new GenericFeedbackSubmitParams();
                // Generic feedback adds the last known location only when a provider exists and
                // its location is not unknown; otherwise CurrentLocation is left unset.
                if (LocationProvider.Default != null && !LocationProvider.Default.LastKnown.Location.IsUnknown)
                {
                    genericParams.CurrentLocation = LocationProvider.Default.LastKnown.Location;
                }
                commonParams = genericParams;
            }

            // The fields shared by all three types are set once, on the base class, after the
            // branch.
            commonParams.Feedback = feedbackItems;
            commonParams.Email = emailText;
            commonParams.TransactionId = session.TransactionId;
            commonParams.UserAgent = Environment.OSVersion.ToString();
            return await HelpService.SubmitFeedbackAsync(commonParams);
        }
    }
}
