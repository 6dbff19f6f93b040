/*
 * Turns navigation-engine callbacks into simple state that the UI can read, and builds and sends
 * the requests that drive those callbacks. Each public method creates a request object, fills it
 * from its arguments or the current user's preferences, and hands it to NavigationServiceProxy.
 * Results come back through the NavigationListener methods, which copy data from the event into
 * the public properties and then raise a matching .NET event on the UI dispatcher with no event
 * data. Subscribers therefore read the properties of the sender after the event fires. The
 * constructor registers the newest instance as the proxy's listener and unregisters the previous
 * one, so only one instance receives callbacks at a time. Reporting a speed trap is the one path
 * that skips the proxy: it posts a protobuf message over HTTP and parses the reply itself.
 */
#region

using System;

using System.Collections.Generic;
using System.Windows;

using com.alrovia.framework.protocol;

using ProtoBuf;

using Alrovia.Data.Serializer;
using Alrovia.Foundation.IO;
using Alrovia.Foundation.Locationing;
using Alrovia.Foundation.Media;
using Alrovia.Foundation.Network;

using Alrovia.Foundation.Primitives;

using Windows.Storage;

using Alrovia.Service.Addressing;
using Alrovia.Service.User;

using System.IO;
using Tn.NavSdk.Services.CX;
using Tn.NavSdk.Events.CX;
#endregion

namespace Alrovia.Service.Navigation
{
    /// <summary>
    /// Implements NavigationListener so the proxy can call it directly. All state is exposed
    /// through properties with private setters, so only the callbacks below change it.
    /// </summary>
    public class NavigationHelper : NavigationListener
    {
        #region Fields

        /// <summary>
        /// Holds the instance currently registered with NavigationServiceProxy. It is used only to
        /// unregister that instance when another one is constructed.
        /// </summary>
        private static NavigationHelper _instance;

        #endregion

        #region Constructor

        public NavigationHelper()
        {
            // Creating a second helper removes the earlier one from the proxy first. Without this
            // step both instances would receive every callback and both would raise events.
            if (NavigationHelper._instance != null)
            {
                NavigationServiceProxy.removeListener(NavigationHelper._instance);
            }
            // The field is replaced before the listener is added. The next construction will
            // therefore unregister this object.
            NavigationHelper._instance = this;
            NavigationServiceProxy.addListener(NavigationHelper._instance);

            // The capacity of 3 is only an initial size, and the list grows if a plan returns more
            // routes. The route objects are created here so that callbacks such as
            // onCheckForBetterRouteResponse and onNavigateUsingRouteResponse can call Clear and
            // set members without null checks.
            RoutePlan = new List<Route>(3);
            CurrentRoute = new Route();
            BetterRoute = new Route();
            OldRoute = new Route();
            VehicleInfo = new VehicleInfo();
            DistanceToDestination = 0;
            NextStreetName = string.Empty;
            NextTurnType = TurnType.Unsupported;
            CurrentRouteProgressPercent = 0;
            CurrentSpeedLimit = 0;
            NextSpeedLimit = 0;
            CurrentStreetName = string.Empty;
            CurrentLaneAssistInfo = new List<LaneAssist>();
            TimeToDestination = 0;
            DistanceToDestination = 0;
            // IncidentsAhead, unlike the other collections, starts as null. It is created only
            // when the first onTrafficIncidentsAhead callback arrives, so readers must handle null
            // until then.
            IncidentsAhead = null;
            DelayTime = 0;
        }
        #endregion

        #region Public Properties
        
        /// <summary>
        /// These values are snapshots of the last callback of each kind. RoutePlan,
        /// CurrentLaneAssistInfo and IncidentsAhead are cleared and refilled in place, so a
        /// reference held by a subscriber sees later updates.
        /// </summary>
        public IList<Route> RoutePlan { get; private set; }
        public Route CurrentRoute { get; private set; }
        public Route BetterRoute { get; private set; }
        public Route OldRoute { get; private set; }
        public VehicleInfo VehicleInfo { get; private set; }
        public double DistanceToNextTurn { get; private set; }
        public string NextStreetName { get; private set; }
        public TurnType NextTurnType { get; private set; }
        public int NextTurnIndex { get; private set; }
        /// <summary>
        /// This is a fraction from 0 to 1 for the current maneuver, not a 0 to 100 percentage. See
        /// onNavigationStatus.
        /// </summary>
        public double CurrentRouteProgressPercent { get; private set; }
        public double CurrentSpeedLimit { get; private set; }
        public double NextSpeedLimit { get; private set; }
        public string CurrentStreetName { get; private set; }
        public IList<LaneAssist> CurrentLaneAssistInfo { get; private set; }
        public double TimeToDestination { get; private set; }
        public double DistanceToDestination { get; private set; }
        public IList<TrafficIncident> IncidentsAhead { get; private set; }
        public uint DelayTime { get; private set; }
        public VoiceGuidanceType VoiceGuidanceType { get; private set; }
        #endregion

        /// <summary>
        /// Each of these is raised through Deployment.Current.Dispatcher.BeginInvoke with null
        /// EventArgs. Handlers run later on the UI thread and must read the helper's properties to
        /// get the data.
        /// </summary>
        public event EventHandler RoutePlanResponsed;
        public event EventHandler NavigateUsingRouteResponsed;
        public event EventHandler AvoidIncidentAheadResponsed;
        public event EventHandler RouteSummaryResponsed;
        public event EventHandler TrafficDetailResponsed;
        public event EventHandler CheckForBetterRouteResponsed;
        public event EventHandler StopNavigationResponsed;

        public event EventHandler SpeedLimitExceededUpdated;
        public event EventHandler CancelLimitExceededUpdated;
        public event EventHandler NavigationStatusUpdated;
        public event EventHandler TrafficIncidentsAheadUpdated;
        public event EventHandler VehiclePositionUpdated;
        public event EventHandler NavigationDeviationUpdated;
        public event EventHandler VoiceGuidanceTypeUpdate;
        /// <summary>
        /// Failures are grouped into two events. DeviationFailed is raised only by
        /// onNavigationDeviationError, and RequestFailed is raised by the other request error
        /// callbacks that build a NavigationError.
        /// </summary>
        public event EventHandler<NavigationError> RequestFailed;
        public event EventHandler<NavigationError> DeviationFailed;

