/*
 * Backs the feedback form shown from the rating prompt. LoadFeedbackContent fetches a feedback
 * template and sorts its rating-feedback items into one question, a list of options and one
 * comment field by each item's type. The view binds to those members and fills in EmailText.
 * SubmitFeedBack then flattens everything into one ordered list, wraps it with the email and OS
 * version in RatingMeFeedbackSubmitParams, and sends it through HelpService. Load is expected
 * before submit; otherwise the submission carries only the empty placeholder items set by the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Alrovia.Service.Help;
using Alrovia.Service;
namespace Alrovia.UI.RatingMe
{
    public class FeedbackForRatingViewModel
    {
        public FeedbackItem Question { get; set; }
        public List<FeedbackItem> Options { get; set; }
        public FeedbackItem Comments { get; set; }
        public string EmailText { get; set; }
        public int StarLevel { get; set; }

        /// <summary>
        /// Every member starts non-null, so binding or submitting before the template loads never
        /// meets a null collection or item.
        /// </summary>
        public FeedbackForRatingViewModel()
        {
            this.EmailText = string.Empty;
            this.Options = new List<FeedbackItem>();
            this.Comments = new FeedbackItem();
            this.Question = new FeedbackItem();
            this.StarLevel = int.MinValue;
        }

        /// <summary>
        /// The submitted list keeps a fixed order: the question first, then each option in Options
        /// order, then the comments item. With two options that gives four items.
        /// </summary>
        public async Task<AsyncOperationResult> SubmitFeedBack()
        {
            List<FeedbackItem> submitFeedbackItem = new List<FeedbackItem>();
            submitFeedbackItem.Add(this.Question);
            submitFeedbackItem.AddRange(this.Options);
            submitFeedbackItem.Add(this.Comments);

            FeedbackSubmitParams commonParams = new RatingMeFeedbackSubmitParams();
            AsyncOperationResult result = null;
            CreateFeedbackParameter(this.EmailText, submitFeedbackItem, commonParams);
            // The service's result is passed back unchanged, so callers check it for success or
            // failure.
            AsyncOperationResult response = await HelpService.SubmitFeedbackAsync(commonParams);
            result = response;
            return result;
        }

        /// <summary>
        /// Each call appends radiobox items to Options without clearing it, so a second load adds
        /// the options again. If several items share the label or textarea type, the last one wins.
        /// Items of any other type are ignored.
        /// </summary>
        public async Task LoadFeedbackContent()
        {
            FeedbackTemplate feedbackTemplate;
            feedbackTemplate = await HelpService.GetFeedbackTemplateAsync(true);
            // A null template leaves the current members as they are, which are the constructor
            // defaults on a first load.
            if (feedbackTemplate != null)
            {
                foreach (FeedbackItem item in feedbackTemplate.RatingMeFeedbackItemList)
                {
                    switch (item.Type)
                    {
                        case "label":
                            this.Question = item;
                            break;
                        case "radiobox":
                            this.Options.Add(item);
                            break;
                        case "textarea":
                            this.Comments = item;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Fills commonParams in place. A null commonParams is skipped silently. UserAgent is the
        /// OS version string, not a browser agent.
        /// </summary>
        private void CreateFeedbackParameter(string emailText, List<FeedbackItem> submitFeedbackItem, FeedbackSubmitParams commonParams)
        {
            if (commonParams != null)
            {
                commonParams.Feedback = submitFeedbackItem;
                commonParams.UserAgent = Environment.OSVersion.ToString(); ;
                commonParams.Email = emailText;
            }
        }
    }
}
