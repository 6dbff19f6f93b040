/*
 * Drives the turn-by-turn screen as a view model that mirrors the shared NavigationModel.Current
 * into bindable properties and forwards the model's events to its own listeners. Each status
 * update from the model runs UpdateNavStatus, which refreshes, in order, the upcoming maneuver,
 * the current street and arrival card, the speed limit and banner color, and the optional second
 * maneuver. A DispatcherTimer starts at one second and slows to three seconds after its first
 * tick; it alternates the footer between arrival time and remaining distance. Weak GPS, lost
 * network and over-speed all share the AssistInfoBrush banner color. Billboard ad results fetched
 * here fill the ad card and drive its detail and route actions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;

using Microsoft.Phone.Controls;
using Alrovia.Service.Map;
using Alrovia.Service.Navigation;
using Alrovia.Service.Advertising;

using Alrovia.UI.Application;
using Alrovia.Foundation.IO;
using Alrovia.Foundation.Primitives;
using Alrovia.UI.Search;
using Alrovia.UI.Map;
using Alrovia.Service.User;
using System.Windows.Threading;
using Alrovia.UI.Addressing;
using System.Windows.Media;
using Alrovia.Service.Logging;
using Alrovia.UI.Share;
using System.Windows.Media.Imaging;
using System.IO;

namespace Alrovia.UI.Navigation
{

    /// <summary>
    /// Most navigation state lives in NavigationModel.Current, not in this object. Pass-through
    /// properties such as DestinationAddress read and write the model, so values set through them
    /// outlive this view model. The constructor creates the model only when none exists yet.
    /// </summary>
    public class DynamicNavigationViewModel : ViewModel
    {
        #region Constants

        /// <summary>
        /// Lower bound for the speed used in EstimatedTimeInSeconds. A slower or stopped vehicle is
        /// treated as moving at this speed, so the division never uses zero.
        /// </summary>
        const float MIN_SPEED_THRESHOLD_IN_METER_PER_SECOND = 17.78f;
        /// <summary>
        /// IsGoodTimeToShowTightTurn shows the second maneuver when the estimated time to the next
        /// turn is at or below this many seconds.
        /// </summary>
        const float THRESHOLD_FOR_SHOWING_TIGHT_TURN_IN_SECONDS = 30f;
        const double RatioMeterToMile = 0.000621371192;
        /// <summary>
        /// Subtracted from the screen extent when the route progress is scaled. The literal 120
        /// added in UpdateTopNavStatus has the same value, so at ratio 1 the marker reaches the
        /// full extent.
        /// </summary>
        const double TurnIcon_Width = 120d;

        #endregion

        #region Event

        /// <summary>
        /// Re-raised from the matching NavigationModel events with this view model as sender and
        /// null arguments. LaneAssistInfoUpdated and CurrentNavigationStatusUpdated are raised
        /// instead from UpdateBottomNavStatus and UpdateNavStatus.
        /// </summary>
        public event EventHandler RouteLoadFinished;
        public event EventHandler LaneAssistInfoUpdated;
        public event EventHandler CurrentNavigationStatusUpdated;
        public event EventHandler NavigationDeviationUpdated;
        public event EventHandler TrafficIncidentsAheadUpdated;

        /// <summary>
        /// Carries the model's string payload through unchanged.
        /// </summary>
        public event EventHandler<string> DeviationFailed;

        #endregion

        #region Variables

        #region Behavior

        private NavigationModel _model;
        /// <summary>
        /// The weak GPS and lost network flags gate the banner color: while either is set, a status
        /// refresh does not restore the normal AssistInfoBrush.
        /// </summary>
        private bool _isGpsWeak;
        private bool _isNetworkDisconnected;
        /// <summary>
        /// Set on every top-status refresh from the remaining distance to the destination; this
        /// class only stores it for callers to read.
        /// </summary>
        private bool _isNeedChangeMapMode;
        /// <summary>
        /// SwitchArrivalOrDistInfo checks this for null before changing the interval, because
        /// ExitDynamicNavigation clears it after stopping.
        /// </summary>
        private DispatcherTimer _dispatchTimer;

        #endregion

        #region UI

        private string _turnIcon;
        private string _nextStreetName;
        private string _distToNextTurn;
        private string _distUnit;
        private string _arrivalText;
        private string _eTATime;
        private string _aMorPM;
        /// <summary>
        /// Pixel offset for the progress marker, not a percentage; UpdateTopNavStatus scales it
        /// from the model's ratio and the screen size.
        /// </summary>
        private int _currentRouteProgress;
        private string _destinationToFavorite;
        private string _currentStreetInfo;
        private string _trafficSummaryOrAlert;
        private string _trafficAlertSeverity;
        private string _trafficAlertText;
        private Visibility _speedLimitIconVisibility;
        private string _speedLimitValue;
        private string _speedLimitBackground;
        private SolidColorBrush _speedLimitBrush;
        private Visibility _isShowDestinationInfo;
        private string _destinationStreetName;
        private string _stateName;
        private SolidColorBrush _assistInfoBrush;
        private Visibility _splitLineVisibility;
        private Visibility _lanAssistVisibility;
        private string _vbbName;
        private string _vbbDist;
        private string _vbbDistUnit;
        private string _vbbDescription;
        private BitmapImage _vbbImageIcon;
        private Visibility _vbbDriveBtnVisible;

        private string _nextNextTurnIcon;
        private string _nextNextStreetName;
        private Visibility _nextNextStreetVisibility;
        #endregion

        #endregion

        #region Properties

        #region Behavior

        /// <summary>
        /// Unlike the Handle and Restore methods, these setters change only the flag and leave
        /// AssistInfoBrush as it is.
        /// </summary>
        public bool IsNetworkDisconnected
        {
            get
            {
                return _isNetworkDisconnected;
            }
            set
            {
                _isNetworkDisconnected = value;
            }
        }

        public bool IsGPSWeak
        {
            get
            {
                return _isGpsWeak;
            }
            set
            {
                _isGpsWeak = value;
            }
        }

        #endregion

        #region UI

        public string TurnIcon
        {
            get
            {
                return _turnIcon;
            }
            set
            {
                _turnIcon = value;
                OnPropertyChanged("TurnIcon");
            }
        }

        public string NextStreetName
        {
            get
            {
                return _nextStreetName;
            }
            set
            {
                _nextStreetName = value;
                OnPropertyChanged("NextStreetName");
            }
        }

        public string DistToNextTurn
        {
            get
            {
                return _distToNextTurn;
            }
            set
            {
                _distToNextTurn = value;
                OnPropertyChanged("DistToNextTurn");
            }
        }

        public string DistUnit
        {
            get
            {
                return _distUnit;
            }
            set
            {
                _distUnit = value;
                OnPropertyChanged("DistUnit");
            }
        }

        public string ArrivalText
        {
            get
            {
                return _arrivalText;
            }
            set
            {
                _arrivalText = value;
                OnPropertyChanged("ArrivalText");
            }
        }

        public string ETATime
        {
            get
            {
                return _eTATime;
            }
            set
            {
                _eTATime = value;
                OnPropertyChanged("ETATime");
            }
        }

        public string AMorPM
        {
            get
            {
                return _aMorPM;
            }
            set
            {
                _aMorPM = value;
                OnPropertyChanged("AMorPM");
            }
        }

        public int CurrentRouteProgress
        {
            get
            {
                return _currentRouteProgress;
            }
            set
            {
                _currentRouteProgress = value;
                OnPropertyChanged("CurrentRouteProgress");
            }
        }

        public string DestinationToFavorite
        {
            get
            {
                return _destinationToFavorite;
            }
            set
            {
                _destinationToFavorite = value;
                OnPropertyChanged("DestinationToFavorite");
            }
        }

        public string CurrentStreetInfo
        {
            get
            {
                return _currentStreetInfo;
            }
            set
            {
                _currentStreetInfo = value;
                OnPropertyChanged("CurrentStreetInfo");
            }
        }

        public string OldStreetInfo { get; set; }

        public Visibility SpeedLimitIconVisibility
        {
            get
            {
                return _speedLimitIconVisibility;
            }
            set
            {
                _speedLimitIconVisibility = value;
                OnPropertyChanged("SpeedLimitIconVisibility");
            }
        }

        public string SpeedLimitValue
        {
            get
            {
                return _speedLimitValue;
            }
            set
            {
                _speedLimitValue = value;
                OnPropertyChanged("SpeedLimitValue");
            }
        }

        public string SpeedLimitBackground
        {
            get
            {
                return _speedLimitBackground;
            }
            set
            {
                _speedLimitBackground = value;
                OnPropertyChanged("SpeedLimitBackground");
            }
        }

        public SolidColorBrush SpeedLimitBrush
        {
            get
            {
                return _speedLimitBrush;
            }
            set
            {
                _speedLimitBrush = value;
                OnPropertyChanged("SpeedLimitBrush");
            }
        }

        public string NextNextTurnIcon
        {
            get
            {
                return _nextNextTurnIcon;
            }
            set
            {
                _nextNextTurnIcon = value;
                OnPropertyChanged("NextNextTurnIcon");
            }
        }

        public string NextNextStreetName
        {
            get
            {
                return _nextNextStreetName;
            }
            set
            {
                _nextNextStreetName = value;
                OnPropertyChanged("NextNextStreetName");
            }
        }

        public Visibility NextNextStreetVisibility
        {
            get
            {
                return _nextNextStreetVisibility;
            }
            set
            {
                _nextNextStreetVisibility = value;
                OnPropertyChanged("NextNextStreetVisibility");
            }
        }

        public Visibility SplitLineVisibility
        {
            get
            {
                return _splitLineVisibility;
            }
            set
            {
                _splitLineVisibility = value;
                OnPropertyChanged("SplitLineVisibility");
            }
        }

        public Visibility LanAssistVisibility
        {
            get
            {
                return _lanAssistVisibility;
            }
            set
            {
                _lanAssistVisibility = value;
                OnPropertyChanged("LanAssistVisibility");
            }
        }

        public Visibility IsShowDestinationInfo
        {
            get
            {
                return _isShowDestinationInfo;
            }
            set
            {
                _isShowDestinationInfo = value;
                OnPropertyChanged("IsShowDestinationInfo");
            }
        }

        public string DestinationStreetName
        {
            get
            {
                return _destinationStreetName;
            }
            set
            {
                _destinationStreetName = value;
                OnPropertyChanged("DestinationStreetName");
            }
        }

        public string StateName
        {
            get
            {
                return _stateName;
            }
            set
            {
                _stateName = value;
                OnPropertyChanged("StateName");
            }
        }

        public SolidColorBrush AssistInfoBrush
        {
            get
            {
                return _assistInfoBrush;
            }
            set
            {
                _assistInfoBrush = value;
                OnPropertyChanged("AssistInfoBrush");
            }
        }

        public string TrafficSummaryOrAlert
        {
            get
            {
                return _trafficSummaryOrAlert;
            }
            set
            {
                _trafficSummaryOrAlert = value;
                OnPropertyChanged("TrafficSummaryOrAlert");
            }
        }

        public string TrafficAlertSeverity
        {
            get
            {
                return _trafficAlertSeverity;
            }
            set
            {
                _trafficAlertSeverity = value;
                OnPropertyChanged("TrafficAlertSeverity");
            }
        }

        public string TrafficAlertText
        {
            get
            {
                return _trafficAlertText;
            }
            set
            {
                _trafficAlertText = value;
                OnPropertyChanged("TrafficAlertText");
            }
        }

        public Visibility VBBDriveBtnVisible
        {
            get
            {
                return _vbbDriveBtnVisible;
            }
            set
            {
                _vbbDriveBtnVisible = value;
                OnPropertyChanged("VBBDriveBtnVisible");
            }
        }

        public string VBBName
        {
            get
            {
                return _vbbName;
            }
            set
            {
                _vbbName = value;
                OnPropertyChanged("VBBName");
            }
        }

        public string VBBDist
        {
            get
            {
                return _vbbDist;
            }
            set
            {
                _vbbDist = value;
                OnPropertyChanged("VBBDist");
            }
        }

        public string VBBDistUnit
        {
            get
            {
                return _vbbDistUnit;
            }
            set
            {
                _vbbDistUnit = value;
                OnPropertyChanged("VBBDistUnit");
            }
        }

        public string VBBDescription
        {
            get
            {
                return _vbbDescription;
            }
            set
            {
                _vbbDescription = value;
                OnPropertyChanged("VBBDescription");
            }
        }

        public BitmapImage VBBImageIcon
        {
            get
            {
                return _vbbImageIcon;
            }
            set
            {
                _vbbImageIcon = value;
                OnPropertyChanged("VBBImageIcon");
            }
        }

        /// <summary>
        /// Filled by GetBillBoardAdsAsync. ShowVBBInfo, GoToPOIDetailView and GoToRoutePlanView
        /// read it, and each checks it for null first.
        /// </summary>
        public BillBoardAdsResult BillBoardAdResult { get; set; }
        /// <summary>
        /// ConstructStartTime is the reference point that IsExpired subtracts from the current
        /// timestamp, and callers assign it. The show and hide times are not read in this class.
        /// </summary>
        public long ConstructStartTime { get; set; }
        public long VBBStartShowTime { get; set; }
        public long VBBHideTime { get; set; }


        /// <summary>
        /// Static, so the localized ordinal list is loaded once and shared by every instance. It
        /// stays null when the resource is blank, and exit numbers then fall back to plain digits.
        /// </summary>
        private static string[] _ordinalNumbers;

        #endregion

        #endregion

        #region Constructor

        public DynamicNavigationViewModel()
        {
            // Reuses the shared model if one exists, so routes and addresses already set on it
            // carry into this screen.
            if (NavigationModel.Current == null)
            {
                NavigationModel.Current = new NavigationModel();
            }

            _model = NavigationModel.Current;
            // Always show map in 3D when entering dynamic navigation
            _model.IsMap3D = true;
            IsShowDestinationInfo = Visibility.Collapsed;
            SpeedLimitIconVisibility = Visibility.Collapsed;
            NextNextStreetVisibility = Visibility.Collapsed;
            SplitLineVisibility = Visibility.Collapsed;
            LanAssistVisibility = Visibility.Collapsed;
            SpeedLimitBackground = "/Assets/Images/navIcons/limit-button.png";

            // Removing each handler before adding it keeps this instance subscribed at most once
            // per event. ExitDynamicNavigation later removes four of these subscriptions, and
            // OnArrived also removes itself.
            _model.NavigationStatusUpdated -= OnNavigationStatusUpdated;
            _model.TrafficIncidentsAheadUpdated -= OnTrafficIncidentsAheadUpdated;
            _model.NavigationDeviationUpdated -= OnNavigationDeviationUpdated;
            _model.RouteLoadFinished -= OnRouteLoadFinished;
            _model.DeviationFailed -= OnDeviationFailed;
            _model.Arrived -= OnArrived;
            _model.NavigationStatusUpdated += OnNavigationStatusUpdated;
            _model.TrafficIncidentsAheadUpdated += OnTrafficIncidentsAheadUpdated;
            _model.NavigationDeviationUpdated += OnNavigationDeviationUpdated;
            _model.RouteLoadFinished += OnRouteLoadFinished;
            _model.DeviationFailed += OnDeviationFailed;
            _model.Arrived += OnArrived;

            LaneAssistInfoList = new List<LaneAssistInfo>();
            TrafficSummaryOrAlert = "/Assets/Images/navIcons/nav_traffic_unfocused.png";
            TrafficAlertSeverity = string.Empty;
            OriginAddress = _model.OriAddr;
            DestinationAddress = _model.DesAddr;

            // The first tick comes after one second. Because ArrivalText starts null, that tick
            // shows the arrival time and lengthens the interval to three seconds; later ticks
            // alternate between arrival time and distance.
            _dispatchTimer = new DispatcherTimer
            {
                Interval = TimeSpan.FromSeconds(1)
            };
            _dispatchTimer.Tick += new EventHandler(SwitchArrivalOrDistInfo);
            _dispatchTimer.Start();
            _isGpsWeak = false;
            // Puts the app into turn-by-turn mode; ExitDynamicNavigation sets it back to Normal.
            AlroviaApplication.Current.ApplicationMode = Alrovia.UI.Application.ApplicationMode.TurnbyTurn;
            InitializeOrdinalNumbers();
        }

        /// <summary>
        /// Splits the comma-separated IDS_ORDINAL_NUMBERS resource into trimmed entries, where
        /// entry i is the label for exit number i + 1. For example, a resource with three entries
        /// gives labels for exits 1 to 3. It runs only while the static array is null, so later
        /// instances skip the lookup.
        /// </summary>
        private void InitializeOrdinalNumbers()
        {
            if (_ordinalNumbers == null)
            {
                string numbers = StringResource.GetString("IDS_ORDINAL_NUMBERS");
                if (!string.IsNullOrEmpty(numbers.Trim()))
                {
                    _ordinalNumbers = numbers.Split(',');
                    if (_ordinalNumbers != null && _ordinalNumbers.Length > 0)
                    {
                        for (int i = 0; i < _ordinalNumbers.Length; i++)
                        {
                            _ordinalNumbers[i] = _ordinalNumbers[i].Trim();
                        }
                    }
                }
            }
        }

        #endregion

        #region Common Method

        /// <summary>
        /// Refreshes the upcoming maneuver banner: icon, street name, distance with unit, and the
        /// progress marker. An empty model street name becomes the localized unnamed-street text.
        /// On arrival the name is replaced by the result of GetDestinationLocate, which is empty
        /// when the turn type has no destination label.
        /// </summary>
        private void UpdateTopNavStatus()
        {
            TurnIcon = NavigationDisplayHelper.GetTurnIconImageFileName(_model.NextStreetTurnType, 0);

            if (_model.NextStreetName.Length > 0)
            {
                NextStreetName = _model.NextStreetName;
            }
            else
            {
                NextStreetName = StringResource.GetString("IDS_UNNAMED_STREET");
            }

            if (_model.IsArrived)
            {
                NextStreetName = GetDestinationLocate(_model.NextStreetName, _model.NextStreetTurnType);
            }

            // At or below this many meters to the destination IsNeedChangeMapMode is raised; above
            // it the flag is cleared on every refresh.
            if (_model.MetersToDestination <= 482.8)
            {
                IsNeedChangeMapMode = true;
            }
            else
            {
                IsNeedChangeMapMode = false;
            }

            string distToNextTurn = string.Empty;
            string distUnit = string.Empty;
            // ConvertMeterToDisplayDistance takes true for imperial output, which is why isMetric
            // is negated.
            bool isMetric = User.Current.Preferences.DistanceUnit == MeasurementUnit.Metric;
            NavigationDisplayHelper.ConvertMeterToDisplayDistance(!isMetric, _model.DistanceToNextTurn, out distToNextTurn, out distUnit);
            DistToNextTurn = distToNextTurn;

            // When the helper returns the IDS_FEET text, it is swapped for the IDS_FT text; other
            // units pass through unchanged.
            if (StringResource.GetString("IDS_FEET") == distUnit)
            {
                distUnit = StringResource.GetString("IDS_FT");
            }
            DistUnit = distUnit;

            // A ratio of exactly zero puts the marker at 0 instead of at the 120 offset used
            // otherwise.
            if (0 == _model.CurrentRouteProgressRatio)
            {
                CurrentRouteProgress = 0;
            }
            else
            {
                // The root frame's orientation picks which host dimension is scaled: height in
                // landscape, width otherwise. Example: landscape, ActualHeight 800 and ratio 0.5
                // give 120 + (800 - 120) * 0.5 = 460. The int cast truncates any fraction.
                if (((PhoneApplicationFrame)System.Windows.Application.Current.RootVisual).Orientation.ToString().Contains("Landscape"))
                {
                    CurrentRouteProgress = 120 + (int)(((System.Windows.Application.Current.Host.Content.ActualHeight - TurnIcon_Width) *
                        _model.CurrentRouteProgressRatio));
                }
                else
                {
                    CurrentRouteProgress = 120 + (int)(((System.Windows.Application.Current.Host.Content.ActualWidth - TurnIcon_Width) *
                        _model.CurrentRouteProgressRatio));
                }
            }
        }
        /// <summary>
        /// Builds the arrival label for a maneuver from the turn type's destination label, and
        /// returns empty when there is no label. For a destination without Identity, the first
        /// space-separated word of its street is parsed as a house number. For example, "125 Main
        /// St" gives 125, and if streetName is non-empty the result is 125 followed by the label. A
        /// street that starts with a word, or an empty streetName, falls back to the localized
        /// destination text. A destination with Identity uses streetName itself.
        /// </summary>
        private string GetDestinationLocate(string streetName, TurnType turnType)
        {
            string result = "";
            string destLocate = NavigationDisplayHelper.GetDestinationLocateLabel(turnType);
            if (!string.IsNullOrEmpty(destLocate))
            {
                if (string.IsNullOrEmpty(NavigationSession.Current.Destination.Identity))
                {
                    string address = NavigationSession.Current.Destination.Address.Street;
                    string[] words = address.Split(' ');
                    int streetNum = -1;
                    if (words != null && words.Length > 0)
                    {
                        // TryParse sets streetNum to 0 on failure, so the check below treats an
                        // unparseable first word the same as no number.
                        int.TryParse(words[0], out streetNum);
                    }

                    if (streetNum > 0 && streetName.Length > 0)
                    {
                        result = streetNum + destLocate;
                    }
                    else
                    {
                        result = StringResource.GetString("IDS_DESTINATION") + destLocate;
                    }
                }
                else
                {
                    result = streetName + destLocate;
                }
            }

            return result;
        }

        /// <summary>
        /// Refreshes the footer and the arrival card. The current street shows its name when known;
        /// on route with no name it is blank, and otherwise it shows the unnamed-street text. Lane
        /// data is taken from the model by reference before LaneAssistInfoUpdated fires, so
        /// handlers see the new list.
        /// </summary>
        private void UpdateBottomNavStatus()
        {
            if (_model.CurrentStreetName.Length > 0)
            {
                CurrentStreetInfo = _model.CurrentStreetName;
            }
            else if (NavigationVehicleStatus.OnRoute == _model.NavVehicleInfo.NavigationStatus ||
                NavigationVehicleStatus.OnRouteAndOffRoad == _model.NavVehicleInfo.NavigationStatus)
            {
                CurrentStreetInfo = string.Empty;
            }
            else
            {
                CurrentStreetInfo = StringResource.GetString("IDS_UNNAMED_STREET");
            }

            LaneAssistInfoList = _model.LaneAssistInfoList;
            if (null != LaneAssistInfoUpdated)
            {
                LaneAssistInfoUpdated(this, null);
            }

            // An address without Identity shows its street over city and state; a named place
            // shows its name over street, city and state. The state part, with its leading comma,
            // is dropped when it is null or empty. Example: city Springfield and state IL give
            // "Springfield, IL".
            if (_model.IsArrived)
            {
                if (string.IsNullOrEmpty(DestinationAddress.Identity))
                {
                    DestinationStreetName = DestinationAddress.Address.Street;
                    string state = DestinationAddress.Address.State != null && DestinationAddress.Address.State.Length > 0 ? ", " + DestinationAddress.Address.State : "";
                    StateName = DestinationAddress.Address.City + state;
                }
                else
                {
                    DestinationStreetName = DestinationAddress.Name;
                    string state = DestinationAddress.Address.State != null && DestinationAddress.Address.State.Length > 0 ? ", " + DestinationAddress.Address.State : "";
                    StateName = DestinationAddress.Address.Street + ", " + DestinationAddress.Address.City + state;
                }
                IsShowDestinationInfo = Visibility.Visible;

                // Picks the add icon when the destination is not yet a favorite and the remove
                // icon when it is.
                if (!User.Current.Favorites.IsFavorite(DestinationAddress))
                {
                    DestinationToFavorite = "/Assets/Images/navIcons/nav_favorites_add_icon_unfocused.png";
                }
                else
                {
                    DestinationToFavorite = "/Assets/Images/navIcons/nav_favorites_remove_icon_focused.png";
                }
            }

            // The normal banner color returns only when no warning condition holds; otherwise the
            // color set by the over-speed, weak GPS or network handling stays.
            if (!_model.NavVehicleInfo.IsOverSpeed && !_isGpsWeak && !_isNetworkDisconnected)
            {
                AssistInfoBrush = System.Windows.Application.Current.Resources["locAppBarBackgroundBrush"] as SolidColorBrush;
            }
        }

        /// <summary>
        /// Shows the speed limit badge only when the user enabled it and the model reports a
        /// positive limit. The value is rounded to whole units, so a limit such as 0.4 rounds to
        /// "0" and is shown as "--". Over-speed swaps in the red badge image and the over-speed
        /// brush. When the badge is hidden, the value resets to "--" and the normal brush is
        /// restored.
        /// </summary>
        private void UpdateSpeedLimitInfo()
        {
            if (User.Current.Preferences.IsSpeedLimitEnabled && 0 < _model.CurrentSpeedLimit)
            {
                this.SpeedLimitValue = string.Format("{0:F0}", _model.CurrentSpeedLimit);

                if ("0" == this.SpeedLimitValue)
                {
                    this.SpeedLimitValue = "--";
                }

                if (_model.NavVehicleInfo.IsOverSpeed)
                {
                    this.SpeedLimitBackground = "/Assets/Images/navIcons/limit-button-red.png";
                    SpeedLimitBrush = System.Windows.Application.Current.Resources["locOverSpeedBrush"] as SolidColorBrush;
                }
                else
                {
                    this.SpeedLimitBackground = "/Assets/Images/navIcons/limit-button.png";
                    SpeedLimitBrush = System.Windows.Application.Current.Resources["locSpeedLimitBrush"] as SolidColorBrush;
                }

                this.SpeedLimitIconVisibility = Visibility.Visible;
            }
            else
            {
                this.SpeedLimitIconVisibility = Visibility.Collapsed;
                SpeedLimitBrush = System.Windows.Application.Current.Resources["locSpeedLimitBrush"] as SolidColorBrush;
                this.SpeedLimitValue = "--";
            }

        }

        /// <summary>
        /// Runs the four refreshes for each model status update and then raises
        /// CurrentNavigationStatusUpdated, so listeners see every property already updated.
        /// </summary>
        private void UpdateNavStatus()
        {
            UpdateTopNavStatus();
            UpdateBottomNavStatus();
            UpdateVehiclePosition();
            UpdateNextNextStreetInfo();

            if (null != CurrentNavigationStatusUpdated)
            {
                CurrentNavigationStatusUpdated(this, null);
            }
        }

        /// <summary>
        /// Shows the maneuver after the next one only when a tight turn qualifies. In every other
        /// case the row is hidden and its icon and name are cleared.
        /// </summary>
        private void UpdateNextNextStreetInfo()
        {
            if (_model.NextNextStreetTurnType > TurnType.StraightOn) // have another one
            {
                if (IsNeedShowTightTurn())
                {
                    NextNextTurnIcon = NavigationDisplayHelper.GetTurnIconImageFileName(_model.NextNextStreetTurnType, 400);
                    NextNextStreetName = GetDisplayedNextNextStreetName();
                    NextNextStreetVisibility = Visibility.Visible;
                }
                else
                {
                    NextNextStreetVisibility = Visibility.Collapsed;
                    NextNextTurnIcon = "";
                    NextNextStreetName = "";
                }
            }
            else
            {
                NextNextStreetVisibility = Visibility.Collapsed;
                NextNextTurnIcon = "";
                NextNextStreetName = "";
            }
        }

        /// <summary>
        /// Chooses the second maneuver's text in this order: a destination label from
        /// GetDestinationLocate, then an exit name, then an exit number, and finally the bare
        /// street name. Exit numbers map into the ordinal list one-based, so exit 2 uses entry 1. A
        /// number beyond the list, or a negative one, is printed as digits; for example, exit 7
        /// with five entries shows "7".
        /// </summary>
        private string GetDisplayedNextNextStreetName()
        {
            string result = GetDestinationLocate(_model.NextNextStreetName, _model.NextNextStreetTurnType);
            if (string.IsNullOrEmpty(result))
            {
                result = _model.NextNextStreetName;
                if (!string.IsNullOrEmpty(_model.NextNextExitName))
                {
                    result = string.Format(StringResource.GetString("IDS_EXIT_TO_EXIT_NAME"),
                        _model.NextNextExitName, _model.NextNextStreetName);
                }
                else if (_model.NextNextExitNumber != 0)
                {
                    string exitNumber;

                    if (_ordinalNumbers != null && _model.NextNextExitNumber > 0 && _model.NextNextExitNumber - 1 < _ordinalNumbers.Length)
                    {
                        exitNumber = _ordinalNumbers[_model.NextNextExitNumber - 1];
                    }
                    else
                    {
                        exitNumber = _model.NextNextExitNumber.ToString();
                    }

                    result = string.Format(StringResource.GetString("IDS_EXIT_TO_EXIT_NUMBER"), exitNumber,
                        _model.NextNextStreetName);
                }
            }

            return result;
        }

        /// <summary>
        /// NextTurnIndex is one-based into CurrentRoute.RouteSegments, so index 3 reads segment 2,
        /// and index 0 means there is no segment to check. A tight turn shows once a prepare-action
        /// prompt is the current voice guidance. With no audio loaded, it shows when the turn is
        /// estimated to be within the 30 second threshold. When audio exists but another prompt
        /// type is current, it stays hidden.
        /// </summary>
        private bool IsNeedShowTightTurn()
        {
            bool isNeedShow = false;

            int nextTurnIndex = _model.NextTurnIndex;
            if (nextTurnIndex > 0 && null != CurrentRoute)
            {
                var routeSegments = CurrentRoute.RouteSegments;
                var nextTurnPosition = nextTurnIndex - 1;
                if (nextTurnPosition < routeSegments.Count)
                {
                    var nextTurn = routeSegments[nextTurnPosition];
                    if (nextTurn.IsTightTurn)
                    {
                        bool hasNavAudio;
                        bool isPrepareActionGuidancePlay = IsPrepareActionGuidancePlayed(out hasNavAudio);
                        if (isPrepareActionGuidancePlay)
                        {
                            isNeedShow = true;
                        }
                        else if (!hasNavAudio)
                        {
                            isNeedShow = IsGoodTimeToShowTightTurn();
                        }
                    }
                }
            }

            return isNeedShow;
        }

        /// <summary>
        /// Reports through audioExist whether any voice guidance is loaded, and returns true only
        /// for the two prepare-action types.
        /// </summary>
        private bool IsPrepareActionGuidancePlayed(out bool audioExist)
        {
            bool isPlayed = false;
            VoiceGuidanceType voiceType = _model.VoiceGuidanceType;
            if (voiceType == VoiceGuidanceType.Unknown) // No audio loaded
            {
                audioExist = false;
            }
            else
            {
                audioExist = true;
                switch (voiceType)
                {
                    case VoiceGuidanceType.PrepareAction:
                    case VoiceGuidanceType.PrepareActionFar:
                        isPlayed = true;
                        break;
                    default:
                        break;
                }
            }

            return isPlayed;
        }

        private bool IsGoodTimeToShowTightTurn()
        {
            float timeToNextTurn = EstimatedTimeInSeconds((float)_model.DistanceToNextTurn);
            return timeToNextTurn <= THRESHOLD_FOR_SHOWING_TIGHT_TURN_IN_SECONDS;
        }

        /// <summary>
        /// Divides the distance in meters by the vehicle speed, starting from 1 when there is no
        /// vehicle info and never going below the minimum speed. Example: 300 m at 10 m/s uses
        /// 17.78 instead, giving about 16.9 s, which is under the 30 s threshold; 600 m gives about
        /// 33.7 s, which is over it.
        /// </summary>
        private float EstimatedTimeInSeconds(float distance)
        {
            float v = 1f;
            var vehicleInfo = NavVehicleInfo;
            if (null != vehicleInfo)
            {
                v = vehicleInfo.VehicleSpeed;
            }

            if (v < MIN_SPEED_THRESHOLD_IN_METER_PER_SECOND)
            {
                v = MIN_SPEED_THRESHOLD_IN_METER_PER_SECOND;
            }

            float timeInSeconds = distance / v;

            return timeInSeconds;
        }

        /// <summary>
        /// Tight-turn test for a single segment that returns false for null.
        /// </summary>
        private bool IsTightTurnForRouteTurn(RouteSegment turn)
        {
            return (null != turn) && turn.IsTightTurn;
        }

        public void NavigationAudioRepeat(bool isNeedIndex, uint index)
        {
            _model.RepeatAudio(isNeedIndex, index);
        }

        /// <summary>
        /// Sends the stop request first and then detaches four model handlers so no more status,
        /// traffic, deviation or arrival updates reach this instance. It then stops the
        /// arrival/distance timer, but only while the timer is running, and returns the app to
        /// Normal mode.
        /// </summary>
        public void ExitDynamicNavigation()
        {
            _model.SendStopNavigationRequest();
            _model.NavigationStatusUpdated -= OnNavigationStatusUpdated;
            _model.TrafficIncidentsAheadUpdated -= OnTrafficIncidentsAheadUpdated;
            _model.NavigationDeviationUpdated -= OnNavigationDeviationUpdated;
            _model.Arrived -= OnArrived;

            if (null != _dispatchTimer && _dispatchTimer.IsEnabled)
            {
                _dispatchTimer.Stop();
                _dispatchTimer = null;
            }

            AlroviaApplication.Current.ApplicationMode = Alrovia.UI.Application.ApplicationMode.Normal;
        }

        /// <summary>
        /// Flips the footer on each tick. When it shows the arrival label, it switches to remaining
        /// distance: the label is upper-cased, the number goes into ETATime and the unit into
        /// AMorPM. Any other text, including the initial null, leads to the branch that shows the
        /// ETA computed from the seconds to the destination.
        /// </summary>
        private void SwitchArrivalOrDistInfo(object sender, EventArgs e)
        {
            if (StringResource.GetString("IDS_ARRIVAL") == ArrivalText)
            {
                ArrivalText = StringResource.GetString("IDS_DISTANCE").ToUpper();
                string distance = string.Empty;
                string unit = string.Empty;
                // Both calls differ only in the imperial flag, which is true for non-metric
                // preferences.
                if (User.Current.Preferences.DistanceUnit != MeasurementUnit.Metric)
                {
                    NavigationDisplayHelper.ConvertMeterToDisplayDistance(true, _model.MetersToDestination, out distance, out unit);
                }
                else
                {
                    NavigationDisplayHelper.ConvertMeterToDisplayDistance(false, _model.MetersToDestination, out distance, out unit);
                }
                ETATime = distance;
                AMorPM = unit;
            }
            else
            {
                ArrivalText = StringResource.GetString("IDS_ARRIVAL");
                string eta = string.Empty;
                string aOrPM = string.Empty;
                NavigationDisplayHelper.CalculateETA(_model.SecondsToDestination, ref eta, ref aOrPM);

                ETATime = eta;
                AMorPM = aOrPM;

                // Setting the interval here, after an ETA display, is what lengthens every later
                // tick from one second to three.
                if (null != _dispatchTimer)
                {
                    _dispatchTimer.Interval = TimeSpan.FromSeconds(3);
                }
            }
        }

        public void GotoSearchAlongPage()
        {
            _model.GoToSearchAlongPage();
        }

        public void ReportSpeedTrap()
        {
            _model.ReportSpeedTrap();
        }

        /// <summary>
        /// Turns the traffic button into its alert form: the alert image, the severity icon for the
        /// current incident, and the distance text joined to its unit with no separator. Each value
        /// is also written to ClientLog. RestoreTrafficSummaryImage resets all three values.
        /// </summary>
        public void ShowIncidentInfo()
        {
            TrafficSummaryOrAlert = "/Assets/Images/navIcons/nav_traffic_alert_unfocused.png";
            ClientLog.GetInstance().AddLog("TrafficSummaryOrAlert path is {0}", TrafficSummaryOrAlert);
            TrafficAlertSeverity = GetTrafficSeverityImage(_model.CurrentIncidentSeverity);
            ClientLog.GetInstance().AddLog("TrafficAlertSeverity is {0}", TrafficAlertSeverity);
            string distToIncident = string.Empty;
            string unit = string.Empty;
            bool isMetric = User.Current.Preferences.DistanceUnit == MeasurementUnit.Metric;
            NavigationDisplayHelper.ConvertMeterToDisplayDistance(!isMetric, _model.CurrentIncidentDistance, out distToIncident, out unit);
            // When the unit is the IDS_FEET text it becomes the IDS_FT text, as in the top banner.
            if (StringResource.GetString("IDS_FEET") == unit)
            {
                unit = StringResource.GetString("IDS_FT");
            }
            TrafficAlertText = distToIncident + unit;
            ClientLog.GetInstance().AddLog("TrafficAlertText is {0}", TrafficAlertText);
        }

        public void RestoreTrafficSummaryImage()
        {
            TrafficSummaryOrAlert = "/Assets/Images/navIcons/nav_traffic_unfocused.png";
            ClientLog.GetInstance().AddLog("In RestoreTrafficSummaryImage, TrafficSummaryOrAlert is {0}", TrafficSummaryOrAlert);
            TrafficAlertSeverity = string.Empty;
            TrafficAlertText = string.Empty;
        }

        /// <summary>
        /// Records the current time in a rolling set of three isolated-storage slots. It does this
        /// at most once per session and never for a session that had weak GPS. Empty slots, read as
        /// 0, fill in order first, second, third. Once all three are set, the oldest is dropped:
        /// second shifts to first, third to second, and now goes into third. Example: slots A, B, C
        /// become B, C, now. Settings are saved before the session is marked as saved.
        /// </summary>
        public void SaveSessionTimeForRateMe()
        {
            if (_model.HasWeakGpsInOneSession || _model.IsCurrentSessionTimeSaved)
            {
                return;
            }

            // DateTime.Now ticks are local time in 100-nanosecond units.
            var currentTicks = DateTime.Now.Ticks;
            var firstNavigationTicks = UIHelper.ReadObjectFromIsolatedCache<long>("KEY_NAVIGATION_FIRST_NAV_TIME");
            var secondNavigationTicks = UIHelper.ReadObjectFromIsolatedCache<long>("KEY_NAVIGATION_SECOND_NAV_TIME");
            var thirdNavigationTicks = UIHelper.ReadObjectFromIsolatedCache<long>("KEY_NAVIGATION_THIRD_NAV_TIME");
            if (firstNavigationTicks == 0)
            {
                UIHelper.AddObjectToIsolatedCache("KEY_NAVIGATION_FIRST_NAV_TIME", currentTicks);
            }
            else if (secondNavigationTicks == 0)
            {
                UIHelper.AddObjectToIsolatedCache("KEY_NAVIGATION_SECOND_NAV_TIME", currentTicks);
            }
            else if (thirdNavigationTicks == 0)
            {
                UIHelper.AddObjectToIsolatedCache("KEY_NAVIGATION_THIRD_NAV_TIME", currentTicks);
            }
            else
            {
                UIHelper.AddObjectToIsolatedCache("KEY_NAVIGATION_FIRST_NAV_TIME", secondNavigationTicks);
                UIHelper.AddObjectToIsolatedCache("KEY_NAVIGATION_SECOND_NAV_TIME", thirdNavigationTicks);
                UIHelper.AddObjectToIsolatedCache("KEY_NAVIGATION_THIRD_NAV_TIME", currentTicks);
            }

            UIHelper.SaveIsolatedStorageSettings();
            _model.IsCurrentSessionTimeSaved = true;
        }

        #region NavigationModel Event Handlers

        private void OnNavigationStatusUpdated(object sender, EventArgs e)
        {
            UpdateNavStatus();
        }

        private bool simulatingGPSWeak = false;
        private int simulatingGPSWeakCount = 0;
        private void UpdateVehiclePosition()
        {
            // When simulatingGPSWeak is set, each vehicle update writes CurrentPositionStatus and
            // counts calls. After more than ten calls the counter resets, and the value written
            // then depends on _isGpsWeak.
            if (simulatingGPSWeak)
            {
                simulatingGPSWeakCount++;
                _model.CurrentPositionStatus = 4;
                if (simulatingGPSWeakCount > 10 && _isGpsWeak)
                {
                    _model.CurrentPositionStatus = 4;
                    simulatingGPSWeakCount = 0;
                }
                else if (simulatingGPSWeakCount > 10 && !_isGpsWeak)
                {
                    _model.CurrentPositionStatus = 1;
                    simulatingGPSWeakCount = 0;
                }
            }

            // Over-speed tints the banner only when speed limits are enabled. The final check
            // below restores the normal color when no warning holds.
            if (_model.NavVehicleInfo.IsOverSpeed &&
               User.Current.Preferences.IsSpeedLimitEnabled)
            {
                AssistInfoBrush = System.Windows.Application.Current.Resources["locNavOverSpeedLimitBackgroundColorBrush"] as SolidColorBrush;
            }

            // Runs between the two brush checks; it updates only the speed limit badge and does
            // not change AssistInfoBrush.
            UpdateSpeedLimitInfo();

            if (!_isGpsWeak && !_model.NavVehicleInfo.IsOverSpeed && !_isNetworkDisconnected)
            {
                AssistInfoBrush = System.Windows.Application.Current.Resources["locAppBarBackgroundBrush"] as SolidColorBrush;
            }
        }

        private void OnNavigationDeviationUpdated(object sender, EventArgs e)
        {
            if (null != NavigationDeviationUpdated)
            {
                NavigationDeviationUpdated(this, null);
            }
        }

        private void OnTrafficIncidentsAheadUpdated(object sender, EventArgs e)
        {
            if (null != TrafficIncidentsAheadUpdated)
            {
                TrafficIncidentsAheadUpdated(this, null);
            }
        }

        private void OnRouteLoadFinished(object sender, EventArgs e)
        {
            if (null != RouteLoadFinished)
            {
                RouteLoadFinished(this, null);
            }
        }

        private void OnDeviationFailed(object sender, string e)
        {
            if (null != DeviationFailed)
            {
                DeviationFailed(this, e);
            }
        }

        #endregion

        /// <summary>
        /// Maps severity 3, 2 and 1 to the red, orange and yellow small alert icons. Any other
        /// value, including 0 or a negative one, also gets the yellow icon.
        /// </summary>
        public string GetTrafficSeverityImage(int severity)
        {
            string fileName = string.Empty;

            switch (severity)
            {
                case 3:
                    fileName = "/Assets/Images/navIcons/traffic_alert_small_red_icon_unfocused.png";
                    break;
                case 2:
                    fileName = "/Assets/Images/navIcons/traffic_alert_small_orange_icon_unfocused.png";
                    break;
                case 1:
                    fileName = "/Assets/Images/navIcons/traffic_alert_small_yellow_icon_unfocused.png";
                    break;
                default:
                    fileName = "/Assets/Images/navIcons/traffic_alert_small_yellow_icon_unfocused.png";
                    break;
            }

            return fileName;
        }

        /// <summary>
        /// Acts only on the first call of a weak spell. It sets the flag, switches the banner to
        /// the weak GPS brush, and marks the session so that SaveSessionTimeForRateMe skips it.
        /// RestoreNormalGPS clears only the flag; the normal brush returns on the next status
        /// refresh when no other warning holds.
        /// </summary>
        public void HandleWeakGPS()
        {
            if (!_isGpsWeak)
            {
                _isGpsWeak = true;
                AssistInfoBrush = System.Windows.Application.Current.Resources["locNavWeakGPSBackgroundColorBrush"] as SolidColorBrush;
                _model.HasWeakGpsInOneSession = true;
            }
        }

        public void RestoreNormalGPS()
        {
            if (_isGpsWeak)
            {
                _isGpsWeak = false;
            }
        }

        /// <summary>
        /// Network loss reuses the weak GPS brush but, unlike weak GPS, leaves
        /// HasWeakGpsInOneSession unchanged.
        /// </summary>
        public void HandleNoNetworkCoverage()
        {
            if (!_isNetworkDisconnected)
            {
                _isNetworkDisconnected = true;
                AssistInfoBrush = System.Windows.Application.Current.Resources["locNavWeakGPSBackgroundColorBrush"] as SolidColorBrush;
            }
        }

        /// <summary>
        /// As with RestoreNormalGPS, only the flag is cleared here; the banner color changes on the
        /// next refresh.
        /// </summary>
        public void RestoreNetworkCoverage()
        {
            if (_isNetworkDisconnected)
            {
                _isNetworkDisconnected = false;
            }
        }

        #endregion

        #region Application Methods 

        // These are convenient methods for UI-to-business-logic invocation.

        public void IgnoreCurrentIncident()
        {
            _model.IgnoreCurrentIncident();
        }

        public async Task<NavigationResult> AvoidIncidentAheadAsync()
        {
            // Awaits the model and returns its result unchanged.
            NavigationResult result = await _model.AvoidIncidentAheadAsync();
            return result;
        }

        /// <summary>
        /// When the model fails with the not-authenticated code, refreshes the SSO token and
        /// retries once if the refresh status is None. If the refresh reports anything else, it
        /// keeps the failed result and replaces its message with the invalid-token text. The error
        /// id is compared with the enum member's name as text. Other failures, and the result of
        /// the retry, are returned as they are.
        /// </summary>
        public async Task<NavigationResult> DynamicNavigationAsync(bool isNewRoute = false)
        {
            NavigationResult result = await _model.DynamicNavigationAsync(isNewRoute);
            if (!result.IsSuccessful)
            {
                if (result.Error.Id == NavigationErrorCode.NotAuthentized.ToString())
                {
                    var syncPurchaseResult = await User.Current.UpdateSsoTokenAsync();
                    if (syncPurchaseResult.UpdateSsoTokenStatus == UpdateSsoTokenStatus.None)
                    {
                        result = await _model.DynamicNavigationAsync(isNewRoute);
                    }
                    else
                    {
                        result.Error.Message = StringResource.GetString("IDS_SSOTOKEN_INVALID");
                    }
                }
            }
            return result;
        }

        public async Task<BillBoardAdsResult> GetBillBoardAdsAsync()
        {
            // Stores the fetched result in BillBoardAdResult before returning, replacing any
            // earlier one.
            BillBoardAdsResult result = await Alrovia.Service.Advertising.BillBoardAdsService.GetBillBoardAdsAsync(_model.CurrentRoute);
            BillBoardAdResult = result;

            return result;
        }

        /// <summary>
        /// Fills the ad card only when the ad and its detail exist and IsExpired is false;
        /// otherwise every VBB property keeps its previous value. The logo bytes are decoded into a
        /// new bitmap only when present.
        /// </summary>
        public void ShowVBBInfo()
        {
            if (null != BillBoardAdResult 
                && null != BillBoardAdResult.BillBoardAd
                && null != BillBoardAdResult.BillBoardAd.Detail
                && !IsExpired())
            {
                if (null != BillBoardAdResult.BillBoardAd.Detail.LogoData)
                {
                    MemoryStream ms = new MemoryStream(BillBoardAdResult.BillBoardAd.Detail.LogoData);
                    VBBImageIcon = new BitmapImage();
                    VBBImageIcon.SetSource(ms);
                }
                VBBName = BillBoardAdResult.BillBoardAd.Detail.BrandName;
                // VBBDist first holds the raw distance text. GetVBBDisAndUnit parses that text
                // back and overwrites it with the converted display text, then sets the unit.
                VBBDist = BillBoardAdResult.BillBoardAd.Distance.ToString();
                GetVBBDisAndUnit(VBBDist);
                VBBDescription = GetShortVBBDescription(BillBoardAdResult.BillBoardAd.Detail.TagLine);

                if ((null != BillBoardAdResult.BillBoardAd) &&
                    (null != BillBoardAdResult.BillBoardAd.Detail))
                {
                    // GoToRoutePlanView routes to this address, so the drive button is hidden when
                    // the detail has none.
                    if (null == BillBoardAdResult.BillBoardAd.Detail.Address)
                    {
                        VBBDriveBtnVisible = Visibility.Collapsed;
                    }
                    else
                    {
                        VBBDriveBtnVisible = Visibility.Visible;
                    }
                }
            }
        }

        /// <summary>
        /// Keeps descriptions of up to 100 characters as they are. Longer ones are cut to 100
        /// characters and get "..." appended, so 150 characters become 103.
        /// </summary>
        public string GetShortVBBDescription(string description)
        {
            string shortDescription = description;
            if (shortDescription.Length > 0)
            {
                shortDescription = shortDescription.Length > 100 ? shortDescription.Substring(0, 100) + "..." : shortDescription;
            }

            return shortDescription;
        }

        /// <summary>
        /// Opens a detail page for the ad's address. Its Identity is parsed as a number: zero or
        /// unparseable text opens the plain address page with the ad source, and a nonzero value
        /// opens the POI page marked as coming from VBB. Each path replaces the current session
        /// singleton. The click is reported only when an address exists.
        /// </summary>
        public void GoToPOIDetailView()
        {
            if (null != BillBoardAdResult &&
                    null != BillBoardAdResult.BillBoardAd &&
                    null != BillBoardAdResult.BillBoardAd.Detail)
            {
                long addr = 0;
                if (null != BillBoardAdResult.BillBoardAd.Detail.Address)
                {
                    long.TryParse(BillBoardAdResult.BillBoardAd.Detail.Address.Identity, out addr);
                    if (0 == addr)
                    {
                        //address
                        AddrDetailSession.Current = new AddrDetailSession();
                        AddrDetailSession.Current.DetailAddress = BillBoardAdResult.BillBoardAd.Detail.Address;
                        AddrDetailSession.Current.IsVBBMislog = true;
                        AddrDetailSession.Current.ADSource = BillBoardAdResult.BillBoardAd.AdsSource;
                        AddrDetailSession.Current.ShowAddrDetailPage();
                    }
                    else
                    {
                        //POI
                        POIDetailSession.Current = new POIDetailSession();
                        POIDetailSession.Current.POI = BillBoardAdResult.BillBoardAd.Detail.Address;
                        POIDetailSession.Current.ADSource = BillBoardAdResult.BillBoardAd.AdsSource;
                        POIDetailSession.Current.FromType = POIDetailFromType.VBB;
                        POIDetailSession.Current.GoToPOIDetailPage();
                    }
                    MISLogService.ReportVBBMislogStart(MISLogType.VBB_CLICK, BillBoardAdResult);
                }
            }
        }

        /// <summary>
        /// Starts a new NavigationSession toward the ad's address, replacing whatever session was
        /// current.
        /// </summary>
        public void GoToRoutePlanView()
        {
            if (null != BillBoardAdResult &&
                    null != BillBoardAdResult.BillBoardAd &&
                    null != BillBoardAdResult.BillBoardAd.Detail)
            {
                NavigationSession.Current = new NavigationSession();
                NavigationSession.Current.Destination = BillBoardAdResult.BillBoardAd.Detail.Address;
                NavigationSession.Current.StartRoutePlanning();
            }
        }

        private void GetVBBDisAndUnit(string vbbDist)
        {
            double dist = 0;

            // A parse failure leaves dist at 0, so unreadable text displays as zero distance.
            double.TryParse(vbbDist, out dist);

            string movetotext = string.Empty;
            string unit = string.Empty;

            bool isMetric = Alrovia.Service.User.User.Current.Preferences.DistanceUnit == Alrovia.Service.User.MeasurementUnit.Metric;
            Alrovia.UI.Navigation.NavigationDisplayHelper.ConvertMeterToDisplayDistance(!isMetric, dist, out movetotext, out unit);

            VBBDist = movetotext;
            VBBDistUnit = unit;
        }

        /// <summary>
        /// Compares the time elapsed since ConstructStartTime, in the timestamp helper's units,
        /// with the ad's ExpirationTime. Example: start 10,000, now 45,000 and expiration 30,000
        /// give 35,000 &gt; 30,000, so the ad is expired; an elapsed time equal to the expiration
        /// is not. With no result or no ad it reports not expired.
        /// </summary>
        private bool IsExpired()
        {
            bool isExpired = false;

            if ((null != BillBoardAdResult) &&
                (null != BillBoardAdResult.BillBoardAd) &&
                (Alrovia.Service.TimestampHelper.ConvertDateTime2TimestampMS(System.DateTime.Now) - ConstructStartTime > BillBoardAdResult.BillBoardAd.ExpirationTime))
            {
                isExpired = true;
            }

            return isExpired;
        }

        #endregion

        #region On My Way

        public void StartUpdateETA()
        {
            _model.StartUpdateETA();
        }

        public void StopUpdateETA()
        {
            _model.StopUpdateETA();
        }

        private void OnArrived(object sender, EventArgs e)
        {
            // Detaches itself before stopping ETA updates, so a later Arrived event does nothing
            // here.
            _model.Arrived -= OnArrived;
            StopUpdateETA();
        }


        /// <summary>
        /// A non-null share result is stored as the On My Way link; the method then sends an ETA
        /// update with the DRIVING state and starts periodic updates. A null result leaves
        /// everything unchanged.
        /// </summary>
        internal void OnShareSent(object result)
        {
            if (result != null)
            {
                _model.OnMyWayLink = result.ToString();
                _model.UpdateETA("DRIVING");
                _model.StartUpdateETA();
            }
        }

        /// <summary>
        /// Builds a share of the destination with the model's current share ETA and its existing
        /// link. OnShareSent completes the flow when sharing finishes.
        /// </summary>
        internal void ShareETA()
        {
            ShareSession share = new ShareSession();
            share.ShareType = Alrovia.UI.Share.ShareType.ShareETA;
            share.SharingPOI = this.DestinationAddress;
            share.ETA = _model.GetTimeForShareETA(0);
            share.OnShareFinished += OnShareSent;
            share.OnMyWayLink = _model.OnMyWayLink;
            share.StartShare();
        }

        #endregion

        /// <summary>
        /// These properties read and write NavigationModel.Current directly, so their values
        /// persist in the shared model across view model instances.
        /// </summary>
        public Route CurrentRoute
        {
            get { return _model.CurrentRoute; }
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

        public bool IsIncident
        {
            get { return _model.IsIncident; }
            set { _model.IsIncident = value; }
        }

        public bool IsInNavigationStatus
        {
            get { return _model.IsInNavigationStatus; }
            set { _model.IsInNavigationStatus = value; }
        }

        public int NextTurnIndex
        {
            get { return _model.NextTurnIndex; }
        }

        public bool IsRouteSummary
        {
            get { return _model.IsRouteSummary; }
            set { _model.IsRouteSummary = value; }
        }

        /// <summary>
        /// Replaced with the model's list on every bottom refresh; the constructor's empty list
        /// holds until then.
        /// </summary>
        public List<LaneAssistInfo> LaneAssistInfoList { get; set; }

        public bool IsArrived
        {
            get { return _model.IsArrived; }
            set { _model.IsArrived = value; }
        }

        public VehicleInfo NavVehicleInfo
        {
            get
            {
                return _model.NavVehicleInfo;
            }
            set
            {
                _model.NavVehicleInfo = value;
            }
        }

        public bool IsFromNavigation
        {
            get
            {
                return _model.IsFromNavigation;
            }
            set
            {
                _model.IsFromNavigation = value;
            }
        }

        public int CurrentIncidentSeverity
        {
            get
            {
                return _model.CurrentIncidentSeverity;
            }
        }

        public double CurrentIncidentDistance
        {
            get
            {
                return _model.CurrentIncidentDistance;
            }
        }

        public string CurrentIncidentDescription
        {
            get
            {
                return _model.CurrentIncidentDescription;
            }
        }

        public bool IsMap3D
        {
            get
            {
                return _model.IsMap3D;
            }
            set
            {
                // Writes to the model only when the value actually changes.
                if (_model.IsMap3D != value)
                {
                    _model.IsMap3D = value;
                }
            }
        }

        /// <summary>
        /// Plain flag with no change notification; UpdateTopNavStatus sets it on every refresh from
        /// the remaining distance.
        /// </summary>
        public bool IsNeedChangeMapMode
        {
            get
            {
                return _isNeedChangeMapMode;
            }
            set
            {
                _isNeedChangeMapMode = value;
            }
        }

        public double SecondsToDestination
        {
            get
            {
                return _model.SecondsToDestination;
            }
        }

        public List<String> Recipients
        {
            get
            {
                return _model.Recipients;
            }
            set
            {
                _model.Recipients = value;
            }
        }
    }
}
