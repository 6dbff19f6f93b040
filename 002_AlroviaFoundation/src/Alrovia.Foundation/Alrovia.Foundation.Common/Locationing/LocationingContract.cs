using System.Device.Location;

namespace Alrovia.Foundation.Locationing {
    public delegate bool LookupUserPermission();
    public enum LocationingPermission { UserPermission, SystemPermission, None };
    public enum LocationingStatus { NotInitialized, Initializing, ReadyGood, ReadyWeak, NoData, PermissionsDenied, UnKnown };
}
