/*
 * Wraps a turn-by-turn navigation service for the UI. It plans routes, starts guided or
 * static-direction navigation, asks for route, traffic and avoidance summaries, and turns the
 * service's raw data into display lists and strings. Each async method runs a blocking worker on
 * the thread pool. That worker subscribes one-shot handlers to the service's result and error
 * events, triggers the request, and waits on a ManualResetEventSlim until one handler fires and
 * unsubscribes both. During guidance, each status event refreshes the street, turn, lane, heading
 * and speed-limit fields, runs the speed warning check, and then raises NavigationStatusUpdated. A
 * static Current instance and static ETA-sharing timer state are shared across instances.
 */
using System;
using System.Collections.Generic;
using System.Device.Location;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Text;
using System.Threading.Tasks;
using System.Threading;

using Alrovia.Service;
using Alrovia.Service.Navigation;
using Alrovia.Service.User;
using Alrovia.Service.Share;
using Alrovia.Foundation.Media;
using Alrovia.Foundation.Primitives;
using Alrovia.Foundation.IO;
using Alrovia.Foundation.Network;
using Alrovia.Foundation.Locationing;
using Alrovia.Service.MapDownload;
using Alrovia.UI.Search;
using Alrovia.UI.Settings;
using Alrovia.UI.Application;


using Windows.Storage;
using System.Windows.Threading;

using KontagentLib;

namespace Alrovia.UI.Navigation
{
    /// <summary>
    /// Holds the user's choices (origin, destination, route style, avoid options) and the latest
    /// navigation snapshot copied from the service, so pages can read plain properties instead of
    /// querying the service.
    /// </summary>
    public class NavigationModel
    {
        /// <summary>
        /// Converts kilometres to miles for speeds and limits, e.g. 100 km/h * 0.62137 ≈ 62.14 mph.
        /// </summary>
        private const double RatioKilometerToMile = 0.62137119223733;

        /// <summary>
        /// Only caches the localized current-location label returned by GetOrigin.
        /// </summary>
        private string _origin;
        private POI _oriAddr;
        private POI _desAddr;
        private List<Route> _lstRoute;

        /// <summary>
        /// Route planning timeout timer. It is created on the UI dispatcher when planning starts,
        /// and whichever comes first of success, error or the 60-second tick stops it and sets it
        /// to null.
        /// </summary>
        private DispatcherTimer _dispatcherTimer;
        private NavigationService _navigationService;

        /// <summary>
        /// _currentIncidentID is the incident last shown by GotIncidentAhead. IgnoreCurrentIncident
        /// copies it into _ignoredIncidentID so that later updates pass over that incident. Only
        /// one ignored ID is remembered, so ignoring a new incident replaces the old one.
        /// </summary>
        private ulong _currentIncidentID;
        private ulong _ignoredIncidentID;

        /// <summary>
        /// While this 120-second cool-down timer is running, the over-limit warning is suppressed;
        /// its tick stops it again, which re-arms the check.
        /// </summary>
        private DispatcherTimer _speedWarningTimer;
        /// <summary>
        /// Set from the user's speed warning preference when a check trips, and cleared once the
        /// audio has played.
        /// </summary>
        private bool _isPlayWarningEnable;
        /// <summary>
        /// Limits the near-turn speed check to one evaluation per approach to a turn; it is reset
        /// once the vehicle leaves that window.
        /// </summary>
        private bool _isPlayedNearNextTurn;
        /// <summary>
        /// Maps the lower bound of a speed-limit band, in mph, to how far above the limit the
        /// warning starts. It is filled by InitSpeedWarningThreshold.
        /// </summary>
        private Dictionary<int, float> SpeedWarningThreshold;

        public event EventHandler SuggestedRouteInfoError;
        public event EventHandler NavigationStatusUpdated;
        public event EventHandler TrafficIncidentsAheadUpdated;
        public event EventHandler NavigationDeviationUpdated;
        public event EventHandler<string> DeviationFailed;
        public event EventHandler RouteLoadFinished;
        public event EventHandler Arrived;
        public EventHandler UpdateSelectedAddress { get; set; }

        /// <summary>
        /// Each constructor sets this and SendStopNavigationRequest clears it, so it points at the
        /// most recently constructed model until navigation stops.
        /// </summary>
        public static NavigationModel Current { get; set; }
        public POI OriAddr { get { return _oriAddr; } set { _oriAddr = value; } }
        public POI DesAddr { get { return _desAddr; } set { _desAddr = value; } }

        public List<SuggestedRouteDataInfo> SuggestedRoute { get; set; }

        public List<Route> RouteList { get { return _lstRoute; } set { _lstRoute = value; } }
        public List<Route> RouteSelectionList { get; set; }

        public NavigationRouteStyle NavRouteStyle { get; set; }
        public Dictionary<NavigationAvoidStyle, bool> NavAvoidStyle { get; set; }
        public bool IsMap3D { get; set; }
        public bool IsFromNavigation { get; set; }

        public string CurrentStreetName { get; set; }
        public float CurrentSpeedLimit { get; set; }
        public int NextTurnIndex { get; set; }
        public string NextStreetName { get; set; }
        public string NextNextStreetName { get; set; }
        public VoiceGuidanceType VoiceGuidanceType { get; set; }

        /// <summary>
        ///  distance to next turn
        /// </summary>
        public double DistanceToNextTurn { get; set; }
        
        public TurnType NextStreetTurnType { get; set; }
        public TurnType NextNextStreetTurnType { get; set; }
        public string NextNextExitName { get; set; }
        public int NextNextExitNumber { get; set; }

        /// <summary>
        /// seconds to desitination
        /// </summary>
        public double SecondsToDestination { get; set; }

        /// <summary>
        /// meters to desitination
        /// </summary>
        public double MetersToDestination { get; set; }

        public string VehiclePosition { get; set; }
        public int RouteCount { get; set; }
        public List<LaneAssistInfo> LaneAssistInfoList { get; set; }
        public List<StaticSegmentDetailInfo> StaticSegmentInfoList { get; set; }

        /// <summary>
        /// Reads straight through to the service, so it reflects whichever route the service
        /// currently holds rather than a copy kept by this model.
        /// </summary>
        public Route CurrentRoute { get { return _navigationService.CurrentRoute; } }
        public double CurrentRouteProgressRatio { get; set; }

        public int CurrentPositionStatus { get; set; }
        public int CurrentIncidentSeverity { get; set; }
        public double CurrentIncidentDistance { get; set; }
        public int CurrentIncidentSegmentIndex { get; set; }
        public string CurrentIncidentDescription { get; set; }

        public bool IsInNavigationStatus { get; set; }
        public bool HasWeakGpsInOneSession { get; set; }
        public bool IsCurrentSessionTimeSaved { get; set; }
        public bool IsIncident { get; set; }
        public bool IsRoutePlanningFailed { get; set; }
        public bool IsArrived { get; set; }

        public VehicleInfo NavVehicleInfo { get; set; }

        public long NewRouteTime { get; set; }
        public Route BetterRoute { get; set; }
        public Route SelectedRoutePlan { get; set; }

        /// <summary>
        /// Index of routesegment clicked in navigation static directions list
        /// </summary>
        public int SelectedRouteSegmentIndex { get; set; }

        public bool IsFromSummary { get; set; }

        #region Mile 3.0
        public string CurrentRouteETA { get; set; }
        public bool IsRouteSummary { get; set; }
        /// <summary>
        /// Public fields rebuilt by GetCombinedSegmentInfo. CombinedIndexMap is replaced by the
        /// current route's own map object rather than filled with copied entries.
        /// </summary>
        public List<StaticSegmentDetailInfo> CombinedSegmentInfoList;
        public Dictionary<int, int> CombinedIndexMap;
        /// <summary>
        /// Rebuilt by GetTrafficSummaryInfo, which also sets DelayTime and IncidentCount.
        /// </summary>
        public IList<TrafficSummaryDataInfo> TrafficSegmentList { get; set; }
        public string DelayTime { get; set; }
        public int IncidentCount { get; set; }
        /// <summary>
        /// Starts at -1, meaning no traffic row is selected.
        /// </summary>
        public int SelectedTrafficSegmentIndex { get; set; }
        public bool IsFromTrafficToDetail { get; set; }
        #endregion Mile 3.0

        #region Mile 4.0
        public bool IsNeedPlanning { get; set; }
        public List<string> Recipients { get; set; }

        /// <summary>
        /// The online link of share ETA, which server returns a successful response, otherwise empty.
        /// </summary>
        public string OnMyWayLink { get; set; }

        /// <summary>
        /// Is share ETA enabled or not.
        /// </summary>
        public bool IsShareETAEnabled { get { return !string.IsNullOrEmpty(OnMyWayLink); } }

