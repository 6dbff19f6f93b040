using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Resources;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Alrovia.Foundation.IO;
using Alrovia.Service;
using Alrovia.Service.Logging;
using Alrovia.Service.Search;
using Alrovia.Service.User;
using Alrovia.UI.Login;

namespace Alrovia.UI.Application
{
    /// <summary>
    /// The application of an Alrovia app: which app it is, its settings, how it was entered, and its start
    /// (the store licences, the settings, the preloaded static audio, the service)
    /// </summary>
    public class AlroviaApplication : System.Windows.Application
    {
        #region Constants

        /// <summary>
        /// The settings file the app ships; the settings changed on the phone are kept under the same name in the store
        /// </summary>
        private const string AppSettingsFile = "AppSettings.xml";

        /// <summary>
        /// The static audio the app ships, one clip a file (Assets/Audio/&lt;id&gt;.mp3), copied into the store at the first start:
        /// the guidance prompts, the voice command replies, the speech beep, the speed warnings and the traffic reports
        /// </summary>
        private const string PreloadStaticAudioFolder = "Assets/Audio/";
        private static readonly int[] PreloadStaticAudioIDs = { 0, 30, 60, 121, 126, 140, 141, 154, 158, 225, 227, 228, 229, 230, 231,
            515, 520, 525, 530, 535, 540, 545, 550, 555, 560, 565, 570, 575, 580, 585, 600, 603 };

        #endregion

        #region Properties

        public static new AlroviaApplication Current
        {
            get { return System.Windows.Application.Current as AlroviaApplication; }
        }

        public ApplicationCode ApplicationCode { get; private set; }

        public AppSettings Settings { get; set; }

        public AppEntryPath EntryPath { get; set; }

        public ApplicationMode ApplicationMode { get; set; }

        public string ApplicationName { get; set; }

        /// <summary>
        /// The app's product id in the store (empty: the store opens this app's own page)
        /// </summary>
        public string ProductID { get; set; }

        public bool IsLoginCompleted { get; set; }

        public bool IsTombtonedResumed { get; set; }

        public bool IsScout
        {
            get { return ApplicationCode == ApplicationCode.Scout; }
        }

        public bool IsATTNav
        {
            get { return ApplicationCode == ApplicationCode.ATT; }
        }

        /// <summary>
        /// GallaTo is the AT&amp;T edition (its main page is /GallaTo;component/MainPage.xaml)
        /// </summary>
        public bool IsGallaTo
        {
            get { return ApplicationCode == ApplicationCode.ATT; }
        }

        public bool IsYND
        {
            get { return ApplicationCode == ApplicationCode.YND; }
        }

        /// <summary>
        /// No application code stands for the IXNOTIA edition
        /// </summary>
        public bool IsIXNOTIANav
        {
            get { return false; }
        }

        /// <summary>
        /// A carrier edition: the user signs in with the phone number
        /// </summary>
        public bool IsCarrierBuild
        {
            get { return IsATTNav || IsYND; }
        }

        public Task InitializeLicensingTask { get; private set; }

        public Task InitializeAppSettingsTask { get; private set; }

        public Task CopyPreloadStaticAudioTask { get; set; }

        /// <summary>
        /// Keeps the app's live tile showing the ETAs home and to work, each minute while the app runs
        /// </summary>
        public UIETAHelper ETAHelper { get; private set; }

        #endregion

        public AlroviaApplication(ApplicationCode appCode)
        {
            ApplicationCode = appCode;
            ApplicationMode = ApplicationMode.Normal;
            ApplicationName = string.Empty;
            ProductID = string.Empty;
            Settings = new AppSettings();
            IsLoginCompleted = false;
            IsTombtonedResumed = false;
            CopyPreloadStaticAudioTask = Task.FromResult(0);
            ETAHelper = new UIETAHelper();
            ETAHelper.Initialize();

            InitializeLicensingTask = StorePurchase.InitializeLicensing();
            InitializeAppSettingsTask = Task.Run(() => InitializeAppSettings());
        }

        #region Start

