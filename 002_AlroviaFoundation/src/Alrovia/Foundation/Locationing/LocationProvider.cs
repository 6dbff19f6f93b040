using System;
using System.Device.Location;

namespace Alrovia.Foundation.Locationing
{
    /// <summary>
    /// Where the device is: the last position known, the locationing status, and events when they change.
    /// Default is the provider the application chose at start.
    /// Status: Ready until started (ready to start), Active while fixes come, Stopped once stopped.
    /// </summary>
    public abstract class LocationProvider
    {
        public static LocationProvider Default { get; set; }

        public event EventHandler<LocationProviderArgs> LocationUpdated;
        public event EventHandler<LocationingStatusArgs> StatusChanged;

        /// <summary>
        /// The last position known; its Location is unknown until a first fix
        /// </summary>
        public GeoPosition<GeoCoordinate> LastKnown { get; protected set; }

        public LocationingStatus Status { get; protected set; }

        protected LocationProvider()
        {
            LastKnown = new GeoPosition<GeoCoordinate>(DateTimeOffset.MinValue, new GeoCoordinate());
            Status = LocationingStatus.Ready;
        }

        public abstract void Start();
        public abstract void Stop();

        protected void OnStatusChanged(LocationingStatus status, LocationingPermission requiresPermissions = LocationingPermission.None)
        {
            Status = status;
            EventHandler<LocationingStatusArgs> handler = StatusChanged;
            if (handler != null)
            {
                handler(this, new LocationingStatusArgs() { Status = status, RequiresPermissions = requiresPermissions });
            }
        }

        protected void OnLocationUpdated(GeoPosition<GeoCoordinate> position)
        {
            LastKnown = position;
            EventHandler<LocationProviderArgs> handler = LocationUpdated;
            if (handler != null)
            {
                handler(this, new LocationProviderArgs() { GpsPosition = position });
            }
        }
    }
}
