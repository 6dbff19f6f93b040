// Stands in for the native navigation engine's routing and guidance: a route runs straight between its stops, its
// length is the great-circle distance and its time that length at a fixed speed; guidance follows the reported positions.
// Leaving the route re-plans it; the back end's incidents slow the legs near them, and avoiding one goes round it.
// A POI search along the route (SearchMode AlongRouteAhead, AlongRouteFull) follows the part ahead, or all, of the route
// guided, else of the route whose directions were asked last.
using System;
using System.Collections.Generic;
using System.Linq;
using Tn.NavSdk.Events;
using Tn.NavSdk.Events.CX;

namespace Tn.NavSdk.Services.CX
{
    public interface NavigationListener
    {
        void onAvoidIncidentAheadError(AvoidIncidentAheadError cxEvent);
        void onAvoidIncidentAheadResponse(AvoidIncidentAheadResponse cxEvent);
        void onCancelLimitExceeded(CancelLimitExceeded cxEvent);
        void onCheckForBetterRouteError(CheckForBetterRouteError cxEvent);
        void onCheckForBetterRouteResponse(CheckForBetterRouteResponse cxEvent);
        void onEtaError(EtaError cxEvent);
        void onEtaResponse(EtaResponse cxEvent);
        void onGetBillBoardAdsError(GetBillBoardAdsError cxEvent);
        void onGetBillBoardAdsResponse(GetBillBoardAdsResponse cxEvent);
        void onGuidance(Guidance cxEvent);
        void onNavigateUsingRouteError(NavigateUsingRouteError cxEvent);
        void onNavigateUsingRouteResponse(NavigateUsingRouteResponse cxEvent);
        void onNavigationDeviation(NavigationDeviation cxEvent);
        void onNavigationDeviationError(NavigationDeviationError cxEvent);
        void onNavigationStatus(NavigationStatus cxEvent);
        void onRoutePlanError(RoutePlanError cxEvent);
        void onRoutePlanResponse(RoutePlanResponse cxEvent);
        void onRouteSummaryError(RouteSummaryError cxEvent);
        void onRouteSummaryResponse(RouteSummaryResponse cxEvent);
        void onSpeedLimitExceeded(SpeedLimitExceeded cxEvent);
        void onStartNavigationError(StartNavigationError cxEvent);
        void onStartNavigationResponse(StartNavigationResponse cxEvent);
        void onStopNavigationError(StopNavigationError cxEvent);
        void onStopNavigationResponse(StopNavigationResponse cxEvent);
        void onTrafficDetailError(TrafficDetailError cxEvent);
        void onTrafficDetailResponse(TrafficDetailResponse cxEvent);
        void onTrafficIncidentsAhead(TrafficIncidentsAhead cxEvent);
        void onVehicleDataUpdate(VehicleDataUpdate cxEvent);
        void onVehiclePosition(VehiclePosition cxEvent);
        void onVoiceGuidancePlayNotification(VoiceGuidancePlayNotification cxEvent);
    }

    public static class NavigationServiceProxy
    {
        // The speed the engine drives (and walks) its routes at, in km/h.
        internal const double DrivingSpeedKmh = 50;
        internal const double WalkingSpeedKmh = 5;
        // A stop is reached within this many metres.
        internal const double ArrivalRadiusMeters = 30;
        internal const int MaxRouteChoices = 3;
        // A turn is announced within this many metres. The prompts' static clips, numbers as the app's StaticAudioID:
        // continue (guidance starts), up ahead (a turn), your destination has arrived.
        internal const double TurnPromptMeters = 200;
        private const int ClipContinue = 0, ClipUpAhead = 154, ClipArrived = 126;
        // A position further than this from the route has left it; a road this near an incident is slowed by it.
        internal const double OffRouteMeters = 200;
        internal const double IncidentRadiusMeters = 500;