        #region Events from NavigationListener
        public void onRoutePlanError(RoutePlanError cxEvent)
        {
            NavigationError errorInfor = new NavigationError();
            // The engine's integer error code is cast straight to NavigationErrorCode, so the two
            // enumerations must keep matching values.
            errorInfor.ErrorCode = (NavigationErrorCode)cxEvent.getError();
            errorInfor.ErrorString = cxEvent.getErrorString();
            errorInfor.RequestId = cxEvent.getRequestId();

            if (RequestFailed != null)
            {
                // BeginInvoke queues the delegate with its arguments and returns at once. The
                // handler therefore runs on the dispatcher thread after this callback has
                // returned.
                Deployment.Current.Dispatcher.BeginInvoke(RequestFailed, this, errorInfor);
            }
        }

        public void onAvoidIncidentAheadError(AvoidIncidentAheadError cxEvent)
        {
            NavigationError errorInfor = new NavigationError();
            errorInfor.ErrorCode = (NavigationErrorCode)cxEvent.getError();
            errorInfor.ErrorString = cxEvent.getErrorString();
            errorInfor.RequestId = cxEvent.getRequestId();

            if (RequestFailed != null)
            {
                Deployment.Current.Dispatcher.BeginInvoke(RequestFailed, this, errorInfor);
            }
        }

        public void onCheckForBetterRouteError(CheckForBetterRouteError cxEvent)
        {
            // This error carries only the code and the message. No request id is copied from this
            // event.
            NavigationError errorInfor = new NavigationError();
            errorInfor.ErrorCode = (NavigationErrorCode)cxEvent.getError();
            errorInfor.ErrorString = cxEvent.getErrorString();

            if (RequestFailed != null)
            {
                Deployment.Current.Dispatcher.BeginInvoke(RequestFailed, this, errorInfor);
            }
        }

        public void onEtaError(EtaError cxEvent)
        {
        }

        public void onGetBillBoardAdsError(GetBillBoardAdsError cxEvent)
        {
        }

        public void onNavigateUsingRouteError(NavigateUsingRouteError cxEvent)
        {
            NavigationError errorInfor = new NavigationError();
            errorInfor.ErrorCode = (NavigationErrorCode)cxEvent.getError();
            errorInfor.ErrorString = cxEvent.getErrorString();
            errorInfor.RequestId = cxEvent.getRequestId();

            if (RequestFailed != null)
            {
                Deployment.Current.Dispatcher.BeginInvoke(RequestFailed, this, errorInfor);
            }
        }

        public void onNavigationDeviationError(NavigationDeviationError cxEvent)
        {
            NavigationError errorInfor = new NavigationError();
            errorInfor.ErrorCode = (NavigationErrorCode)cxEvent.getError();
            errorInfor.ErrorString = cxEvent.getErrorString();

            // A deviation error goes to DeviationFailed rather than RequestFailed, so UI that
            // reacts to rerouting can treat it separately from failures of explicit requests.
            if (DeviationFailed != null)
            {
                Deployment.Current.Dispatcher.BeginInvoke(DeviationFailed, this, errorInfor);
            }
        }

        public void onRouteSummaryError(RouteSummaryError cxEvent)
        {
            NavigationError errorInfor = new NavigationError();
            errorInfor.ErrorCode = (NavigationErrorCode)cxEvent.getError();
            errorInfor.ErrorString = cxEvent.getErrorString();

            if (RequestFailed != null)
            {
                Deployment.Current.Dispatcher.BeginInvoke(RequestFailed, this, errorInfor);
            }
        }

        public void onStopNavigationError(StopNavigationError cxEvent)
        {
            NavigationError errorInfor = new NavigationError();
            errorInfor.ErrorCode = (NavigationErrorCode)cxEvent.getError();
            errorInfor.ErrorString = cxEvent.getErrorString();

            if (RequestFailed != null)
            {
                Deployment.Current.Dispatcher.BeginInvoke(RequestFailed, this, errorInfor);
            }
        }

        public void onTrafficDetailError(TrafficDetailError cxEvent)
        {
            NavigationError errorInfor = new NavigationError();
            errorInfor.ErrorCode = (NavigationErrorCode)cxEvent.getError();
            errorInfor.ErrorString = cxEvent.getErrorString();

            if (RequestFailed != null)
            {
                Deployment.Current.Dispatcher.BeginInvoke(RequestFailed, this, errorInfor);
            }
        }

        public void onStartNavigationError(StartNavigationError cxEvent)
        {
        }

        public void onRoutePlanResponse(RoutePlanResponse cxEvent)
        {
            ClientLog.GetInstance().AddLog("[Navigation]----------------------------RoutePlan----------------------------");

            // The existing list instance is emptied rather than replaced, so the previous plan is
            // gone even if the new one has no routes.
            RoutePlan.Clear();

            // Each route summary in the plan becomes one Route holding only its name, total
            // distance and total time. Turn details for a chosen route come later through
            // GetRouteSummary and onRouteSummaryResponse.
            int routeCount = cxEvent.getPlan().routesCount();
            for (int i = 0; i < routeCount; i++)
            {
                ClientLog.GetInstance().AddLog("\tplan " + i);

                RouteSummary sumary = cxEvent.getPlan().getRoutes(i);

                Route route = new Route();
                route.Id = sumary.getRouteName();
                // The (int) casts drop any fractional part of the distance and time.
                route.TotalDistance = (int)sumary.getTotalDistanceInMeters();
                route.TotalTime = (int)sumary.getTotalTimeInSeconds();

                ClientLog.GetInstance().AddLog("\troute id = " + route.Id);
                ClientLog.GetInstance().AddLog("\tdistance = " + route.TotalDistance);
                ClientLog.GetInstance().AddLog("\ttime = " + route.TotalTime);

                RoutePlan.Add(route);
            }

            if (RoutePlanResponsed != null)
            {
                // The event is raised even when the plan is empty, so subscribers should check
                // RoutePlan.Count.
                Deployment.Current.Dispatcher.BeginInvoke(RoutePlanResponsed, this, null);
            }
        }

