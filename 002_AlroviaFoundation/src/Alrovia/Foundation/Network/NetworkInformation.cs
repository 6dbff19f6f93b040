/*
 * Exposes the platform's DeviceNetworkInformation settings as static properties and re-raises its
 * availability-change event on the UI dispatcher. The static constructor subscribes once, on first
 * use of any member of the class, including adding a handler. Each notification is posted with
 * BeginInvoke, so handlers run later on the dispatcher thread and receive a null sender.
 * FlushNetworkStatus posts the same notification by hand with null event arguments, so handlers
 * must accept null.
 */
using System;
using System.Windows;
using Microsoft.Phone.Net.NetworkInformation;

namespace Alrovia.Foundation.Network
{
    public static class NetworkInformation
    {
        public static event EventHandler<NetworkNotificationEventArgs> NetworkAvailabilityChanged;

        static NetworkInformation()
        {
            DeviceNetworkInformation.NetworkAvailabilityChanged +=
                new EventHandler<NetworkNotificationEventArgs>(OnNetworkAvailabilityChanged);
        }

        public static void FlushNetworkStatus()
        {            
            // Handlers receive null arguments from this call, so they must read the current state
            // from the properties.
            OnNetworkAvailabilityChanged(null, null);
        }

        private static void OnNetworkAvailabilityChanged(object sender, NetworkNotificationEventArgs e)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                // Subscribers are checked when the posted delegate runs, not when the change is
                // reported.
                if (NetworkAvailabilityChanged != null)
                    NetworkAvailabilityChanged(null, e);
            });
        }

        public static bool IsNetworkEnabled 
        {
            // True when cellular data or Wi-Fi is switched on, even when neither has a connection;
            // IsNetworkAvailable reports actual availability.
            get { return DeviceNetworkInformation.IsCellularDataEnabled || DeviceNetworkInformation.IsWiFiEnabled; }
        }

        public static bool IsNetworkAvailable 
        {
            get { return DeviceNetworkInformation.IsNetworkAvailable; }
        }

        public static bool IsWiFiEnabled
        {
            get { return DeviceNetworkInformation.IsWiFiEnabled; }
        }

        public static bool IsCellularDataEnabled
        {
            get { return DeviceNetworkInformation.IsCellularDataEnabled; }
        }

        public static bool IsCellularDataRoamingEnabled
        {
            get { return DeviceNetworkInformation.IsCellularDataRoamingEnabled; }
        }

        /// <summary>
        /// This connection limit is valid while you used the system.net namespace. 
        /// This issue js limited the scalability of .NET applications that connect to the Internet through the 
        /// System.Net namespace classes HttpWebRequest, ServicePoint, and WebRequest. All instances of 
        /// ServicePoint created are limited to a maximum of two connections.
        /// </summary>
        public static int ServicePointConnectionLimit { get { return Int32.MaxValue; } }
        public static string CellularMobileOperator { get { return DeviceNetworkInformation.CellularMobileOperator;} }

        /// <summary>
        /// Only ever sets the flags to true, so callers must pass them in as false. The list's
        /// Current value is read on the first pass of the loop, and the second flag depends on it.
        /// An empty list leaves both flags unchanged.
        /// </summary>
        public static void GetWiFiStatus(ref bool isWiFiConnected, ref bool isWiFiCurrentConnection)
        {
            NetworkInterfaceList list = new NetworkInterfaceList();
            NetworkInterfaceInfo current = null;
            foreach (var item in list)
            {
                if (current == null)
                {
                    current = list.Current;
                }

                if (item.InterfaceState == ConnectState.Connected &&
                    item.InterfaceSubtype == NetworkInterfaceSubType.WiFi)
                {
                    isWiFiConnected = true;
                }
            }

            if (current != null &&
                current.InterfaceState == ConnectState.Connected &&
                current.InterfaceSubtype == NetworkInterfaceSubType.WiFi)
            {
                isWiFiCurrentConnection = true;
            }
        }
    }
}
