/*
 * Holds the page and route context for one voice-command session and shows the matching speech
 * popup on that page; the newest instance is published as Current for the popups to read.
 */
using Alrovia.UI.Application;
using Alrovia.Foundation.Primitives;
using Alrovia.Service.Navigation;

namespace Alrovia.UI.Speech
{
    public class SpeechSession
    {
        public static SpeechSession Current
        {
            get;
            set;
        }
        public AlroviaPhonePage BasePage
        {
            get;
            set;
        }

        public POI Origin
        {
            get;
            set;
        }
        public POI Destination
        {
            get;
            set;
        }
        public Route CurrentRoute
        {
            get;
            set;
        }
        public SpeechSession()
        {
            // Each new session replaces the previous Current.
            Current = this;
        }

        /// <summary>
        /// Does nothing without a base page; otherwise shows ScoutSpeechControl when the
        /// application is in scout mode and SpeechControl when it is not.
        /// </summary>
        public void Start()
        {
            if (BasePage != null)
            {
                if (AlroviaApplication.Current.IsScout)
                {
                    var dsr = new ScoutSpeechControl();
                    BasePage.ShowInactivePopup(dsr);
                }
                else
                {
                    var dsr = new SpeechControl();
                    BasePage.ShowInactivePopup(dsr);

                }
            }
        }
    }
}
