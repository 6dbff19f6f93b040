/*
 * Holds the navigation UI's shared data: result and event-argument types, plain view-model
 * classes, and groups of integer or float constants kept as const fields rather than enums.
 * NavigationSession carries one trip's state: origin, destination, route and guidance options. Its
 * constructor publishes the new instance through the static Current property. StartRoutePlanning
 * logs the request and opens the route planning page. PlayVoicePrompt checks the user's feature
 * access and guidance preference, then builds one merged audio track and plays it.
 */
namespace Alrovia.UI.Navigation
{
    using System;
    using System.Collections.Generic;

    using Microsoft.Phone.Controls;

    using Alrovia.Service;
    using Alrovia.Service.Logging;
    using Alrovia.Service.Navigation;
    using Alrovia.Service.User;
    using Alrovia.Foundation.Primitives;
    using Alrovia.Foundation.Media;
    using Alrovia.Foundation.Locationing;

    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using Microsoft.Phone.Shell;

    using System.Device.Location;

    #region NavigationResult

    /// <summary>
    /// Adds the navigation operation to the base async result, so a completion handler can tell
    /// which operation finished.
    /// </summary>
    public class NavigationResult : AsyncOperationResult
    {
        public navigationOperation NavOperation { get; set; }
    }

    #endregion NavigationResult

    #region NavigationConstant

    #region RouteNumberDefinition

    /// <summary>
    /// These are plain int constants, not an enum, so any int compares against them with no type
    /// checking.
    /// </summary>
    public class RouteNumberDefinition
    {
        public const int TotalRouteNumber_One = 1;

        public const int TotalRouteNumber_Two = 2;

        public const int TotalRouteNumber_Three = 3; 
    }

    #endregion RouteNumberDefinition

    #region SuggestedRouteGridWidth

    /// <summary>
    /// Each constant matches one of the route counts above. The UI can pick a grid width from how
    /// many suggested routes it shows.
    /// </summary>
    public class SuggestedRouteGridWidth
    {
        public const int OneRoute = 432;
        
        public const int TwoRoute = 240;

        public const int ThreeRoute = 160;
    }


    #endregion SuggestedRouteGridWidth

    #region LaneAssistInfo

    public class LaneAssistInfo
    {
        public int TurnType { get; set; }

        public bool IsLaneInRoute { get; set; }
    }

    #endregion LaneAssistInfo

    #region StaticSegmentDetailInfo

    public class StaticSegmentDetailInfo
    {
        public string StreetName { get; set; }

        public string SegmentDistance { get; set; }

        public string TurnAction { get; set; }

        public TurnType TurnType { get; set; }
    }

    #endregion StaticSegmentDetailInfo

    #region SuggestRouteInfoEventArgs

    /// <summary>
    /// Stores the list reference it is given. Later changes to that list are seen by every handler
    /// holding these args.
    /// </summary>
    public class SuggestedRouteInfoEventArgs : EventArgs
    {
        public List<SuggestedRouteDataInfo> SuggestedRouteInfoList { get; set; }

        public SuggestedRouteInfoEventArgs(List<SuggestedRouteDataInfo> lstSuggestedRouteData)
        {
            SuggestedRouteInfoList = lstSuggestedRouteData;
        }
    }

    public class SuggestedRouteDataInfo
    {
        public string RouteDistance { get; set; }

        public string RouteETA { get; set; }
    }

    #endregion SuggestRouteInfoEventArgs

    #region IncidentSeverity

    /// <summary>
    /// The values rise with severity from 1 to 3, so numeric comparisons order incidents from least
    /// to most severe.
    /// </summary>
    public class IncidentSeverity
    {
        public const int IncidentSeverity_Minor = 1;

        public const int IncidentSeverity_Medium = 2;

        public const int IncidentSeverity_Major = 3;
    }

    #endregion IncidentSeverity

    #region IncidentType

    public class IncidentType
    {
        public const int IncidentType_Accident = 1;

        public const int IncidentType_Congestion = 2;

        public const int IncidentType_Warning = 3;

        public const int IncidentType_Construction = 4;

        public const int IncidentType_SpeedTrap = 5;

        public const int IncidentType_TrafficCamera = 6;

    }

    #endregion IncidentType

    #region NavigationTimerInterval

    /// <summary>
    /// Timer settings for navigation; the unit is up to the timers that read them.
    /// </summary>
    public class NavigationTimerInterval
    {
        public const int GetTrafficSummaryInterval = 5;

        public const int GetCurrentSegmentInterval = 5;

        public const int DisplayNavigationStatusInfo = 10;

        public const int SwitchETADistanceInfo = 3;

        public const int GetRouteTimeoutInterval = 60;

        public const int RestoreCurrentLocation = 5;

        public const int ReachDestinationExit = 60;

        public const int NetworkStatusCheckInterval = 30;

