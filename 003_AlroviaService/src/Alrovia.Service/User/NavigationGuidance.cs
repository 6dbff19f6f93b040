namespace Alrovia.Service.User
{
    public enum NavigationGuidance
    {
        None = 0,
        TrafficOnly = 1,
        DirectionsOnly = 2,
        DirectionsAndTraffic = 3,
    }
}
