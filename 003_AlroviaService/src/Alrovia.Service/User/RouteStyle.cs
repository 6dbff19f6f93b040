namespace Alrovia.Service.User
{
    public enum RouteStyle
    {
        Fastest = 1, 
        Shortest = 2, 
        AvoidHighWay = 3,
        Pedestrian = 7
    }
}