        // Error numbers, as the app's NavigationErrorCode.
        private const int RouteGenerationFailed = 1, NoBetterRouteFound = 2, DestinationTooClose = 6, OriginInvalid = 7, RouteNameInvalid = 8;

        private static readonly Listeners<NavigationListener> _listeners = new Listeners<NavigationListener>();

        // Planned routes by name and the guidance state; engine thread only.
        private static readonly Dictionary<string, RouteModel> _routes = new Dictionary<string, RouteModel>();
        private static int _planCount;
        private static RouteModel _active;
        // The route of the asked style in the last plan, or whose directions were asked since, whose traffic the engine tells
        // when none is guided.
        private static RouteModel _planned;
        private static int _nextStop;
        private static int _announcedStop;
        // The back end's incidents, read at each route plan.
        internal static List<Incident> Incidents = new List<Incident>();

        public static void addListener(NavigationListener listener)
        {
            _listeners.Add(listener);
        }

        public static void removeListener(NavigationListener listener)
        {
            _listeners.Remove(listener);
        }

        // Up to three routes: the asked style first, then the other driving styles (same geometry).
        public static void routePlan(RoutePlanRequest request)
        {
            Engine.Post(() =>
            {
                Incidents = ReadIncidents();
                int error;
                string text;
                List<Location> stops = Stops(request.Nav, out error, out text);
                if (stops != null && RouteModel.Length(stops) < ArrivalRadiusMeters)
                {
                    stops = null;
                    error = DestinationTooClose;
                    text = "The destination is too close";
                }
                if (stops == null)
                {
                    _listeners.Raise(l => l.onRoutePlanError(CxError.Make<RoutePlanError>(error, text)));
                    return;
                }

                RouteChoices plan = new RouteChoices();
                _planCount++;
                foreach (RouteComputationMode mode in Choices(request.Nav.ComputationMode))
                {
                    RouteModel route = new RouteModel("route" + _planCount + "-" + (plan.Routes.Count + 1), stops, mode);
                    route.Nav = request.Nav;
                    _routes[route.Name] = route;
                    plan.Routes.Add(route.Summary(0));
                }
                _planned = _routes[plan.Routes[0].RouteName];
                _listeners.Raise(l => l.onRoutePlanResponse(new RoutePlanResponse { Plan = plan }));
            });
        }

        public static void eta(EtaRequest request)
        {
            Engine.Post(() =>
            {
                EtaResponse response = new EtaResponse { RequestId = request.RequestId };
                foreach (NavigationParameters nav in request.Nav)
                {
                    int error;
                    string text;
                    List<Location> stops = Stops(nav, out error, out text);
                    if (stops == null)
                    {
                        _listeners.Raise(l => l.onEtaError(CxError.Make<EtaError>(error, text, request.RequestId)));
                        return;
                    }
                    int seconds = new RouteModel(null, stops, nav.ComputationMode).Seconds(RouteModel.Length(stops));
                    response.EtaResults.Add(new RouteEta { DynamicEta = seconds, StaticEta = seconds });
                }
                _listeners.Raise(l => l.onEtaResponse(response));
            });
        }

        public static void navigateUsingRoute(NavigateUsingRouteRequest request)
        {
            Engine.Post(() =>
            {
                RouteModel route;
                if (request.RouteName == null || !_routes.TryGetValue(request.RouteName, out route))
                {
                    _listeners.Raise(l => l.onNavigateUsingRouteError(CxError.Make<NavigateUsingRouteError>(RouteNameInvalid, "No route named " + request.RouteName)));
                    return;
                }
                _active = route;
                _nextStop = 1;
                _announcedStop = 0;
                _listeners.Raise(l => l.onNavigateUsingRouteResponse(new NavigateUsingRouteResponse { RouteName = route.Name }));
                AudioPlayerServiceProxy.PlayClip(route.Nav, ClipContinue);
                if (Engine.CurrentPosition != null)
                {
                    ReportProgress(Engine.CurrentPosition);
                }
            });
        }

