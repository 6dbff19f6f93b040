using System;

namespace Alrovia.UI
{
    /// <summary>
    /// Language changed event
    /// </summary>
    public class LanguageEventArgs : EventArgs
    {
        /// <summary>
        /// Language in effect after the change. OldLanguage holds the one it replaced.
        /// </summary>
        public string NewLanguage { get; set; }

        public string OldLanguage { get; set; }
    }
}
