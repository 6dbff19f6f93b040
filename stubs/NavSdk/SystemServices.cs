// Stands in for the native navigation engine's system services: network, sensors, lifecycle, user profile,
// service locator and location.
using System.Collections.Generic;
using Tn.NavSdk.Events.APP;
using Tn.NavSdk.Events.CX;

namespace Tn.NavSdk.Services.CX
{
    public interface SystemListener
    {
        void onDataConnectionStatusUpdate(DataConnectionStatusUpdate cxEvent);
        void onGetBSSID(GetBSSID cxEvent);
        void onGetNetworkStatus(GetNetworkStatus cxEvent);
        void onRegisterNetworkStatusUpdate(RegisterNetworkStatusUpdate cxEvent);
    }

    public interface SensorListener
    {
        void onStartAccelerometerUpdate(StartAccelerometerUpdate cxEvent);
        void onStopAccelerometerUpdate(StopAccelerometerUpdate cxEvent);
    }

    public static class SystemServiceProxy
    {
        private static readonly Listeners<SystemListener> _listeners = new Listeners<SystemListener>();

        // A new system side is asked at once for the network state, the Wi-Fi BSSID and network changes.
        public static void addListener(SystemListener listener)
        {
            _listeners.Add(listener);
            Engine.Post(() =>
            {
                Engine.Guard(() => listener.onGetNetworkStatus(new GetNetworkStatus()));
                Engine.Guard(() => listener.onGetBSSID(new GetBSSID()));
                Engine.Guard(() => listener.onRegisterNetworkStatusUpdate(new RegisterNetworkStatusUpdate { RegisterForUpdates = true }));
            });
        }

        public static void bSSIDNotify(BSSIDNotifyRequest request)
        {
            Engine.Post(() => Engine.Bssid = request.Bssid);
        }

        public static void networkStatusNotify(NetworkStatusNotifyRequest request)
        {
            Engine.Post(() => Engine.Network = request.Status);
        }

        public static void onNetworkStatusChanged(OnNetworkStatusChangedRequest request)
        {
            Engine.Post(() => Engine.Network = request.Status);
        }
    }

    public static class SensorServiceProxy
    {
        private static readonly Listeners<SensorListener> _listeners = new Listeners<SensorListener>();

        public static void addListener(SensorListener listener)
        {
            _listeners.Add(listener);
        }

        public static void accelerometerUpdate(AccelerometerUpdateRequest request)
        {
            Engine.Post(() => Engine.LastAcceleration = request.Data);
        }
    }

    public static class ApplicationLifecycleServiceProxy
    {
        public static void applicationLifecycletransition(ApplicationLifecycletransitionRequest request)
        {
            Engine.Post(() => Engine.LifecycleTransition = request.Transition);
        }
    }

    public static class UserManagementServiceProxy
    {
        // The service locator: the URL of each service of the back end, by name (see ServerClient).
        public static void serviceLocatorUpdate(ServiceLocatorUpdateRequest request)
        {
            Dictionary<string, string> urls = new Dictionary<string, string>();
            foreach (Service service in request.Services)
            {
                if (service != null && service.Name != null && service.Url != null)
                {
                    urls[service.Name] = service.Url;
                }
            }
            Engine.ServiceUrls = urls;
        }

        public static void userProfileUpdate(UserProfileUpdateRequest request)
        {
            Engine.Post(() =>
            {
                foreach (KeyValuePair<string, string> item in request.Values)
                {
                    Engine.UserProfile[item.Key] = item.Value;
                }
            });
        }
    }

    public static class LocationServiceProxy
    {
        // Each position the phone reports; guidance follows it. An unknown position (not a number) is no position.
        public static void locationUpdated(LocationUpdatedRequest request)
        {
            if (request.Location == null || double.IsNaN(request.Location.Latitude) || double.IsNaN(request.Location.Longitude))
            {
                return;
            }
            Engine.Post(() =>
            {
                Engine.CurrentPosition = request.Location;
                NavigationServiceProxy.OnPosition(request.Location);
            });
        }
    }
}