        /// <summary>
        /// The settings the app ships, then those changed on the phone; then the strings of the settings' language
        /// </summary>
        private void InitializeAppSettings()
        {
            Dictionary<string, string> values = new Dictionary<string, string>();

            StreamResourceInfo shipped = GetResourceStream(new Uri(AppSettingsFile, UriKind.Relative));
            if (shipped != null)
            {
                using (Stream stream = shipped.Stream)
                {
                    XmlConfigFileHelper.LoadFromStream(stream, ref values);
                }
            }

            byte[] saved = null;
            IsolatedStorageFileEx.LoadBufferFromFile(AppSettingsFile, out saved);
            if (saved != null)
            {
                XmlConfigFileHelper.LoadFromStream(new MemoryStream(saved), ref values);
            }

            AppSettings settings = new AppSettings();
            ReadSettings(settings, values);
            Settings = settings;

            StringResource.LoadIsolatedStorageResource(settings.Language);
        }

        /// <summary>
        /// Puts each clip the app ships that the store lacks where StaticAudioID reads it: the static audio of the settings'
        /// language and guide tone (the service's storage folders are not set yet when this starts)
        /// </summary>
        public async Task CopyPreloadStaticAudioAsync()
        {
            AppSettings settings = Settings;
            await Task.Run(() =>
            {
                string staticAudios = @"application\" + settings.Language + @"\audios\" + settings.Tone + @"\static\";
                foreach (int id in PreloadStaticAudioIDs)
                {
                    byte[] data = null;
                    IsolatedStorageFileEx.LoadBufferFromFile(staticAudios + id + ".mp3", out data);
                    if (data == null)
                    {
                        IsolatedStorageFileEx.CopyResFile(PreloadStaticAudioFolder + id + ".mp3", staticAudios + id + ".mp3");
                    }
                }
            });
        }

        /// <summary>
        /// Starts the service on the settings: the user of the phone, the service and its access server,
        /// the page uris of this app, and the service locator (the one kept, then the server's);
        /// once the server's parameters are in, the usage logs they filter
        /// </summary>
        public void InitializeAlroviaService()
        {
            if (User.Current == null)
            {
                User.Current = new User();
            }

            AlroviaService.Initialize();
            AlroviaService.AccessServer = Settings.AccessServer;
            AlroviaService.S4AServer = Settings.S4AServer;
            AlroviaService.IsLoggerEnabled = Settings.IsLoggerEnabled;
            AlroviaService.IsSimulatingNavigationEnabled = Settings.IsSimulatingNavigationEnabled;
            AlroviaService.IsYND = IsYND;

            // a first start: the profile the server is told takes the settings' language, region and guide tone
            if (AlroviaService.UserProfile.IsEmpty)
            {
                AlroviaService.UserProfile.Locale = Settings.Language;
                AlroviaService.UserProfile.Region = Settings.Region;
                AlroviaService.UserProfile.GuideTone = Settings.Tone;
                AlroviaService.UserProfile.DeviceID = Convert.ToBase64String((byte[])Microsoft.Phone.Info.DeviceExtendedProperties.GetValue("DeviceUniqueId"));
                AlroviaService.UserProfile.Save();
            }
            // the product the profile names (and ProductInfo takes): this app, at its assembly's version
            System.Version version = GetType().Assembly.GetName().Version;
            AlroviaService.UserProfile.Product = ApplicationCode.ToString();
            AlroviaService.UserProfile.Version = version.ToString(3);
            AlroviaService.UserProfile.BuildNumber = version.Revision.ToString();
            StorageFolders.Locale = AlroviaService.UserProfile.Locale;
            if (!string.IsNullOrEmpty(AlroviaService.UserProfile.GuideTone))
            {
                StorageFolders.Tone = AlroviaService.UserProfile.GuideTone;
            }

            User.Current.LoadAllUserInfo();
            ETAHelper.StartETAUpdateTimer();

            LoginSession.Current = new LoginSession();
            if (User.Current.isLoginWithEmail)
            {
                LoginSession.Current.LoginType = Alrovia.UI.Login.LoginType.LoginWithEmail;
            }
            else if (User.Current.isLoginWithPtn)
            {
                LoginSession.Current.LoginType = Alrovia.UI.Login.LoginType.LoginWithPtn;
            }
            else if (User.Current.isLoginWithDeviceId)
            {
                LoginSession.Current.LoginType = Alrovia.UI.Login.LoginType.LoginWithDeviceId;
            }

            PageUri.Initialize(ApplicationCode, TargetDevice.Phone);

            AlroviaService.LoadServiceLocatorAndSdp();
            AlroviaService.UpdateServiceLocatorToSDK();
            AlroviaService.SyncupServiceLocatorAsync().ContinueWith(task =>
            {
                if (task.Result.IsSuccessful)
                {
                    AlroviaService.UpdateServiceLocatorToSDK();
                    System.Windows.Deployment.Current.Dispatcher.BeginInvoke(() => MISLogService.InitMISLogFilter());
                }
            });
        }