        public void onCheckForBetterRouteResponse(CheckForBetterRouteResponse cxEvent)
        {
            // Reads routes at positions 0 and 1 of the possible routes, so the response is
            // expected to hold at least two. The entry at 0 fills OldRoute and the entry at 1
            // fills BetterRoute, and only name, distance and time are copied into each.
            OldRoute.Clear();
            OldRoute.Id = cxEvent.getPossibleRoutes().getRoutes(0).getRouteName();
            OldRoute.TotalDistance = cxEvent.getPossibleRoutes().getRoutes(0).getTotalDistanceInMeters();
            OldRoute.TotalTime = cxEvent.getPossibleRoutes().getRoutes(0).getTotalTimeInSeconds();

            // BetterRoute is cleared again by onNavigateUsingRouteResponse once navigation is
            // switched over.
            BetterRoute.Clear();
            BetterRoute.Id = cxEvent.getPossibleRoutes().getRoutes(1).getRouteName();
            BetterRoute.TotalDistance = cxEvent.getPossibleRoutes().getRoutes(1).getTotalDistanceInMeters();
            BetterRoute.TotalTime = cxEvent.getPossibleRoutes().getRoutes(1).getTotalTimeInSeconds();

            if (CheckForBetterRouteResponsed != null)
            {
                Deployment.Current.Dispatcher.BeginInvoke(CheckForBetterRouteResponsed, this, null);
            }
        }

        public void onTrafficDetailResponse(TrafficDetailResponse cxEvent)
        {
            ClientLog.GetInstance().AddLog("[Navigation]----------------------------TrafficSummary----------------------------");
            ClientLog.GetInstance().AddLog("total delay = " + cxEvent.getTrafficDelayInSeconds());

            // The total delay is stored separately from the per-leg data and covers the whole
            // response.
            DelayTime = cxEvent.getTrafficDelayInSeconds();

            // Traffic legs are attached to whichever Route object CurrentRoute refers to at this
            // moment. A later onRouteSummaryResponse swaps in a new Route object, and these
            // segments stay with the old one. Traffic is therefore best requested after the route
            // summary has arrived.
            CurrentRoute.TrafficSegments.Clear();

            int trafficCount = cxEvent.trafficDetailsCount();
            for (int i = 0; i < trafficCount; i++)
            {
                TrafficDetail detail = cxEvent.getTrafficDetails(i);

                TrafficSegment segment = new TrafficSegment();
                segment.AverageSpeed = detail.getLegSpeed();
                segment.FreeFlowSpeed = detail.getLegFreeFlowSpeed();
                segment.Distance = detail.getTotalLegDistanceInMeters();
                segment.StreetName = detail.getDisplayStreetName();
                // SegmentIndex is the position of the leg in this response. It is the value to
                // pass back as the leg to PlayTrafficInfoAudio.
                segment.SegmentIndex = i;
                segment.IsCurrent = detail.getCurrentLeg();

                int incidentCount = detail.incidentsCount();
                for (int j = 0; j < incidentCount; j++)
                {
                    TrafficIncident incident = new TrafficIncident();

                    incident.Description = detail.getIncidents(j).getIncidentdetails();
                    // Severity and type are cast directly from the engine's integers into the
                    // local enums.
                    incident.Severity = (IncidentSeverity)detail.getIncidents(j).getIncidentSeverity();
                    incident.Type = (IncidentType)detail.getIncidents(j).getIncidentType();
                    incident.DistanceToIncident = detail.getIncidents(j).getMetersToIncident();
                    incident.IncidentID = detail.getIncidents(j).getIncidentId();

                    segment.Incidents.Add(incident);
                }

                // The segment is added after its incidents have been filled, so every stored
                // segment is complete.
                CurrentRoute.TrafficSegments.Add(segment);

                ClientLog.GetInstance().AddLog("\ttraffic " + i);
                ClientLog.GetInstance().AddLog("\tname = " + segment.StreetName);
                ClientLog.GetInstance().AddLog("\tdistance = " + segment.Distance);
                ClientLog.GetInstance().AddLog("\tincident count = " + segment.Incidents.Count);
                ClientLog.GetInstance().AddLog("\tfree flow speed = " + segment.FreeFlowSpeed);
                ClientLog.GetInstance().AddLog("\tleg speed = " + segment.AverageSpeed);
                ClientLog.GetInstance().AddLog("\tis current leg = " + segment.IsCurrent);
            }

            if (TrafficDetailResponsed != null)
            {
                Deployment.Current.Dispatcher.BeginInvoke(TrafficDetailResponsed, this, null);
            }
        }

