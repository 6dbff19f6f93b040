namespace Alrovia.Service.MapDownload
{
    /// <summary>
    /// The statuses that the downloading of a map region is in.
    /// </summary>
    public enum MapRegionDownloadStatus
    {
        /// <summary>
        /// The list of maps is being downloaded.
        /// </summary>
        GettingMapList = 1,

        /// <summary>
        /// The list of maps has been downloaded.
        /// </summary>
        GotMapList = 2,

        /// <summary>
        /// The checkStartMapDownload has been successfully called and successfully queued.
        /// </summary>
        StartingMapDownload = 3,

        /// <summary>
        /// The map has begun downloading.  
        /// </summary>
        MapDownloading = 4,

        /// <summary>
        /// The checkDeleteMapDownload command was successfully called and queued but the map data has not been removed yet.
        /// </summary>
        DeletingMapDownload = 5,

        /// <summary>
        /// The map data has been deleted.
        /// </summary>
        DeletedMapDownload = 6,

        /// <summary>
        /// The checkPauseMapDownload command was successfully called and queued but it is not actually paused yet.
        /// </summary>
        PausingMapDownload = 7,

        /// <summary>
        /// The map downloading has been paused.
        /// </summary>
        PausedMapDownload = 8,

        /// <summary>
        /// The checkStopMapDownload command was successfully called and queued but it is not actually stopped yet.
        /// </summary>
        StopingMapDownload = 9,

        /// <summary>
        /// The map downloading has been stopped.
        /// </summary>
        StoppedMapDownload = 10,

        /// <summary>
        /// There was an error while downloading a map.
        /// </summary>
        Error = 11,
    }
}
