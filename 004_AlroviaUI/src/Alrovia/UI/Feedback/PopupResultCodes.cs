namespace Alrovia.UI.Feedback
{
    /// <summary>
    /// IDs of the feedback page's message popups (1 to 3 are the base page's own)
    /// </summary>
    public enum PopupResultCodes
    {
        FEEDBACKSUBMIT = 30,
        FEEDBACKSUBMITSUCCESSFUL = 31
    }
}
