/*
 * Plain data carriers for offline map regions: one region's listing, the result of listing
 * regions, the result of one region operation, and download progress. MapDownloadHelper fills them
 * from navigation SDK events and hands them to its event subscribers.
 */
namespace Alrovia.Service.MapDownload
{
    /// <summary>
    /// Each region is built by copying every property one-for-one from the SDK's region entry. No
    /// value is recalculated.
    /// </summary>
    public class DownloadableMapRegion
    {
        public string RegionId { get; set; }
        public string RegionDisplayName { get; set; }
        public string Description { get; set; }
        public bool FullyDownloaded { get; set; }
        public bool CurrentlyScheduledForDownload { get; set; }
        public bool UpgradeAvailable { get; set; }
        public float PercentDownloaded { get; set; }
        public long RegionSizeInBytes { get; set; }
    }

    /// <summary>
    /// Regions is set only when the SDK reports at least one region. An empty response leaves
    /// Regions null.
    /// </summary>
    public class DownloadableMapRegionsResult : AsyncOperationResult
    {
        public System.Collections.Generic.IList<DownloadableMapRegion> Regions { get; set; }
        public MapRegionError ErrorCode { get; set; }
    }

    public class MapRegionOperationResult : AsyncOperationResult
    {
        /// <summary>
        /// MapDownloadHelper sets RegionId only for successful status events. Error results leave
        /// it null.
        /// </summary>
        public string RegionId { get; set; }
        public MapRegionError ErrorCode { get; set; }
    }

    public class DownloadMapRegionProgress
    {
        public string RegionId { get; set; }
        /// <summary>
        /// BytesPerSecond holds the SDK's current transfer rate, copied without conversion.
        /// </summary>
        public int BytesPerSecond { get; set; }
        public float PercentDownloaded { get; set; }
        public MapRegionError ErrorCode { get; set;}
    }
}
