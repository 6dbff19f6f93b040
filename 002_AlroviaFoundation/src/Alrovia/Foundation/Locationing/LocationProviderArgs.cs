/*
 * Carries the position that OnLocationUpdated also stores as LastKnown.
 */
using System;
using System.Device.Location;

namespace Alrovia.Foundation.Locationing
{
    public class LocationProviderArgs : EventArgs
    {
        public GeoPosition<GeoCoordinate> GpsPosition { get; set; }
    }
}
