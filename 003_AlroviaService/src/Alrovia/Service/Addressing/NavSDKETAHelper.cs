/*
 * Works out an ETA to a destination, either from the current position or from a given origin,
 * using the current user's route preferences, and reports the outcome through
 * EtaCalculationCompleted. SendEtaRequest registers this object as a navigation listener just
 * before sending, and only onEtaResponse and onEtaError act: when the request id matches, they
 * unregister, fill Result and raise the event. The other listener callbacks are empty. Result is
 * created once and updated in place, so callers read it after the event fires.
 */
using System;
using Tn.NavSdk.Events.CX;
using Tn.NavSdk.Services.CX;
using Alrovia.Service.User;
using Tn.NavSdk.Events;
using Alrovia.Foundation;
using Alrovia.Foundation.Primitives;


namespace Alrovia.Service.Addressing
{
    class NavSDKETAHelper : NavigationListener
    {
        /// <summary>
        /// Id of the latest request sent; ETA events carrying any other id, or none, are ignored,
        /// so a second SendEtaRequest makes late replies to the first one ignored.
        /// </summary>
        int _requestId;
        public event EventHandler EtaCalculationCompleted;

        /// <summary>
        /// Reused across requests rather than replaced, so values from an earlier request stay
        /// until overwritten.
        /// </summary>
        public ETAResult Result { get; set; }
        #region Constructors

        public NavSDKETAHelper()
        {
            Result = new ETAResult();
            _requestId = 0;         
        }

        #endregion

	    #region NavSdk

        /// <summary>
        /// Builds one navigation parameter set from the preferences and waypoints, wraps it in an
        /// EtaRequest tagged with id, then starts listening and sends it; the answer arrives later
        /// through onEtaResponse or onEtaError.
        /// </summary>
        public void SendEtaRequest(int id, POI origination, POI destination)
        {
            _requestId = id;
            
            EtaRequest request = new EtaRequest();
            NavigationParameters parameter = new NavigationParameters();
            // Preference item 0 holds the route style as an integer string; when it is missing, no
            // computation mode is set at all.
            PreferenceItem nav_type = User.User.Current.Preferences.GetPreferenceItem(0);
            if (nav_type != null)
            {
                int route_setting = 1;
                // A non-numeric stored value falls back to 1 instead of failing.
                if (!int.TryParse(nav_type.CurrentValue, out route_setting))
                {
                    route_setting = 1;
                }

                User.RouteStyle route_style = (User.RouteStyle)route_setting;
                switch (route_style)
                {
                    case User.RouteStyle.Fastest:
                        parameter.setComputationMode(RouteComputationMode.FASTEST);
                        break;
                    case User.RouteStyle.Shortest:
                        parameter.setComputationMode(RouteComputationMode.SHORTEST);
                        break;
                    case User.RouteStyle.AvoidHighWay:
                        parameter.setComputationMode(RouteComputationMode.NO_FREEWAY);
                        break;
                    case User.RouteStyle.Pedestrian:
                        parameter.setComputationMode(RouteComputationMode.PEDESTRIAN);
                        break;
                    // Any number outside the four known styles is sent as FASTEST.
                    default:
                        parameter.setComputationMode(RouteComputationMode.FASTEST);
                        break;
                }
            }

            parameter.setAvoidTollRoads(User.User.Current.Preferences.IsAvoidTollsEnabled);
            parameter.setAvoidTraffic(User.User.Current.Preferences.IsAvoidTrafficEnabled);
            // HOV lanes are avoided unless the user enabled carpool lanes.
            parameter.setAvoidHovLanes(!User.User.Current.Preferences.IsUseCarpoolLanesEnabled);

            // Without an origin the request is non-static with the destination as its only
            // waypoint; with one it is static with two waypoints, origin first, then destination.
            if (origination == null)
            {
                parameter.setIsStaticNavigation(false);
                parameter.appendWaypoints(PointOfInterestHelper.ConvertPOI2PointOfInterest(destination));
            }
            else
            {
                parameter.setIsStaticNavigation(true);
                parameter.appendWaypoints(PointOfInterestHelper.ConvertPOI2PointOfInterest(origination));
                parameter.appendWaypoints(PointOfInterestHelper.ConvertPOI2PointOfInterest(destination));
            }

            request.setRequestId(id);
            request.appendNav(parameter);

            // Listening starts before the call so a quick reply is not missed.
            Initialize();
            Tn.NavSdk.Services.CX.NavigationServiceProxy.eta(request);
        }

