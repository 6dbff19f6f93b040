namespace Alrovia.Foundation.Network
{
    /// <summary>
    /// Status goes from Standby to Sent on Send, then to Responsed or Failed in the callbacks.
    /// </summary>
    public enum NetworkRequestStatus
    {
        Standby = 0,    // Not launched.

        Sent = 1,       // Request sent.

        Failed = 2,     // No response.

        Responsed = 3   // Request is finished.
    }

    /// <summary>
    /// The values are explicit, so reordering members keeps their numbers.
    /// </summary>
    public enum NetworkRequestError
    {
        TimedOut = 0,     // Request timedOut.

        Disconnected = 1, // No network connection.

        Abort = 2,        // Request aborted.

        None = 3,         // No error.

        ConnectFailed = 4,  // Could not connect to the server.

        CreateContext = 5,  // The request's context could not be made.

        Cancelled = 6,    // Request cancelled by the caller.

        ReadError = 7,    // The response could not be read.

        RequestWebExceptionStatus = 8,  // The web request threw.

        RequestExceptionStatus = 9      // The request threw.
    }
}
