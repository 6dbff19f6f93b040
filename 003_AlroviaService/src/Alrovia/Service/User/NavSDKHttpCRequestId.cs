namespace Alrovia.Service.User
{
    /// <summary>
    /// Request ids of the favorites and recents exchanges with the server.
    /// </summary>
    internal enum NavSDKHttpCRequestId
    {
        ATT_HTTPC_FETCHALLSTOPS = 3020,
        ATT_HTTPC_SYNCNEWSTOPS = 3021,
    }
}
