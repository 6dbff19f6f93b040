namespace Alrovia.Service.User
{
    public enum RouteAvoid
    {
        UseCarpoolLanes = 0,    
        AvoidCarpool = 1,       
        AvoidTolls = 2,         
        AvoidTraffic = 4
    }
}
