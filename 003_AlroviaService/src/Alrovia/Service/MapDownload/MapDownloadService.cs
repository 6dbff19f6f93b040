/*
 * Wraps a single shared MapDownloadHelper so callers can list, start, pause, cancel and delete
 * offline map regions through tasks. Each operation method sets Status at once, then on a pool
 * thread subscribes a one-shot handler to the helper's response and error events, makes the
 * request, and blocks until a reply arrives. It then refreshes the region list and picks the final
 * Status. Helper progress and status-change events are handled here first: they refresh the list,
 * update the stored flags, and log analytics before being forwarded to this class's own events.
 * Two flags in isolated storage record whether any region is fully downloaded and whether an
 * update was scheduled.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Threading;
using System.Threading.Tasks;
using System.IO.IsolatedStorage;

using Microsoft.Phone.Controls;

using Alrovia.Service.MapDownload;
using KontagentLib;
using Alrovia.Service.Logging;
using Alrovia.Service.User;


namespace Alrovia.Service.MapDownload
{
    public static class MapDownloadService
    {
        /// <summary>
        /// Key under which a bool is kept in IsolatedStorageSettings: true when the last successful
        /// region check found at least one fully downloaded region, or a download just completed.
        /// </summary>
        public static string KEY_MAP_FULLY_DOWNLOADED = "KEY_MAP_FULLY_DOWNLOADED";
        /// <summary>
        /// Key for the bool that tells completion logging whether a finished download counts as an
        /// update rather than a first download; it is cleared after each completed download.
        /// </summary>
        public static string KEY_MAP_UPDATING_SCHEDULED = "KEY_MAP_UPDATING_SCHEDULED";
        /// <summary>
        /// Region ids used in switch statements, so they must stay const; the helper's region ids
        /// and progress events are matched against these exact strings.
        /// </summary>
        public const string RegionIdWesternUS = "Western US";
        public const string RegionIdCentralUS = "Central US";
        public const string RegionIdEasternUS = "Eastern US";

        /// <summary>
        /// Attribute values paired with each region id when reporting to MISLogService.
        /// </summary>
        public static string MisAttrUSWestern = "us_western";
        public static string MisAttrUSCentral = "us_central";
        public static string MisAttrUSEastern = "us_eastern";

        public static event EventHandler<DownloadMapRegionProgress> DownloadMapRegionProgressUpdate;

        public static event EventHandler<DownloadedMapRegionStatusChangeCode> DownloadedRegionStatusChange;

        private static MapDownloadHelper _helper = new MapDownloadHelper();

        /// <summary>
        /// Written from pool threads and from event handlers, and read by the UI; the last writer
        /// wins, so the value depends on the order of the steps inside each operation.
        /// </summary>
        public static MapRegionDownloadStatus Status { get; private set; }

        /// <summary>
        /// Stays null until a region check succeeds, and is reset to null whenever a check fails.
        /// </summary>
        private static IList<DownloadableMapRegion> _availableRegions = null;

        public static bool IsHybridMapCanUse
        {
            get
            {
                // All three conditions must hold: a signed-in user, the TurnbyTurn premium
                // feature, and the stored fully-downloaded flag, which is read again on every
                // access.
                return User.User.Current != null && User.User.Current.IsFeatureAvailable(PremiumFeature.TurnbyTurn) && LoadFullyDownloadedInfo();
            }
        }

        public static IList<DownloadableMapRegion> AvailableRegions
        {
            get
            {
                return _availableRegions;
            }
        }

        /// <summary>
        /// Runs once, before first use of the class, so the helper's events are wired to exactly
        /// one pair of handlers for the life of the app.
        /// </summary>
        static MapDownloadService()
        {
            _helper.RegionDownloadProgress += new System.EventHandler<DownloadMapRegionProgress>(OnRegionDownloadProgress);
            _helper.DownloadedRegionStatusChange += new System.EventHandler<DownloadedMapRegionStatusChangeCode>(OnDownloadedRegionStatusChange);
        }

        /// <summary>
        /// TryGetValue leaves the out value at false when the key is absent; any exception while
        /// reading also yields false.
        /// </summary>
        private static bool LoadFullyDownloadedInfo()
        {

            bool IsFullyDownloaded = false;
            try
            {
                IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
                settings.TryGetValue(KEY_MAP_FULLY_DOWNLOADED, out IsFullyDownloaded);
                return IsFullyDownloaded;
            }
            catch
            {
                IsFullyDownloaded = false;
                return IsFullyDownloaded;
            }
        }

        private static void SaveFullyDownloadedInfo(bool downloaded)
        {
            // The write is queued to the UI dispatcher and runs later, so a load made right after
            // this call can still see the old value.
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
                settings[KEY_MAP_FULLY_DOWNLOADED] = downloaded;
                settings.Save();
            });
        }

        public static void SaveUpdateScheduleInfo(bool isScheduled)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
                settings[KEY_MAP_UPDATING_SCHEDULED] = isScheduled;
                settings.Save();
            });
        }

        /// <summary>
        /// Same read pattern as LoadFullyDownloadedInfo: a missing key or an exception both give
        /// false.
        /// </summary>
        private static bool LoadUpdateScheduleInfo()
        {
            bool IsUpdateScheduled = false;
            try
            {
                IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
                settings.TryGetValue(KEY_MAP_UPDATING_SCHEDULED, out IsUpdateScheduled);
                return IsUpdateScheduled;
            }
            catch
            {
                IsUpdateScheduled = false;
                return IsUpdateScheduled;
            }
        }

        /// <summary>
        /// Logs a finished download for the region. When the update-scheduled flag is set it
        /// reports an update success only. Otherwise it sends a Kontagent event with value 2 (the
        /// request in StartDownloadMapRegion uses 1) and a download success. Region ids that match
        /// no case log nothing.
        /// </summary>
        private static void AddMISLogAndKontagentLog(DownloadMapRegionProgress e)
        {
            switch (e.RegionId)
            {
                case RegionIdWesternUS:
                    if (LoadUpdateScheduleInfo())
                    {
                        MISLogService.ReportMapDownload(MISLogType.MISLogType_MapDownloadUpdateSuccess, MisAttrUSWestern);
                    }
                    else
                    {
                        Kontagent.CustomEvent("HybridMap_WesternUS_download", "HybridMap", 2);
                        MISLogService.ReportMapDownload(MISLogType.MISLogType_MapDownloadSuccess, MisAttrUSWestern);
                    }
                    break;
                case RegionIdCentralUS:
                    if (LoadUpdateScheduleInfo())
                    {
                        MISLogService.ReportMapDownload(MISLogType.MISLogType_MapDownloadUpdateSuccess, MisAttrUSCentral);
                    }
                    else
                    {
                        Kontagent.CustomEvent("HybridMap_CentralUS_download", "HybridMap", 2);
                        MISLogService.ReportMapDownload(MISLogType.MISLogType_MapDownloadSuccess, MisAttrUSCentral);
                    }
                    break;
                case RegionIdEasternUS:
                    if (LoadUpdateScheduleInfo())
                    {
                        MISLogService.ReportMapDownload(MISLogType.MISLogType_MapDownloadUpdateSuccess, MisAttrUSEastern);
                    }
                    else
                    {
                        Kontagent.CustomEvent("HybridMap_EasternUS_download", "HybridMap", 2);
                        MISLogService.ReportMapDownload(MISLogType.MISLogType_MapDownloadSuccess, MisAttrUSEastern);
                    }
                    break;
            }
        }

        /// <summary>
        /// Only a PercentDownloaded of exactly 1 runs the completion steps. Logging reads the
        /// update-scheduled flag before the flag is cleared, so this order must be kept.
        /// </summary>
        private async static void OnRegionDownloadProgress(object sender, DownloadMapRegionProgress e)
        {
            if (e.PercentDownloaded == 1)
            {
                AddMISLogAndKontagentLog(e);
                SaveFullyDownloadedInfo(true);
                SaveUpdateScheduleInfo(false);
                // The refresh is awaited, so the list and Status are up to date before subscribers
                // get the forwarded event. Status is then forced to GotMapList whatever the check
                // set.
                await CheckDownloadableMapRegions();
                Status = MapRegionDownloadStatus.GotMapList;
            }
            if (DownloadMapRegionProgressUpdate != null)
                DownloadMapRegionProgressUpdate(sender, e);

            // Called on every progress update, not only on completion.
            SystemHelper.UpdateBSSID();

        }


        /// <summary>
        /// Any change in a downloaded region's status triggers a full list refresh before the event
        /// is passed on to subscribers.
        /// </summary>
        private async static void OnDownloadedRegionStatusChange(object sender, DownloadedMapRegionStatusChangeCode e)
        {
            await CheckDownloadableMapRegions();
            if (DownloadedRegionStatusChange != null)
                DownloadedRegionStatusChange(sender, e);
        }

        /// <summary>
        /// Status changes to GettingMapList right away, on the caller's thread. The lookup runs as
        /// a started cold task on the thread pool. It waits with no timeout, so the task finishes
        /// only when the helper raises its response or error event.
        /// </summary>
        public static Task<DownloadableMapRegionsResult> CheckDownloadableMapRegions()
        {
            Status = MapRegionDownloadStatus.GettingMapList;
            var task = new Task<DownloadableMapRegionsResult>(() =>
            {
                DownloadableMapRegionsResult result = null;
                var done = new ManualResetEventSlim(false);
                EventHandler<DownloadableMapRegionsResult> gotResult = null;
                // One handler serves both success and error. It unsubscribes itself from both
                // events, so repeated calls don't pile up handlers and a late second event is
                // ignored.
                gotResult = (sender, arg) =>
                {
                    _helper.DownloadableRegionsResponse -= gotResult;
                    _helper.DownloadableRegionsError -= gotResult;
                    result = arg;
                    done.Set();
                };
                // Subscription happens before the request is sent, so a reply raised at once is
                // not missed.
                _helper.DownloadableRegionsResponse += gotResult;
                _helper.DownloadableRegionsError += gotResult;
                _helper.CheckDownloadableRegions();

                done.Wait();

                if (result.IsSuccessful)
                {
                    _availableRegions = result.Regions;
                    // Stops at the first region that is fully downloaded; an empty list stores
                    // false.
                    var hasFullyDownloaded = false;
                    foreach (var region in _availableRegions)
                    {
                        if (region.FullyDownloaded)
                        {
                            hasFullyDownloaded = true;
                            break;
                        }
                    }
                    SaveFullyDownloadedInfo(hasFullyDownloaded);                
                    HandleDownloadableMapRegionsResult(result);
                }
                else
                {
                    _availableRegions = null;
                    SaveFullyDownloadedInfo(false);
                    // Error.Id must be the exact name of a MapRegionError member; otherwise
                    // Enum.Parse throws and the returned task faults instead of returning the
                    // result.
                    var errorCode = (MapRegionError)Enum.Parse(typeof(MapRegionError), result.Error.Id);
                    result.ErrorCode = errorCode;
                }
                return result;
            });
            task.Start();
            return task;
        }

        /// <summary>
        /// Only called after a successful check. The first region in list order that is fully
        /// downloaded or scheduled decides the Status. For example, with [not downloaded,
        /// scheduled], Status goes to PausedMapDownload and then to MapDownloading. If no region
        /// qualifies, the result is PausedMapDownload; an empty list leaves GotMapList.
        /// </summary>
        private static void HandleDownloadableMapRegionsResult(DownloadableMapRegionsResult result)
        {
            if (result.IsSuccessful && Status == MapRegionDownloadStatus.GettingMapList)
            {
                Status = MapRegionDownloadStatus.GotMapList;
            }
            for (int i = 0; i < result.Regions.Count; i++)
            {
                if (result.Regions[i].FullyDownloaded)
                {
                    Status = MapRegionDownloadStatus.GotMapList;
                    return;
                }
                if (result.Regions[i].CurrentlyScheduledForDownload)
                {
                    Status = MapRegionDownloadStatus.MapDownloading;
                    return;
                }
                Status = MapRegionDownloadStatus.PausedMapDownload;
            }
        }


        /// <summary>
        /// Sets the Status for a completed operation; any other operation value leaves Status as it
        /// is.
        /// </summary>
        private static void HandleOperationSuccess(MapOperation operation)
        {

            switch (operation)
            {
                case MapOperation.START_MAP_DOWNLOAD:
                    Status = MapRegionDownloadStatus.MapDownloading;
                    break;
                case MapOperation.DELETE_MAP_DOWNLOAD:
                    Status = MapRegionDownloadStatus.DeletedMapDownload;
                    break;
                case MapOperation.STOP_MAP_DOWNLOAD:
                    Status = MapRegionDownloadStatus.StoppedMapDownload;
                    break;
                case MapOperation.PAUSE_MAP_DOWNLOAD:
                    Status = MapRegionDownloadStatus.PausedMapDownload;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Runs after the operation has already refreshed the region list, so previousStatus is
        /// what that refresh left. For example, a failed start whose refresh found a scheduled
        /// region goes from MapDownloading to PausedMapDownload. If the refresh itself failed, the
        /// value is GettingMapList and Status stays Error.
        /// </summary>
        private static void HandleOperationFail(MapRegionError error)
        {
            var previousStatus = Status;
            Status = MapRegionDownloadStatus.Error;
            switch (previousStatus)
            {
                case MapRegionDownloadStatus.StartingMapDownload:
                    Status = MapRegionDownloadStatus.GotMapList;
                    break;
                case MapRegionDownloadStatus.MapDownloading:
                    Status = MapRegionDownloadStatus.PausedMapDownload;
                    break;
                case MapRegionDownloadStatus.PausingMapDownload:
                    Status = MapRegionDownloadStatus.PausedMapDownload;
                    break;
            }
            if (error == MapRegionError.MapRegionError_MetaDataNotReady)
            {
                // One-shot timer: the first check runs after 500 ms, and a period of -1 stops it
                // from repeating. The returned task is not observed.
                Timer timer = new Timer((state) =>
                {
                    CheckDownloadableMapRegions();
                }); timer.Change(500, -1);
            }

        }


        /// <summary>
        /// Logs the request first. A region id that matches no case is reported as Western US. Then
        /// the same blocking request pattern as CheckDownloadableMapRegions is used.
        /// </summary>
        public static Task<MapRegionOperationResult> StartDownloadMapRegion(string regionId)
        {
            switch (regionId)
            {
                case RegionIdWesternUS:
                    Kontagent.CustomEvent("HybridMap_WesternUS_download", "HybridMap", 1);
                    MISLogService.ReportMapDownload(MISLogType.MISLogType_MapDownloadRequest, MisAttrUSWestern);
                    break;
                case RegionIdCentralUS:
                    Kontagent.CustomEvent("HybridMap_CentralUS_download", "HybridMap", 1);
                    MISLogService.ReportMapDownload(MISLogType.MISLogType_MapDownloadRequest, MisAttrUSCentral);
                    break;
                case RegionIdEasternUS:
                    Kontagent.CustomEvent("HybridMap_EasternUS_download", "HybridMap", 1);
                    MISLogService.ReportMapDownload(MISLogType.MISLogType_MapDownloadRequest, MisAttrUSEastern);
                    break;
                default:
                    Kontagent.CustomEvent("HybridMap_WesternUS_download", "HybridMap", 1);
                    MISLogService.ReportMapDownload(MISLogType.MISLogType_MapDownloadRequest, MisAttrUSWestern);
                    break;
            }

            // The Status set here is usually replaced by the refresh below before the success or
            // failure handler reads it.
            Status = MapRegionDownloadStatus.StartingMapDownload;
            var task = new Task<MapRegionOperationResult>(() =>
            {
                MapRegionOperationResult result = null;
                var done = new ManualResetEventSlim(false);
                EventHandler<MapRegionOperationResult> gotResult = null;
                gotResult = (sender, arg) =>
                {
                    _helper.StartRegionDownloadResponse -= gotResult;
                    _helper.StartRegionDownloadError -= gotResult;
                    result = arg;
                    done.Set();
                };
                _helper.StartRegionDownloadResponse += gotResult;
                _helper.StartRegionDownloadError += gotResult;
                _helper.StartDownloadRegion(regionId);

                done.Wait();

                // Blocks until the list refresh ends. The success or failure handler runs
                // afterwards, so its Status wins over the one the refresh set.
                var checkregionTask = CheckDownloadableMapRegions();
                checkregionTask.Wait();

                if (result.IsSuccessful)
                    HandleOperationSuccess(MapOperation.START_MAP_DOWNLOAD);
                else
                {
                    var errorCode = (MapRegionError)Enum.Parse(typeof(MapRegionError), result.Error.Id);
                    result.ErrorCode = errorCode;
                    HandleOperationFail(errorCode);
                }
                return result;
            });
            task.Start();
            return task;
        }

        /// <summary>
        /// No analytics are sent for a pause. Otherwise the pattern is the same as
        /// StartDownloadMapRegion.
        /// </summary>
        public static Task<MapRegionOperationResult> PauseDownloadMapRegion(string regionId)
        {
            Status = MapRegionDownloadStatus.PausingMapDownload;
            var task = new Task<MapRegionOperationResult>(() =>
            {
                MapRegionOperationResult result = null;
                var done = new ManualResetEventSlim(false);
                EventHandler<MapRegionOperationResult> gotResult = null;
                gotResult = (sender, arg) =>
                {
                    _helper.PauseRegionDownloadResponse -= gotResult;
                    _helper.PauseRegionDownloadError -= gotResult;
                    result = arg;
                    done.Set();
                };
                _helper.PauseRegionDownloadResponse += gotResult;
                _helper.PauseRegionDownloadError += gotResult;
                _helper.PauseDownloadRegion(regionId);

                done.Wait();

                var checkregionTask = CheckDownloadableMapRegions();
                checkregionTask.Wait();

                // Holds the pool thread, so the task finishes at least three seconds after the
                // refresh, with the final Status applied last.
                System.Threading.Thread.Sleep(3000);

                if (result.IsSuccessful)
                    HandleOperationSuccess(MapOperation.PAUSE_MAP_DOWNLOAD);
                else
                {
                    var errorCode = (MapRegionError)Enum.Parse(typeof(MapRegionError), result.Error.Id);
                    result.ErrorCode = errorCode;
                    HandleOperationFail(errorCode);
                }
                return result;
            });
            task.Start();
            return task;
        }

        /// <summary>
        /// Cancel follows the pause pattern, including the three-second hold. On success Status
        /// ends as StoppedMapDownload.
        /// </summary>
        public static Task<MapRegionOperationResult> CancelDownloadMapRegion(string regionId)
        {
            Status = MapRegionDownloadStatus.StopingMapDownload;
            var task = new Task<MapRegionOperationResult>(() =>
            {
                MapRegionOperationResult result = null;
                var done = new ManualResetEventSlim(false);
                EventHandler<MapRegionOperationResult> gotResult = null;
                gotResult = (sender, arg) =>
                {
                    _helper.CancelRegionDownloadResponse -= gotResult;
                    _helper.CancelRegionDownloadError -= gotResult;
                    result = arg;
                    done.Set();
                };
                _helper.CancelRegionDownloadResponse += gotResult;
                _helper.CancelRegionDownloadError += gotResult;
                _helper.CancelDownloadRegion(regionId);

                done.Wait();

                var checkregionTask = CheckDownloadableMapRegions();
                checkregionTask.Wait();
                System.Threading.Thread.Sleep(3000);

                if (result.IsSuccessful)
                    HandleOperationSuccess(MapOperation.STOP_MAP_DOWNLOAD);
                else
                {
                    var errorCode = (MapRegionError)Enum.Parse(typeof(MapRegionError), result.Error.Id);
                    result.ErrorCode = errorCode;
                    HandleOperationFail(errorCode);
                }
                return result;
            });
            task.Start();
            return task;
        }

        /// <summary>
        /// Sends only a Kontagent delete event, with no MISLogService report. A region id that
        /// matches no case is logged as Western US.
        /// </summary>
        public static Task<MapRegionOperationResult> DeleteDownloadedMapRegion(string regionId)
        {
            switch (regionId)
            {
                case RegionIdWesternUS:
                    Kontagent.CustomEvent("HybridMap_WesternUS_delete", "HybridMap", 1);
                    break;
                case RegionIdCentralUS:
                    Kontagent.CustomEvent("HybridMap_CentralUS_delete", "HybridMap", 1);
                    break;
                case RegionIdEasternUS:
                    Kontagent.CustomEvent("HybridMap_EasernUS_delete", "HybridMap", 1);
                    break;
                default:
                    Kontagent.CustomEvent("HybridMap_WesternUS_delete", "HybridMap", 1);
                    break;
            }

            Status = MapRegionDownloadStatus.DeletingMapDownload;
            var task = new Task<MapRegionOperationResult>(() =>
            {
                MapRegionOperationResult result = null;
                var done = new ManualResetEventSlim(false);
                EventHandler<MapRegionOperationResult> gotResult = null;
                gotResult = (sender, arg) =>
                {
                    _helper.DeleteRegionResponse -= gotResult;
                    _helper.DeleteRegionError -= gotResult;
                    result = arg;
                    done.Set();
                };
                _helper.DeleteRegionResponse += gotResult;
                _helper.DeleteRegionError += gotResult;
                _helper.DeleteDownloadedRegion(regionId);

                done.Wait();

                var checkregionTask = CheckDownloadableMapRegions();
                checkregionTask.Wait();
                // The hold here is five seconds, longer than for pause and cancel. Callers
                // awaiting a delete wait at least that long after the refresh.
                System.Threading.Thread.Sleep(5000);

                if (result.IsSuccessful)
                    HandleOperationSuccess(MapOperation.DELETE_MAP_DOWNLOAD);
                else
                {
                    var errorCode = (MapRegionError)Enum.Parse(typeof(MapRegionError), result.Error.Id);
                    result.ErrorCode = errorCode;
                    HandleOperationFail(errorCode);
                }
                return result;
            });
            task.Start();
            return task;
        }
    }

}
