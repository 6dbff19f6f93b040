namespace Alrovia.Service.User
{
    /// <summary>
    /// Download is 0, so an unset SyncType reads as Download.
    /// </summary>
    internal enum SyncType
    {
        Download = 0,   // download data from server (certain version number)   
        Upload = 1, // upload local data to server 
    }
}