        public static void stopNavigation(StopNavigationRequest request)
        {
            Engine.Post(() =>
            {
                _active = null;
                _listeners.Raise(l => l.onStopNavigationResponse(new StopNavigationResponse()));
            });
        }

        public static void routeSummary(RouteSummaryRequest request)
        {
            Engine.Post(() =>
            {
                RouteModel route;
                if (request.RouteName == null || !_routes.TryGetValue(request.RouteName, out route))
                {
                    _listeners.Raise(l => l.onRouteSummaryError(CxError.Make<RouteSummaryError>(RouteNameInvalid, "No route named " + request.RouteName)));
                    return;
                }
                RouteSummary summary = route.Summary(route == _active ? _nextStop - 1 : 0);
                _planned = route;
                _listeners.Raise(l => l.onRouteSummaryResponse(new RouteSummaryResponse { Summary = summary }));
            });
        }

        // Each leg of the route guided (none: of the route planned or shown last) at its speed, slower than the route's own by the
        // delay of the incidents on it.
        public static void trafficDetail(TrafficDetailRequest request)
        {
            Engine.Post(() =>
            {
                RouteModel route = _active ?? _planned;
                if (route == null)
                {
                    _listeners.Raise(l => l.onTrafficDetailError(CxError.Make<TrafficDetailError>(RouteNameInvalid, "No route has been planned")));
                    return;
                }
                int current = route == _active ? _nextStop - 1 : 0;
                TrafficDetailResponse response = new TrafficDetailResponse { TrafficDelayInSeconds = (uint)route.Delay(current) };
                for (int i = 0; i < route.Legs.Length; i++)
                {
                    TrafficDetail detail = new TrafficDetail
                    {
                        LegSpeed = (float)(route.Legs[i] / 1000 / ((route.Seconds(route.Legs[i]) + route.Delay(i, i + 1)) / 3600.0)),
                        LegFreeFlowSpeed = (float)route.SpeedKmh,
                        TotalLegDistanceInMeters = (int)Math.Round(route.Legs[i]),
                        DisplayStreetName = route.StreetName(i),
                        CurrentLeg = i == current
                    };
                    detail.Incidents.AddRange(route.Slowed[i].Select(incident => incident.Info(Engine.CurrentPosition)));
                    response.TrafficDetails.Add(detail);
                }
                _listeners.Raise(l => l.onTrafficDetailResponse(response));
            });
        }

        // The guidance prompt of the current route; the engine has no recorded prompts to play.
        public static void guidance(GuidanceRequest request)
        {
            Engine.Post(() =>
            {
                if (_active != null)
                {
                    _listeners.Raise(l => l.onGuidance(new Guidance()));
                }
            });
        }

        // With no traffic there is nothing to tell about a leg.
        public static void trafficInfo(TrafficInfoRequest request)
        {
        }

        // A route around the incidents of the legs asked (none asked: of every leg ahead).
        public static void checkForBetterRoute(CheckForBetterRouteRequest request)
        {
            Engine.Post(() =>
            {
                if (!AvoidLegs(leg => request.SegmentsToAvoid.Count == 0 || request.SegmentsToAvoid.Contains((uint)leg)))
                {
                    _listeners.Raise(l => l.onCheckForBetterRouteError(
                        CxError.Make<CheckForBetterRouteError>(NoBetterRouteFound, "No better route: no incident on the route ahead to avoid")));
                }
            });
        }

        // A route around the first incident ahead.
        public static void avoidIncidentAhead(AvoidIncidentAheadRequest request)
        {
            Engine.Post(() =>
            {
                int first = _active == null ? -1 : LegsLeft().FirstOrDefault(leg => _active.Slowed[leg].Count > 0, -1);
                if (!AvoidLegs(leg => leg == first))
                {
                    _listeners.Raise(l => l.onAvoidIncidentAheadError(CxError.Make<AvoidIncidentAheadError>(NoBetterRouteFound, "No incident ahead")));
                }
            });
        }

