namespace Alrovia.Service.Navigation
{
    public enum NavigationErrorCode
    {
        RouteGenerationFailed = 1,
        NoBetterRouteFound = 2,
        ServiceCommunicationProblem = 3,
        ServiceGeneratedException = 4,
        ServiceTimeout = 5,
        DestinationTooClose = 6,
        OriginInvalid = 7,
        RouteNameInvalid = 8,
        SsoTokenInvalid = 9
    };
}
