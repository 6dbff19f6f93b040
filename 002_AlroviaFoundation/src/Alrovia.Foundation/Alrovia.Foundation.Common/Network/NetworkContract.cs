namespace Alrovia.Foundation.Network
{
    public enum NetworkRequestStatus
    {
        Standby = 0,    // Not launched.

        Sent = 1,       // Request sent.

        Failed = 2,     // No response.

        Responsed = 3   // Request is finished.
    }

    public enum NetworkRequestError
    {
        TimedOut = 0,     // Request timedOut.

        Disconnected = 1, // No network connection.

        Abort = 2         // Request aborted.
    }
}