        // Engine thread: a new route from the position (none guided: from the start of the route planned or shown last) to the
        // route's remaining stops, through a detour point beside each incident on the legs avoided; the answer holds the
        // route (its distance what is left of it from the position) and the new one. False: nothing to avoid.
        private static bool AvoidLegs(Func<int, bool> avoided)
        {
            RouteModel route = Told;
            Position here = route == _active ? Engine.CurrentPosition : new Position { Latitude = route.Stops[0].Latitude, Longitude = route.Stops[0].Longitude };
            if (route == null || here == null || !LegsLeft().Any(leg => avoided(leg) && route.Slowed[leg].Count > 0))
            {
                return false;
            }
            RouteModel better = Replan(here, leg => !avoided(leg) ? new List<Location>() : route.Slowed[leg].Select(incident =>
            {
                Location a = route.Stops[leg], b = route.Stops[leg + 1], at = incident.Location;
                return Engine.Aside(a, b, Engine.Along(a, b, at.Latitude, at.Longitude), at.Latitude, at.Longitude, 2 * IncidentRadiusMeters);
            }).ToList());
            RouteChoices choices = new RouteChoices();
            RouteSummary current = route.Summary(NextStop - 1);
            current.TotalDistanceInMeters = (int)Math.Round(route.DistanceTo(NextStop, here) + route.Legs.Skip(NextStop).Sum());
            choices.Routes.Add(current);
            choices.Routes.Add(better.Summary(0));
            _listeners.Raise(l => l.onCheckForBetterRouteResponse(new CheckForBetterRouteResponse { PossibleRoutes = choices }));
            return true;
        }

        // The route guided, else the route planned or shown last (whose traffic is told), and the stop it heads to (the planned one's first).
        private static RouteModel Told
        {
            get { return _active ?? _planned; }
        }

        private static int NextStop
        {
            get { return _active != null ? _nextStop : 1; }
        }

        // The legs of that route from the current one.
        private static IEnumerable<int> LegsLeft()
        {
            return Enumerable.Range(NextStop - 1, Told.Legs.Length - NextStop + 1);
        }

        // Engine thread: a route from the position through the detours of each leg left to that route's remaining stops, kept by name.
        private static RouteModel Replan(Position position, Func<int, List<Location>> detours)
        {
            RouteModel route = Told;
            List<Location> stops = new List<Location> { new Location { Latitude = position.Latitude, Longitude = position.Longitude } };
            List<Location> waypoints = new List<Location>();
            for (int leg = NextStop - 1; leg < route.Legs.Length; leg++)
            {
                stops.AddRange(detours(leg));
                if (route.Waypoints.Contains(route.Stops[leg + 1]))
                {
                    stops.Add(route.Stops[leg + 1]);
                    waypoints.Add(route.Stops[leg + 1]);
                }
            }
            _planCount++;
            RouteModel replanned = new RouteModel("route" + _planCount + "-1", stops, route.Mode, waypoints);
            replanned.Nav = route.Nav;
            _routes[replanned.Name] = replanned;
            return replanned;
        }

        // Engine thread: the position is followed to the remaining leg it is nearest; further from it than OffRouteMeters,
        // the route is planned again from there and raised as a deviation.
        private static void FollowOrReroute(Position position)
        {
            RouteModel route = _active;
            int nearest = LegsLeft().OrderBy(leg => route.ToLeg(leg, position)).First();
            if (route.ToLeg(nearest, position) <= OffRouteMeters)
            {
                _nextStop = nearest + 1;
                return;
            }
            _active = Replan(position, leg => new List<Location>());
            _nextStop = 1;
            _announcedStop = 0;
            RouteSummary summary = _active.Summary(0);
            _listeners.Raise(l => l.onNavigationDeviation(new NavigationDeviation { NewRoute = summary }));
        }

