/*
 * Runs when the app is opened from an alert notification. It reports startup info as a cold start
 * triggered by a notification, then navigates to the commute report page, passing the alert type,
 * subtype and id in the query string.
 */
using System;
using Alrovia.Service.Logging;
using Alrovia.Service;

namespace Alrovia.UI.Application
{
    public class AlertCommand : AppCommand
    {
        public string AlertType { get; set; }
        public string SubAlertType { get; set; }
        public string AlertID { get; set; }

        public AlertCommand()
        {
            // Empty defaults make unset values produce empty query parameters instead of null
            // text.
            this.AlertType = string.Empty;
            this.SubAlertType = string.Empty;
            this.AlertID = string.Empty;
        }

        public override bool Execute()
        {
            StartUpInfo startUpInfo = new StartUpInfo()
            {            
                Carrier = AlroviaService.UserProfile.DeviceCarrier,
                AppStartedFrom = StartUpAppStartedFromValue._0_IsColdStart,               
                AppStartEntryPoint = "7",
                AppStartBy = StartUpAppStartByValue._4_AppedNotification,
            };

            MISLogService.ReportStartUpInfo(startUpInfo);
            // For example, type "A", subtype "B" and id "7" build CommuteReportPage +
            // "?type=A&subtype=B&id=7&startFrom=notification".
            NavigationService.Navigate(new Uri(PageUri.CommuteReportPage + "?type=" + this.AlertType + "&subtype=" + this.SubAlertType + "&id=" + this.AlertID + "&startFrom=notification", UriKind.RelativeOrAbsolute));
            
            return true;
        }
    }
}
