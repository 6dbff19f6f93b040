/*
 * Numbers routing and service failures from 1 to 21, each with its own value. Similar pairs are
 * distinct codes, such as NoBetterRouteFound 2 and NoBetterRoute 16, or ServiceTimeout 5 and
 * Timeout 17, so a check for one does not match the other.
 */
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
        SsoTokenInvalid = 9,
        HTTP_AUTHORIZATION_FAILED = 10,
        NotAuthentized = 11,
        ST_SSOTOKEN_MANDATORY = 12,
        SsoTokenExpire = 13,
        NoConnection = 14,
        NoRoute = 15,
        NoBetterRoute = 16,
        Timeout = 17,
        UnauthorizedAccess = 18,
        PoiUnknown = 19,
        NoSourceRoute = 20,
        NoDestinationRoute = 21
    };
}
