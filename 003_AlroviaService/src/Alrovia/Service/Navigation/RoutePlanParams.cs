using Alrovia.Service.User;

namespace Alrovia.Service.Navigation
{
    /// <summary>
    /// Route settings for one route plan, in place of the user's preferences
    /// </summary>
    public class RoutePlanParams
    {
        public RouteStyle RouteStyleType { get; set; }
        public bool IsAvoidTollsEnabled { get; set; }
        public bool IsAvoidTrafficEnabled { get; set; }
        public bool IsUseCarpoolLanesEnabled { get; set; }
    }
}
