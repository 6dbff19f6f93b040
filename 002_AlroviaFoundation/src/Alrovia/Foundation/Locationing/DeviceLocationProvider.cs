/*
 * Feeds the LocationProvider base from a high-accuracy GeoCoordinateWatcher: Start creates and
 * subscribes the watcher, the two handlers map its statuses and positions onto the base class's
 * events, and Stop unsubscribes and disposes it. The _watcher field is both the running flag and
 * the identity the handlers compare with sender, so events from a watcher that was already stopped
 * are dropped.
 */
using System;
using System.Device.Location;

namespace Alrovia.Foundation.Locationing
{
    /// <summary>
    /// The phone's own position, from its GeoCoordinateWatcher
    /// </summary>
    public class DeviceLocationProvider : LocationProvider
    {
        private GeoCoordinateWatcher _watcher = null;

        public override void Start()
        {
            // A second Start while running does nothing, so only one watcher exists at a time.
            if (_watcher != null)
            {
                return;
            }

            _watcher = new GeoCoordinateWatcher(GeoPositionAccuracy.High);
            _watcher.StatusChanged += OnWatcherStatusChanged;
            _watcher.PositionChanged += OnWatcherPositionChanged;
            // Initializing is raised before the watcher starts, so listeners see it before any
            // event from the watcher.
            OnStatusChanged(LocationingStatus.Initializing);
            _watcher.Start();
        }

        public override void Stop()
        {
            if (_watcher != null)
            {
                GeoCoordinateWatcher watcher = _watcher;
                // The field is cleared before unsubscribing, so a handler already running sees
                // sender != _watcher and drops its event.
                _watcher = null;
                watcher.StatusChanged -= OnWatcherStatusChanged;
                watcher.PositionChanged -= OnWatcherPositionChanged;
                watcher.Stop();
                watcher.Dispose();
            }
            // Stopped is raised even when no watcher was running.
            OnStatusChanged(LocationingStatus.Stopped);
        }

        private void OnWatcherStatusChanged(object sender, GeoPositionStatusChangedEventArgs e)
        {
            if (sender != _watcher)
            {
                return;
            }

            // The watcher's Ready status has no case here; Active comes from the first position
            // instead.
            switch (e.Status)
            {
                case GeoPositionStatus.Disabled:
                    OnStatusChanged(LocationingStatus.LocationServiceNotFound, LocationingPermission.DeviceLocationSetting);
                    break;
                case GeoPositionStatus.NoData:
                    OnStatusChanged(LocationingStatus.Suspended);
                    break;
                case GeoPositionStatus.Initializing:
                    OnStatusChanged(LocationingStatus.Initializing);
                    break;
            }
        }

        private void OnWatcherPositionChanged(object sender, GeoPositionChangedEventArgs<GeoCoordinate> e)
        {
            // Missing or unknown locations are dropped and leave LastKnown unchanged.
            if (sender != _watcher || e.Position == null || e.Position.Location == null || e.Position.Location.IsUnknown)
            {
                return;
            }

            // Example: after Initializing, the first fix raises OK and then Active; later fixes
            // raise only LocationUpdated because Status is already Active.
            if (Status != LocationingStatus.Active)
            {
                OnStatusChanged(LocationingStatus.OK); // a fix came (the pages' OnGotGPS), and fixes keep coming
                OnStatusChanged(LocationingStatus.Active);
            }
            OnLocationUpdated(e.Position);
        }
    }
}