        public const int ShowPromptForWeakCellorGPS = 10;

        public const int PlaySpeedWarningInterval = 120;
    }

    #endregion NavigationTimerInterval

    #region NavigationPositionStatus

    /// <summary>
    /// A position status is one of these five ints. Callers compare with equality, because the
    /// numbers carry no ordering.
    /// </summary>
    public class NavigationPositionStatus
    {
        public const int Position_GoodForNavigation = 1;
        public const int Position_GoodForSearches = 2;
        public const int Position_LastKnown = 3;
        public const int Position_NoPosition = 4;
        public const int Position_UserBlockedLocation = 5;
    }

    #endregion NavigationPositionStatus

    #region MapZoomLevel

    /// <summary>
    /// Zoom values outside this closed range of 0 to 14 fall outside what these constants allow.
    /// </summary>
    public class MapZoomLevel
    {
        public const float MapMinimumZoomLevel = 0.0f;

        public const float MapMaximumZoomLevel = 14.0f;
    }

    #endregion MapZoomLevel

    #region LaneAssistRouteNumber

    public class LaneAssistRouteNumber
    {
        public const int LaneAssistRoute_Two = 2;

        public const int LaneAssistRoute_Three = 3;

        public const int LaneAssistRoute_Four = 4;

        public const int LaneAssistRoute_Five = 5;
    }

    #endregion LaneAssistRouteNumber

    #region DeviceNetworkStatus

    public class DeviceNetworkStatus
    {
        public const int NetworkStatus_Connecting = 1;

        public const int NetworkStatus_Connected = 2;

        public const int NetworkStatus_Disconnecting = 3;

        public const int NetworkStatus_Disconnected = 4;

        public const int NetworkStatus_Suspend = 5;

        public const int NetworkStatus_Unknown = 6;
    }

    #endregion DeviceNetworkStatus

    #region LaneAssistTurnDirection

    /// <summary>
    /// No direction is defined for 4. Code mapping raw direction numbers should not assume every
    /// value from 0 to 7 has a name.
    /// </summary>
    public class LaneAssistTurnDirection
    {
        public const int LaneAssistDirection_Ahead = 0;

        public const int LaneAssistDirection_SlightRight = 1;

        public const int LaneAssistDirection_Right = 2;

        public const int LaneAssistDirection_HardRight = 3;

        public const int LaneAssistDirection_HardLeft = 5;

        public const int LaneAssistDirection_Left = 6;

        public const int LaneAssistDirection_SlightLeft = 7;
    }

    #endregion LaneAssistTurnDirection

    #region RouteSummaryDataInfo

    public class RouteSummaryDataInfo
    {
        public int TurnType { get; set; }

        public string StreetName { get; set; }

        public string StreetDistance { get; set; }
    }

    #endregion RouteSummaryDataInfo

    #region TrafficSummaryDataInfo

    /// <summary>
    /// Speed values are kept both as display strings and as floats (LegSpeed and LegFreeSpeed), so
    /// the numeric pair is there for comparison.
    /// </summary>
    public class TrafficSummaryDataInfo
    {
        public SolidColorBrush SpeedBackgroundColor { get; set; }

        public string Speed { get; set; }

        public string SpeedUnit { get; set; }

        public float LegSpeed { get; set; }

        public float LegFreeSpeed { get; set; }

        public string StreetName { get; set; }

        public string StreetDistance { get; set; }

        public bool IsCurrentStreet { get; set; }

        public int CurrentSegIncidentCount { get; set; }

        public List<TrafficIncidentDataInfo> TrafficIncidentList { get; set; }

        public TrafficSummaryDataInfo()
        {
            // Starting with an empty list means callers can add incidents at once without a null
            // check, unless the property is later set to null.
            TrafficIncidentList = new List<TrafficIncidentDataInfo>();
        }
    }

    public class TrafficIncidentDataInfo
    {
        public string IncidentDetail { get; set; }

        public int IncidentType { get; set; }

        public int IncidentSeverity { get; set; }
    }

    #endregion TrafficSummaryDataInfo

    #endregion NavigationConstant

    #region NavigationSession

    /// <summary>
    /// This class include all info used in Navigation
    /// </summary>
    internal class NavigationSession
    {
        #region Property

        /// <summary>
        /// Static handle to the most recently constructed session. Building a second session
        /// replaces the first here.
        /// </summary>
        public static NavigationSession Current { get; set; }

        //Start POI
        public POI Origin { get; set; }

        //End POI
        public POI Destination { get; set; }

        //Main Route
        public Route CurrentRoute { get; set; }

        //True if App is Navigating, otherwise, false.
        public bool IsNavigating { get; set; }

        //Extra audio data passed by invocation as voice prompt.
        public IList<byte[]> ExtraAudioData { get; set; }

