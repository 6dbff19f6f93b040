#region

using System;
using System.IO.IsolatedStorage;

using Alrovia.Foundation.Primitives;
using Tn.NavSdk.Events.CX;
using Tn.NavSdk.Services.CX;
#endregion

namespace Alrovia.Service.Navigation
{
    /// <summary>
    /// The navigation service the UI calls: NavigationHelper (the engine's NavigationServiceProxy)
    /// under the names the UI uses.
    /// </summary>
    public class NavigationService : NavigationHelper
    {
        #region Fields

        private const string ResumeTripFileName = "ResumeTrip.xml";
        private const string KEY_RESUME_TRIP_TIME = "KEY_RESUME_TRIP_TIME";
        private const string ResumeTripCategory = "ResumeTrip";

        private bool _isArrived;
        private POI _destination;

        #endregion

        #region Constructor

        public NavigationService()
        {
            NavigationStatusUpdated += OnNavigationStatusUpdated;
            NavigateUsingRouteResponsed += OnNavigationReady;
        }
        #endregion

        #region Events

        /// <summary>
        /// The route plan is in RoutePlan
        /// </summary>
        public event EventHandler GotRoutes
        {
            add { RoutePlanResponsed += value; }
            remove { RoutePlanResponsed -= value; }
        }

        /// <summary>
        /// The engine navigates along the route
        /// </summary>
        public event EventHandler NavigationReady
        {
            add { NavigateUsingRouteResponsed += value; }
            remove { NavigateUsingRouteResponsed -= value; }
        }

        /// <summary>
        /// CurrentRoute holds the route's turns
        /// </summary>
        public event EventHandler GotRouteSummary
        {
            add { RouteSummaryResponsed += value; }
            remove { RouteSummaryResponsed -= value; }
        }

        /// <summary>
        /// CurrentRoute holds the traffic along it, DelayTime the delay
        /// </summary>
        public event EventHandler GotTrafficSummary
        {
            add { TrafficDetailResponsed += value; }
            remove { TrafficDetailResponsed -= value; }
        }

        /// <summary>
        /// A new route avoids the segment (OldRoute, BetterRoute) or the incident ahead (CurrentRoute)
        /// </summary>
        public event EventHandler GotBetterRoute
        {
            add
            {
                CheckForBetterRouteResponsed += value;
                AvoidIncidentAheadResponsed += value;
            }
            remove
            {
                CheckForBetterRouteResponsed -= value;
                AvoidIncidentAheadResponsed -= value;
            }
        }

        public event EventHandler UpdateNavigationStatus
        {
            add { NavigationStatusUpdated += value; }
            remove { NavigationStatusUpdated -= value; }
        }

        public event EventHandler GotIncidentAhead
        {
            add { TrafficIncidentsAheadUpdated += value; }
            remove { TrafficIncidentsAheadUpdated -= value; }
        }

        public event EventHandler NavigationDeviated
        {
            add { NavigationDeviationUpdated += value; }
            remove { NavigationDeviationUpdated -= value; }
        }

        public event EventHandler<NavigationError> GotError
        {
            add { RequestFailed += value; }
            remove { RequestFailed -= value; }
        }

        /// <summary>
        /// The destination is reached
        /// </summary>
        public event EventHandler Arrived;
        #endregion

        private void OnNavigationStatusUpdated(object sender, EventArgs e)
        {
            bool isArrived = (int)VehicleInfo.NavigationStatus == (int)NavigationRouteStatusCode.RSC_DESTINATION_REACHED;
            if (isArrived && !_isArrived)
            {
                // the trip is over: nothing left to resume
                StorageFolders.Application.RemoveStoragedFile(ResumeTripFileName);
                if (Arrived != null)
                {
                    Arrived(this, EventArgs.Empty);
                }
            }
            _isArrived = isArrived;
        }

        private void OnNavigationReady(object sender, EventArgs e)
        {
            // the turns of the route being navigated come as a route summary (GotRouteSummary)
            GetRouteSummary(CurrentRoute);

            // a trip with guidance can be resumed until it arrives
            if (_destination != null)
            {
                StorageFolders.Application.SaveFile(_destination, ResumeTripFileName);
                IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
                settings[KEY_RESUME_TRIP_TIME] = DateTime.UtcNow.Ticks;
                settings.Save();
            }
        }

        #region Public Interface
        /// <summary>
        /// Plans routes to the destination: from the current location when origination is null (turn-by-turn), else from origination
        /// </summary>
        public new void GetRoutes(POI origination, POI destination, RoutePlanParams routePlanParams = null)
        {
            _destination = (origination == null) ? destination : null;
            base.GetRoutes(origination, destination, routePlanParams);
        }

        /// <summary>
        /// Turn-by-turn guidance along a route of the plan (or the better route)
        /// </summary>
        public void StartTurnByTurn(Route route, bool isNewRoute)
        {
            _isArrived = false;
            StartDynamicNavigation(route, isNewRoute);
        }

        /// <summary>
        /// The turns of a route, without guidance
        /// </summary>
        public void StartDirections(Route route)
        {
            GetRouteSummary(route);
        }

        /// <summary>
        /// Asks for a route avoiding the traffic segment, or every delay when it is null
        /// </summary>
        public void AvoidSegment(TrafficSegment segment)
        {
            AvoidSegment(segment == null ? -1 : segment.SegmentIndex);
        }

        /// <summary>
        /// The last turn-by-turn trip that did not arrive, while the server's RESUME_TRIP_KEEP_TIME (minutes) lasts; else null
        /// </summary>
        public static ResumeTrip GetResumeTrip()
        {
            POI destination = StorageFolders.Application.ReadFile<POI>(ResumeTripFileName) as POI;
            if (destination == null)
            {
                return null;
            }

            int keepMinutes;
            long savedTicks;
            if (int.TryParse(AlroviaService.ResumeTripKeepTime, out keepMinutes)
                && IsolatedStorageSettings.ApplicationSettings.TryGetValue(KEY_RESUME_TRIP_TIME, out savedTicks)
                && DateTime.UtcNow - new DateTime(savedTicks, DateTimeKind.Utc) > TimeSpan.FromMinutes(keepMinutes))
            {
                return null;
            }

            destination.AppendCategory(ResumeTripCategory);

            ResumeTrip trip = new ResumeTrip();
            trip.Address = destination;
            return trip;
        }

        /// <summary>
        /// Forgets the trip to resume and its time, as the user leaves the phone for another account
        /// </summary>
        public static void RemoveResumeTrip()
        {
            StorageFolders.Application.RemoveStoragedFile(ResumeTripFileName);
            IsolatedStorageSettings.ApplicationSettings.Remove(KEY_RESUME_TRIP_TIME);
        }
        #endregion
    }
}
