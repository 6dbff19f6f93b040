using System;
using System.Text;
using System.Threading.Tasks;

namespace Alrovia.Service.Help
{
    /// <summary>
    /// Help and feedback: the support information page, the feedback templates and the feedback submission.
    /// </summary>
    public class HelpService
    {
        /// <summary>
        /// The support information as a html page: the service number (an "about:" link the page calls)
        /// and the support e-mail, both from the server driven parameters.
        /// </summary>
        public static string GetSupportInfo()
        {
            StringBuilder html = new StringBuilder();
            html.Append("<html><body>");
            if (!String.IsNullOrEmpty(AlroviaService.ServiceNumber))
            {
                html.AppendFormat("<p>Customer support: <a href=\"about:{0}\">{0}</a></p>", AlroviaService.ServiceNumber);
            }
            if (!String.IsNullOrEmpty(AlroviaService.SupportEmail))
            {
                html.AppendFormat("<p>E-mail: <a href=\"mailto:{0}\">{0}</a></p>", AlroviaService.SupportEmail);
            }
            html.Append("</body></html>");
            return html.ToString();
        }

        /// <summary>
        /// Gets the feedback template: the local copy refreshed from the server, or the server's when forced.
        /// </summary>
        public static Task<FeedbackTemplate> GetFeedbackTemplateAsync(bool isForceUpgrade = false)
        {
            return Task.Run(() => FeedbackHelper.GetFeedbackTemplate(isForceUpgrade));
        }

        /// <summary>
        /// Sends one feedback (generic, POI list, POI detail or rate-me) to the server.
        /// </summary>
        public static Task<AsyncOperationResult> SubmitFeedbackAsync(FeedbackSubmitParams param)
        {
            return FeedbackHelper.SubmitFeedbackAsync(param);
        }
    }
}
