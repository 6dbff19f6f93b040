namespace Alrovia.Service.MapDownload
{
    /// <summary>
    /// The enum specifies the detail error of the current Error MapRegionDownloadStatus.
    /// </summary>
    public enum MapRegionError
    {
        /// <summary>
        /// the unknown error.
        /// </summary>
        MapRegionError_UnknownError = 1,

        /// <summary>
        /// there is no WIFI network available.
        /// </summary>
        MapRegionError_MustUseWiFi = 2,

        /// <summary>
        /// there is no enough disk space.
        /// </summary>
        MapRegionError_NotEnoughDiskSpace = 3,

        /// <summary>
        /// the meta data of the current map region has not ready.
        /// </summary>
        MapRegionError_MetaDataNotReady = 4,

        /// <summary>
        /// Success is 0; every failure code is non-zero.
        /// </summary>
        Success = 0,
        Unknown = Success,
        /// <summary>
        /// These names alias the prefixed codes above, so a value read under either name compares
        /// equal. Codes 5 and 6 exist only under these names.
        /// </summary>
        NetworkWiFiRequired = MapRegionError_MustUseWiFi,
        InsufficientSpace = MapRegionError_NotEnoughDiskSpace,
        MetaDataNotReady = MapRegionError_MetaDataNotReady,
        NetworkCurrentlyUnavailable = 5,
        NetworkChangeWiFiToMobile = 6,

        // the engine's name for an unknown error
        UNKNOWN_ERROR_CODE = Unknown,
    }
}
