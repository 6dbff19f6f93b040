/*
 * Acts as a LocationProvider whose position never moves: Start raises OK, then Active, then one
 * LocationUpdated at DefaultLat and DefaultLon, and Stop raises Stopped. The coordinates must be
 * set before Start, since later changes are not reported.
 */
using System;
using System.Device.Location;

namespace Alrovia.Foundation.Locationing
{
    /// <summary>
    /// A fixed position (DefaultLat, DefaultLon), for a device without locationing
    /// </summary>
    public class FixPointLocationProvider : LocationProvider
    {
        public double DefaultLat { get; set; }
        public double DefaultLon { get; set; }

        public override void Start()
        {
            OnStatusChanged(LocationingStatus.OK);
            OnStatusChanged(LocationingStatus.Active);
            OnLocationUpdated(new GeoPosition<GeoCoordinate>(DateTimeOffset.Now, new GeoCoordinate(DefaultLat, DefaultLon)));
        }

        public override void Stop()
        {
            OnStatusChanged(LocationingStatus.Stopped);
        }
    }
}
