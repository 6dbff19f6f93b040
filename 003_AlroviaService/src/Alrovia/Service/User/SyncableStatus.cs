namespace Alrovia.Service.User
{
    /// <summary>
    /// This is an enumeration of statuses which Favorites and other syncable data can be in. 
    /// </summary>
    public enum SyncableStatus
    {
        /// <summary>
        /// The Favorite has been downloaded from the server or uploaded from the client. 
        /// </summary>
        New = 0,

        /// <summary>
        /// The Favorite has been updated by the user, but the update has not yet been synced to the server. 
        /// </summary>
        Update = 1,

        /// <summary>
        /// The Favorite has been deleted by the user, but the deletion has not yet been synced to the server. The notification or item will not be displayed anywhere on the client.
        /// </summary>
        Delete = 2,
        
        /// <summary>
        /// The Favorite has been fully synced to the server. 
        /// </summary>
        Synced = 3,
        // Names the pages use for the same statuses
        Modified = Update,
        /// <summary>
        /// These names share values with Update and Delete. A switch cannot list both names of a
        /// pair as separate cases, and ToString may return either name.
        /// </summary>
        PendingDelete = Delete,
        PendingDeletion = Delete,
        DELETED = Delete
    };
}
