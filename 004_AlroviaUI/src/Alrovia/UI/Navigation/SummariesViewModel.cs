/*
 * Builds the display data for a navigation summary screen from the shared NavigationModel: a list
 * of route-segment rows and a list of traffic-segment rows, plus labelled strings for time
 * remaining, delay and incident count. Most selection and address properties pass straight through
 * to the model, so their values live there and not in this object. The constructor subscribes to
 * two model events and re-raises them as events of its own. GetRouteSummaryAsync fetches through
 * the model and then starts a five-second DispatcherTimer that drops rows the vehicle has already
 * passed. ExitNavigation stops that timer, detaches the deviation handler and asks the model to
 * stop navigating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Alrovia.Foundation;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using Alrovia.Service;
using System.Threading.Tasks;
using Alrovia.Foundation.Primitives;
using Alrovia.Service.Navigation;

namespace Alrovia.UI.Navigation
{
    /// <summary>
    /// View model whose own state is limited to display strings, a map height and the two row
    /// collections; everything else is read from or written to the model.
    /// </summary>
    internal class SummariesViewModel : Alrovia.UI.Application.ViewModel
    {
        #region private members
        /// <summary>
        /// Assigned once from NavigationModel.Current in the constructor; every pass-through
        /// property and fetch method goes through this reference.
        /// </summary>
        private NavigationModel _model;

        /// <summary>
        /// These three fields hold text that already carries its localized label, because their
        /// property setters add the prefix before storing.
        /// </summary>
        private string _timeRemain;  
        private string _incidentInfo;
        private string _delayInfo;

        private SolidColorBrush _distFontColor;

        private int _mapHeight;

        /// <summary>
        /// Null until the first GetRouteSummaryAsync call creates it, and reset to null again by
        /// ExitNavigation when it is running.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer _routeSummaryTimer;
        #endregion

        /// <summary>
        /// Raised, with this object as sender and null event args, whenever the model reports a
        /// navigation deviation.
        /// </summary>
        public event EventHandler NavgationDeviationUpdated;

        /// <summary>
        /// Raised, with this object as sender and null event args, when the model raises its
        /// Arrived event.
        /// </summary>
        public event EventHandler Arrived;

        #region public members
        public ObservableCollection<RouteSegmentInfo> RouteSummaryInfoList {get; set;}

        public ObservableCollection<TrafficSegmentInfo> TrafficSummaryInfoList {get; set;}

        public string TimeRemain
        {
            get
            {
                return _timeRemain;
            }
            set
            {
                // The stored text is the label followed by the value, for example a value of "12
                // min" is stored as the remaining-time label followed by "12 min". The label is
                // rebuilt from the value on each set, so setting it twice never doubles the
                // prefix.
                _timeRemain = StringResource.GetString("IDS_TIME_REMAINING") + value;
                OnPropertyChanged("TimeRemain");
            }
        }

        public SolidColorBrush DistFontColor
        {
            get
            {
                return _distFontColor;
            }
            set
            {
                _distFontColor = value;
                OnPropertyChanged("DistFontColor");
            }
        }

        public string IncidentInfo
        {
            get
            {
                return _incidentInfo;
            }
            set
            {
                // Stores the incidents label followed by the value; DisplayTrafficDetailInfo
                // passes either a count or the not-available text.
                _incidentInfo = StringResource.GetString("IDS_INCIDENTS") + value;
                OnPropertyChanged("IncidentInfo");
            }
        }

        public string DelayInfo 
        {
            get
            {
                return _delayInfo;
            }
            set
            {
                // Stores the delay label followed by the delay text read from the model.
                _delayInfo = StringResource.GetString("IDS_DELAY") + value;
                OnPropertyChanged("DelayInfo");
            }
        }

        /// <summary>
        /// Both Get…Info methods set this to 108 before rebuilding their lists.
        /// </summary>
        public int MapHeight
        {
            get
            {
                return _mapHeight;
            }
            set
            {
                _mapHeight = value;
                OnPropertyChanged("MapHeight");
            }
        }

        public bool IsFromSummary
        {
            get
            {
                return _model.IsFromSummary;
            }
            set
            {
                _model.IsFromSummary = value;
            }
        }

        public Route CurrentRoute
        {
            get
            {
                return _model.CurrentRoute;
            }
        }

        public POI OriginAddress
        {
            get
            {
                return _model.OriAddr;
            }
            set
            {
                _model.OriAddr = value;
            }
        }

        public POI DestinationAddress
        {
            get
            {
                return _model.DesAddr;
            }
            set
            {
                _model.DesAddr = value;
            }
        }

        public bool IsInNavigationStatus { get; set; }

        public bool IsRouteSummary
        {
            get
            {
                return _model.IsRouteSummary;
            }
            set
            {
                _model.IsRouteSummary = value;
            }
        }

        public int SelectedTrafficSegmentIndex
        {
            get
            {
                return _model.SelectedTrafficSegmentIndex;
            }
            set
            {
                _model.SelectedTrafficSegmentIndex = value;
            }
        }

        public bool IsFromTrafficToDetail
        {
            get
            {
                return _model.IsFromTrafficToDetail;
            }
            set
            {
                _model.IsFromTrafficToDetail = value;
            }
        }

        /// <summary>
        /// Holds a key of CombinedIndexMap (a turn index), not a row position;
        /// SetSelectedCombinedSegmentIndex converts a row position into this key.
        /// </summary>
        public int SelectedRouteSegmentIndex
        {
            get
            {
                return _model.SelectedRouteSegmentIndex;
            }
            set
            {
                _model.SelectedRouteSegmentIndex = value;
            }
        }
        #endregion

        #region public method
        /// <summary>
        /// Both model subscriptions are made here; ExitNavigation removes only the deviation
        /// handler.
        /// </summary>
        public SummariesViewModel()
        {
            _model = NavigationModel.Current;
            RouteSummaryInfoList = new ObservableCollection<RouteSegmentInfo>();
            TrafficSummaryInfoList = new ObservableCollection<TrafficSegmentInfo>();

            _model.NavigationDeviationUpdated += OnNavigationDeviationUpdated;
            _model.Arrived += OnArrived;
        }

        public void GetRouteSummaryInfo()
        {
            this.MapHeight = 108;
            this.DisplayRouteSegmentInfo();
        }

        public void GetTrafficSegmentInfo()
        {
            this.MapHeight = 108;
            this.DisplayTrafficDetailInfo();
        }

        public async Task<NavigationResult> GetTrafficSummaryAsync()
        {
            return await _model.GetTrafficSummaryAsync();
        }

        /// <summary>
        /// The timer is created only on the first call; later calls fetch again but reuse the
        /// running timer, whose ticks run GetCurrentSegmentForRouteSummary on the dispatcher thread
        /// every five seconds.
        /// </summary>
        public async Task<NavigationResult> GetRouteSummaryAsync()
        {
            var result= await _model.GetRouteSummaryAsync();

            if (_routeSummaryTimer == null)
            {
                _routeSummaryTimer = new System.Windows.Threading.DispatcherTimer();
                _routeSummaryTimer.Tick += new EventHandler(GetCurrentSegmentForRouteSummary);
                _routeSummaryTimer.Interval = TimeSpan.FromSeconds(5);
                _routeSummaryTimer.Start();
            }
            return result;
        }

        public async Task<NavigationResult> GetAvoidSegmentInfoAsync()
        {
            return await _model.GetAvoidSegmentInfoAsync(-1);
        }

        public void GotoSearchAlongPage()
        {
            _model.GoToSearchAlongPage();
        }

        public void ExitNavigation()
        {
            // The timer is stopped and released only if it exists and is running, so a later
            // GetRouteSummaryAsync call creates a fresh one.
            if (_routeSummaryTimer != null && _routeSummaryTimer.IsEnabled)
            {
                _routeSummaryTimer.Stop();
                _routeSummaryTimer = null;
            }

            _model.NavigationDeviationUpdated -= OnNavigationDeviationUpdated;
            _model.SendStopNavigationRequest();
        }

        public void PlayTrafficInfoAudio(uint segmentIndex)
        {
            _model.PlayTrafficInfoAudio(segmentIndex);
        }

        #endregion

        #region private method
        private void OnNavigationDeviationUpdated(object sender, EventArgs e)
        {
            if (this.NavgationDeviationUpdated != null)
            {
                this.NavgationDeviationUpdated(this, null);
            }
        }

        /// <summary>
        /// Rebuilds RouteSummaryInfoList from the model's combined segments, starting at the
        /// segment the vehicle is on and running to the end of the route. The list is cleared
        /// first, and any exception ends the build early, leaving only the rows already added.
        /// </summary>
        private void DisplayRouteSegmentInfo()
        {
            this.TimeRemain = _model.CurrentRouteETA;
            this.RouteSummaryInfoList.Clear();

            try
            {
                // Maps the next-turn index to the turn just passed: NextTurnIndex 0 gives 0,
                // NextTurnIndex 3 gives 2, but once arrived NextTurnIndex 3 is used as it is.
                int turnIndex = _model.NextTurnIndex < 1 ? 0 : (_model.IsArrived ? _model.NextTurnIndex : _model.NextTurnIndex - 1);
                // CombinedIndexMap turns that turn index into a position in
                // CombinedSegmentInfoList; a missing key throws and is swallowed by the catch
                // below.
                int currentCombinedIndex = _model.CombinedIndexMap[turnIndex];

                for (int i = currentCombinedIndex; i < _model.CombinedSegmentInfoList.Count; i++)
                {
                    RouteSegmentInfo routeSegment = new RouteSegmentInfo();
                    // Combined segment 0 is the start of the route, so it gets the origin icon
                    // instead of a turn icon.
                    if (i == 0)
                    {
                        routeSegment.TurnIcon = "/Assets/Images/turnIcons/small_icon_origin.png";
                    }
                    else
                    {
                        routeSegment.TurnIcon = NavigationDisplayHelper.GetTurnIconImageFileName(_model.CombinedSegmentInfoList[i].TurnType, 200);
                    }
                    routeSegment.StreetName = _model.CombinedSegmentInfoList[i].StreetName;
                    routeSegment.StreetDist = _model.CombinedSegmentInfoList[i].SegmentDistance;
                    routeSegment.RouteSecondLineColor = new SolidColorBrush(Colors.Gray);
                    // Only the first row built, and only while a navigation session is active,
                    // gets the current-segment marker.
                    if (i == currentCombinedIndex
                        && NavigationSession.Current.IsNavigating)
                    {
                        routeSegment.CurrentRouteSegmentIcon = "/Assets/Images/navIcons/nav_current_segment_icon_unfocused.png";
                    }
                    // Records the combined index so the row can be related back to the model's
                    // segment list.
                    routeSegment.CombinedTurnIndex = i;
                    this.RouteSummaryInfoList.Add(routeSegment);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sets the delay and incident texts, then rebuilds TrafficSummaryInfoList with one row per
        /// model traffic segment. An exception stops the loop, and the rows added so far are kept.
        /// </summary>
        private void DisplayTrafficDetailInfo()
        {
            //Display Delay and The number of Incidents
            DelayInfo = _model.DelayTime;

            // A count of zero or less shows the not-available text instead of a number.
            if (_model.IncidentCount > 0)
            {
                IncidentInfo = _model.IncidentCount.ToString();
            }
            else
            {
                IncidentInfo = StringResource.GetString("IDS_NA");
            }

            this.TrafficSummaryInfoList.Clear();
            try
            {

                for (int i = 0; i < _model.TrafficSegmentList.Count; ++i)
                {
                    TrafficSegmentInfo traffic = new TrafficSegmentInfo();
                    traffic.Speed = _model.TrafficSegmentList[i].Speed;
                    traffic.SpeedUnit = _model.TrafficSegmentList[i].SpeedUnit.ToLower();
                    traffic.IncidentSpeakerIcon = string.Empty;
                    traffic.StreetName = _model.TrafficSegmentList[i].StreetName;
                    traffic.StreetDistance = _model.TrafficSegmentList[i].StreetDistance;
                    traffic.SecondLineColor = new SolidColorBrush(Colors.Gray);
                    // Default sizes for a row with a known speed; the not-available branch below
                    // overrides them.
                    traffic.SpeedHeight = 28;
                    traffic.SpeedUnitHeight = 30;
                    traffic.RowSpanNumber = 1;

                    if (_model.TrafficSegmentList[i].IsCurrentStreet 
                        && NavigationSession.Current.IsNavigating)
                    {
                        traffic.CurrentTrafficSegmentIcon = "/Assets/Images/navIcons/nav_current_segment_icon_unfocused.png";
                    }

                    // A speed of "0" or the not-available text is shown as not-available. The unit
                    // is cleared, the speed text is made taller and spans two grid rows, and a
                    // fixed gray background is used. Any other speed gets a background colour from
                    // the helper, based on the leg speed compared with the leg free-flow speed.
                    if ("0" == traffic.Speed || StringResource.GetString("IDS_NA") == traffic.Speed)
                    {
                        traffic.Speed = StringResource.GetString("IDS_NA");
                        traffic.SpeedUnit = string.Empty;
                        traffic.SpeedHeight = 35;
                        traffic.RowSpanNumber = 2;
                        traffic.SpeedBackColor = new SolidColorBrush(Color.FromArgb(255, 187, 185, 184));
                    }
                    else
                    {
                        traffic.SpeedBackColor = NavigationDisplayHelper.GetBackgroundColorViaSpeed(_model.TrafficSegmentList[i].LegSpeed, _model.TrafficSegmentList[i].LegFreeSpeed);
                    }

                    // Default margin for the current-segment icon; it changes only for the current
                    // street when that street has incidents.
                    traffic.CurrentIconMargin = new Thickness(4, 0, 0, 0);
                    // Segments with incidents get a speaker icon, an alert count and an alert icon
                    // coloured by the highest severity in the segment.
                    if (_model.TrafficSegmentList[i].CurrentSegIncidentCount > 0)
                    {
                        traffic.IncidentSpeakerIcon = "/Assets/Images/navIcons/traffic_summary_sound_icon_unfocused.png";
                        traffic.SegmentAlertNumber = _model.TrafficSegmentList[i].CurrentSegIncidentCount.ToString();
                        traffic.TrafficAlertIcon = this.GetTrafficIconSeverity(_model.TrafficSegmentList[i].TrafficIncidentList);

                        if (_model.TrafficSegmentList[i].IsCurrentStreet)
                        {
                            traffic.CurrentIconMargin = new Thickness(0, 0, 29, 0);
                            traffic.TrafficIconMargin = new Thickness(0, 0, -8, 0);

                            // The alert-number margin depends on whether the count has two digits.
                            // For example, 12 incidents gives a right margin of 2 on the current
                            // street and 10 elsewhere, while 5 incidents gives 5 and 13.
                            int alertNumberToInt = 0;
                            Int32.TryParse(traffic.SegmentAlertNumber, out alertNumberToInt);
                            if (alertNumberToInt > 9)
                            {
                                traffic.AlertNumberMargin = new Thickness(0, 0, 2, 0);
                            }
                            else
                            {
                                traffic.AlertNumberMargin = new Thickness(0, 0, 5, 0);
                            }
                        }
                        else
                        {
                            traffic.TrafficIconMargin = new Thickness(0);

                            int alertNumberToInt = 0;
                            Int32.TryParse(traffic.SegmentAlertNumber, out alertNumberToInt);
                            if (alertNumberToInt > 9)
                            {
                                traffic.AlertNumberMargin = new Thickness(0, 0, 10, 0);
                            }
                            else
                            {
                                traffic.AlertNumberMargin = new Thickness(0, 0, 13, 0);
                            }
                        }
                    }

                    this.TrafficSummaryInfoList.Add(traffic);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Timer tick handler that keeps the route list in step with progress by removing leading
        /// rows for segments already passed. Unlike DisplayRouteSegmentInfo, it always steps back
        /// one turn and does not check IsArrived when computing the index.
        /// </summary>
        private void GetCurrentSegmentForRouteSummary(object sender, EventArgs e)
        {
            try
            {
                int turnIndex = _model.NextTurnIndex < 1 ? 0 : _model.NextTurnIndex - 1;
                int currentCombinedIndex = _model.CombinedIndexMap[turnIndex];
                // Example: with 10 combined segments and the vehicle on combined index 4,
                // remainingCount is 6, so an 8-row list loses its first 2 rows.
                int remainingCount = _model.CombinedSegmentInfoList.Count - currentCombinedIndex;

                // After arrival the list is trimmed down to a single row, whatever remainingCount
                // is.
                while (this.RouteSummaryInfoList.Count > remainingCount
                    || (this.RouteSummaryInfoList.Count > 1 && _model.IsArrived))
                {
                    this.RouteSummaryInfoList.RemoveAt(0);
                }

                if (this.RouteSummaryInfoList.Count>0)
                {
                    RouteSegmentInfo tmp = this.RouteSummaryInfoList[0];
                    if (NavigationSession.Current.IsNavigating)
                    {
                        tmp.CurrentRouteSegmentIcon = "/Assets/Images/navIcons/nav_current_segment_icon_unfocused.png";
                    }
                    // Putting the same object back at index 0 makes ObservableCollection raise a
                    // replace notification. Bound views then redraw the row and show the icon just
                    // set, which the row object cannot announce by itself.
                    this.RouteSummaryInfoList[0] = tmp;
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// The displayed rows are the tail of CombinedSegmentInfoList, so the row position is
        /// offset by the number of segments not shown. Example: 10 segments with 6 rows gives an
        /// offset of 4, so row 2 becomes combined index 6. The first map key whose value is 6 is
        /// then stored. If no key maps to it, ElementAt(0) throws and neither property is set.
        /// </summary>
        public void SetSelectedCombinedSegmentIndex(int selectedSegmentIndex, bool isFromSummary)
        {
            int num = _model.CombinedSegmentInfoList.Count - this.RouteSummaryInfoList.Count;
            int selectedCombinedSegmentIndex = num + selectedSegmentIndex;
            this.SelectedRouteSegmentIndex = _model.CombinedIndexMap.Where(entry => entry.Value == selectedCombinedSegmentIndex).Select(entry => entry.Key).ElementAt(0);
            this.IsFromSummary = isFromSummary;
        }

        /// <summary>
        /// Picks the highest IncidentSeverity in the list: 1 gives yellow, 2 orange and 3 red. Any
        /// other value, including 0 for an empty list, falls back to yellow.
        /// </summary>
        private string GetTrafficIconSeverity(List<TrafficIncidentDataInfo> incidentList)
        {
            int iSeverity = 0;
            for (int i = 0; i < incidentList.Count; ++i)
            {
                if (incidentList[i].IncidentSeverity > iSeverity)
                {
                    iSeverity = incidentList[i].IncidentSeverity;
                }
            }

            string imgSrc = string.Empty;
            imgSrc = "/Assets/Images/navIcons";
            switch (iSeverity)
            {
                case 1:
                    {
                        imgSrc += "/traffic_alert_small_yellow_empty_icon_unfocused";
                        break;
                    }
                case 2:
                    {
                        imgSrc += "/traffic_alert_small_orange_empty_icon_unfocused";
                        break;
                    }
                case 3:
                    {
                        imgSrc += "/traffic_alert_small_red_empty_icon_unfocused";
                        break;
                    }
                default:
                    {
                        imgSrc += "/traffic_alert_small_yellow_empty_icon_unfocused";
                        break;
                    }
            }
            imgSrc += ".png";
            return imgSrc;
        }

        /// <summary>
        /// Relays the model's arrival to subscribers of this view model's Arrived event.
        /// </summary>
        private void OnArrived(object sender, EventArgs e)
        {
            if (this.Arrived != null)
            {
                this.Arrived(this, null);
            }
        }
        #endregion
    }

    /// <summary>
    /// One row of the route summary list. It is a plain object without change notification, so a
    /// change to a row already in the list shows only when that list item is replaced.
    /// </summary>
    public class RouteSegmentInfo
    {
        public string TurnIcon { get; set; }
        public string StreetName { get; set; }
        public string StreetDist { get; set; }
        public SolidColorBrush RouteSecondLineColor { get; set; }
        public string CurrentRouteSegmentIcon { get; set; }
        public int CombinedTurnIndex { get; set; }
    }

    /// <summary>
    /// One row of the traffic summary list, carrying both the text and the layout values (heights,
    /// margins, row span and colours) that DisplayTrafficDetailInfo computes for it.
    /// </summary>
    public class TrafficSegmentInfo
    {
        public SolidColorBrush SpeedBackColor { get; set; }
        public string Speed { get; set; }
        public int SpeedHeight { get; set; }
        public string SpeedUnit { get; set; }
        public int SpeedUnitHeight { get; set; }
        public string IncidentSpeakerIcon { get; set; }
        public string StreetName { get; set; }
        public string StreetDistance { get; set; }
        public SolidColorBrush SecondLineColor { get; set; }
        public string CurrentTrafficSegmentIcon { get; set; }
        public string TrafficAlertIcon { get; set; }
        public string SegmentAlertNumber { get; set; }
        public Thickness AlertNumberMargin { get; set; }
        public Thickness CurrentIconMargin { get; set; }
        public Thickness TrafficIconMargin { get; set; }
        public int RowSpanNumber { get; set; }
    }
}
