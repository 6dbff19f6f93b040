/*
 * Declares the shared locationing vocabulary: a parameterless delegate that answers with a bool
 * whether permission is granted, the kinds of permission involved, and the status values
 * locationing can report.
 */
using System.Device.Location;

namespace Alrovia.Foundation.Locationing {
    public delegate bool LookupUserPermission();
    public enum LocationingPermission { UserPermission, SystemPermission, None, DeviceLocationSetting };
    public enum LocationingStatus { NotInitialized, Initializing, ReadyGood, ReadyWeak, NoData, PermissionsDenied, UnKnown,
        Stopped, OK, OldBestAvailable, Suspended, LocationServiceNotFound, DeviceLocationDisabled, Ready, Active, Valid, ValidRefreshed,
        InvalidNeverValid, InvalidRecentlyInvalid, InvalidRecentlyValid, NoFix, FixTimeOut, OutOfService, Unavailable, Close, Disable };
}
