// Stand-in for Microsoft.Phone.Net.NetworkInformation, the phone's network status API:
// the machine's own network interfaces answer for the phone's radios.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;

namespace Microsoft.Phone.Net.NetworkInformation
{
    public enum NetworkSelectionCharacteristics { Cellular, NonCellular }
    public enum ConnectState { Disconnected, Connected }
    public enum NetworkInterfaceSubType { Unknown, Cellular_GPRS, Cellular_1XRTT, Cellular_EVDO, Cellular_EDGE, Cellular_3G, Cellular_HSPA, Cellular_EVDV, Cellular_LTE, Cellular_EHRPD, WiFi, Desktop_PassThru }
    public enum NetworkNotificationType { InterfaceConnected, InterfaceDisconnected, CharacteristicUpdate }

    public class NetworkInterfaceInfo
    {
        public string InterfaceName { get; set; }
        public ConnectState InterfaceState { get; set; }
        public NetworkInterfaceSubType InterfaceSubtype { get; set; }
    }

    public class NetworkNotificationEventArgs : EventArgs
    {
        public NetworkNotificationType NotificationType { get; set; }
        public NetworkInterfaceInfo NetworkInterface { get; set; }
    }

    /// <summary>The device's network interfaces; wired interfaces of this machine count as Wi-Fi.</summary>
    public class NetworkInterfaceList : IEnumerable<NetworkInterfaceInfo>
    {
        private readonly List<NetworkInterfaceInfo> _items;

        public NetworkInterfaceList()
        {
            // Every interface that is not loopback is reported as WiFi, whatever its kind, where
            // the phone gives each interface's real subtype.
            _items = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(n => new NetworkInterfaceInfo
                {
                    InterfaceName = n.Name,
                    InterfaceState = n.OperationalStatus == OperationalStatus.Up ? ConnectState.Connected : ConnectState.Disconnected,
                    InterfaceSubtype = NetworkInterfaceSubType.WiFi
                }).ToList();
        }

        public NetworkInterfaceInfo Current { get { return _items.FirstOrDefault(i => i.InterfaceState == ConnectState.Connected); } }

        public IEnumerator<NetworkInterfaceInfo> GetEnumerator() { return _items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public static class DeviceNetworkInformation
    {
        public static event EventHandler<NetworkNotificationEventArgs> NetworkAvailabilityChanged;

        static DeviceNetworkInformation()
        {
            NetworkChange.NetworkAvailabilityChanged += (s, e) =>
            {
                var handler = NetworkAvailabilityChanged;
                // Events here carry no interface (NetworkInterface stays null) and a null sender,
                // unlike the phone, which names the interface that changed; CharacteristicUpdate
                // is never raised.
                if (handler != null) handler(null, new NetworkNotificationEventArgs
                {
                    NotificationType = e.IsAvailable ? NetworkNotificationType.InterfaceConnected : NetworkNotificationType.InterfaceDisconnected
                });
            };
        }

        /// <summary>The stand-in phone has no cellular radio.</summary>
        public static bool IsCellularDataEnabled { get { return false; } }
        public static bool IsCellularDataRoamingEnabled { get { return false; } }
        public static bool IsWiFiEnabled { get { return new NetworkInterfaceList().Current != null; } }
        /// <summary>The back-end stand-in runs on this machine, so loopback always reaches it.</summary>
        public static bool IsNetworkAvailable { get { return true; } }
        /// <summary>
        /// Fixed empty, where the phone gives the mobile operator's name.
        /// </summary>
        public static string CellularMobileOperator { get { return string.Empty; } }
    }

    public static class WebRequestExtensions
    {
        /// <summary>Network selection is the phone's; this machine sends every request the same way.</summary>
        public static void SetNetworkPreference(this WebRequest request, NetworkSelectionCharacteristics preference) { }
    }
}
