/*
 * Shows the current traffic report of a commute alert. OnLoadContent picks where the report comes
 * from: a service request for the alert id in the query string, or the alert selected in the
 * commute alert session. It shows a loading popup while awaiting the task and then passes the
 * result to AsyncOperationCompleted. The page's OnServiceSucceed override keeps the report in
 * _report and fills the texts and the traffic list. Tapping a list entry starts a traffic session
 * over that same report's segments at the tapped position.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Navigation;
using Alrovia.Foundation.Primitives;
using Alrovia.Service;
using Alrovia.Service.Commute;
using Alrovia.Service.Navigation;
using Alrovia.Service.User;
using Alrovia.UI.Application;
using Alrovia.UI.Navigation;

namespace Alrovia.UI.Commute
{
    /// <summary>
    /// The current traffic report of a commute alert: its trip, travel time, delay and traffic segments
    /// </summary>
    public partial class CommuteReportPage : AlroviaPhonePage
    {
        #region fields
        /// <summary>
        /// Set once a report has loaded. While it is non-null, OnLoadContent returns early, so
        /// coming back to the page keeps the first report. The tap handler reads its Traffics list.
        /// </summary>
        private CommuteReport _report;
        #endregion

        #region constructors
        public CommuteReportPage()
        {
            InitializeComponent();
            AppTitle.Text = StringResource.GetString("IDS_COMMUTE_REPORTS_UPPER");
            PageTitle.Text = StringResource.GetString("IDS_TRAFFIC_LOWER");
        }
        #endregion

        #region life cycle
        /// <summary>
        /// Gets the report of the alert named by the "id" parameter (a commute notification),
        /// else of the alert selected on the commute alert page
        /// </summary>
        public override async void OnLoadContent(NavigationEventArgs e)
        {
            base.OnLoadContent(e);
            // A report already shown, for example on navigating back to this page, is not
            // requested again.
            if (_report != null)
            {
                return;
            }

            string id;
            int alertId;
            Task<CommuteReportResult> task;
            // Both the key and a numeric value are needed. An "id" of "12" asks the service for
            // alert 12, while a missing id or a non-numeric one like "abc" falls back to the
            // session's selected alert.
            if (NavigationContext.QueryString.TryGetValue("id", out id) && Int32.TryParse(id, out alertId))
            {
                task = new CommuteService().GetCommuteReportAsync(alertId);
            }
            else
            {
                task = CommuteAlertSession.Current.SelectedCommuteAlert.GetCurrentReportAsync();
            }

            // The request is already running before the popup appears. The popup is hidden only
            // after the result has been passed on.
            ShowLoadingPopup("", true);
            CommuteReportResult result = await task;
            this.AsyncOperationCompleted(result);
            HideLoadingPopup();
        }
        #endregion

        #region methods
        public override void OnServiceSucceed(object sender, AsyncOperationResult e)
        {
            _report = (e as CommuteReportResult).Report;
            OriginTxb.Text = FormatStop(_report.Origination);
            DestinationTxb.Text = FormatStop(_report.Destination);
            // Durations go to the summary formatter as whole seconds. The cast truncates, so a
            // travel time of 90.7 seconds is passed as 90.
            TravelTimeTxb.Text = StringResource.GetString("IDS_TRAVEL_TIME") + NavigationDisplayHelper.CalculateSummaryTime((long)_report.TravelTime.TotalSeconds);
            DelayTxb.Text = StringResource.GetString("IDS_DELAY") + NavigationDisplayHelper.CalculateSummaryTime((long)_report.TrafficDelay.TotalSeconds);
            IncidentsTxb.Text = StringResource.GetString("IDS_INCIDENTS") + _report.IncidentCount;

            // The distance unit is read once for all segments. Any unit other than miles is passed
            // as not-miles.
            bool isMiles = MeasurementUnit.Miles == User.Current.Preferences.DistanceUnit;
            List<string> traffics = new List<string>();
            foreach (TrafficSegment traffic in _report.Traffics)
            {
                string distance;
                string unit;
                UIHelper.ConvertMeterToDisplayDistance(isMiles, traffic.Distance, out distance, out unit);
                // Each line is the street name, a comma, then the distance with the lower-cased
                // unit. A segment on "Main St" converted to "1.2" and "MI" shows as "Main St,
                // 1.2mi".
                traffics.Add(traffic.StreetName + ", " + distance + unit.ToLower());
            }
            TrafficList.ItemsSource = traffics;
        }

        public override void OnServiceErrorOccurred(object sender, AsyncOperationResult e)
        {
            // An error with no message gets the no-traffic-info text before the base handler
            // receives it.
            if (string.IsNullOrEmpty(e.Error.Message))
            {
                e.Error.Message = StringResource.GetString("IDS_NO_TRAFFICINFO");
            }
            base.OnServiceErrorOccurred(sender, e);
        }

        private void OnTrafficList_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // A tap with nothing selected (index -1) does nothing.
            if (TrafficList.SelectedIndex < 0)
            {
                return;
            }

            // The session gets the whole segment list plus the tapped index. That index matches
            // the segment because the list was built in the report's order. Start is called only
            // after LinkedPageName is set.
            CommuteTrafficSession session = new CommuteTrafficSession();
            session.Traffics = _report.Traffics;
            session.TrafficIndex = TrafficList.SelectedIndex;
            session.LinkedPageName = PageUri.CommuteTrafficDetailPage;
            session.Start();
        }

        private static string FormatStop(POI stop)
        {
            // A missing stop or address shows as an empty line instead of failing.
            if (stop == null || stop.Address == null)
            {
                return string.Empty;
            }
            return stop.Address.FormatAddress(false);
        }
        #endregion
    }
}