        // Engine thread: the incidents on the legs left, each with its distance from the position.
        private static void ReportIncidentsAhead(Position position)
        {
            if (_active != null)
            {
                TrafficIncidentsAhead ahead = new TrafficIncidentsAhead();
                ahead.Incidents.AddRange(LegsLeft().SelectMany(leg => _active.Slowed[leg]).Select(incident => incident.Info(position)));
                _listeners.Raise(l => l.onTrafficIncidentsAhead(ahead));
            }
        }

        // The back end's incidents; none when it can't be asked (the roads then flow freely).
        private static List<Incident> ReadIncidents()
        {
            try
            {
                return ServerClient.Incidents();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("NavSdk: no traffic incidents: " + e.Message);
                return new List<Incident>();
            }
        }

        // The points of the route told (guided, else planned or shown last) a search in the mode follows: all of them, or for
        // the part ahead from the vehicle on; null for a normal search or when none is planned.
        internal static List<Location> SearchRoute(SearchMode mode)
        {
            RouteModel route = Told;
            if (route == null || mode == SearchMode.Normal)
            {
                return null;
            }
            if (mode == SearchMode.AlongRouteFull)
            {
                return route.Stops;
            }
            Position here = Engine.CurrentPosition;
            List<Location> ahead = new List<Location> { new Location { Latitude = here.Latitude, Longitude = here.Longitude } };
            ahead.AddRange(route.Stops.Skip(NextStop));
            return ahead;
        }

        // Engine thread: a new position while navigating.
        internal static void OnPosition(Position position)
        {
            if (_active != null)
            {
                _listeners.Raise(l => l.onVehiclePosition(new VehiclePosition { Heading = position.Heading, Speed = position.SpeedInMS }));
                FollowOrReroute(position);
                ReportProgress(position);
                ReportIncidentsAhead(position);
            }
        }

        private static void ReportProgress(Position position)
        {
            RouteModel route = _active;
            int last = route.Stops.Count - 1;
            double toStop = route.DistanceTo(_nextStop, position);
            while (_nextStop < last && toStop <= ArrivalRadiusMeters)
            {
                _nextStop++;
                toStop = route.DistanceTo(_nextStop, position);
            }
            bool arrived = _nextStop == last && toStop <= ArrivalRadiusMeters;
            double remaining = toStop;
            for (int i = _nextStop; i < route.Legs.Length; i++)
            {
                remaining += route.Legs[i];
            }

            RouteTurn next = route.Turn(_nextStop, _nextStop - 1);
            NavigationStatus status = new NavigationStatus
            {
                Status = arrived ? NavigationRouteStatusCode.RSC_DESTINATION_REACHED : NavigationRouteStatusCode.RSC_ON_ROUTE,
                NextTurn = new NextTurn { DistanceToTurnInMeters = (int)Math.Round(toStop), DisplayStreetName = next.DisplayStreetName, TurnType = next.TurnType },
                RouteProgress = new RouteProgress
                {
                    NextTurnIndex = _nextStop,
                    MetersToDestination = arrived ? 0 : (int)Math.Round(remaining),
                    SecondsToDestination = arrived ? 0 : route.Seconds(remaining) + route.Delay(_nextStop - 1),
                    MetersSinceLastManeuver = (int)Math.Round(Math.Max(0, route.Legs[_nextStop - 1] - toStop)),
                    MetersToNextManeuver = (int)Math.Round(toStop)
                },
                CurrentStreetName = route.StreetName(_nextStop - 1)
            };
            _listeners.Raise(l => l.onNavigationStatus(status));
            if (arrived)
            {
                AudioPlayerServiceProxy.PlayClip(route.Nav, ClipArrived);
                _active = null;
            }
            else if (toStop <= TurnPromptMeters && _announcedStop < _nextStop)
            {
                _announcedStop = _nextStop;
                AudioPlayerServiceProxy.PlayClip(route.Nav, ClipUpAhead);
            }
        }

