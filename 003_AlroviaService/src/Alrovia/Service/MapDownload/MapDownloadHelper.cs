/*
 * Bridges the navigation SDK's map-download service to the application. The request methods build
 * SDK request objects and send them through MapDownloadServiceProxy. The service answers later by
 * calling the listener methods below. Each of those turns the SDK event into a result object and
 * queues the matching C# event on the UI dispatcher. The constructor makes the newest instance the
 * only registered listener. An older instance can still send requests, but its events stop firing.
 * A callback with no subscribers builds nothing and is dropped, not stored for later.
 */
using System;
using System.Device.Location;
using Tn.NavSdk.Proto.CX;
using Tn.NavSdk.Events.CX;
using Tn.NavSdk.Services.CX;
using Alrovia.Foundation.Network;

namespace Alrovia.Service.MapDownload
{
    class MapDownloadHelper : MapDownloadListener
    {
        /// <summary>
        /// This static field holds the instance currently registered with MapDownloadServiceProxy.
        /// It is shared by all instances, and only the last one constructed receives SDK callbacks.
        /// </summary>
        private static MapDownloadHelper _instance = null;

        /// <summary>
        /// Each operation has a pair of events. The Error event is raised from the SDK's error
        /// callback, and the Response event from its response or status callback. A subscriber
        /// needs both to see every outcome.
        /// </summary>
        public event EventHandler<DownloadableMapRegionsResult> DownloadableRegionsError = null;
        public event EventHandler<DownloadableMapRegionsResult> DownloadableRegionsResponse = null;

        public event EventHandler<MapRegionOperationResult> PauseRegionDownloadError = null;
        public event EventHandler<MapRegionOperationResult> PauseRegionDownloadResponse = null;

        public event EventHandler<MapRegionOperationResult> StartRegionDownloadError = null;
        public event EventHandler<MapRegionOperationResult> StartRegionDownloadResponse = null;

        public event EventHandler<MapRegionOperationResult> CancelRegionDownloadError = null;
        public event EventHandler<MapRegionOperationResult> CancelRegionDownloadResponse = null;

        public event EventHandler<MapRegionOperationResult> DeleteRegionError = null;
        public event EventHandler<MapRegionOperationResult> DeleteRegionResponse = null;

        public event EventHandler<DownloadedMapRegionStatusChangeCode> DownloadedRegionStatusChange = null;
        public event EventHandler<DownloadMapRegionProgress> RegionDownloadProgress = null;

        /// <summary>
        /// Unregistering the previous instance before replacing it keeps two helpers from both
        /// receiving, and both raising, every callback.
        /// </summary>
        public MapDownloadHelper()
        {
            if (_instance != null)
            {
                MapDownloadServiceProxy.removeListener(_instance);
            }
            _instance = this;

            MapDownloadServiceProxy.addListener(_instance);
        }

