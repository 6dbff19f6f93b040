/*
 * Numbers vehicle route states from 0; 5 is skipped, so ApproachingManeuver is 6.
 */
namespace Alrovia.Service.Navigation
{
    public enum NavigationVehicleStatus
    {
        NoDestination = 0,
        Routing = 1,
        OnRoute = 2,
        OffRoute = 3,
        ShouldReroute = 4,
        ApproachingManeuver = 6,
        Maneuvering = 7,
        OnRouteAndOffRoad = 8
    };
}
