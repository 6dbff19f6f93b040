using System;

namespace Alrovia.Foundation.Locationing
{
    public class LocationingStatusArgs : EventArgs
    {
        public LocationingStatus Status { get; set; }

        /// <summary>
        /// What the user must allow for locationing to work (DeviceLocationSetting when the phone's location is off)
        /// </summary>
        public LocationingPermission RequiresPermissions { get; set; }

        public LocationingStatusArgs()
        {
            Status = LocationingStatus.UnKnown;
            RequiresPermissions = LocationingPermission.None;
        }
    }
}
