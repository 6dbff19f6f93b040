/*
 * Answers network and Wi-Fi queries from the navigation SDK by implementing its SystemListener
 * callbacks and pushing the phone's current state back through SystemServiceProxy. Network
 * availability is reported on request and, once the SDK registers for updates, on each
 * NetworkAvailabilityChanged event. Wi-Fi state lives in static fields shared by all instances, so
 * UpdateBSSID sends a BSSID notification only on its first call or when the Wi-Fi-enabled state
 * changes while the map is ready.
 */
namespace Alrovia.Service
{
    using System;
    using System.Collections.ObjectModel;
    using Alrovia.Foundation.Network;
    using Alrovia.Service.Map;
    using Tn.NavSdk.Events.CX;
    using Tn.NavSdk.Events.APP;
    using Tn.NavSdk.Services.CX;
    using Microsoft.Phone.Net.NetworkInformation;

    public class SystemHelper : Tn.NavSdk.Services.CX.SystemListener
    {
        public ObservableCollection<String> NetworkInterfaces { get; set; }

        public SystemHelper()
        {
            NetworkInterfaces = new ObservableCollection<string>();
        }

        public void onDataConnectionStatusUpdate(DataConnectionStatusUpdate cxEvent)
        {
            bool connected = cxEvent.getConnected();
        }

        public void onGetBSSID(GetBSSID cxEvent)
        {
            UpdateBSSID();
        }

        /// <summary>
        /// Static cache of the Wi-Fi-enabled state from the last notification, plus whether the
        /// initial notification has been sent.
        /// </summary>
        private static bool _isWiFiConnected = false;
        private static bool _isInitialized = false;

        public static void UpdateBSSID()
        {            
            // The first call sends a request with no BSSID set and does not read Wi-Fi status.
            if (!_isInitialized)
            {
                // Get initial status of wifi
                BSSIDNotifyRequest bssidReq = new BSSIDNotifyRequest();
                SystemServiceProxy.bSSIDNotify(bssidReq);

                _isInitialized = true;
            }
            else if (_isInitialized && MapHelper.IsMapReady)
            {
                bool isWiFiEnabled = false;
                bool isWiFiConnected = false;
                NetworkInformation.GetWiFiStatus(ref isWiFiEnabled, ref isWiFiConnected);

                // Example: with the cache false and Wi-Fi now enabled, BSSID "WiFi" is sent and
                // the cache becomes true; a later call while still enabled sends nothing; turning
                // Wi-Fi off sends a request with no BSSID.
                if (isWiFiEnabled != _isWiFiConnected)
                {
                    _isWiFiConnected = isWiFiEnabled;

                    BSSIDNotifyRequest bssidReq = new BSSIDNotifyRequest();

                    if (_isWiFiConnected)
                    {
                        bssidReq.setBssid("WiFi");
                    }

                    SystemServiceProxy.bSSIDNotify(bssidReq);
                }
            }
        }

        public void onGetNetworkStatus(GetNetworkStatus cxEvent)
        {
            NotifyNetworkStatusToNavSDK(NetworkInformation.IsNetworkAvailable);
        }

        public void onRegisterNetworkStatusUpdate(RegisterNetworkStatusUpdate cxEvent)
        {
            if (cxEvent.getRegisterForUpdates())
            {
                // Removing before adding keeps a single subscription when the SDK registers more
                // than once, since removing an absent handler does nothing; a false registration
                // leaves any existing subscription in place.
                NetworkInformation.NetworkAvailabilityChanged -= new EventHandler<NetworkNotificationEventArgs>(OnNetworkAvailabilityChanged);
                NetworkInformation.NetworkAvailabilityChanged += new EventHandler<NetworkNotificationEventArgs>(OnNetworkAvailabilityChanged);
            }
        }

        void OnNetworkAvailabilityChanged(object sender, NetworkNotificationEventArgs e)
        {
            bool isChanged = false;
            if (e != null)
            {
                // Only CharacteristicUpdate counts as a network type change; null arguments and
                // other notification types report false.
                isChanged = (e.NotificationType == NetworkNotificationType.CharacteristicUpdate);
            }
            
            NotifyNetworkChangedToNavSDK(NetworkInformation.IsNetworkAvailable, isChanged);
            UpdateBSSID();
        }

        static void NotifyNetworkStatusToNavSDK(bool isEnable)
        {
            NetworkStatusNotifyRequest nsNotifyReq = new NetworkStatusNotifyRequest();
            nsNotifyReq.setStatus(isEnable ? NetworkStatus.Enable : NetworkStatus.Disable);
            SystemServiceProxy.networkStatusNotify(nsNotifyReq);
        }

        static void NotifyNetworkChangedToNavSDK(bool isConnected, bool isChanged = false)
        {
            OnNetworkStatusChangedRequest onNetworkStatusChangedReq = new OnNetworkStatusChangedRequest();
            onNetworkStatusChangedReq.setStatus(isConnected ? NetworkStatus.Enable : NetworkStatus.Disable);
            onNetworkStatusChangedReq.setNetworkTypeChanged(isChanged);
            SystemServiceProxy.onNetworkStatusChanged(onNetworkStatusChangedReq);
        }
    }
}