        /// <summary>
        /// These fields are static, so the ETA update timer and its running flag outlive any single
        /// model. StartUpdateETA uses them to detect a session left running by an earlier instance,
        /// and _lastOnMyWayLink remembers that session's link.
        /// </summary>
        private static Timer _updateETATimer;
        private static bool _isUpdateETATimerWorking = false;
        private static string _lastOnMyWayLink;
        #endregion Mile 4.0

        /// <summary>
        /// Creates empty collections so readers never see null lists, and defaults to the fastest
        /// route style. It also registers this instance as Current and creates a new
        /// NavigationService used by every request below.
        /// </summary>
        public NavigationModel()
        {
            _oriAddr = new POI();
            _desAddr = new POI();

            _lstRoute = new List<Route>();
            RouteSelectionList = new List<Route>();
            SelectedRoutePlan = new Route();

            SuggestedRoute = new List<SuggestedRouteDataInfo>();
            NavRouteStyle = NavigationRouteStyle.Fastest;
            NavAvoidStyle = new Dictionary<NavigationAvoidStyle, bool>();
            Current = this;
            _navigationService = new NavigationService();
            IsArrived = false;
            IsRoutePlanningFailed = false;
            NavVehicleInfo = new VehicleInfo();

            LaneAssistInfoList = new List<LaneAssistInfo>();
            StaticSegmentInfoList = new List<StaticSegmentDetailInfo>();
            CombinedSegmentInfoList = new List<StaticSegmentDetailInfo>();
            CombinedIndexMap = new Dictionary<int, int>();
            TrafficSegmentList = new List<TrafficSummaryDataInfo>();

            SelectedRouteSegmentIndex = -1;
            SelectedTrafficSegmentIndex = -1;

            // Has to run here because CheckSpeedLimitWarning reads the threshold table on every
            // status update.
            InitSpeedWarningThreshold();
        }

        /// <summary>
        /// Applies the hybrid-map route style defaults on the calling thread, then runs the
        /// blocking planner on the thread pool so the caller can await it without freezing the UI.
        /// </summary>
        public Task<NavigationResult> GetRoutePlanningAsync()
        {
            // For ATT2.0  add
            UIHelper.SetRouteStyleDefaultValueInHybridMapMode();

            Task<NavigationResult> handleTask = Task.Run(() => { return GetRoutePlanning();});
            return handleTask;
        }

        /// <summary>
        /// Blocks its thread until the service reports routes or an error, then returns the
        /// outcome. The success handler fills RouteList and SuggestedRoute before it signals, so an
        /// awaiting caller already sees the filled lists.
        /// </summary>
        private NavigationResult GetRoutePlanning()
        {
            ManualResetEventSlim done = new ManualResetEventSlim();

            NavigationResult result = new NavigationResult();
            result.NavOperation = navigationOperation.RoutePlanning;

            // The timeout timer is created through the UI dispatcher because a DispatcherTimer
            // ticks on the thread that owns it. If a timer already exists, it is left running
            // rather than replaced.
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                if (_dispatcherTimer == null)
                {
                    _dispatcherTimer = new DispatcherTimer();
                    _dispatcherTimer.Tick += new EventHandler(GetRouteTimeoutReaction);
                    _dispatcherTimer.Interval = TimeSpan.FromSeconds(60);
                    
                    _dispatcherTimer.Start();
                }
            });

            // Both handlers are declared as null first so each lambda can refer to the other and
            // unsubscribe both; this keeps a later request from firing this call's handlers again.
            EventHandler routePlan = null;
            EventHandler<NavigationError> error = null;
            
            routePlan = (sender, e) =>
            {
                _navigationService.GotRoutes -= routePlan;
                _navigationService.GotError -= error;
                result.IsSuccessful = true;

                GetRoutes();

                // The stop is conditional because the timeout tick may already have stopped the
                // timer and set it to null.
                if ((_dispatcherTimer != null) && (_dispatcherTimer.IsEnabled))
                {
                    _dispatcherTimer.Stop();
                    _dispatcherTimer = null;
                }

                done.Set();
            };

            error = (sender, e) =>
            {
                _navigationService.GotRoutes -= routePlan;
                _navigationService.GotError -= error;
                result.IsSuccessful = false;
                result.Error.Message = e.ErrorString;

                // Falls back to a localized message when the service gives no text. Here,
                // whitespace-only text also counts as no text.
                if ((e.ErrorString == null) || (e.ErrorString.Trim().Length <= 0))
                {
                    result.Error.Message = ConvertNavigationErrorToString(e.ErrorCode);
                }

                if ((_dispatcherTimer != null) && (_dispatcherTimer.IsEnabled))
                {
                    _dispatcherTimer.Stop();
                    _dispatcherTimer = null;
                }

                done.Set();
            };

            RoutePlanParams routePlanParams = Alrovia.UI.Settings.SettingsUtil.GetRoutePlanningParams();
            if (NavRouteStyle == NavigationRouteStyle.Pedestrian)
            {
                // a walk-to launch plans this trip on foot, the user's route setting left as it is
                routePlanParams.RouteStyleType = RouteStyle.Pedestrian;
            }
            // The handlers are attached before GetRoutes is called, so a result raised
            // synchronously inside that call is not missed.
            done.Reset();
            _navigationService.GotRoutes += routePlan;
            _navigationService.GotError += error;
            // The stored origin is passed only when it exists, has a known location and formats to
            // a non-empty address; otherwise null is passed as the origin.
            if ((NavigationSession.Current.Origin != null) 
                && !NavigationSession.Current.Origin.Address.Location.IsUnknown 
                && NavigationSession.Current.Origin.Address.FormatAddress(true).Length != 0)
            {
                _navigationService.GetRoutes(NavigationSession.Current.Origin, NavigationSession.Current.Destination, routePlanParams);
            }
            else
            {
                _navigationService.GetRoutes(null, NavigationSession.Current.Destination, routePlanParams);
            }

            // The wait itself has no timeout: the thread stays blocked until one of the two
            // handlers sets the event.
            done.Wait();

