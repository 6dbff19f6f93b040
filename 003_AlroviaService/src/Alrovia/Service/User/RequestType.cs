namespace Alrovia.Service.User
{
    /// <summary>
    /// Request ids of the home and work address exchanges (SyncPreference).
    /// </summary>
    internal enum RequestType
    {
        SyncHomeAddress = 134,
        SyncWorkAddress = 135,
        GetHomeAndWorkFromServer = 136,
    }
}
