// Stands in for the native navigation engine's map download: the regions come from the back end (ServerClient);
// a region downloads by reporting its progress in steps to 100%; pause, cancel and delete change its state, which the
// engine keeps on the phone (its isolated store) across starts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using Tn.NavSdk.Events.CX;

namespace Tn.NavSdk.Services.CX
{
    public interface MapDownloadListener
    {
        void onCancelMapRegionDownloadError(CancelMapRegionDownloadError cxEvent);
        void onCancelMapRegionDownloadStatus(CancelMapRegionDownloadStatus cxEvent);
        void onDeleteMapRegionError(DeleteMapRegionError cxEvent);
        void onDeleteMapRegionStatus(DeleteMapRegionStatus cxEvent);
        void onDownloadableMapRegionsError(DownloadableMapRegionsError cxEvent);
        void onDownloadableMapRegionsResponse(DownloadableMapRegionsResponse cxEvent);
        void onDownloadedMapRegionStatusChangeNotification(DownloadedMapRegionStatusChangeNotification cxEvent);
        void onMapRegionDownloadProgress(MapRegionDownloadProgress cxEvent);
        void onPauseMapRegionDownloadError(PauseMapRegionDownloadError cxEvent);
        void onPauseMapRegionDownloadStatus(PauseMapRegionDownloadStatus cxEvent);
        void onStartMapRegionDownloadError(StartMapRegionDownloadError cxEvent);
        void onStartMapRegionDownloadStatus(StartMapRegionDownloadStatus cxEvent);
    }

    public static class MapDownloadServiceProxy
    {
        // Percent a region gains at each engine tick while it downloads.
        internal const int PercentPerStep = 25;

        private const int UnknownError = (int)MapRegionErrorCode.UNKNOWN_ERROR_CODE;

        // The regions' state in the phone's store, one region a line: id|percent downloaded|fully downloaded.
        private const string StateFile = "__MapRegions";

        private static readonly Listeners<MapDownloadListener> _listeners = new Listeners<MapDownloadListener>();

        // Regions by id, and the download run of each (a new run stops the steps of the old one); engine thread only.
        private static readonly Dictionary<string, MapRegionInfo> _regions = new Dictionary<string, MapRegionInfo>();
        private static readonly Dictionary<string, int> _runs = new Dictionary<string, int>();

        public static void addListener(MapDownloadListener listener)
        {
            _listeners.Add(listener);
        }

        public static void removeListener(MapDownloadListener listener)
        {
            _listeners.Remove(listener);
        }

        public static void downloadableMapRegions(DownloadableMapRegionsRequest request)
        {
            Engine.Background(() =>
            {
                List<MapRegionInfo> found;
                try
                {
                    found = ServerClient.MapRegions();
                }
                catch (Exception e)
                {
                    _listeners.Raise(l => l.onDownloadableMapRegionsError(CxError.Make<DownloadableMapRegionsError>(UnknownError, e.Message)));
                    return;
                }
                Engine.Post(() =>
                {
                    DownloadableMapRegionsResponse response = new DownloadableMapRegionsResponse();
                    foreach (MapRegionInfo region in found)
                    {
                        if (region.RegionId == null)
                        {
                            continue;
                        }
                        MapRegionInfo known;
                        if (_regions.TryGetValue(region.RegionId, out known))
                        {
                            known.RegionDisplayName = region.RegionDisplayName;
                            known.Description = region.Description;
                            known.RegionSizeInBytes = region.RegionSizeInBytes;
                        }
                        else
                        {
                            _regions[region.RegionId] = known = region;
                            Load(known);
                        }
                        response.Regions.Add(known.Copy());
                    }
                    _listeners.Raise(l => l.onDownloadableMapRegionsResponse(response));
                });
            });
        }

        public static void startMapRegionDownload(StartMapRegionDownloadRequest request)
        {
            Change(request, region =>
            {
                region.CurrentlyScheduledForDownload = true;
                int run = NewRun(region);
                Engine.PostAfter(Engine.TickMilliseconds, () => Step(region, run));
                _listeners.Raise(l => l.onStartMapRegionDownloadStatus(new StartMapRegionDownloadStatus { RegionId = region.RegionId }));
            },
            text => _listeners.Raise(l => l.onStartMapRegionDownloadError(CxError.Make<StartMapRegionDownloadError>(UnknownError, text))));
        }