        public void onRouteSummaryResponse(RouteSummaryResponse cxEvent)
        {
            // Responses that are not finished are ignored completely. No state changes and no
            // event is raised until the engine reports a finished summary.
            if (cxEvent.getIsFinished())
            {
                ClientLog.GetInstance().AddLog("[Navigation]----------------------------RouteSummary----------------------------");
                ClientLog.GetInstance().AddLog("is finished = " + cxEvent.getIsFinished().ToString().ToUpper());

                // A fresh Route is built and CurrentRoute is swapped only at the end. Readers
                // never see a half-filled route, but anything that holds the old CurrentRoute
                // reference keeps the old data, including its traffic segments.
                Route route = new Route();
                route.Id = cxEvent.getRouteName();
                route.TotalDistance = cxEvent.getSummary().getTotalDistanceInMeters();
                route.TotalTime = cxEvent.getSummary().getTotalTimeInSeconds();

                ClientLog.GetInstance().AddLog("total distance = " + route.TotalDistance);
                ClientLog.GetInstance().AddLog("total time = " + route.TotalTime);

                route.RouteSegments.Clear();
                route.CombinedRouteSegments.Clear();
                route.CombinedIndexMap.Clear();

                int turnCount = cxEvent.getSummary().turnCount();
                // Starts at -1 so that the first new combined segment gets index 0 after the
                // increment.
                int combinedIndex = -1;
                for (int i = 0; i < turnCount; i++)
                {
                    RouteTurn turn = cxEvent.getSummary().getTurn(i);

                    RouteSegment segment = new RouteSegment();
                    segment.SegmentIndex = i;
                    segment.Distance = (int)turn.getTotalLegDistanceInMeters();
                    segment.StreetName = turn.getDisplayStreetName();
                    segment.TurnType = (TurnType)turn.getTurnType();
                    segment.IsCurrent = turn.getCurrentLeg();
                    segment.TurnLocation.Latitude = turn.getTurnLocation().getLatitude();
                    segment.TurnLocation.Longitude = turn.getTurnLocation().getLongitude();
                    segment.ExitName = turn.getExitName();
                    segment.ExitNumber = turn.getExitNumber();
                    // The tight-turn flag is optional in the message. When it is absent, false is
                    // stored instead of whatever the getter would return.
                    segment.IsTightTurn = turn.hasTurnIsTight() ? turn.getTurnIsTight() : false;

                    route.RouteSegments.Add(segment);

                    // segments on the same street are merged into one combined segment
                    RouteSegment previousCombined = null;
                    // A separate object is built for the combined list so that merging distances
                    // never changes the entry in RouteSegments. Exit data and the tight-turn flag
                    // are not copied onto it.
                    RouteSegment combined = new RouteSegment();
                    combined.SegmentIndex = i;
                    combined.Distance = (int)turn.getTotalLegDistanceInMeters();
                    combined.StreetName = turn.getDisplayStreetName();
                    combined.TurnType = (TurnType)turn.getTurnType();
                    combined.IsCurrent = turn.getCurrentLeg();
                    combined.TurnLocation.Latitude = turn.getTurnLocation().getLatitude();
                    combined.TurnLocation.Longitude = turn.getTurnLocation().getLongitude();

                    if (route.CombinedRouteSegments.Count > 0)
                    {
                        previousCombined = route.CombinedRouteSegments[route.CombinedRouteSegments.Count - 1];
                    }

                    // Only a turn whose street name equals the last combined entry is merged.
                    // Example turns: 0 Main St 100 m, 1 Main St 200 m, 2 Oak Ave 50 m. These give
                    // the combined list [Main St 300 m, Oak Ave 50 m] and the map 0→0, 1→0, 2→1.
                    if (previousCombined != null && combined.StreetName.Equals(previousCombined.StreetName))
                    {
                        // The previous combined distance already includes every earlier merged
                        // turn, so adding it keeps a running total over the whole run of
                        // same-named turns.
                        combined.Distance += previousCombined.Distance;
                        // The merged entry replaces the last one. SegmentIndex, turn type,
                        // current-leg flag and location therefore come from the latest turn of the
                        // run, not the first.
                        route.CombinedRouteSegments[route.CombinedRouteSegments.Count - 1] = combined;
                        // combinedIndex is unchanged, so every raw turn in the run maps to the
                        // same combined entry. The UI can use the map to go from a raw turn index,
                        // such as NextTurnIndex, to its row in the combined list.
                        route.CombinedIndexMap.Add(i, combinedIndex);
                    }
                    else
                    {
                        // A new street starts a new combined entry, and its index is the count of
                        // entries minus one after the add.
                        route.CombinedRouteSegments.Add(combined);
                        combinedIndex++;
                        route.CombinedIndexMap.Add(i, combinedIndex);
                    }

                    ClientLog.GetInstance().AddLog("\tturn " + i);
                    ClientLog.GetInstance().AddLog("\tname = " + segment.StreetName);
                    ClientLog.GetInstance().AddLog("\tdistance = " + segment.Distance);
                }

                // CurrentRoute is replaced only here. It is not replaced on any earlier return
                // path.
                CurrentRoute = route;

                if (RouteSummaryResponsed != null)
                {
                    Deployment.Current.Dispatcher.BeginInvoke(RouteSummaryResponsed, this, null);
                }
            }
        }

        public void onNavigateUsingRouteResponse(NavigateUsingRouteResponse cxEvent)
        {
            // BetterRoute is emptied once the engine confirms the route switch. Only the route
            // name of CurrentRoute is updated, and its segments stay as they were.
            BetterRoute.Clear();
            CurrentRoute.Id = cxEvent.getRouteName();

            if (NavigateUsingRouteResponsed != null)
            {
                Deployment.Current.Dispatcher.BeginInvoke(NavigateUsingRouteResponsed, this, null);
            }
        }

        public void onAvoidIncidentAheadResponse(AvoidIncidentAheadResponse cxEvent)
        {
            // Only the new route name is kept after clearing. Distance, time and segments have to
            // be fetched again, for example with GetRouteSummary on CurrentRoute.
            CurrentRoute.Clear();
            CurrentRoute.Id = cxEvent.getRouteName();

            if (AvoidIncidentAheadResponsed != null)
            {
                Deployment.Current.Dispatcher.BeginInvoke(AvoidIncidentAheadResponsed, this, null);
            }
        }

        public void onStartNavigationResponse(StartNavigationResponse cxEvent)
        {
        }

        public void onStopNavigationResponse(StopNavigationResponse cxEvent)
        {
            if (StopNavigationResponsed != null)
            {                
                Deployment.Current.Dispatcher.BeginInvoke(StopNavigationResponsed, this, null);
            }
        }

        public void onGetBillBoardAdsResponse(GetBillBoardAdsResponse cxEvent)
        {
        }

        public void onEtaResponse(EtaResponse cxEvent)
        {
        }

        public void onGuidance(Guidance cxEvent)
        {
        }