        private void Initialize()
        {
            NavigationServiceProxy.addListener(this);
        }

        private void Uninitialize()
        {
            NavigationServiceProxy.removeListener(this);
        }

        #endregion

        #region NavigationListener

        public void onAvoidIncidentAheadError(AvoidIncidentAheadError cxEvent)
        {

        }

        public void onAvoidIncidentAheadResponse(AvoidIncidentAheadResponse cxEvent)
        {

        }

        public void onCancelLimitExceeded(CancelLimitExceeded cxEvent)
        {

        }

        public void onCheckForBetterRouteError(CheckForBetterRouteError cxEvent)
        {

        }

        public void onCheckForBetterRouteResponse(CheckForBetterRouteResponse cxEvent)
        {

        }

        public void onEtaError(EtaError cxEvent)
        {
            // Only an error for this request ends it; the listener stays registered otherwise.
            if (cxEvent.hasRequestId() && cxEvent.getRequestId() == _requestId)
            {
                Uninitialize();

                Result.IsSuccessful = false;
                if (EtaCalculationCompleted != null)
                {
                    EtaCalculationCompleted(this, new EventArgs());
                }
            }
        }

        public void onEtaResponse(EtaResponse cxEvent)
        {
           if (cxEvent.hasRequestId() && cxEvent.getRequestId() == _requestId)
           {
               // Unregisters before raising the event, so a handler that sends a new request
               // registers afresh.
               Uninitialize();
               // With zero results Result is left as it was, but the event is still raised.
               if (cxEvent.etaResultsCount() > 0)
               {
                   Result.EtaTime = cxEvent.getEtaResults(0).getDynamicEta();
                   // Only the first result is used; delay is dynamic minus static ETA, e.g.
                   // dynamic 1500 and static 1200 give a DelayTime of 300.
                   Result.DelayTime = cxEvent.getEtaResults(0).getDynamicEta() - cxEvent.getEtaResults(0).getStaticEta();
                   Result.IsSuccessful = true;
               }

               if (EtaCalculationCompleted != null)
               {
                   EtaCalculationCompleted(this, new EventArgs());
               }
           }
        }

        public void onGetBillBoardAdsError(GetBillBoardAdsError cxEvent)
        {

        }

        public void onGetBillBoardAdsResponse(GetBillBoardAdsResponse cxEvent)
        {

        }

        public void onGuidance(Guidance cxEvent)
        {
            
        }

        public void onNavigateUsingRouteError(NavigateUsingRouteError cxEvent)
        {

        }
        
        public void onNavigateUsingRouteResponse(NavigateUsingRouteResponse cxEvent)
        {

        }

        public void onNavigationDeviation(NavigationDeviation cxEvent)
        {

        }

        public void onNavigationDeviationError(NavigationDeviationError cxEvent)
        {

        }

        public void onNavigationStatus(NavigationStatus cxEvent)
        {

        }

        public void onRoutePlanError(RoutePlanError cxEvent)
        {

        }

        public void onRoutePlanResponse(RoutePlanResponse cxEvent)
        {

        }

        public void onRouteSummaryError(RouteSummaryError cxEvent)
        {

        }

        public void onRouteSummaryResponse(RouteSummaryResponse cxEvent)
        {

        }

        public void onSpeedLimitExceeded(SpeedLimitExceeded cxEvent)
        {

        }

        public void onStartNavigationError(StartNavigationError cxEvent)
        {

        }

        public void onStartNavigationResponse(StartNavigationResponse cxEvent)
        {

        }

        public void onStopNavigationError(StopNavigationError cxEvent)
        {

        }

        public void onStopNavigationResponse(StopNavigationResponse cxEvent)
        {

        }

        public void onTrafficDetailError(TrafficDetailError cxEvent)
        {

        }

        public void onTrafficDetailResponse(TrafficDetailResponse cxEvent)
        {

        }

         public void onTrafficIncidentsAhead(TrafficIncidentsAhead cxEvent)
        {

        }

         public void onVehicleDataUpdate(VehicleDataUpdate cxEvent)
        {

        }

         public void onVehiclePosition(VehiclePosition cxEvent)
        {

        }

         public void onVoiceGuidancePlayNotification(VoiceGuidancePlayNotification cxEvent)
        {

        }

        #endregion


    }
}