        public static void pauseMapRegionDownload(PauseMapRegionDownloadRequest request)
        {
            Change(request, region =>
            {
                region.CurrentlyScheduledForDownload = false;
                NewRun(region);
                _listeners.Raise(l => l.onPauseMapRegionDownloadStatus(new PauseMapRegionDownloadStatus { RegionId = region.RegionId }));
            },
            text => _listeners.Raise(l => l.onPauseMapRegionDownloadError(CxError.Make<PauseMapRegionDownloadError>(UnknownError, text))));
        }

        public static void cancelMapRegionDownload(CancelMapRegionDownloadRequest request)
        {
            Change(request, region =>
            {
                region.CurrentlyScheduledForDownload = false;
                if (!region.FullyDownloaded)
                {
                    region.PercentDownloaded = 0;
                }
                NewRun(region);
                _listeners.Raise(l => l.onCancelMapRegionDownloadStatus(new CancelMapRegionDownloadStatus { RegionId = region.RegionId }));
            },
            text => _listeners.Raise(l => l.onCancelMapRegionDownloadError(CxError.Make<CancelMapRegionDownloadError>(UnknownError, text))));
        }

        public static void deleteMapRegion(DeleteMapRegionRequest request)
        {
            Change(request, region =>
            {
                region.CurrentlyScheduledForDownload = false;
                region.FullyDownloaded = false;
                region.PercentDownloaded = 0;
                NewRun(region);
                _listeners.Raise(l => l.onDeleteMapRegionStatus(new DeleteMapRegionStatus { RegionId = region.RegionId }));
            },
            text => _listeners.Raise(l => l.onDeleteMapRegionError(CxError.Make<DeleteMapRegionError>(UnknownError, text))));
        }

        private static void Change(MapRegionRequest request, Action<MapRegionInfo> change, Action<string> fail)
        {
            Engine.Post(() =>
            {
                MapRegionInfo region;
                if (request.RegionId != null && _regions.TryGetValue(request.RegionId, out region))
                {
                    change(region);
                    Save();
                }
                else
                {
                    fail("No map region " + request.RegionId);
                }
            });
        }

        private static int NewRun(MapRegionInfo region)
        {
            int run;
            _runs.TryGetValue(region.RegionId, out run);
            _runs[region.RegionId] = ++run;
            return run;
        }

        private static void Step(MapRegionInfo region, int run)
        {
            if (_runs[region.RegionId] != run || !region.CurrentlyScheduledForDownload)
            {
                return;
            }
            region.PercentDownloaded = Math.Min(100, region.PercentDownloaded + PercentPerStep);
            if (region.PercentDownloaded >= 100)
            {
                region.FullyDownloaded = true;
                region.CurrentlyScheduledForDownload = false;
            }
            else
            {
                Engine.PostAfter(Engine.TickMilliseconds, () => Step(region, run));
            }
            MapRegionDownloadProgress progress = new MapRegionDownloadProgress
            {
                RegionId = region.RegionId,
                PercentDownloaded = region.PercentDownloaded,
                CurrentBytesPerSecond = (int)Math.Min(int.MaxValue, region.RegionSizeInBytes * PercentPerStep / 100 * 1000 / Engine.TickMilliseconds),
                StatusCode = MapRegionErrorCode.NO_ERROR
            };
            _listeners.Raise(l => l.onMapRegionDownloadProgress(progress));
            Save();
        }

        // A region downloaded or paused in an earlier start: as it was left (a download under way is paused).
        private static void Load(MapRegionInfo region)
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!store.FileExists(StateFile))
                {
                    return;
                }
                using (StreamReader reader = new StreamReader(store.OpenFile(StateFile, FileMode.Open, FileAccess.Read)))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        string[] fields = line.Split('|');
                        if (fields[0] == region.RegionId)
                        {
                            region.PercentDownloaded = float.Parse(fields[1], CultureInfo.InvariantCulture);
                            region.FullyDownloaded = bool.Parse(fields[2]);
                        }
                    }
                }
            }
        }

        private static void Save()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            using (StreamWriter writer = new StreamWriter(store.CreateFile(StateFile)))
            {
                foreach (MapRegionInfo region in _regions.Values)
                {
                    writer.WriteLine(region.RegionId + "|" + region.PercentDownloaded.ToString(CultureInfo.InvariantCulture) + "|" + region.FullyDownloaded);
                }
            }
        }
    }
}