        public void onNavigationDeviation(NavigationDeviation cxEvent)
        {
            // The current route is cleared in place and refilled with only RouteSegments.
            // CombinedRouteSegments and CombinedIndexMap are not built here, unlike in
            // onRouteSummaryResponse.
            CurrentRoute.Clear();
            CurrentRoute.Id = cxEvent.getNewRoute().getRouteName();
            CurrentRoute.TotalDistance = cxEvent.getNewRoute().getTotalDistanceInMeters();
            CurrentRoute.TotalTime = cxEvent.getNewRoute().getTotalTimeInSeconds();

            // Each turn of the new route is mapped the same way as in the route summary handler,
            // including the default of false for a missing tight-turn flag.
            int turnCount = cxEvent.getNewRoute().turnCount();
            for (int i = 0; i < turnCount; i++)
            {
                RouteTurn turn = cxEvent.getNewRoute().getTurn(i);

                RouteSegment segment = new RouteSegment();
                segment.SegmentIndex = i;
                segment.Distance = (int)turn.getTotalLegDistanceInMeters();
                segment.StreetName = turn.getDisplayStreetName();
                segment.TurnType = (TurnType)turn.getTurnType();
                segment.IsCurrent = turn.getCurrentLeg();
                segment.TurnLocation.Latitude = turn.getTurnLocation().getLatitude();
                segment.TurnLocation.Longitude = turn.getTurnLocation().getLongitude();
                segment.ExitName = turn.getExitName();
                segment.ExitNumber = turn.getExitNumber();
                segment.IsTightTurn = turn.hasTurnIsTight()? turn.getTurnIsTight() : false;

                CurrentRoute.RouteSegments.Add(segment);
            }

            if (NavigationDeviationUpdated != null)
            {
                Deployment.Current.Dispatcher.BeginInvoke(NavigationDeviationUpdated, this, null);
            }
        }

        public void onNavigationStatus(NavigationStatus cxEvent)
        {
            ClientLog.GetInstance().AddLog("[Navigation]----------------------------NavigationStatus----------------------------");
            DistanceToNextTurn = cxEvent.getNextTurn().getDistanceToTurnInMeters();
            NextStreetName = cxEvent.getNextTurn().getDisplayStreetName();
            NextTurnType = (TurnType)cxEvent.getNextTurn().getTurnType();
            // NextTurnIndex is a raw turn index. CombinedIndexMap translates it to the combined
            // list built by onRouteSummaryResponse.
            NextTurnIndex = cxEvent.getRouteProgress().getNextTurnIndex();
            TimeToDestination = cxEvent.getRouteProgress().getSecondsToDestination();
            // Once the destination is reached, the distance to destination is no longer
            // overwritten and keeps the last value received before arrival.
            if (NavigationRouteStatusCode.RSC_DESTINATION_REACHED != cxEvent.getStatus())
            {
                DistanceToDestination = cxEvent.getRouteProgress().getMetersToDestination();
            }
            // calculate progress bar value
            double distanceSinceLasetManeuver = cxEvent.getRouteProgress().getMetersSinceLastManeuver();
            double distanceToNextManeuver = cxEvent.getRouteProgress().getMetersToNextManeuver();
            // The bar covers at most 500 m before a maneuver. For example, 100 m since the last
            // maneuver and 300 m to the next give 400 m. The same 100 m with 700 m to go gives 500
            // m.
            double maxDistance = Math.Min(500, distanceSinceLasetManeuver + distanceToNextManeuver);
            
            // Both distances must be positive, and the remaining distance must be inside the
            // window. This condition fails right at a maneuver, before any distance has been
            // covered, and whenever the next maneuver is farther than the window.
            if (distanceToNextManeuver > 0 && distanceSinceLasetManeuver > 0 && distanceToNextManeuver < maxDistance)
            {
                // Example: 300 m left in a 400 m window gives 1 - 0.75 = 0.25. When 800 m have
                // been covered and 200 m remain, the window is capped at 500 and the result is 1 -
                // 0.4 = 0.6.
                CurrentRouteProgressPercent = 1 - distanceToNextManeuver/maxDistance;
            }
            else
            {
                // Any case outside the window shows an empty bar rather than a negative or
                // undefined value.
                CurrentRouteProgressPercent = 0;
            }
            CurrentSpeedLimit = cxEvent.getCurrentSpeedLimit();
            NextSpeedLimit = cxEvent.getNextSpeedLimit();
            CurrentStreetName = cxEvent.getCurrentStreetName();

            ClientLog.GetInstance().AddLog("\tcurrent street name = " + CurrentStreetName);
            ClientLog.GetInstance().AddLog("\tcurrent speed limit = " + CurrentSpeedLimit);
            ClientLog.GetInstance().AddLog("\tnext speed limit = " + NextSpeedLimit);
            ClientLog.GetInstance().AddLog("\ttime to go = " + TimeToDestination);
            ClientLog.GetInstance().AddLog("\tnext street name = " + NextStreetName);
            ClientLog.GetInstance().AddLog("\troute progress percent = " + CurrentRouteProgressPercent);

            // Lane data is rebuilt on every status update, so the list is empty whenever the
            // latest status carries no lane information.
            CurrentLaneAssistInfo.Clear();
            if (cxEvent.laneAssistInfoCount() > 0)
            {
                for (int i = 0; i < cxEvent.laneAssistInfoCount(); i++)
                {
                    LaneAssist temp = new LaneAssist();
                    temp.LaneTurnType = (TurnType)cxEvent.getLaneAssistInfo(i).getLaneTurnType();
                    temp.IsLaneInRoute = cxEvent.getLaneAssistInfo(i).getLaneIsInRoute();

                    CurrentLaneAssistInfo.Add(temp);
                }
            }

            // The route status code is cast to NavigationVehicleStatus, so both enumerations must
            // share numbering. This line runs after every other property has been set, so the
            // status event sees one consistent snapshot.
            VehicleInfo.NavigationStatus = (NavigationVehicleStatus)cxEvent.getStatus();

            if (NavigationStatusUpdated != null)
            {
                Deployment.Current.Dispatcher.BeginInvoke(NavigationStatusUpdated, this, null);
            }
        }