        // The stops of a route: the current position first for a dynamic route, then the waypoints.
        private static List<Location> Stops(NavigationParameters nav, out int error, out string text)
        {
            error = 0;
            text = null;
            List<Location> stops = new List<Location>();
            if (nav == null)
            {
                error = RouteGenerationFailed;
                text = "No navigation parameters";
                return null;
            }
            if (!nav.IsStaticNavigation)
            {
                Position here = Engine.CurrentPosition;
                if (here == null)
                {
                    error = OriginInvalid;
                    text = "The current position is not known";
                    return null;
                }
                stops.Add(new Location { Latitude = here.Latitude, Longitude = here.Longitude });
            }
            foreach (PointOfInterest waypoint in nav.Waypoints)
            {
                if (waypoint == null || waypoint.Location == null)
                {
                    error = RouteGenerationFailed;
                    text = "A stop has no location";
                    return null;
                }
                stops.Add(waypoint.Location);
            }
            if (stops.Count < 2)
            {
                error = RouteGenerationFailed;
                text = "A route needs an origin and a destination";
                return null;
            }
            return stops;
        }

        private static List<RouteComputationMode> Choices(RouteComputationMode asked)
        {
            List<RouteComputationMode> modes = new List<RouteComputationMode> { asked };
            if (asked != RouteComputationMode.RCM_PEDESTRIAN)
            {
                foreach (RouteComputationMode mode in new[] { RouteComputationMode.RCM_FASTEST, RouteComputationMode.RCM_SHORTEST, RouteComputationMode.RCM_NO_FREEWAY })
                {
                    if (mode != asked && modes.Count < MaxRouteChoices)
                    {
                        modes.Add(mode);
                    }
                }
            }
            return modes;
        }
    }

    // A straight route through its stops; turn i is the manoeuvre at stop i, followed by leg i. Where a driving route passes
    // an incident, the stretch near it is a leg of its own (its ends are turn points, not stops), slowed by its delay.
    internal class RouteModel
    {
        // Turn types, numbers as the app's TurnType.
        private const int TurnContinue = 0, TurnDestination = 19, TurnWaypoint = 99;

        public readonly string Name;
        public readonly List<Location> Stops;
        public readonly double SpeedKmh;
        public readonly double[] Legs;
        // The parameters it was planned with (where the prompts' clips are).
        public NavigationParameters Nav;
        public readonly RouteComputationMode Mode;
        // The stops asked for after the origin (the other points of Stops are turn points), and the incidents on each leg.
        public readonly List<Location> Waypoints;
        public readonly List<Incident>[] Slowed;

