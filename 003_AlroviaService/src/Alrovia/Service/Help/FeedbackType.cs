/*
 * String constants for feedback item kinds and feedback categories; the category values are sent
 * as ProtoFeedback.type and match the element names in FeedbackTemplate.
 */
namespace Alrovia.Service.Help
{
    public class FeedbackItemType
    {
        public const string CHECKBOX = "checkbox";
        public const string TEXTAREA = "textarea";
        public const string LABEL = "label";
        public const string LINESEPARATOR = "lineSeparator";
        /// <summary>
        /// Items of this type are left out of submitted feedback by CreateProtoFeedback.
        /// </summary>
        public const string TEXTBLOCK = "textblock";
        public const string RADIOBUTTON = "radiobox";

        public const string RatingStar = "ratingstar";
    }

    public class FeedbackType
    {
        public const string GENERIC = "generic";
        public const string POILIST = "poilist";
        public const string POIDETAIL = "poidetail";
        public const string RATEME = "rateme";
    }
}
