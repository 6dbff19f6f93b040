namespace Alrovia.Service.MapDownload
{
    /// <summary>
    /// This enum defines the reasons why a downloaded map changes its status.  
    /// </summary>
    public enum DownloadedMapRegionStatusChangeCode
    {
        /// <summary>
        /// New map data is available. 
        /// </summary>
        UpdateAvailable = 1,

        /// <summary>
        /// The downloaded map has been forced to be deleted.   
        /// </summary>
        ForceDeleted = 2,

        /// <summary>
        /// The downloaded map can not be updated because it is incompatible with the data downloaded from the server.
        /// </summary>
        IncompatibleData = 3,

        /// <summary>
        /// The status of downloaded map becomes error because of installation of map data fails.  
        /// </summary>
        InstallFailed = 4,

        /// <summary>
        /// The names below are aliases that share the four values above. A switch cannot list both
        /// an alias and its target, and ToString may return either name.
        /// </summary>
        UpgradeableMapFound = UpdateAvailable,
        MapTooOld = UpdateAvailable,
        MapDataOutDated = ForceDeleted,
        MapNotComplete = ForceDeleted,
        MapDataInvalid = IncompatibleData,
        MapOutOfDate = IncompatibleData,
        DownloadedRegionFailed = InstallFailed
    }
}
