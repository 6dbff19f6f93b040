namespace Alrovia.Service.User
{
    /// <summary>
    /// What a favorite or recent sent to the server (SyncNewStops) asks of it.
    /// </summary>
    internal enum UpdateType
    {
        UPDATE_TYPE_ADD = 1,
        UPDATE_TYPE_DELETE = 2,
        UPDATE_TYPE_MODIFY = 3,
    }
}