        /// <summary>
        /// Error callbacks copy the SDK's error code as text into Error.Id and its error string
        /// into Message. IsSuccessful is false, and no region is identified.
        /// </summary>
        public void onDownloadableMapRegionsError(DownloadableMapRegionsError cxEvent)
        {
            if (DownloadableRegionsError != null)
            {
                DownloadableMapRegionsResult result = new DownloadableMapRegionsResult();
                result.IsSuccessful = false;
                result.Error.Id = cxEvent.getError().ToString();
                result.Error.Message = cxEvent.getErrorString();

                // BeginInvoke queues the handlers on the UI thread and returns at once.
                // Subscribers therefore run on the UI thread, after this callback has already
                // returned.
                System.Windows.Deployment.Current.Dispatcher.BeginInvoke(DownloadableRegionsError, this, result);
            }
        }
        public void onDownloadableMapRegionsResponse(DownloadableMapRegionsResponse cxEvent)
        {
            if (DownloadableRegionsResponse != null)
            {
                DownloadableMapRegionsResult result = new DownloadableMapRegionsResult();
                // A response with zero regions is reported as a failure through the Response
                // event, not the Error event. For example, a count of 0 gives IsSuccessful false,
                // Error.Id set to the text of UNKNOWN_ERROR_CODE, and Regions null.
                if (cxEvent.regionsCount() > 0)
                {
                    result.IsSuccessful = true;
                    System.Collections.Generic.List<DownloadableMapRegion> regions = new System.Collections.Generic.List<DownloadableMapRegion>();
                    // The loop copies each SDK region into a new DownloadableMapRegion, preserving
                    // the SDK's order. getRegions(i) is called once per copied property.
                    for (int i = 0; i < cxEvent.regionsCount(); ++i)
                    {
                        DownloadableMapRegion region = new DownloadableMapRegion();
                        region.RegionId = cxEvent.getRegions(i).getRegionId();
                        region.RegionDisplayName = cxEvent.getRegions(i).getRegionDisplayName();
                        region.RegionSizeInBytes = cxEvent.getRegions(i).getRegionSizeInBytes();
                        region.FullyDownloaded = cxEvent.getRegions(i).getFullyDownloaded();
                        region.CurrentlyScheduledForDownload = cxEvent.getRegions(i).getCurrentlyScheduledForDownload();
                        region.PercentDownloaded = cxEvent.getRegions(i).getPercentDownloaded();
                        region.UpgradeAvailable = cxEvent.getRegions(i).getUpgradeAvailable();
                        region.Description = cxEvent.getRegions(i).getDescription();
                        regions.Add(region);
                    }

                    result.Regions = regions;
                    System.Windows.Deployment.Current.Dispatcher.BeginInvoke(DownloadableRegionsResponse, this, result);
                }
                else
                {
                    result.IsSuccessful = false;
                    result.Error.Id = MapRegionErrorCode.UNKNOWN_ERROR_CODE.ToString();
                    System.Windows.Deployment.Current.Dispatcher.BeginInvoke(DownloadableRegionsResponse, this, result);
                }
            }
        }
        public void onPauseMapRegionDownloadError(PauseMapRegionDownloadError cxEvent)
        {
            if (PauseRegionDownloadError != null)
            {
                MapRegionOperationResult result = new MapRegionOperationResult();
                result.IsSuccessful = false;
                result.Error.Id = cxEvent.getError().ToString();
                result.Error.Message = cxEvent.getErrorString();

                System.Windows.Deployment.Current.Dispatcher.BeginInvoke(PauseRegionDownloadError, this, result);
            }
        }
        /// <summary>
        /// Status callbacks report success and carry only the region id. Pause, start, cancel and
        /// delete all follow this shape.
        /// </summary>
        public void onPauseMapRegionDownloadStatus(PauseMapRegionDownloadStatus cxEvent)
        {
            if (PauseRegionDownloadResponse != null)
            {
                MapRegionOperationResult result = new MapRegionOperationResult();
                result.IsSuccessful = true;
                result.RegionId = cxEvent.getRegionId();
                System.Windows.Deployment.Current.Dispatcher.BeginInvoke(PauseRegionDownloadResponse, this, result);
            }
        }
        public void onStartMapRegionDownloadError(StartMapRegionDownloadError cxEvent)
        {
            if (StartRegionDownloadError != null)
            {
                MapRegionOperationResult result = new MapRegionOperationResult();
                result.IsSuccessful = false;
                result.Error.Id = cxEvent.getError().ToString();
                result.Error.Message = cxEvent.getErrorString();

                System.Windows.Deployment.Current.Dispatcher.BeginInvoke(StartRegionDownloadError, this, result);
            }
        }
        /// <summary>
        /// This reports only that the SDK accepted or acknowledged the start. Ongoing progress
        /// arrives separately through onMapRegionDownloadProgress.
        /// </summary>
        public void onStartMapRegionDownloadStatus(StartMapRegionDownloadStatus cxEvent)
        {
            if (StartRegionDownloadResponse != null)
            {
                MapRegionOperationResult result = new MapRegionOperationResult();
                result.IsSuccessful = true;
                result.RegionId = cxEvent.getRegionId();
                System.Windows.Deployment.Current.Dispatcher.BeginInvoke(StartRegionDownloadResponse, this, result);
            }
        }
        public void onCancelMapRegionDownloadError(CancelMapRegionDownloadError cxEvent)
        {
            if (CancelRegionDownloadError != null)
            {
                MapRegionOperationResult result = new MapRegionOperationResult();
                result.IsSuccessful = false;
                result.Error.Id = cxEvent.getError().ToString();
                result.Error.Message = cxEvent.getErrorString();

                System.Windows.Deployment.Current.Dispatcher.BeginInvoke(CancelRegionDownloadError, this, result);
            }
        }
        public void onCancelMapRegionDownloadStatus(CancelMapRegionDownloadStatus cxEvent)
        {
            if (CancelRegionDownloadResponse != null)
            {
                MapRegionOperationResult result = new MapRegionOperationResult();
                result.IsSuccessful = true;
                result.RegionId = cxEvent.getRegionId();
                System.Windows.Deployment.Current.Dispatcher.BeginInvoke(CancelRegionDownloadResponse, this, result);
            }
        }
        public void onDeleteMapRegionError(DeleteMapRegionError cxEvent)
        {
            if (DeleteRegionError != null)
            {
                MapRegionOperationResult result = new MapRegionOperationResult();
                result.IsSuccessful = false;
                result.Error.Id = cxEvent.getError().ToString();
                result.Error.Message = cxEvent.getErrorString();

                System.Windows.Deployment.Current.Dispatcher.BeginInvoke(DeleteRegionError, this, result);
            }
        }
        public void onDeleteMapRegionStatus(DeleteMapRegionStatus cxEvent)
        {
            if (DeleteRegionResponse != null)
            {
                MapRegionOperationResult result = new MapRegionOperationResult();
                result.IsSuccessful = true;
                result.RegionId = cxEvent.getRegionId();
                System.Windows.Deployment.Current.Dispatcher.BeginInvoke(DeleteRegionResponse, this, result);
            }
        }
        /// <summary>
        /// The SDK status code is forwarded as the event argument itself, with no wrapper object or
        /// region id.
        /// </summary>
        public void onDownloadedMapRegionStatusChangeNotification(Tn.NavSdk.Events.CX.DownloadedMapRegionStatusChangeNotification cxEvent)
        {
            if (DownloadedRegionStatusChange != null)
            {
                Tn.NavSdk.Proto.CX.DownloadedMapRegionStatusChangeCode status = cxEvent.getStatus();
                System.Windows.Deployment.Current.Dispatcher.BeginInvoke(DownloadedRegionStatusChange, this, (DownloadedMapRegionStatusChangeCode)status);
            }
        }
        public void onMapRegionDownloadProgress(MapRegionDownloadProgress cxEvent)
        {
            if (RegionDownloadProgress != null)
            {
                DownloadMapRegionProgress progress = new DownloadMapRegionProgress();
                progress.BytesPerSecond = cxEvent.getCurrentBytesPerSecond();
                progress.RegionId = cxEvent.getRegionId();
                progress.PercentDownloaded = cxEvent.getPercentDownloaded();
                // The SDK status code is cast numerically to MapRegionError, so both enumerations
                // must keep matching values. A C# enum cast does not validate, so a status with no
                // MapRegionError member passes through as an unnamed number.
                progress.ErrorCode = (MapRegionError)cxEvent.getStatusCode();
                System.Windows.Deployment.Current.Dispatcher.BeginInvoke(RegionDownloadProgress, this, progress);
            }
        }

