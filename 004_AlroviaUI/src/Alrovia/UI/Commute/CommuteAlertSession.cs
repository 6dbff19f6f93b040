/*
 * Shares commute alert state between pages. Each new instance makes itself Current, and pages read
 * and write the two settings, the selected alert and the completion callback on it before calling
 * Start to navigate.
 */
using System;
using System.Windows;
using Microsoft.Phone.Controls;
using Alrovia.Service.Commute;

namespace Alrovia.UI.Commute
{
    class CommuteAlertSession
    {
        #region Propertity
        public static CommuteAlertSession Current { get; set; }

        public Service.Commute.CommuteSetting HomeToWork { get; set; }

        public Service.Commute.CommuteSetting WorkToHome { get; set; }

        public string LinkedPageName { get; set; }

        public CommuteSetting SelectedCommuteAlert { get; set; }

        public EventHandler CommuteSettingChangeComplete { get; set; }
        #endregion

        #region methods
        public CommuteAlertSession()
        {
            CommuteAlertSession.Current = this;
        }

        /// <summary>
        /// Navigates the frame's current page to LinkedPageName as a relative URI; when no page
        /// name is set, nothing happens.
        /// </summary>
        public void Start()
        {
            if (this.LinkedPageName != null)
            {
                PhoneApplicationFrame frame = System.Windows.Application.Current.RootVisual as PhoneApplicationFrame;
                PhoneApplicationPage page = frame.Content as PhoneApplicationPage;
                page.NavigationService.Navigate(new Uri(this.LinkedPageName, UriKind.Relative));
            }
        }
        #endregion
    }
}
