namespace Alrovia.Service.User
{
    /// <summary>
    /// Values do not follow declaration order. The aliases Default, AutoFast and UI_ROUTE_FASTEST
    /// all equal Fastest (1).
    /// </summary>
    public enum RouteStyle
    {
        Fastest = 1, 
        Shortest = 2, 
        AvoidHighWay = 3,
        Pedestrian = 7,
        BALANCED = 4,
        MPG = 5,
        Sat3D = 6,
        Car2Go = 8,
        // Names the pages use for the same styles
        Default = Fastest,
        AutoFast = Fastest,
        UI_ROUTE_FASTEST = Fastest,
        Walking = Pedestrian
    }
}