        /// <summary>
        /// This sends an empty request. The region list arrives later through
        /// DownloadableRegionsResponse, or DownloadableRegionsError if the SDK reports an error.
        /// </summary>
        public void CheckDownloadableRegions()
        {
            DownloadableMapRegionsRequest request = new DownloadableMapRegionsRequest();
            MapDownloadServiceProxy.downloadableMapRegions(request);
        }

        public void StartDownloadRegion(string regionId)
        {
            // Every start first sends a BSSID notification to the system service, then the start
            // request. When Wi-Fi is reported on, the BSSID is set to the literal "WiFi".
            // Otherwise the notification is sent with no BSSID set.
            Tn.NavSdk.Events.CX.BSSIDNotifyRequest wifiRequest = new Tn.NavSdk.Events.CX.BSSIDNotifyRequest();

            bool isWifiOn = false;
            bool isWifiOff = false;
            // The Wi-Fi state is read fresh on each call, so it reflects the network at the moment
            // the download is started.
            NetworkInformation.GetWiFiStatus(ref isWifiOn, ref isWifiOff);

            if (isWifiOn)
            {
                wifiRequest.setBssid("WiFi");
            }
            SystemServiceProxy.bSSIDNotify(wifiRequest);

            StartMapRegionDownloadRequest request = new StartMapRegionDownloadRequest();
            request.setRegionId(regionId);
            MapDownloadServiceProxy.startMapRegionDownload(request);
        }
        /// <summary>
        /// This sends the pause request and returns. The outcome arrives through
        /// PauseRegionDownloadResponse or PauseRegionDownloadError.
        /// </summary>
        public void PauseDownloadRegion(string regionId)
        {
            PauseMapRegionDownloadRequest request = new PauseMapRegionDownloadRequest();
            request.setRegionId(regionId);
            MapDownloadServiceProxy.pauseMapRegionDownload(request);
        }
        /// <summary>
        /// This sends the cancel request. The outcome arrives through CancelRegionDownloadResponse
        /// or CancelRegionDownloadError.
        /// </summary>
        public void CancelDownloadRegion(string regionId)
        {
            CancelMapRegionDownloadRequest request = new CancelMapRegionDownloadRequest();
            request.setRegionId(regionId);
            MapDownloadServiceProxy.cancelMapRegionDownload(request);
        }
        /// <summary>
        /// This asks the SDK to delete a downloaded region. The outcome arrives through
        /// DeleteRegionResponse or DeleteRegionError.
        /// </summary>
        public void DeleteDownloadedRegion(string regionId)
        {
            DeleteMapRegionRequest request = new DeleteMapRegionRequest();
            request.setRegionId(regionId);
            MapDownloadServiceProxy.deleteMapRegion(request);
        }
    }
}