        public void onSpeedLimitExceeded(SpeedLimitExceeded cxEvent)
        {
            // This flag stays true until onCancelLimitExceeded clears it. No other callback
            // changes it.
            VehicleInfo.IsOverSpeed = true;

            if (SpeedLimitExceededUpdated != null)
            {
                Deployment.Current.Dispatcher.BeginInvoke(SpeedLimitExceededUpdated, this, null);
            }
        }

        public void onCancelLimitExceeded(CancelLimitExceeded cxEvent)
        {
            VehicleInfo.IsOverSpeed = false;

            if (CancelLimitExceededUpdated != null)
            {
                Deployment.Current.Dispatcher.BeginInvoke(CancelLimitExceededUpdated, this, null);
            }
        }

        public void onTrafficIncidentsAhead(TrafficIncidentsAhead cxEvent)
        {
            // The list is created once and reused afterwards, so after the first update it is
            // never null again.
            if (IncidentsAhead == null)
            {
                IncidentsAhead = new List<TrafficIncident>();
            }
            IncidentsAhead.Clear();

            // Incidents from an earlier update are replaced, not merged. An update with no
            // incidents leaves the list empty.
            for (int i = 0; i < cxEvent.incidentsCount(); i++)
            {
                TrafficIncident incident = new TrafficIncident();

                incident.Description = cxEvent.getIncidents(i).getIncidentdetails();
                incident.Severity = (IncidentSeverity)cxEvent.getIncidents(i).getIncidentSeverity();
                incident.Type = (IncidentType)cxEvent.getIncidents(i).getIncidentType();
                incident.DistanceToIncident = cxEvent.getIncidents(i).getMetersToIncident();
                incident.IncidentID = cxEvent.getIncidents(i).getIncidentId();

                IncidentsAhead.Add(incident);
            }

            if (TrafficIncidentsAheadUpdated != null)
            {
                Deployment.Current.Dispatcher.BeginInvoke(TrafficIncidentsAheadUpdated, this, null);
            }
        }

        public void onVehicleDataUpdate(VehicleDataUpdate cxEvent)
        {

        }

        public void onVehiclePosition(VehiclePosition cxEvent)
        {
            // Only heading and speed are stored. The position itself is not kept by this helper.
            VehicleInfo.VehicleHeading = cxEvent.getHeading();
            VehicleInfo.VehicleSpeed = cxEvent.getSpeed();

            if (VehiclePositionUpdated != null)
            {
                Deployment.Current.Dispatcher.BeginInvoke(VehiclePositionUpdated, this, null);
            }
        }

        public void onVoiceGuidancePlayNotification(VoiceGuidancePlayNotification cxEvent)
        {
            // The guidance type is cast directly from the engine's integer.
            VoiceGuidanceType = (VoiceGuidanceType)cxEvent.getGuidanceType();

            if (VoiceGuidanceTypeUpdate != null)
            {
                Deployment.Current.Dispatcher.BeginInvoke(VoiceGuidanceTypeUpdate, this, null);
            }
        }
        #endregion

        /// <summary>
        /// Convert the POI type to destination type
        /// </summary>
        /// <param name="destination">Destination to canculate</param>
        /// <returns>Destination type</returns>
        public StopsAddressType GetDestinationType(POI destination)
        {
            StopsAddressType type;

            // Categories are tested in a fixed order and the first match wins. For example, a POI
            // tagged both Recent and Home is classed as Favorite, and one tagged Airport and
            // Waypoint is classed as Airport.
            if (destination.HasCategory("Favorite") ||
                destination.HasCategory("Home") ||
                destination.HasCategory("Work"))
            {
                type = StopsAddressType.Favorite;
            }
            else if (destination.HasCategory("Recent") ||
                destination.HasCategory("ResumeTrip"))
            {
                type = StopsAddressType.Recent;
            }
            else if (destination.HasCategory("Airport"))
            {
                type = StopsAddressType.Airport;
            }
            else if (destination.HasCategory("Sponsor"))
            {
                type = StopsAddressType.Sponsor;
            }
            else if (destination.HasCategory("Waypoint"))
            {
                type = StopsAddressType.Waypoint;
            }
            else if (destination.HasCategory("Geocoding"))
            {
                type = StopsAddressType.MapArea;
            }
            else if (destination.HasCategory("Current"))
            {
                // current, = current location, should be the first stop point
                type = StopsAddressType.Current;
            }
            else
            {
                // Any POI with none of the listed categories falls back to Generic.
                type = StopsAddressType.Generic;
            }

            return type;
        }


