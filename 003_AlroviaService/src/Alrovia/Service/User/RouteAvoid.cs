namespace Alrovia.Service.User
{
    /// <summary>
    /// AvoidCarpool, AvoidTolls and AvoidTraffic are separate bits and can be combined; zero means
    /// none is set.
    /// </summary>
    public enum RouteAvoid
    {
        UseCarpoolLanes = 0,    
        AvoidCarpool = 1,       
        AvoidTolls = 2,         
        AvoidTraffic = 4,
        // Names the settings pages use for the same flags
        CARPOOLLANES = AvoidCarpool,
        TOLL = AvoidTolls,
        TRAFFIC = AvoidTraffic,
        Traffic = AvoidTraffic,
        NONE = 8                // no traffic avoided: the settings page's own choice, never merged into the flags
    }
}
