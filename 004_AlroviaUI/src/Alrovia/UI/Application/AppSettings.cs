/*
 * Settings bag for the app: server endpoints, locale, feature toggles, location source and a
 * default coordinate. The constructor fills every reference-typed property, so none of them starts
 * null. Servers are new objects, the server list is empty, strings are empty, toggles are false,
 * location comes from the device provider, and the default position is 34.05348, -118.24532.
 */
using System.Collections.Generic;
using Alrovia.Service;


namespace Alrovia.UI.Application
{
    public class AppSettings
    {

        public enum LocationProviderType
        {
            EOtherProvider,
            EDeviceProvider,
            EMViewerProvider,
            FixPointProvider
        }

        public Server AccessServer { get; set; }
        public IList<Server> ServerList { get; set; }
        public Server MViewer { get; set; }
        public string Language { get; set; }
        public string Region { get; set; }
        public string Tone { get; set; }
        public string MapdataProvider { get; set; }
        public bool IsLoggerEnabled { get; set; }
        public bool IsSimulatingNavigationEnabled { get; set; }
        public bool IsMViewerEnabled { get; set; }
        public LocationProviderType LocationType { get; set; }
        public bool IsLocationEnabled { get; set; }
        public bool IsNotificationEnabled { get; set; }
        /// <summary>
        /// The constructor does not set these two, so they start at the bool default, false.
        /// </summary>
        public bool IsKontagentApiKeyQA { get; set; }
        public bool IsKontagentEnableTestServer { get; set; }
        public double DefaultLatitude { get; set; }
        public double DefaultLongitude { get; set; }

        public S4AServer S4AServer { get; set; }

        public AppSettings()
        {
            AccessServer = new Server();
            ServerList = new List<Server>();
            MViewer = new Server();
            Language = string.Empty;
            Region = string.Empty;
            Tone = string.Empty;
            MapdataProvider = string.Empty;
            IsLoggerEnabled = false;
            IsSimulatingNavigationEnabled = false;
            IsMViewerEnabled = false;
            LocationType = LocationProviderType.EDeviceProvider;
            IsLocationEnabled = false;
            IsNotificationEnabled = false;
            DefaultLatitude = 34.05348;
            DefaultLongitude = -118.24532;
            S4AServer = new S4AServer();
        }
    }
}
