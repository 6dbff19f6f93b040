/*
 * Carries the Address found by a reverse geocoding operation on top of the base operation status.
 */
using System.Device.Location;
using Alrovia.Foundation.Primitives;

namespace Alrovia.Service.Addressing
{
    public class ReverseGeocodingResult : AsyncOperationResult
    {
        public Address Result { get; set; }
    }
}