        #region Public Interface
        /// <summary>
        /// Nothing is returned by this method. The outcome can only come back through the listener
        /// methods of this class. When routePlanParams is given, it overrides the user's stored
        /// route style, toll, traffic and carpool preferences. When it is null, those values come
        /// from the user's preferences.
        /// </summary>
        public void GetRoutes(POI origination, POI destination, RoutePlanParams routePlanParams = null)
        {
            RoutePlanRequest request = new RoutePlanRequest();
            NavigationParameters navParams = new NavigationParameters();

            // audio format
            navParams.setAudioFileFormat(AlroviaService.UserProfile.AudioFormat);

            // audio guidance
            switch (User.User.Current.Preferences.NavigationGuidance)
            {
                // Each guidance setting turns the two voice-prompt switches on or off
                // independently. Any value not listed falls to the default case, which disables
                // both.
                case NavigationGuidance.None:
                    navParams.setVoicePromptsForDirectionsEnabled(false);
                    navParams.setVoicePromptsForTrafficEnabled(false);
                    break;
                case NavigationGuidance.TrafficOnly:
                    navParams.setVoicePromptsForDirectionsEnabled(false);
                    navParams.setVoicePromptsForTrafficEnabled(true);
                    break;
                case NavigationGuidance.DirectionsOnly:
                    navParams.setVoicePromptsForDirectionsEnabled(true);
                    navParams.setVoicePromptsForTrafficEnabled(false);
                    break;
                case NavigationGuidance.DirectionsAndTraffic:
                    navParams.setVoicePromptsForDirectionsEnabled(true);
                    navParams.setVoicePromptsForTrafficEnabled(true);
                    break;
                default:
                    navParams.setVoicePromptsForDirectionsEnabled(false);
                    navParams.setVoicePromptsForTrafficEnabled(false);
                    break;
            }

            // Audio paths are built from the app's local folder and the enum member's name. The
            // audio folders must therefore exist under the local folder with exactly those names.
            string rootPath = ApplicationData.Current.LocalFolder.Path;
            navParams.setAudioFilePath(rootPath + @"\" + StorageFolders.StaticAudios.ToString());
            navParams.setAudioRuleFilePath(rootPath + @"\" + StorageFolders.CurrentAudioRuleTone.ToString());

            // destination type
            navParams.appendDestinationType((int)GetDestinationType(destination));

            // route style
            RouteStyle routeStyle = RouteStyle.Fastest;
            bool isAvoidTollsEnabled = User.User.Current.Preferences.IsAvoidTollsEnabled;
            bool isAvoidTrafficEnabled = User.User.Current.Preferences.IsAvoidTrafficEnabled;
            bool isUseCarpoolLanesEnabled = User.User.Current.Preferences.IsUseCarpoolLanesEnabled;
            // When no explicit parameters are passed, the route style starts as Fastest and is
            // replaced only if a RouteStyle preference item exists.
            if (routePlanParams == null)
            {
                PreferenceItem item = User.User.Current.Preferences.GetPreferenceItem(PreferenceType.RouteStyle);
                if (item != null)
                {
                    // The stored value is text. A value that cannot be parsed falls back to 1,
                    // while a parsed value is cast as-is, even if it matches no RouteStyle member.
                    int outputValue = 1;
                    if (!Int32.TryParse(item.CurrentValue, out outputValue))
                    {
                        outputValue = 1;
                    }

                    routeStyle = (RouteStyle)outputValue;
                }
            }
            else
            {
                routeStyle = routePlanParams.RouteStyleType;
                isAvoidTollsEnabled = routePlanParams.IsAvoidTollsEnabled;
                isAvoidTrafficEnabled = routePlanParams.IsAvoidTrafficEnabled;
                isUseCarpoolLanesEnabled = routePlanParams.IsUseCarpoolLanesEnabled;
            }

            // Any style value that is not listed, including an integer cast from the preference
            // that matches no member, is sent as RCM_FASTEST.
            switch (routeStyle)
            {
                case RouteStyle.Fastest:
                    navParams.setComputationMode(RouteComputationMode.RCM_FASTEST);
                    break;
                case RouteStyle.Shortest:
                    navParams.setComputationMode(RouteComputationMode.RCM_SHORTEST);
                    break;
                case RouteStyle.AvoidHighWay:
                    navParams.setComputationMode(RouteComputationMode.RCM_NO_FREEWAY);
                    break;
                case RouteStyle.Pedestrian:
                    navParams.setComputationMode(RouteComputationMode.RCM_PEDESTRIAN);
                    break;
                default:
                    navParams.setComputationMode(RouteComputationMode.RCM_FASTEST);
                    break;
            }

            navParams.setAvoidTollRoads(isAvoidTollsEnabled);

            navParams.setAvoidTraffic(isAvoidTrafficEnabled);

            // The engine setting is the opposite of the preference: when carpool lanes may be
            // used, avoidance is switched off, and the reverse.
            navParams.setAvoidHovLanes(!isUseCarpoolLanesEnabled);

            // proactive navigation
            UserPreference up = User.User.Current.Preferences;
            // These alert switches always come from the user's preferences, even when
            // routePlanParams is given.
            navParams.setLaneAssistEnabled(up.IsLaneAssistEnabled);
            navParams.setSpeedLimitAlertEnabled(up.IsSpeedLimitEnabled);
            navParams.setSpeedTrapAlertEnabled(up.IsSpeedTrapEnabled);
            navParams.setTrafficCameraAlertEnabled(up.IsTrafficCameraEnabled);
            navParams.setTrafficIncidentAlertEnabled(up.IsTrafficIncidentEnabled);

            // distance unit
            navParams.setDistanceUnit((up.DistanceUnit == Alrovia.Service.User.MeasurementUnit.Imperial) 
                ? Tn.NavSdk.Events.CX.DistanceUnit.IMPERIAL_UNITS : Tn.NavSdk.Events.CX.DistanceUnit.METRIC_UNITS);
            
            // destination and waypoint
            if (origination == null)
            {
                // Dynamic route.
                navParams.setIsStaticNavigation(false);
                // With no origin, the route is dynamic and only the destination is sent as a
                // waypoint.
                navParams.appendWaypoints(PointOfInterestHelper.ConvertPOI2PointOfInterest(destination));
            }
            else
            {
                // Static route.
                navParams.setIsStaticNavigation(true);
                // With an origin, the route is static and waypoints are appended in order, origin
                // first and destination second. Swapping these two lines would reverse the route.
                navParams.appendWaypoints(PointOfInterestHelper.ConvertPOI2PointOfInterest(origination));
                navParams.appendWaypoints(PointOfInterestHelper.ConvertPOI2PointOfInterest(destination));
            }

            // The parameters are attached to the request only after every setting is in place, and
            // the request is then sent to the proxy.
            request.setNav(navParams);

            NavigationServiceProxy.routePlan(request);
        }

        public void StopNavigation()
        {
            StopNavigationRequest request = new StopNavigationRequest();
            NavigationServiceProxy.stopNavigation(request);
        }

        public void StartDynamicNavigation(Route route, bool acceptNewRoute)
        {
            NavigateUsingRouteRequest request = new NavigateUsingRouteRequest();
            // Only the route's name identifies it to the engine, so the Route passed in must carry
            // the Id received from a plan or a better-route check.
            request.setRouteName(route.Id);
            // This flag is passed through unchanged. When navigation is confirmed,
            // onNavigateUsingRouteResponse clears BetterRoute and updates CurrentRoute.Id.
            request.setAcceptNewRoute(acceptNewRoute);
            NavigationServiceProxy.navigateUsingRoute(request);
        }

        public void GetRouteSummary(Route route)
        {
            RouteSummaryRequest request = new RouteSummaryRequest();
            // A finished reply is handled by onRouteSummaryResponse, which replaces CurrentRoute
            // with a new object.
            request.setRouteName(route.Id);
            NavigationServiceProxy.routeSummary(request);
        }

        public void GetTrafficSummary()
        {
            // The request carries no parameters. onTrafficDetailResponse stores the result on
            // whatever CurrentRoute is when the reply arrives.
            TrafficDetailRequest request = new TrafficDetailRequest();
            NavigationServiceProxy.trafficDetail(request);
        }

        public void RepeatGuidanceAudio(int index = -1)
        {
            // Playback is stopped before the new request is sent, so the repeated prompt does not
            // overlap audio that is already playing.
            AudioPlayer.Current.Stop();

            GuidanceRequest request = new GuidanceRequest();

            // With the default of -1, or any negative value, no route leg is set on the request. A
            // value of 0 or more is cast to uint and sent as the leg.
            if (index > -1)
            {
                request.setRouteLeg((uint)index);
            }

            NavigationServiceProxy.guidance(request);
        }

        public void AvoidSegment(int index = -1)
        {
            CheckForBetterRouteRequest request = new CheckForBetterRouteRequest();
            
            // A negative index sends the request with no segments to avoid. A value of 0 or more
            // is appended as one segment to avoid. The reply fills OldRoute and BetterRoute in
            // onCheckForBetterRouteResponse.
            if (index > -1)
            {
                request.appendSegmentsToAvoid((uint)index);
            }

            NavigationServiceProxy.checkForBetterRoute(request);
        }

        public void AvoidIncidentAhead()
        {
            // The request carries no parameters. On success, onAvoidIncidentAheadResponse keeps
            // only the new route name on CurrentRoute.
            AvoidIncidentAheadRequest request = new AvoidIncidentAheadRequest();
            NavigationServiceProxy.avoidIncidentAhead(request);
        }

        /// <summary>
        /// Report speed trap to server
        /// </summary>        
        public void ReportSpeedTrap()
        {
            // Initialize request.
            ProtoTrafficIncidentReportReq protoReq = new ProtoTrafficIncidentReportReq();
            // Coordinates are sent as integers in units of 1e-5 degree, with the fraction cut off.
            // For example, 37.123456 becomes 3712345.
            protoReq.lat = (int)(LocationProvider.Default.LastKnown.Location.Latitude * 100000);
            protoReq.lon = (int)(LocationProvider.Default.LastKnown.Location.Longitude * 100000);
            // The heading is the last known course, truncated to whole degrees.
            protoReq.heading = (int)LocationProvider.Default.LastKnown.Location.Course;
            protoReq.incidentType = "1";
            // The protobuf message is serialized into a memory stream, and its contents become the
            // body of the HTTP request.
            MemoryStream stream = new MemoryStream();
            Serializer.Serialize(stream, protoReq);
            HttpCServerRequest httpReq = new HttpCServerRequest();
            httpReq.ActionID = "Traffic_Incident_Report";
            // This request id is checked again in HandleReportSpeedTrapResponse, and a reply with
            // any other id is treated as a failure.
            httpReq.RequestID = 110;                
            httpReq.Context = DataUtil.ExtractContentFromStream(stream);

            // play static audio
            AudioPlayer.Current.Play(StaticAudioID.GetStaticAudioTrack(158), AudioPlayOption.NowAndReset);
            // The handlers are attached before Send is called, so a reply that arrives quickly
            // still reaches them. A reply that does not parse as success is not logged either way,
            // because only the Failed handler writes a failure line.
            httpReq.Responsed += (sender, e) =>
            {
                if (HandleReportSpeedTrapResponse(sender, e))
                {
                    ClientLog.GetInstance().AddLog("[NavigationService] report speed trap successfully");
                };
            };
            httpReq.Failed += (sender, e) =>
            {
                ClientLog.GetInstance().AddLog("[NavigationService] report speed trap failed");
            };
            httpReq.Send();
        }

        /// <summary>
        /// Parse response message of reporting speed trap request
        /// </summary>        
        private bool HandleReportSpeedTrapResponse(object sender, NetworkResponseArgs args)
        {
            // The sender is expected to be the HttpCServerRequest created in ReportSpeedTrap. Its
            // request id is compared against the value set there.
            HttpCServerRequest request = sender as HttpCServerRequest;
            if (110 != request.RequestID)
            {
                return false;
            }

            // The reply is expected in this layout: an action id, then a protobuf payload. Both
            // are read from the same buffer in that order.
            byte[] buffer = args.Result;

            // An empty reply gives false without any parsing.
            if (buffer.Length > 0)
            {
                int startIndex = 0;

                // startIndex is passed by reference, so after this call it points past the action
                // id. GetProtoData then continues reading from that position.
                string actionId = ProtoBufUtility.GetActionId(buffer, ref startIndex);

                if (actionId.Equals("Traffic_Incident_Report"))
                {
                    // Only a reply whose action id matches the request is unpacked. Any other
                    // action id gives false.
                    byte[] protoData = ProtoBufUtility.GetProtoData(buffer, ref startIndex);

                    if (protoData.Length > 0)
                    {
                        MemoryStream stream = new MemoryStream(protoData);
                        // The payload is deserialized with protobuf-net into the response type.
                        ProtoTrafficIncidentReportResp protoResp
                            = ProtoBuf.Serializer.Deserialize<ProtoTrafficIncidentReportResp>(stream);

                        // A status of 0 is the only result treated as success. Any other status,
                        // an empty payload or a wrong action id gives false.
                        if (protoResp.status == 0)
                        {
                            return true;
                        }
                    }
                }
           }

            return false;
        }


        public void PlayTrafficInfoAudio(uint segmentIndex)
        {
            TrafficInfoRequest request = new TrafficInfoRequest();
            // The segment index is sent as the route leg, so it should be a SegmentIndex from the
            // traffic segments or route segments of the current route.
            request.setRouteLeg(segmentIndex);

            NavigationServiceProxy.trafficInfo(request);
        }
        #endregion
    }
}