        public RouteModel(string name, List<Location> stops, RouteComputationMode mode, List<Location> waypoints = null)
        {
            Name = name;
            Mode = mode;
            Waypoints = waypoints ?? stops.GetRange(1, stops.Count - 1);
            Stops = new List<Location> { stops[0] };
            List<List<Incident>> slowed = new List<List<Incident>> { new List<Incident>() };
            SpeedKmh = mode == RouteComputationMode.RCM_PEDESTRIAN ? NavigationServiceProxy.WalkingSpeedKmh : NavigationServiceProxy.DrivingSpeedKmh;
            for (int i = 0; i + 1 < stops.Count; i++)
            {
                Location a = stops[i], b = stops[i + 1];
                double done = 0, length = Engine.Distance(a.Latitude, a.Longitude, b.Latitude, b.Longitude);
                int slow = slowed.Count - 1;
                IEnumerable<Incident> near = mode == RouteComputationMode.RCM_PEDESTRIAN ? new Incident[0] : NavigationServiceProxy.Incidents
                    .Where(n => Engine.ToLine(a, b, n.Location.Latitude, n.Location.Longitude) <= NavigationServiceProxy.IncidentRadiusMeters);
                foreach (Incident incident in near.OrderBy(n => Engine.Along(a, b, n.Location.Latitude, n.Location.Longitude)))
                {
                    // the stretch within the radius of the incident, t - half to t + half; one inside the stretch before slows that
                    double t = Engine.Along(a, b, incident.Location.Latitude, incident.Location.Longitude);
                    double off = Engine.ToLine(a, b, incident.Location.Latitude, incident.Location.Longitude);
                    double half = Math.Sqrt(Math.Pow(NavigationServiceProxy.IncidentRadiusMeters, 2) - off * off) / Math.Max(length, 1);
                    if (t + half > done)
                    {
                        if (t - half > done)
                        {
                            Stops.Add(Engine.Between(a, b, t - half));
                            slowed.Add(new List<Incident>());
                        }
                        slow = slowed.Count - 1;
                        done = Math.Min(1, t + half);
                        if (done < 1)
                        {
                            Stops.Add(Engine.Between(a, b, done));
                            slowed.Add(new List<Incident>());
                        }
                    }
                    slowed[slow].Add(incident);
                }
                Stops.Add(b);
                slowed.Add(new List<Incident>());
            }
            Slowed = slowed.ToArray();
            Legs = new double[Stops.Count - 1];
            for (int i = 0; i < Legs.Length; i++)
            {
                Legs[i] = Engine.Distance(Stops[i].Latitude, Stops[i].Longitude, Stops[i + 1].Latitude, Stops[i + 1].Longitude);
            }
        }

        public static double Length(List<Location> stops)
        {
            double length = 0;
            for (int i = 0; i + 1 < stops.Count; i++)
            {
                length += Engine.Distance(stops[i].Latitude, stops[i].Longitude, stops[i + 1].Latitude, stops[i + 1].Longitude);
            }
            return length;
        }

        public int Seconds(double meters)
        {
            return (int)Math.Round(meters / (SpeedKmh / 3.6));
        }

        // The seconds the incidents hold up the legs from the first to (not including) the last.
        public int Delay(int first, int last = int.MaxValue)
        {
            return Slowed.Skip(first).Take(Math.Min(last, Legs.Length) - first).SelectMany(incidents => incidents).Sum(incident => incident.Delay);
        }

        public double ToLeg(int leg, Position position)
        {
            return Engine.ToLine(Stops[leg], Stops[leg + 1], position.Latitude, position.Longitude);
        }

        public double DistanceTo(int stop, Position position)
        {
            return Engine.Distance(position.Latitude, position.Longitude, Stops[stop].Latitude, Stops[stop].Longitude);
        }

        // Named after the stop the leg heads to.
        public string StreetName(int leg)
        {
            int stop = Waypoints.FindIndex(waypoint => Stops.IndexOf(waypoint) > leg);
            return stop == Waypoints.Count - 1 ? "Head to destination" : "Head to stop " + (stop + 1);
        }

        public RouteSummary Summary(int currentLeg)
        {
            double length = Length(Stops);
            RouteSummary summary = new RouteSummary { RouteName = Name, TotalDistanceInMeters = (int)Math.Round(length), TotalTimeInSeconds = Seconds(length) + Delay(0) };
            for (int i = 0; i < Stops.Count; i++)
            {
                summary.Turns.Add(Turn(i, currentLeg));
            }
            return summary;
        }

        public RouteTurn Turn(int stop, int currentLeg)
        {
            bool last = stop == Stops.Count - 1;
            return new RouteTurn
            {
                TurnType = stop == 0 || !Waypoints.Contains(Stops[stop]) ? TurnContinue : last ? TurnDestination : TurnWaypoint,
                DisplayStreetName = last ? "Arrive" : StreetName(stop),
                TotalLegDistanceInMeters = last ? 0 : (int)Math.Round(Legs[stop]),
                CurrentLeg = stop == currentLeg,
                TurnLocation = new Location { Latitude = Stops[stop].Latitude, Longitude = Stops[stop].Longitude }
            };
        }
    }
}
