/*
 * One shared parser, reached through GetInstance, holds the current FeedbackTemplate.
 * ParserFeedbackTemplate builds it from a server ProtoFeedbackGroup. SaveToFile writes it to the
 * current locale's storage folder, and LoadFromFile reads it back, so a template parsed and saved
 * in one run can be loaded in a later one. File errors never leave these methods: a failed load
 * leaves FeedbackTemplate null and a failed save is ignored.
 */
using System;
using System.Collections.Generic;
using com.alrovia.framework.protocol;

namespace Alrovia.Service.Help
{
    /// <summary>
    /// Turns the server's feedback group into the feedback template, and keeps it in the current locale's folder.
    /// </summary>
    public class FeedbackTemplateParser
    {
        /// <summary>
        /// The one file name used for both saving and loading, inside StorageFolders.CurrentLocale.
        /// </summary>
        private const String FEEDBACK_TEMPLATE_FILE_NAME = "feedbacktemplate.bin";

        private static FeedbackTemplateParser _instance = null;

        /// <summary>
        /// Shared by GetInstance and the two file methods, so that creating the instance, reading
        /// the file and writing it never overlap across threads.
        /// </summary>
        private static object _lock = new object();

        public FeedbackTemplate FeedbackTemplate { get; private set; }

        private FeedbackTemplateParser()
        {
            FeedbackTemplate = null;
        }

        public static FeedbackTemplateParser GetInstance()
        {
            lock (_lock)
            {
                if (_instance == null)
                {
                    _instance = new FeedbackTemplateParser();
                }
            }
            return _instance;
        }

        #region LoadFromFile
        /// <summary>
        /// Reads the template kept by the last SaveToFile; FeedbackTemplate stays null when there is none.
        /// </summary>
        public void LoadFromFile()
        {
            try
            {
                lock (_lock)
                {
                    // The template is read with the same type it was saved with in SaveToFile.
                    FeedbackTemplate = StorageFolders.CurrentLocale.ReadFile<FeedbackTemplate>(FEEDBACK_TEMPLATE_FILE_NAME) as FeedbackTemplate;
                }
            }
            catch
            {
                // Any read or deserialization error counts as having no stored template.
                FeedbackTemplate = null;
            }
        }
        #endregion

        #region SaveToFile
        public void SaveToFile()
        {
            // A null template is never written, so a template saved earlier stays on disk until a
            // parsed one replaces it.
            if (FeedbackTemplate == null)
            {
                return;
            }

            try
            {
                lock (_lock)
                {
                    StorageFolders.CurrentLocale.SaveFile<FeedbackTemplate>(FeedbackTemplate, FEEDBACK_TEMPLATE_FILE_NAME);
                }
            }
            catch
            {
            }
        }
        #endregion

        #region ParserFeedbackTemplate
        /// <summary>
        /// Each feedback of the group fills the item list of its type (generic, poilist, poidetail, rateme).
        /// </summary>
        public void ParserFeedbackTemplate(ProtoFeedbackGroup feedbackGroup)
        {
            FeedbackTemplate template = new FeedbackTemplate();
            // A group with no version is given an empty version string, so Version is never null.
            template.Version = feedbackGroup.version ?? String.Empty;

            foreach (ProtoFeedback feedback in feedbackGroup.feedback)
            {
                List<FeedbackItem> items = null;
                // The type picks which of the template's four lists receives the items.
                switch (feedback.type)
                {
                    case FeedbackType.GENERIC:
                        items = template.GenericFeedbackItemList;
                        break;
                    case FeedbackType.POILIST:
                        items = template.POIListFeedbackItemList;
                        break;
                    case FeedbackType.POIDETAIL:
                        items = template.POIDetailFeedbackItemList;
                        break;
                    case FeedbackType.RATEME:
                        items = template.RatingMeFeedbackItemList;
                        break;
                    default:
                        // Feedback of any other type leaves items null, so its items are skipped.
                        break;
                }

                if (items != null)
                {
                    foreach (ProtoFeedbackItem protoItem in feedback.items)
                    {
                        // Items are appended in the order the server sent them. Several feedbacks
                        // of the same type add to the same list.
                        items.Add(new FeedbackItem()
                        {
                            ID = protoItem.id,
                            Label = protoItem.label,
                            Value = protoItem.value,
                            Type = protoItem.type
                        });
                    }
                }
            }

            // The property is set only after the whole group has been read, so the previous
            // template stays in place until then. Calling SaveToFile afterwards stores the new
            // one.
            FeedbackTemplate = template;
        }
        #endregion
    }
}