            return result;
        }

        /// <summary>
        /// Rebuilds RouteList and the SuggestedRoute display rows from the service's RoutePlan,
        /// index for index. When the plan is empty, both lists keep their previous contents.
        /// </summary>
        private void GetRoutes()
        {
            int count = _navigationService.RoutePlan.Count;

            if (count > 0)
            {
                SuggestedRoute.Clear();
                // The distance unit preference chooses between imperial and metric distance text
                // for each row.
                bool isUnitFeet = (User.Current.Preferences.DistanceUnit == MeasurementUnit.Feet);
                string distance = string.Empty;
                string unit = string.Empty;

                double meters = 0;
                long ticks = 0;
                _lstRoute.Clear();
                for (int i = 0; i < count; i++)
                {
                    _lstRoute.Add(_navigationService.RoutePlan[i]);
                    meters = _navigationService.RoutePlan[i].TotalDistance;
                    ticks = _navigationService.RoutePlan[i].TotalTime;

                    ClientLog.GetInstance().AddLog(string.Format("Class SuggestedRouteModel::route index is {0}", i));
                    ClientLog.GetInstance().AddLog(string.Format("Class SuggestedRouteModel::route name is {0}, route distance is {1}, route time is {2}", _lstRoute[i].Id, meters, ticks));

                    SuggestedRouteDataInfo tmpRouteDataInfo = new SuggestedRouteDataInfo();
                    
                    NavigationDisplayHelper.ConvertMeterToDisplayDistance(isUnitFeet, meters, out distance, out unit);
                    tmpRouteDataInfo.RouteDistance = distance + unit;

                    // TotalTime is treated as seconds, and days are folded into the hour count.
                    // For example, 9000 s gives "02:30", while 90000 s is 1 day and 1 hour and is
                    // shown as "25:00".
                    TimeSpan time = new TimeSpan(ticks * TimeSpan.TicksPerSecond);
                    int hour = time.Hours;
                    if (time.Days > 0)
                        hour += (time.Days * 24);

                    tmpRouteDataInfo.RouteETA = string.Format("{0:00}", hour) + ":" + string.Format("{0:00}", time.Minutes);
                    
                    SuggestedRoute.Add(tmpRouteDataInfo);
                }
            }
        }

        /// <summary>
        /// Starts turn-by-turn guidance off the UI thread. Passing isNewRoute as true switches to
        /// BetterRoute; false uses SelectedRoutePlan.
        /// </summary>
        public Task<NavigationResult> DynamicNavigationAsync(bool isNewRoute = false)
        {
            Task<NavigationResult> handleTask = Task.Run(() => { return DynamicNavigation(isNewRoute); });
            return handleTask;
        }

        /// <summary>
        /// Waits until the service says guidance is ready or reports an error. The long-lived
        /// handlers for deviation, incidents, status, arrival and route summary are attached here
        /// and stay attached after this call returns.
        /// </summary>
        private NavigationResult DynamicNavigation(bool isNewRoute)
        {
            ManualResetEventSlim done = new ManualResetEventSlim();
            NavigationResult result = new NavigationResult();
            result.NavOperation = navigationOperation.Dynamicnavigation;

            done.Reset();
            // Each -= before += drops a handler left by an earlier call, since delegates to the
            // same method on this instance compare equal. As a result, repeated starts never raise
            // these events twice.
            _navigationService.NavigationDeviated -= new EventHandler(OnNavigationDeviationUpdated);
            _navigationService.NavigationDeviated += new EventHandler(OnNavigationDeviationUpdated);
            _navigationService.DeviationFailed -= new EventHandler<NavigationError>(OnDeviationFailed);
            _navigationService.DeviationFailed += new EventHandler<NavigationError>(OnDeviationFailed);
            _navigationService.GotIncidentAhead -= new EventHandler(GotIncidentAhead);
            _navigationService.GotIncidentAhead += new EventHandler(GotIncidentAhead);

            EventHandler navReady = null;
            EventHandler<NavigationError> error = null;
            
            // Only the one-shot ready and error handlers are removed when either of them fires;
            // the long-lived handlers stay in place.
            navReady = (sender, e) =>
            {
                _navigationService.NavigationReady -= navReady;
                _navigationService.GotError -= error;
                result.IsSuccessful = true;
                done.Set();
            };

            error = (sender, e) =>
            {
                _navigationService.GotError -= error;
                _navigationService.NavigationReady -= navReady;
                result.IsSuccessful = false;
                result.Error.Message = e.ErrorString;
                // Unlike route planning, this path also reports the error code as the error Id.
                // Only a null or empty string triggers the localized fallback.
                result.Error.Id = e.ErrorCode.ToString();
                if ((e.ErrorString == null) || (e.ErrorString.Length <= 0))
                {
                    result.Error.Message = ConvertNavigationErrorToString(e.ErrorCode);
                }
                done.Set();
            };

            _navigationService.NavigationReady += navReady;
            _navigationService.GotError += error;
            _navigationService.UpdateNavigationStatus -= new EventHandler(OnNavigationStatusUpdated);
            _navigationService.UpdateNavigationStatus += new EventHandler(OnNavigationStatusUpdated);
            _navigationService.Arrived -= new EventHandler(OnArrived);
            _navigationService.Arrived += new EventHandler(OnArrived);
            _navigationService.GotRouteSummary -= new EventHandler(OnRouteLoadFinished);
            _navigationService.GotRouteSummary += new EventHandler(OnRouteLoadFinished);
            if (isNewRoute)
            {
                _navigationService.StartTurnByTurn(BetterRoute, true);
            }
            else
            {
                _navigationService.StartTurnByTurn(SelectedRoutePlan, false);
            }
            
            done.Wait();

            return result;
        }

        
        /// <summary>
        /// Picks the first incident ahead to display, copying its severity, distance and
        /// description and setting IsIncident. Listeners are notified afterwards even when nothing
        /// changed.
        /// </summary>
        private void GotIncidentAhead(object sender, EventArgs e)
        {
            // Added a log to check whether back-end would be stopped.
            // Teh back-end service has been confirmed that it's working at any time.
            // But this log output would be observed in the Peak test to see whether back-end would
            // stop to work or not.This bug may be cause of the "no traffic alert" in SAAS P0 bug list
            if (_navigationService.IncidentsAhead.Count == 0)
            {
                if (IsIncident)
                {
                    IsIncident = false;
                    ClientLog.GetInstance().AddLog("NavModel::OnTrafficIncidentsAheadUpdated::Incident count is 0");
                }
            }

            // The display fields are reset before the scan so that an incident that has left the
            // list does not linger. Any exception while reading the list is swallowed, so the
            // listeners below are still notified.
            try
            {
                if (_navigationService.IncidentsAhead.Count > 0)
                {
                    ClientLog.GetInstance().AddLog(string.Format("NavModel::OnTrafficIncidentsAheadUpdated::Incident count is {0}",
                        _navigationService.IncidentsAhead.Count));
                    CurrentIncidentDistance = 0;
                    CurrentIncidentSeverity = -1;
                    CurrentIncidentDescription = string.Empty;
                    _currentIncidentID = 0;

                    for (int i = 0; i < _navigationService.IncidentsAhead.Count; i++)
                    {
                        // When IsATTNav is set, incidents of type IncidentRemoved are passed over
                        // without affecting IsIncident.
                        if (AlroviaApplication.Current.IsATTNav && _navigationService.IncidentsAhead[i].Type == Alrovia.Service.Navigation.IncidentType.IncidentRemoved)
                        {
                            continue;
                        }

                        // A match on the ignored ID clears IsIncident but does not stop the loop,
                        // so a later incident can still set it again. For example, a list of
                        // [ignored, B] ends with B shown.
                        if (_ignoredIncidentID == _navigationService.IncidentsAhead[i].IncidentID)
                        {
                            if (IsIncident)
                                IsIncident = false;
                        }
                        else
                        {
                            IsIncident = true;
                            CurrentIncidentSeverity = (int)_navigationService.IncidentsAhead[i].Severity;
                            CurrentIncidentDistance = _navigationService.IncidentsAhead[i].DistanceToIncident;
                            CurrentIncidentDescription = _navigationService.IncidentsAhead[i].Description;
                            _currentIncidentID = _navigationService.IncidentsAhead[i].IncidentID;

                            break;
                        }
                    }
                }
            }
            catch
            {
            }
            
            // Raised after every incident update, with null event data; listeners read the
            // Current* incident properties instead.
            if (TrafficIncidentsAheadUpdated != null)
                TrafficIncidentsAheadUpdated(this, null);
        }

        /// <summary>
        /// Records arrival so that StopUpdateETA can report the finished trip, then forwards the
        /// event with this model as sender.
        /// </summary>
        private void OnArrived(object sender, EventArgs e)
        {
            IsArrived = true;

            if (Arrived != null)
                Arrived(this, null);
        }

        /// <summary>
        /// Forwards the service's route summary event. This fires for any summary received after
        /// DynamicNavigation has attached it.
        /// </summary>
        private void OnRouteLoadFinished(object sender, EventArgs e)
        {
            if (RouteLoadFinished != null)
                RouteLoadFinished(this, null);
            
        }

        private void OnNavigationDeviationUpdated(object sender, EventArgs e)
        {
            if (NavigationDeviationUpdated != null)
                NavigationDeviationUpdated(this, null);
        }

        /// <summary>
        /// Turns the service error into display text, using the localized fallback when the service
        /// sends none, and forwards that text as the event data.
        /// </summary>
        private void OnDeviationFailed(object sender, NavigationError e)
        {
            string errorString = e.ErrorString;
            if (errorString == null || errorString.Length == 0)
            {
                errorString = ConvertNavigationErrorToString(e.ErrorCode);
            }

            if (DeviationFailed != null)
                DeviationFailed(this, errorString);
        }

        /// <summary>
        /// Requests static turn directions for BetterRoute or SelectedRoutePlan off the UI thread.
        /// The request counts as successful when a route summary arrives.
        /// </summary>
        public Task<NavigationResult> StaticDirectionAsync(bool isNewRoute = false)
        {
            Task<NavigationResult> handler = Task.Run(() => { return StaticDirection(isNewRoute); });
            return handler;
        }

        private NavigationResult StaticDirection(bool isNewRoute)
        {
            ManualResetEventSlim done = new ManualResetEventSlim();
            NavigationResult result = new NavigationResult();
            result.NavOperation = navigationOperation.StaticDirections;

            EventHandler routeSummary = null;
            EventHandler<NavigationError> error = null;

            // If DynamicNavigation has already run on this model, OnRouteLoadFinished is also
            // attached to GotRouteSummary, so this summary raises RouteLoadFinished too.
            routeSummary = (sender, e) =>
            {
                _navigationService.GotRouteSummary -= routeSummary;
                _navigationService.GotError -= error;
                result.IsSuccessful = true;

                done.Set();
            };

            error = (sender, e) =>
            {
                _navigationService.GotError -= error;
                _navigationService.GotRouteSummary -= routeSummary;
                result.IsSuccessful = false;
                result.Error.Message = e.ErrorString;
                result.Error.Id = e.ErrorCode.ToString();

                if ((e.ErrorString == null) || (e.ErrorString.Length <= 0))
                {
                    result.Error.Message = ConvertNavigationErrorToString(e.ErrorCode);
                }
                done.Set();
            };

            done.Reset();
            _navigationService.GotRouteSummary += routeSummary;
            _navigationService.GotError += error;
            if (isNewRoute)
            {
                _navigationService.StartDirections(BetterRoute);
            }
            else
            {
                _navigationService.StartDirections(SelectedRoutePlan);
            }
            done.Wait();

            return result;
        }

        #region For getting route segment info during navigation.
        /// <summary>
        /// Builds StaticSegmentInfoList with one row per route segment, holding the street name,
        /// localized turn text, turn type and a distance string.
        /// </summary>
        public void GetStaticSegmentInfo()
        {
            // RouteCount and CurrentRouteETA are updated even when the route has no segments; in
            // that case the list keeps its previous rows.
            RouteCount = CurrentRoute.RouteSegments.Count;

            #region Mile 3.0
            CurrentRouteETA = NavigationDisplayHelper.CalculateSummaryTime(CurrentRoute.TotalTime);
            #endregion
            
            bool isUnitFeet = (User.Current.Preferences.DistanceUnit == MeasurementUnit.Feet);
            string distance = string.Empty;
            string unit = string.Empty;
            string turnAction = string.Empty;

            if (RouteCount > 0)
            {
                try
                {
                    StaticSegmentInfoList.Clear();
                    TurnType turnType;                    

                    for (int i = 0; i < RouteCount; i++)
                    {
                        StaticSegmentDetailInfo item = new StaticSegmentDetailInfo();

                        item.StreetName = CurrentRoute.RouteSegments[i].StreetName;
                        if (item.StreetName.Length == 0)
                        {
                            // An empty street name is replaced by a localized unnamed-street label
                            // so that no row shows a blank name.
                            item.StreetName = StringResource.GetString("IDS_UNNAMED_STREET");
                        }

                        NavigationDisplayHelper.ConvertMeterToDisplayDistance(isUnitFeet, CurrentRoute.RouteSegments[i].Distance, out distance, out unit);
                        // The last row's distance is left unset. With 3 segments, rows 0 and 1 get
                        // a distance followed by the lower-cased unit text, and row 2 gets none.
                        if (i != RouteCount - 1)
                        {
                            item.SegmentDistance = distance + unit.ToLower();
                        }

                        turnType = CurrentRoute.RouteSegments[i].TurnType;
                        ConvertTurnTypeToText(turnType, out turnAction);
                        item.TurnAction = turnAction;
                        item.TurnType = turnType;

                        ClientLog.GetInstance().AddLog(string.Format("NavModel::Static segment count is {0}, total count is {1}", i, RouteCount));
                        StaticSegmentInfoList.Add(item);
                    }
                }
                catch
                {
                    // A failure partway through leaves the rows built so far in the list; the only
                    // other effect is this log entry.
                    ClientLog.GetInstance().AddLog("NavModel::GetStaticSegmentInfo could not read route segments");
                }
            }
        }

        /// <summary>
        /// Does the same row building as GetStaticSegmentInfo, but over the route's combined
        /// segments. It also takes the route's map between combined and original segment indexes.
        /// </summary>
        public void GetCombinedSegmentInfo()
        {
            RouteCount = this.CurrentRoute.RouteSegments.Count;
            int combinedSegmentNum = this.CurrentRoute.CombinedRouteSegments.Count;

            #region Mile 3.0
            CurrentRouteETA = NavigationDisplayHelper.CalculateSummaryTime(CurrentRoute.TotalTime);
            #endregion

            if (combinedSegmentNum > 0)
            {
                try
                {
                    bool isUnitFeet = (User.Current.Preferences.DistanceUnit == MeasurementUnit.Feet);
                    string distance = string.Empty;
                    string unit = string.Empty;
                    string turnAction = string.Empty;

                    CombinedSegmentInfoList.Clear();
                    CombinedIndexMap.Clear();

                    // Get map for combining segments and original segments
                    CombinedIndexMap = CurrentRoute.CombinedIndexMap;

                    // Get combining segments.
                    TurnType turnType;
                    for (int i = 0; i < combinedSegmentNum; i++)
                    {
                        StaticSegmentDetailInfo item = new StaticSegmentDetailInfo();

                        item.StreetName = CurrentRoute.CombinedRouteSegments[i].StreetName;
                        if (item.StreetName.Length == 0)
                        {
                            item.StreetName = StringResource.GetString("IDS_UNNAMED_STREET");
                        }
                        NavigationDisplayHelper.ConvertMeterToDisplayDistance(isUnitFeet, CurrentRoute.CombinedRouteSegments[i].Distance, out distance, out unit);

                        if (i != combinedSegmentNum - 1)
                        {
                            item.SegmentDistance = distance + unit.ToLower();
                        }

                        turnType = CurrentRoute.CombinedRouteSegments[i].TurnType;
                        ConvertTurnTypeToText(turnType, out turnAction);

                        item.TurnAction = turnAction;
                        item.TurnType = turnType;

                        CombinedSegmentInfoList.Add(item);
                    }
                }
                catch
                {
                    ClientLog.GetInstance().AddLog("NavModel::GetCombinedSegmentInfo could not read combined route segments");
                }
            }
        }

        #region Mile 3.0

        /// <summary>
        /// Requests the summary for CurrentRoute and, on success, rebuilds the combined segment
        /// rows before the task completes. The task is created cold and started explicitly, and its
        /// event and result object reach the lambdas through closure.
        /// </summary>
        public Task<NavigationResult> GetRouteSummaryAsync()
        {
            ManualResetEventSlim handEvent = new ManualResetEventSlim();
            NavigationResult result = new NavigationResult();
            
            Task<NavigationResult> handleTask = new Task<NavigationResult>(() =>
            {
                EventHandler routeSummary = null;
                EventHandler<NavigationError> error = null;
                
                routeSummary = (sender, e) =>
                {
                    _navigationService.GotRouteSummary -= routeSummary;
                    _navigationService.GotError -= error;
                    GetCombinedSegmentInfo();
                    result.IsSuccessful = true;

                    handEvent.Set();
                };

                error = (sender, e) =>
                {
                    _navigationService.GotRouteSummary -= routeSummary;
                    _navigationService.GotError -= error;

                    // On error, the message is filled only from the localized fallback when the
                    // service text is empty. A non-empty service message is not copied, and no Id
                    // is set.
                    if ((e.ErrorString == null) || (e.ErrorString.Length <= 0))
                    {
                        result.Error.Message = ConvertNavigationErrorToString(e.ErrorCode);
                    }

                    result.IsSuccessful = false;

                    handEvent.Set();
                };

                handEvent.Reset();
                _navigationService.GotRouteSummary += routeSummary;
                _navigationService.GotError += error;
                _navigationService.GetRouteSummary(CurrentRoute);

                handEvent.Wait();

                return result;
            }
            );

            handleTask.Start();
            return handleTask;
        }

        /// <summary>
        /// Uses the same pattern for the traffic summary. On success, GetTrafficSummaryInfo runs
        /// before the signal, so TrafficSegmentList, DelayTime and IncidentCount are ready for the
        /// caller.
        /// </summary>
        public Task<NavigationResult> GetTrafficSummaryAsync()
        {
            ManualResetEventSlim handEvent = new ManualResetEventSlim();
            NavigationResult result = new NavigationResult();

            Task<NavigationResult> handleTask = new Task<NavigationResult>(() =>
            {
                EventHandler trafficSummary = null;
                EventHandler<NavigationError> error = null;

                trafficSummary = (sender, e) =>
                {
                    _navigationService.GotTrafficSummary -= trafficSummary;
                    _navigationService.GotError -= error;
                    GetTrafficSummaryInfo();
                    result.IsSuccessful = true;

                    handEvent.Set();
                };

                error = (sender, e) =>
                {
                    _navigationService.GotTrafficSummary -= trafficSummary;
                    _navigationService.GotError -= error;
                    if ((e.ErrorString == null) || (e.ErrorString.Length <= 0))
                    {
                        result.Error.Message = ConvertNavigationErrorToString(e.ErrorCode);
                    }
                    result.IsSuccessful = false;

                    handEvent.Set();
                };

                handEvent.Reset();
                _navigationService.GotTrafficSummary += trafficSummary;
                _navigationService.GotError += error;
                _navigationService.GetTrafficSummary();

                handEvent.Wait();

                return result;
            }
            );

            handleTask.Start();
            return handleTask;
        }

        /// <summary>
        /// Requests a route that avoids one traffic segment and stores the result in BetterRoute.
        /// The default of -1 passes null to AvoidSegment; an index inside
        /// CurrentRoute.TrafficSegments passes that segment.
        /// </summary>
        public Task<NavigationResult> GetAvoidSegmentInfoAsync(int segmentIndex = -1)
        {
            ManualResetEventSlim handEvent = new ManualResetEventSlim();
            NavigationResult result = new NavigationResult();

            Task<NavigationResult> handleTask = new Task<NavigationResult>(() =>
            {
                EventHandler betterRoute = null;
                EventHandler<NavigationError> error = null;

                betterRoute = (sender, e) =>
                {
                    _navigationService.GotBetterRoute -= betterRoute;
                    _navigationService.GotError -= error;
                    BetterRoute = _navigationService.BetterRoute;
                    result.IsSuccessful = true;
                    handEvent.Set();
                };

                error = (sender, e) =>
                {
                    _navigationService.GotBetterRoute -= betterRoute;
                    _navigationService.GotError -= error;
                    result.Error.Message = e.ErrorString;
                    if ((e.ErrorString == null) || (e.ErrorString.Length <= 0))
                    {
                        result.Error.Message = ConvertNavigationErrorToString(e.ErrorCode);
                    }
                    result.IsSuccessful = false;

                    handEvent.Set();
                };

                handEvent.Reset();
                _navigationService.GotBetterRoute += betterRoute;
                _navigationService.GotError += error;
                // For example, segmentIndex 2 with 5 traffic segments sends TrafficSegments[2].
                // With only 2 segments, no AvoidSegment call is made.
                if (-1 == segmentIndex)
                {
                    _navigationService.AvoidSegment(null);
                }
                else if (CurrentRoute.TrafficSegments.Count > segmentIndex)
                {
                    _navigationService.AvoidSegment(CurrentRoute.TrafficSegments[segmentIndex]);
                }
                handEvent.Wait();

                return result;
            }
            );

            handleTask.Start();
            return handleTask;
        }

        /// <summary>
        /// Requests a route around the incident ahead. On success it copies the service's
        /// BetterRoute, which DynamicNavigationAsync(true) or StaticDirectionAsync(true) can then
        /// switch to.
        /// </summary>
        public Task<NavigationResult> AvoidIncidentAheadAsync()
        {
            ManualResetEventSlim handEvent = new ManualResetEventSlim();
            NavigationResult result = new NavigationResult();

            Task<NavigationResult> handleTask = new Task<NavigationResult>(() =>
            {
                EventHandler getBetterRoute = null;
                EventHandler<NavigationError> error = null;

                getBetterRoute = (sender, e) =>
                {
                    _navigationService.GotBetterRoute -= getBetterRoute;
                    _navigationService.GotError -= error;
                    BetterRoute = _navigationService.BetterRoute;
                    result.IsSuccessful = true;

                    handEvent.Set();
                };

                error = (sender, e) =>
                {
                    _navigationService.GotBetterRoute -= getBetterRoute;
                    _navigationService.GotError -= error;
                    result.Error.Message = e.ErrorString;
                    if ((e.ErrorString == null) || (e.ErrorString.Length <= 0))
                    {
                        result.Error.Message = ConvertNavigationErrorToString(e.ErrorCode);
                    }
                    result.IsSuccessful = false;

                    handEvent.Set();
                };

                handEvent.Reset();
                _navigationService.GotBetterRoute += getBetterRoute;
                _navigationService.GotError += error;
                _navigationService.AvoidIncidentAhead();

                handEvent.Wait();

                return result;
            }
            );

            handleTask.Start();
            return handleTask;
        }
        #endregion Mile 3.0
        #endregion

        #region Convert TurnType To DisplayText
        /// <summary>
        /// Maps a turn type to a localized instruction prefix. Several types share text (both
        /// U-turns, all three arrivals, the highway entries and exits). Bicycle, walk and unlisted
        /// types return an empty string.
        /// </summary>
        public void ConvertTurnTypeToText(TurnType turnType, out string displayText)
        {
            switch (turnType)
            {
                case TurnType.Straight:
                    displayText = StringResource.GetString("IDS_CONTINUE_TO");
                    break;
                case TurnType.ExitRight:
                    displayText = StringResource.GetString("IDS_SLIGHT_RIGHT");
                    break;
                case TurnType.TurnRight:
                    displayText = StringResource.GetString("IDS_TURN_RIGHT_TO");
                    break;
                case TurnType.HardRight:
                    displayText = StringResource.GetString("IDS_HARD_RIGHT_TO");
                    break;
                case TurnType.UTurnLeft:
                    displayText = StringResource.GetString("IDS_MAKE_UTURN_TO");
                    break;
                case TurnType.UTurnRight:
                    displayText = StringResource.GetString("IDS_MAKE_UTURN_TO");
                    break;
                case TurnType.HardLeft:
                    displayText = StringResource.GetString("IDS_HARD_LEFT");
                    break;
                case TurnType.TurnLeft:
                    displayText = StringResource.GetString("IDS_TURN_LEFT_TO");
                    break;
                case TurnType.ExitLeft:
                    displayText = StringResource.GetString("IDS_SLIGHT_LEFT");
                    break;
                case TurnType.EnterHighway:
                    displayText = StringResource.GetString("IDS_ENTER_HIGHWAY");
                    break;
                case TurnType.EnterHighwayForward:
                    displayText = StringResource.GetString("IDS_ENTER_HIGHWAY");
                    break;
                case TurnType.ExitHighway:
                    displayText = StringResource.GetString("IDS_MERGE_HIGHWAY");
                    break;
                case TurnType.ExitHighwayForward:
                    displayText = StringResource.GetString("IDS_MERGE_HIGHWAY");
                    break;
                case TurnType.ExitHighwayLeft:
                    displayText = StringResource.GetString("IDS_MERGE_HIGHWAY");
                    break;
                case TurnType.Arrive:
                    displayText = StringResource.GetString("IDS_ARRIVE_AT");
                    break;
                case TurnType.ArriveLeft:
                    displayText = StringResource.GetString("IDS_ARRIVE_AT");
                    break;
                case TurnType.ArriveRight:
                    displayText = StringResource.GetString("IDS_ARRIVE_AT");
                    break;
                case TurnType.RoundAbout:
                    displayText = StringResource.GetString("IDS_ENTER_ROUNDABOUT");
                    break;
                case TurnType.EnterRoundAbout:
                    displayText = StringResource.GetString("IDS_ENTER_ROUNDABOUT");
                    break;
                case TurnType.ExitRoundAbout:
                    displayText = StringResource.GetString("IDS_EXIT_ROUNDABOUT");
                    break;
                case TurnType.BearLeft:
                    displayText = StringResource.GetString("IDS_BEAR_LEFT");
                    break;
                case TurnType.BearRight:
                    displayText = StringResource.GetString("IDS_BEAR_RIGHT");
                    break;
                case TurnType.ProceedTo:
                    displayText = StringResource.GetString("IDS_PROCEED_TO");
                    break;
                case TurnType.FerryAhead:
                    displayText = StringResource.GetString("IDS_FERRY_AHEAD");
                    break;
                case TurnType.FerryExit:
                    displayText = StringResource.GetString("IDS_FERRY_EXIT");
                    break;
                case TurnType.BicycleLeft:
                case TurnType.BicycleStraight:
                case TurnType.BicycleRight:
                case TurnType.WalkLeft:
                case TurnType.WalkStraight:
                case TurnType.WalkRight:
                    displayText = string.Empty;
                    break;
                default:

                    displayText = string.Empty;
                    break;
            }
        }
        #endregion

        #region navigation finished and quit
        /// <summary>
        /// Ends the session: it resets per-session flags, detaches the status handler, stops the
        /// service and clears Current. The other handlers attached by DynamicNavigation stay
        /// attached. Because IsArrived is reset here, StopUpdateETA must run first if it is to send
        /// ARRIVED.
        /// </summary>
        public void SendStopNavigationRequest()
        {
            HasWeakGpsInOneSession = false; //clear the value for the session.
            IsCurrentSessionTimeSaved = false; // clear the value for the session.
            SelectedRouteSegmentIndex = -1;// set value -1 here
            IsArrived = false;

            _navigationService.UpdateNavigationStatus -= new EventHandler(OnNavigationStatusUpdated);
            _navigationService.StopNavigation();
            Current = null;
        }
        #endregion

        /// <summary>
        /// Returns the localized current-location label and keeps a copy in _origin.
        /// </summary>
        public string GetOrigin()
        {
            _origin = StringResource.GetString("IDS_CURRENT_LOCATION");
            return _origin;
        }

        /// <summary>
        /// update navigating and show information
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnNavigationStatusUpdated(object sender, EventArgs e)
        {
            // Copies a snapshot from the service on every status event. NextTurnIndex is set
            // before SetNextNextStreetInfo reads it, and NavigationStatusUpdated is raised last so
            // that listeners see a complete set of values.
            NavVehicleInfo = _navigationService.VehicleInfo;
            CurrentStreetName = _navigationService.CurrentStreetName;

            CurrentSpeedLimit = (float)_navigationService.CurrentSpeedLimit;
            // For imperial users the service limit is converted to mph, so 100 becomes about
            // 62.14.
            if (MeasurementUnit.Feet == User.Current.Preferences.DistanceUnit)
            {
                CurrentSpeedLimit = (float)(CurrentSpeedLimit*RatioKilometerToMile);
            }

            NextStreetName = _navigationService.NextStreetName;
            DistanceToNextTurn = _navigationService.DistanceToNextTurn;
            NextStreetTurnType = _navigationService.NextTurnType;

            SecondsToDestination = _navigationService.TimeToDestination;
            MetersToDestination = _navigationService.DistanceToDestination;

            NextTurnIndex = _navigationService.NextTurnIndex;
            VoiceGuidanceType = _navigationService.VoiceGuidanceType;
            CurrentRouteProgressRatio = _navigationService.CurrentRouteProgressPercent;

            // The lane list is cleared and refilled on each update. Null entries from the service
            // are skipped, so the list can be shorter than the service's.
            LaneAssistInfoList.Clear();
            // Get the lane information for current action.
            if (_navigationService.CurrentLaneAssistInfo.Count > 0)
            {
                for (int i = 0; i < _navigationService.CurrentLaneAssistInfo.Count; i++)
                {
                    LaneAssist tempLaneAssist = _navigationService.CurrentLaneAssistInfo[i];
                    if (tempLaneAssist != null)
                    {
                        int tempTurnType = (int)(_navigationService.CurrentLaneAssistInfo[i].LaneTurnType);
                        bool isInRoute = _navigationService.CurrentLaneAssistInfo[i].IsLaneInRoute;

                        LaneAssistInfo item = new LaneAssistInfo() { TurnType = tempTurnType, IsLaneInRoute = isInRoute };
                        LaneAssistInfoList.Add(item);
                    }
                }
            }

            // Get current vehicle position
            if (_navigationService.VehicleInfo != null)
            {
                // Sixteen 22.5-degree slices. Each compass label covers two adjacent slices,
                // except N, which takes the first and the last.
                string[] directions = new string[16] { "N", "NE", "NE", "E", "E", "SE", "SE", "S", "S", "SW", "SW", "W", "W", "NW", "NW", "N" };

                // For example, a heading of 100 gives 100/22.5 = 4.44, truncated to 4, which is
                // "E"; 350 gives 15, which is "N". Headings of 360 or more fall back to index 0,
                // and a small negative heading truncates to 0 as well.
                int index = (int)(_navigationService.VehicleInfo.VehicleHeading / 22.5);
                if (index >= 16 || index < 0)
                {
                    index = 0;
                }

                VehiclePosition = directions[index];
            }

            CheckSpeedLimitWarning();
            SetNextNextStreetInfo();

            if (NavigationStatusUpdated != null)
                NavigationStatusUpdated(this, null);
        }

        #region NextNextStreet
        /// <summary>
        /// Fills the NextNext* fields from the segment after NextTurnIndex; for example,
        /// NextTurnIndex 3 reads segment 4. Out-of-range indexes, null segments and arrival turns
        /// leave the previous values untouched.
        /// </summary>
        private void SetNextNextStreetInfo()
        {
            if (CurrentRoute != null)
            {
                IList<RouteSegment> routeSegments = CurrentRoute.RouteSegments;
                int nextNextStreet = NextTurnIndex + 1;
                if (nextNextStreet >= 0 && nextNextStreet < routeSegments.Count)
                {
                    RouteSegment nextNextRouteSegment = routeSegments[nextNextStreet];
                    if (nextNextRouteSegment != null)
                    {
                        if (!IsDestinationTurnType(nextNextRouteSegment.TurnType))
                        {
                            NextNextStreetTurnType = nextNextRouteSegment.TurnType;
                            NextNextStreetName = nextNextRouteSegment.StreetName;
                            NextNextExitName = nextNextRouteSegment.ExitName;
                            NextNextExitNumber = nextNextRouteSegment.ExitNumber;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only for the three arrival turn types.
        /// </summary>
        private bool IsDestinationTurnType(TurnType turnType)
        {
            bool isDestination = false;
            TurnType turn = turnType;
            switch (turn)
            {
                case TurnType.Arrive:
                case TurnType.ArriveLeft:
                case TurnType.ArriveRight:
                    isDestination = true;
                    break;
            }
            return isDestination;
        }
        #endregion NextNextStreet

        #region speed limit warning
        /// <summary>
        /// Speeds are compared in mph: the vehicle speed is scaled by 3600/1000 and by the mile
        /// ratio, and both limits are rounded half away from zero. For example, a service limit of
        /// 72.42 rounds to 45, whose band gives 4.0, so the warning speed is 49. A vehicle speed of
        /// 22 becomes 79.2 km/h, about 49.2 mph, which trips the warning.
        /// </summary>
        private void CheckSpeedLimitWarning()
        {
            float currentSpeed = (float)((_navigationService.VehicleInfo.VehicleSpeed * 3600f / 1000) * RatioKilometerToMile);
            int currentLimitedSpeed = (int)Math.Round(_navigationService.CurrentSpeedLimit * RatioKilometerToMile, MidpointRounding.AwayFromZero);
            int nextLimitedSpeed = (int)Math.Round(_navigationService.NextSpeedLimit * RatioKilometerToMile, MidpointRounding.AwayFromZero);
            bool isPassCurrentThreshold = currentSpeed > currentLimitedSpeed;
            int limitedSpeed = 0;

            if (isPassCurrentThreshold)
            {
                // Skipped while the cool-down timer runs, so the over-limit warning repeats at
                // most once per 120-second interval.
                if (_speedWarningTimer == null || !_speedWarningTimer.IsEnabled)
                {
                    float currentSpeedThreshold = GetSpeedWarningThreshold(currentLimitedSpeed);
                    // A negative threshold means the limit is below the lowest band (15), so no
                    // warning is raised.
                    if (currentSpeedThreshold > 0)
                    {
                        float currentWarningSpeed = currentLimitedSpeed + currentSpeedThreshold;

                        if (currentSpeed >= currentWarningSpeed)
                        {
                            _isPlayWarningEnable = User.Current.Preferences.IsSpeedWarningEnable;
                            // Each trip of either check also records an over-speed custom event.
                            Kontagent.CustomEvent("Navigation_Over_Speed_Warning", "Navigation", 1);
                            limitedSpeed = currentLimitedSpeed;
                        }
                    }
                }
            }

            // For near next turn
            if (_navigationService.DistanceToNextTurn <= 100 && currentLimitedSpeed != nextLimitedSpeed)
            {
                // Within 100 of the next turn, and only when the upcoming limit differs, the
                // vehicle speed is tested once against the next limit. This check ignores the
                // cool-down timer. If both checks trip, the next limit is the one announced.
                if (!_isPlayedNearNextTurn)
                {
                    float nextSpeedThreshold = GetSpeedWarningThreshold(nextLimitedSpeed);
                    if (nextSpeedThreshold > 0)
                    {
                        float nextWarningSpeed = nextLimitedSpeed + nextSpeedThreshold;

                        // The next limit must be positive, and the latch below is set even when no
                        // warning was raised.
                        if (nextLimitedSpeed > 0 && currentSpeed >= nextWarningSpeed)
                        {
                            _isPlayWarningEnable = User.Current.Preferences.IsSpeedWarningEnable;
                            Kontagent.CustomEvent("Navigation_Over_Speed_Warning", "Navigation", 1);
                            limitedSpeed = nextLimitedSpeed;
                        }
                    }
                    _isPlayedNearNextTurn = true;
                }
            }
            else
            {
                _isPlayedNearNextTurn = false;
            }

            // Audio plays only when a check tripped and the user's preference was on; limitedSpeed
            // then holds the value to announce.
            if (_isPlayWarningEnable)
            {
                PlaySpeedWarningAudio(limitedSpeed);
            }
        }

        /// <summary>
        /// The bands are added in ascending order, and GetSpeedWarningThreshold walks the keys in
        /// enumeration order, expecting that ascending order.
        /// </summary>
        private void InitSpeedWarningThreshold()
        {
            SpeedWarningThreshold = new Dictionary<int, float>();
            
            SpeedWarningThreshold.Add(15, 3.0f);
            SpeedWarningThreshold.Add(20, 3.0f);
            SpeedWarningThreshold.Add(25, 3.0f);
            SpeedWarningThreshold.Add(30, 3.0f);
            SpeedWarningThreshold.Add(35, 3.5f);
            SpeedWarningThreshold.Add(40, 4.0f);
            SpeedWarningThreshold.Add(45, 4.0f);
            SpeedWarningThreshold.Add(50, 4.5f);
            SpeedWarningThreshold.Add(55, 4.5f);
            SpeedWarningThreshold.Add(60, 5.0f);
            SpeedWarningThreshold.Add(65, 5.0f);
            SpeedWarningThreshold.Add(70, 5.5f);
            SpeedWarningThreshold.Add(75, 5.5f);
            SpeedWarningThreshold.Add(80, 6.0f);
            SpeedWarningThreshold.Add(85, 6.0f);
        }

        /// <summary>
        /// Finds the band whose lower bound is at or below the zone and below the next bound. For
        /// example, 33 falls in [30, 35) and gets 3.0; 85 and 90 both use the top band, 6.0;
        /// anything below 15 returns -1.
        /// </summary>
        private float GetSpeedWarningThreshold(int speedLimitZone)
        {
            float fThreshold= -1;

            int[] limitedSpeed = new int[SpeedWarningThreshold.Count];
            SpeedWarningThreshold.Keys.CopyTo(limitedSpeed, 0);
            
            for (int i = 0; i < limitedSpeed.Length; i++)
            {
                // The last key has no upper bound, so it covers every zone at or above it.
                if (i == limitedSpeed.Length-1)
                {
                    if (speedLimitZone < limitedSpeed[i])
                    {
                        continue;
                    }
                    
                    fThreshold = SpeedWarningThreshold[limitedSpeed[i]];
                    break;
                }
                
                if (speedLimitZone >= limitedSpeed[i] && speedLimitZone < limitedSpeed[i + 1])
                {
                    fThreshold = SpeedWarningThreshold[limitedSpeed[i]];
                    break;
                }
            }
            
            return fThreshold;
        }

        /// <summary>
        /// Clears the latch before starting the cool-down so that the next status update cannot
        /// replay the warning at once. The timer is created once and then reused.
        /// </summary>
        private void PlaySpeedWarningAudio(int limitedSpeed)
        {
            PlayMergedWarningAudio(limitedSpeed);

            _isPlayWarningEnable = false;
            if (_speedWarningTimer == null)
            {
                _speedWarningTimer = new DispatcherTimer();
                _speedWarningTimer.Tick += new EventHandler(ResetSpeedWarningCondition);
                _speedWarningTimer.Interval = TimeSpan.FromSeconds(120); 
            }
            
            _speedWarningTimer.Start();
        }

        /// <summary>
        /// Stopping the timer makes IsEnabled false, which is what re-arms the over-limit check.
        /// </summary>
        private void ResetSpeedWarningCondition(object sender, EventArgs e)
        {
            if (_speedWarningTimer != null && _speedWarningTimer.IsEnabled)
            {
                _speedWarningTimer.Stop();
            }
        }

        /// <summary>
        /// The announcement is two static tracks merged into one MP3 and played as a single item.
        /// The spoken speed uses track ID limitedSpeed + 500, so a limit of 45 gives 545.
        /// </summary>
        private void PlayMergedWarningAudio(int limitedSpeed)
        {
            IList<AudioTrack> audioTracks = new List<AudioTrack>();
            audioTracks.Add(StaticAudioID.GetStaticAudioTrack(603)); //audio content: "Speed limit"
            audioTracks.Add(StaticAudioID.GetStaticAudioTrack(limitedSpeed + 500)); // audio content: limited speed
            AudioTrack mergedAudioTrack = MP3Merger.Merge(audioTracks);
            AudioPlayer.Current.Play(mergedAudioTrack, AudioPlayOption.UserPlay);
        }
        #endregion

        #region Get routeplanning timeout (60 seconds)
        /// <summary>
        /// When no hybrid map is usable and the network is down, every code is reported as a
        /// connection error. Codes not listed here return an empty string.
        /// </summary>
        private string ConvertNavigationErrorToString(NavigationErrorCode errorCode)
        {
            if (!MapDownloadService.IsHybridMapCanUse && !NetworkInformation.IsNetworkAvailable)
            {
                errorCode = NavigationErrorCode.NoConnection;
            }

            string errorString = string.Empty;
            switch (errorCode)
            {
                case NavigationErrorCode.NoRoute:
                    errorString = StringResource.GetString("IDS_MESSAGE_GENERATEROUTE_FAIL");
                    break;
                case NavigationErrorCode.NoBetterRoute:
                    errorString = StringResource.GetString("IDS_NO_FASTER_ROUTE");
                    break;
                case NavigationErrorCode.NoConnection:
                    errorString = StringResource.GetString("IDS_MESSAGE_SERVICECONNECT_ERROR");
                    break;
                case NavigationErrorCode.Timeout:
                    errorString = StringResource.GetString("IDS_MESSAGE_SERVICEGENERATED_FAIL");
                    break;
                case NavigationErrorCode.UnauthorizedAccess:
                    errorString = StringResource.GetString("IDS_MESSAGE_SERVICEGENERATED_FAIL");
                    break;
                case NavigationErrorCode.PoiUnknown:
                    errorString = StringResource.GetString("IDS_DESTINATION_TOOCLOSEORNAMEINVALID");
                    break;

                case NavigationErrorCode.NoSourceRoute:
                case NavigationErrorCode.NoDestinationRoute:
                    errorString = StringResource.GetString("IDS_DESTINATION_TOOCLOSEORNAMEINVALID");
                    break;
            }

            return errorString;
        }

        /// <summary>
        /// On the timeout tick, stops and discards the planning timer, then raises
        /// SuggestedRouteInfoError on the UI dispatcher.
        /// </summary>
        private void GetRouteTimeoutReaction(object sender, EventArgs e)
        {
            if ((_dispatcherTimer != null) && (_dispatcherTimer.IsEnabled))
            {
                _dispatcherTimer.Stop();
                _dispatcherTimer = null;
            }

            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                if (SuggestedRouteInfoError != null)
                    SuggestedRouteInfoError(this, null);
            });
        }
        #endregion

        /// <summary>
        /// Replays guidance audio, either at a specific guidance index or without one; the index is
        /// cast from uint to int.
        /// </summary>
        public void RepeatAudio(bool isNeedIndex, uint index)
        {
            if (isNeedIndex)
            {
                _navigationService.RepeatGuidanceAudio((int)index);
            }
            else
            {
                _navigationService.RepeatGuidanceAudio();
            }
        }

        /// <summary>
        /// Opens search along the route. The origin is OriAddr when it has a known location,
        /// otherwise the session origin; the destination is DesAddr and the route is CurrentRoute.
        /// </summary>
        public void GoToSearchAlongPage()
        {
            SearchSession searchAlongSession = new SearchSession();
            searchAlongSession.SearchAlongPageType = SearchAlongPageType.SearchAlong;
            searchAlongSession.LinkedPageName = PageUri.SearchAlongPage;

            if (OriAddr.Address != null && !OriAddr.Address.Location.IsUnknown)
            {
                searchAlongSession.SearchAlongOri = OriAddr;
            }
            else
            {
                searchAlongSession.SearchAlongOri = NavigationSession.Current.Origin;
            }

            searchAlongSession.SearchAlongDes = DesAddr;
            searchAlongSession.SearchAlongRoute = CurrentRoute;
            searchAlongSession.Start();
        }

        #region speed trap
        public void ReportSpeedTrap()
        {
            _navigationService.ReportSpeedTrap();
        }
        #endregion

        #region AudioPlayback
        public void PlayTrafficInfoAudio(uint segmentIndex)
        {
            _navigationService.PlayTrafficInfoAudio(segmentIndex);
        }
        #endregion

        #region navigation settings
        public string GetRouteSetting()
        {
            return SettingsUtil.GetRouteSettingsString(true);
        }

        public string GetVoiceSetting()
        {
            return SettingsUtil.GetVoiceSettingsString();
        }

        /// <summary>
        /// A new SettingsSession replaces the current one before each navigation to a settings
        /// page.
        /// </summary>
        public void GoToRouteSettingPage()
        {
            SettingsSession.Current = new SettingsSession();
            SettingsSession.Current.GoToRouteSettingsPage();
        }

        public void GoToVoiceGuidance()
        {
            SettingsSession.Current = new SettingsSession();
            SettingsSession.Current.GoToVoiceSettingsPage();
        }

        #region Mile 3.0
        /// <summary>
        /// Rebuilds TrafficSegmentList from CurrentRoute.TrafficSegments, with speeds in mph or
        /// km/h, incidents and distances, and sums the incidents into IncidentCount; DelayTime
        /// comes from the service. When there are no traffic segments, nothing is reset.
        /// </summary>
        public void GetTrafficSummaryInfo()
        {
            if (CurrentRoute.TrafficSegments.Count > 0)
            {
                IncidentCount = 0;
                TrafficSegmentList.Clear();

                bool isUnitFeet = true;
                string unit = string.Empty;

                if (MeasurementUnit.Feet == User.Current.Preferences.DistanceUnit)
                {
                    unit = StringResource.GetString("IDS_MPH");
                }
                else
                {
                    isUnitFeet = false;
                    unit = StringResource.GetString("IDS_KPH");
                }
                DelayTime = NavigationDisplayHelper.CalculateSummaryTime(_navigationService.DelayTime);

                IList<TrafficSegment> trafficSegmentList = CurrentRoute.TrafficSegments;
                string distance;
                string currentUnit;
                for (int i = 0; i < trafficSegmentList.Count; i++)
                {
                    TrafficSummaryDataInfo item = new TrafficSummaryDataInfo();

                    // Speeds pass through GetAppropriateSpeedByUnit. Speed is the average speed
                    // with no decimals: 38.6 km/h for an imperial user becomes 23.98, shown as
                    // "24".
                    item.LegFreeSpeed = (float)GetAppropriateSpeedByUnit(trafficSegmentList[i].FreeFlowSpeed, isUnitFeet);
                    item.LegSpeed = (float)GetAppropriateSpeedByUnit(trafficSegmentList[i].AverageSpeed, isUnitFeet);
                    item.Speed = string.Format("{0:F0}" ,GetAppropriateSpeedByUnit(trafficSegmentList[i].AverageSpeed, isUnitFeet));
                    item.StreetName = trafficSegmentList[i].StreetName;
                    item.IsCurrentStreet = trafficSegmentList[i].IsCurrent;
                    if (item.StreetName.Length == 0)
                    {
                        item.StreetName = StringResource.GetString("IDS_UNNAMED_STREET");
                    }
                    item.SpeedUnit = unit;
                    
                    // For example, segments with 2, 0 and 1 incidents give an IncidentCount of 3.
                    if (trafficSegmentList[i].Incidents.Count > 0)
                    {
                        item.CurrentSegIncidentCount = trafficSegmentList[i].Incidents.Count;
                        for (int j = 0; j < trafficSegmentList[i].Incidents.Count; j++)
                        {
                            TrafficIncidentDataInfo incidentDataInfoItem = new TrafficIncidentDataInfo();
                            incidentDataInfoItem.IncidentDetail = trafficSegmentList[i].Incidents[j].Description;
                            incidentDataInfoItem.IncidentSeverity = (int)trafficSegmentList[i].Incidents[j].Severity;
                            incidentDataInfoItem.IncidentType = (int)trafficSegmentList[i].Incidents[j].Type;
                            item.TrafficIncidentList.Add(incidentDataInfoItem);
                        }
                        IncidentCount += item.CurrentSegIncidentCount;
                    }

                    NavigationDisplayHelper.ConvertMeterToDisplayDistance(isUnitFeet, trafficSegmentList[i].Distance, out distance, out currentUnit);
                    // As with the static segment rows, the last traffic row gets no distance text.
                    if (i != trafficSegmentList.Count - 1)
                    {
                        item.StreetDistance = distance + currentUnit;
                    }

                    TrafficSegmentList.Add(item);
                }
            }
        }
        #endregion Mile 3.0

        /// <summary>
        /// Appends the service's old route and then its better route, so when the list starts
        /// empty, index 0 is the old route and index 1 the better one. The list is not cleared
        /// here.
        /// </summary>
        public void GetBetterRouteInfo()
        {
            this.RouteSelectionList.Add(_navigationService.OldRoute);
            this.RouteSelectionList.Add(_navigationService.BetterRoute);
        }

        /// <summary>
        /// Takes effect from the next incident update, which then passes over this incident.
        /// </summary>
        public void IgnoreCurrentIncident()
        {
            _ignoredIncidentID = _currentIncidentID;
        }

        /// <summary>
        /// Returns the speed unchanged for metric users and converts it for imperial ones, so 100
        /// gives about 62.14.
        /// </summary>
        private double GetAppropriateSpeedByUnit(double speed, bool isUnitFeet)
        {
            if (!isUnitFeet)
            {
                return speed;
            }
            else
            {
                return speed * RatioKilometerToMile;
            }
        }
        #endregion

        #region Share ETA
        /// <summary>
        /// Get the format time for share ETA, e.g "2:01 PM".
        /// </summary>
        /// <param name="seconds">seconds, fill zero to automatically calculate.</param>
        /// <returns></returns>
        public string GetTimeForShareETA(double seconds = 0)
        {
            var formatTime = string.Empty;
            var period = string.Empty;

            // Zero means compute the time here, from the live status or, failing that, from the
            // route's total time.
            if (seconds == 0)
            {
                seconds = GetETASeconds();
            }

            NavigationDisplayHelper.CalculateETA(seconds, ref formatTime, ref period);
            return formatTime + " " + period;
        }

        #region Share ETA implement
        /// <summary>
        /// Update ETA.
        /// </summary>
        /// <param name="onMyWayStatus">
        /// Should be either "DRIVING", "ARRIVED" or "REMOVE_ME"
        /// </param>
        public void UpdateETA(string onMyWayStatus)
        {
            // Derives the session from OnMyWayLink and sends the given status for it.
            var session = NavigationDisplayHelper.GetOnMyWaySession(OnMyWayLink);
            UpdateETA(session, onMyWayStatus);
        }

        /// <summary>
        /// Sends one share-ETA update with the user's display name, the remaining seconds as text,
        /// the route ID and the last known position. It reads CurrentRoute, so a route needs to be
        /// loaded.
        /// </summary>
        public void UpdateETA(string session, string onMyWayStatus)
        {
            var name = GetUserName();
            var eta = GetETASeconds().ToString();
            var routeId = CurrentRoute.Id;
            var position = LocationProvider.Default.LastKnown;

            ShareService.UpdateETA(session, onMyWayStatus, name, eta, position, routeId);
        }

        /// <summary>
        /// Joins first and last name with a space only when both are present. If either is missing,
        /// the fixed "Friend" is used.
        /// </summary>
        public static string GetUserName()
        {
            var name = "Friend";
            var first = User.Current.UserInfo.FirstName;
            var last = User.Current.UserInfo.LastName;

            if (!string.IsNullOrEmpty(first) && !string.IsNullOrEmpty(last))
            {
                name = string.Join(" ", first, last);
            }

            return name;
        }

        /// <summary>
        /// Truncates the live seconds-to-destination. If that is zero or less, as before the first
        /// status update, the route's TotalTime is used instead.
        /// </summary>
        private long GetETASeconds()
        {
            var seconds = (long)SecondsToDestination;
            if (seconds <= 0)
            {
                seconds = CurrentRoute.TotalTime;
            }

            return seconds;
        }

        /// <summary>
        /// Start timer for updating ETA
        /// </summary>
        public void StartUpdateETA()
        {
            // If an earlier session's timer is still running, it is disposed and that session is
            // sent REMOVE_ME. When the earlier link equals the current one, the current link is
            // cleared, so no new timer starts below and only one removal is sent.
            if (_isUpdateETATimerWorking && _updateETATimer != null)
            {
                ClientLog.GetInstance().AddLog("Share ETA: Last share ETA session is not stoped, stop now!");
                _updateETATimer.Dispose();
                StopLastUpdateETASession();

                // If last navigation is same with current one which has not been stop successfully.
                // We should discard current navigation and last only leaving a session.
                if (_lastOnMyWayLink == OnMyWayLink)
                {
                    OnMyWayLink = string.Empty;
                }

                _isUpdateETATimerWorking = false;
            }

            // Periodic timer: the first update comes after one minute and then every minute, each
            // sending DRIVING from a thread-pool thread.
            if (IsShareETAEnabled && !_isUpdateETATimerWorking)
            {
                TimerCallback callback = state =>
                {
                    UpdateETA("DRIVING");
                };

                _updateETATimer = new Timer(callback, null, TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(1));
                _isUpdateETATimerWorking = true;

                // Remembered so that a later StartUpdateETA or StopLastUpdateETASession can remove
                // this session.
                _lastOnMyWayLink = OnMyWayLink;
            }
        }

        /// <summary>
        /// Stop timer for updating ETA
        /// </summary>
        public void StopUpdateETA()
        {
            // Acts only while sharing is on and the timer is running. The final status depends on
            // IsArrived, and clearing the link afterwards turns IsShareETAEnabled off.
            if (IsShareETAEnabled && _isUpdateETATimerWorking)
            {
                if (_updateETATimer != null)
                {
                    _updateETATimer.Dispose(); // stop the timer!
                }

                _isUpdateETATimerWorking = false;

                // Should be either "ARRIVED" or "REMOVE_ME"
                var onMyWayStatus = IsArrived ? "ARRIVED" : "REMOVE_ME";
                UpdateETA(onMyWayStatus);
                
                OnMyWayLink = string.Empty;
            }
        }

        /// <summary>
        /// Sends REMOVE_ME for the link remembered from the last started session, and does nothing
        /// when none was stored. _lastOnMyWayLink itself is not cleared here.
        /// </summary>
        public void StopLastUpdateETASession()
        {
            if (!string.IsNullOrEmpty(_lastOnMyWayLink))
            {
                var session = NavigationDisplayHelper.GetOnMyWaySession(_lastOnMyWayLink);

                UpdateETA(session, "REMOVE_ME");
            }
        }
        #endregion Share ETA implement
        #endregion Share ETA
    }
}
