// Stand-in for Microsoft.Phone.Info.DeviceExtendedProperties: the phone's device properties,
// answered from this machine.
using System;
using System.Collections.Generic;

namespace Microsoft.Phone.Info
{
    public static class DeviceExtendedProperties
    {
        /// <summary>
        /// DeviceUniqueId here is the machine name's UTF-8 bytes, not the phone's 20-byte id.
        /// </summary>
        private static readonly Dictionary<string, object> _values = new Dictionary<string, object>
        {
            { "DeviceManufacturer", "Stand-in" },
            { "DeviceName", Environment.MachineName },
            { "DeviceFirmwareVersion", Environment.OSVersion.VersionString },
            { "DeviceUniqueId", System.Text.Encoding.UTF8.GetBytes(Environment.MachineName) },
        };

        public static bool TryGetValue(string propertyName, out object propertyValue)
        {
            return _values.TryGetValue(propertyName, out propertyValue);
        }

        public static object GetValue(string propertyName)
        {
            object value;
            if (!TryGetValue(propertyName, out value)) throw new ArgumentOutOfRangeException(propertyName);
            return value;
        }
    }
}
