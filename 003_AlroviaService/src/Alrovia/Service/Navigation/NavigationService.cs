#region

using System;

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

        private bool _isArrived;

        #endregion

        #region Constructor

        public NavigationService()
        {
            NavigationStatusUpdated += OnNavigationStatusUpdated;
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
            if (isArrived && !_isArrived && Arrived != null)
            {
                Arrived(this, EventArgs.Empty);
            }
            _isArrived = isArrived;
        }

        #region Public Interface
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
        #endregion
    }
}