        public NavigationRouteStyle RouteStyle { get; set; }

        public string AddressSource { get; set; }

        public string AddressType { get; set; }

        public string AddressInput { get; set; }

        public bool NeedShareETA { get; set; }

        #endregion Property

        #region Constructor

        /// <summary>
        /// Constructing a session is what makes it current. Code that reads Current before any
        /// session exists gets null.
        /// </summary>
        public NavigationSession()
        {
            Current = this;
        }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Start route planning.
        /// </summary>
        public void StartRoutePlanning()
        {
            // Route planning is reached through the navigation service of the page now shown in
            // the root frame.
            PhoneApplicationFrame appFrame = Application.Current.RootVisual as PhoneApplicationFrame;
            PhoneApplicationPage mainPage = appFrame.Content as PhoneApplicationPage;

            //if POI is null just set it to current position for default use
            POI origin = new POI();
            if (Origin == null)
            {
                // The fallback is filled only when its location is still unknown. If LastKnown is
                // null, the origin goes to the log with an unknown location.
                if (origin.Address.Location.IsUnknown == true)
                {
                    var curPosition = LocationProvider.Default.LastKnown;
                    if (curPosition != null)
                    {
                        origin.Address.Location.Altitude = curPosition.Location.Altitude;
                        origin.Address.Location.Latitude = curPosition.Location.Latitude;
                        origin.Address.Location.Longitude = curPosition.Location.Longitude;
                    }
                }
            }
            else
            {
                origin = Origin;
            }

            // Reporting comes before navigation, so the request is logged even if the planning
            // page later fails to get a route.
            MISLogService.ReportMultiRouteRequest(origin,Destination, AddressSource, AddressType, AddressInput);

            // Planning happens on the target page. This method only logs and navigates; it does
            // not compute a route.
            mainPage.NavigationService.Navigate(new Uri(PageUri.RoutePlanningPage, UriKind.Relative));
        }

        /// <summary>
        /// Play voice prompt
        /// </summary>
        public void PlayVoicePrompt()
        {

            // Checks run in order: no destination, then no premium voice feature, then a guidance
            // preference without voice. Any of them ends the call silently.
            if (Destination == null)
            {
                return;
            }
            if (Service.User.User.Current.IsFeatureAvailable(PremiumFeature.VoicePrompt) == false)
            {
                return;
            }

            var navigationGuidance = Service.User.User.Current.Preferences.NavigationGuidance;
            if (navigationGuidance != NavigationGuidance.VoicePrompt &&
                navigationGuidance != NavigationGuidance.VoicePromptAndDisplay)
            {
                return;
            }

            // A resumed trip plays one fixed track and returns early, so ExtraAudioData is not
            // played in this case.
            if (Destination.HasCategory("ResumeTrip") == true)
            {
                AudioPlayer.Current.Play(StaticAudioID.GetStaticAudioTrack(140), AudioPlayOption.Overlap);
                return;
            }

            // Prompt order is a fixed lead track, one track chosen by route style, then any extra
            // audio. For example, Fastest with two extra buffers gives four tracks: 225, 228,
            // extra one, extra two.
            IList<AudioTrack> prompts = new List<AudioTrack>();
            prompts.Add(StaticAudioID.GetStaticAudioTrack(225));
            
            // The route style comes from the saved planning settings, not from this session's
            // RouteStyle property.
            var routeStyle = Settings.SettingsUtil.GetRoutePlanningParams().RouteStyleType;
            switch (routeStyle)
            {
                case Service.User.RouteStyle.Fastest:
                    prompts.Add(StaticAudioID.GetStaticAudioTrack(228)); 
                    break;
                case Service.User.RouteStyle.MPG:
                    prompts.Add(StaticAudioID.GetStaticAudioTrack(229)); 
                    break;
                case Service.User.RouteStyle.Shortest:
                    prompts.Add(StaticAudioID.GetStaticAudioTrack(231)); 
                    break;
                // Any style other than the three listed, including ones added later, falls back to
                // this track.
                default:
                    prompts.Add(StaticAudioID.GetStaticAudioTrack(227));
                    break;
            }

            if (ExtraAudioData != null && ExtraAudioData.Count > 0)
            {
                foreach (var each in ExtraAudioData)
                {
                    // Each raw byte array becomes a track by setting only its Data, so it joins
                    // the merge with no other metadata.
                    var track = new AudioTrack();
                    track.Data = each;
                    prompts.Add(track);
                }
            }
                
            // The tracks are merged into a single track, so the prompt plays as one item. Overlap
            // is the same play option used on the resume path.
            var mergedTrack = Service.MP3Merger.Merge(prompts);
            AudioPlayer.Current.Play(mergedTrack, AudioPlayOption.Overlap);
        }

        #endregion Public Methods 
    }

    #endregion NavigationSession
}
