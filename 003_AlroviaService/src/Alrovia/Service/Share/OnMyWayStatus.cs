/*
 * Maps trip-sharing states to fixed strings; being const, these values are compiled into every
 * caller that uses them.
 */
namespace Alrovia.Service.Share
{
    public static class OnMyWayStatus
    {
        public const string NotStarted = "NOT_STARTED";
        public const string EnterRoute = "DRIVING";
        public const string Arrived = "ARRIVED";
        public const string Cancelled = "REMOVE_ME";
    }
}