        #endregion

        #region Settings

        private static void ReadSettings(AppSettings settings, Dictionary<string, string> values)
        {
            settings.AccessServer = ReadServer(values, "AccessServer");
            settings.MViewer = ReadServer(values, "MViewer");
            for (int i = 0; values.ContainsKey("ServerList." + i + ".Address"); i++)
            {
                settings.ServerList.Add(ReadServer(values, "ServerList." + i));
            }

            settings.Language = ReadString(values, "Language", settings.Language);
            settings.Region = ReadString(values, "Region", settings.Region);
            settings.Tone = ReadString(values, "Tone", settings.Tone);
            settings.MapdataProvider = ReadString(values, "MapdataProvider", settings.MapdataProvider);
            settings.IsLoggerEnabled = ReadBool(values, "IsLoggerEnabled", settings.IsLoggerEnabled);
            settings.IsSimulatingNavigationEnabled = ReadBool(values, "IsSimulatingNavigationEnabled", settings.IsSimulatingNavigationEnabled);
            settings.IsMViewerEnabled = ReadBool(values, "IsMViewerEnabled", settings.IsMViewerEnabled);
            settings.IsLocationEnabled = ReadBool(values, "IsLocationEnabled", settings.IsLocationEnabled);
            settings.IsNotificationEnabled = ReadBool(values, "IsNotificationEnabled", settings.IsNotificationEnabled);
            settings.IsKontagentApiKeyQA = ReadBool(values, "IsKontagentApiKeyQA", settings.IsKontagentApiKeyQA);
            settings.IsKontagentEnableTestServer = ReadBool(values, "IsKontagentEnableTestServer", settings.IsKontagentEnableTestServer);
            settings.DefaultLatitude = ReadDouble(values, "DefaultLatitude", settings.DefaultLatitude);
            settings.DefaultLongitude = ReadDouble(values, "DefaultLongitude", settings.DefaultLongitude);

            AppSettings.LocationProviderType locationType;
            if (Enum.TryParse(ReadString(values, "LocationType", string.Empty), out locationType))
            {
                settings.LocationType = locationType;
            }

            int index;
            if (int.TryParse(ReadString(values, "S4AServer.Index", string.Empty), out index))
            {
                settings.S4AServer.Index = index;
            }
            settings.S4AServer.URL = ReadString(values, "S4AServer.URL", settings.S4AServer.URL);
            settings.S4AServer.Token = ReadString(values, "S4AServer.Token", settings.S4AServer.Token);
        }

        private static Server ReadServer(Dictionary<string, string> values, string key)
        {
            Server server = new Server();
            server.Name = ReadString(values, key + ".Name", server.Name);
            server.Address = ReadString(values, key + ".Address", server.Address);
            server.Port = ReadString(values, key + ".Port", server.Port);
            return server;
        }

        private static string ReadString(Dictionary<string, string> values, string key, string defaultValue)
        {
            string value;
            return values.TryGetValue(key, out value) ? value : defaultValue;
        }

        private static bool ReadBool(Dictionary<string, string> values, string key, bool defaultValue)
        {
            bool value;
            return bool.TryParse(ReadString(values, key, string.Empty), out value) ? value : defaultValue;
        }

        private static double ReadDouble(Dictionary<string, string> values, string key, double defaultValue)
        {
            double value;
            return double.TryParse(ReadString(values, key, string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        /// <summary>
        /// Keeps the settings in the store, in the shape of the settings file, so they outlive a restart
        /// </summary>
        public async Task SaveToLocalAsync()
        {
            AppSettings settings = Settings;
            await Task.Run(() =>
            {
                XElement root = new XElement("settings");
                Action<string, object> add = (key, value) =>
                {
                    root.Add(new XElement("data", new XAttribute("name", key), new XElement("value", Convert.ToString(value, CultureInfo.InvariantCulture))));
                };
                Action<string, Server> addServer = (key, server) =>
                {
                    add(key + ".Name", server.Name);
                    add(key + ".Address", server.Address);
                    add(key + ".Port", server.Port);
                };

                addServer("AccessServer", settings.AccessServer);
                addServer("MViewer", settings.MViewer);
                for (int i = 0; i < settings.ServerList.Count; i++)
                {
                    addServer("ServerList." + i, settings.ServerList[i]);
                }
                add("Language", settings.Language);
                add("Region", settings.Region);
                add("Tone", settings.Tone);
                add("MapdataProvider", settings.MapdataProvider);
                add("IsLoggerEnabled", settings.IsLoggerEnabled);
                add("IsSimulatingNavigationEnabled", settings.IsSimulatingNavigationEnabled);
                add("IsMViewerEnabled", settings.IsMViewerEnabled);
                add("LocationType", settings.LocationType);
                add("IsLocationEnabled", settings.IsLocationEnabled);
                add("IsNotificationEnabled", settings.IsNotificationEnabled);
                add("IsKontagentApiKeyQA", settings.IsKontagentApiKeyQA);
                add("IsKontagentEnableTestServer", settings.IsKontagentEnableTestServer);
                add("DefaultLatitude", settings.DefaultLatitude);
                add("DefaultLongitude", settings.DefaultLongitude);
                add("S4AServer.Index", settings.S4AServer.Index);
                add("S4AServer.URL", settings.S4AServer.URL);
                add("S4AServer.Token", settings.S4AServer.Token);

                IsolatedStorageFileEx.SaveBufferToFile(AppSettingsFile, Encoding.UTF8.GetBytes(new XDocument(root).ToString()));
            });
        }

        #endregion

        #region Tombstoning

        /// <summary>
        /// Whether the app comes back from being tombstoned (its pages are created again) and has not yet restarted
        /// </summary>
        public bool IsTombstoningResuming()
        {
            return _isActivatedFromTombstone && !IsTombtonedResumed;
        }

        /// <summary>
        /// Starts the app again at its main page
        /// </summary>
        public void ReStart()
        {
            PhoneApplicationFrame frame = RootVisual as PhoneApplicationFrame;
            if (frame != null)
            {
                frame.Navigate(new Uri(PageUri.MainPage, UriKind.Relative));
            }
        }

        /// <summary>
        /// The app's PhoneApplicationService tells when the app is activated
        /// </summary>
        protected void OnApplicationActivated(object sender, ActivatedEventArgs e)
        {
            _isActivatedFromTombstone = !e.IsApplicationInstancePreserved;
            IsTombtonedResumed = false;
        }

        private bool _isActivatedFromTombstone = false;

        #endregion

        #region Deactivation and closing

        /// <summary>
        /// The app's PhoneApplicationService tells when the app is deactivated: the usage logs not yet sent and the search history are kept
        /// </summary>
        protected void OnApplicationDeactivated(object sender, DeactivatedEventArgs e)
        {
            MISLogService.SaveMISLogs();
            SearchHistoryRecorder.Default.SaveAllSearchHistories();
        }

        /// <summary>
        /// The app's PhoneApplicationService tells when the app is closed: the usage logs not yet sent and the search history are kept
        /// </summary>
        protected void OnApplicationClosing(object sender, ClosingEventArgs e)
        {
            MISLogService.SaveMISLogs();
            SearchHistoryRecorder.Default.SaveAllSearchHistories();
        }

        #endregion
    }
}
