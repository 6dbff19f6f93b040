/*
 * Gathers diagnostic values for the diagnostics page as display strings. Initialize reads the
 * phone number and service plan code from the current user and builds the location rows from the
 * default location provider. It reports network, roaming, airplane and cellular data state from
 * NetworkInformation, and reads the battery percent. Initialize does not fill the location
 * permission row: it is set only when the GeoCoordinateWatcher started there raises StatusChanged.
 * Dispose releases that watcher, so the owner should call it when the page is done.
 */
using Alrovia.UI.Application;

namespace Alrovia.UI.About
{
    using System;
    using System.Device.Location;
    using Alrovia.Foundation.Locationing;
    using Alrovia.Foundation.Network;
    using Alrovia.Foundation.Device;
    using Alrovia.Service.User;

    class DiagnosticToolsViewModel : ViewModel, IDisposable
    {
        /// <summary>
        /// Approximate conversion factor used for the accuracy row when the user does not prefer
        /// meters; 10 meters shows as 32.8 feet.
        /// </summary>
        private const double FEET_PER_METER = 3.28;
        
        private string _ptn;

        private string _servicePlanCode;

        private string _latitude;

        private string _longitude;

        private string _fixTime;

        private string _numberOfSatellites;

        private string _accuracy;

        private string _networkStatus;

        private string _locationPermission;

        private string _dataRoamingStatus;

        private string _airPlaneMode;

        private string _dataService;

        private string _batteryLevel;

        /// <summary>
        /// Created and started by Initialize; here it only reports the status changes that set
        /// LocationPermission.
        /// </summary>
        private GeoCoordinateWatcher _locationWatcher;

        public string Ptn
        {
            get
            {
                return this._ptn;
            }

            set
            {
                this._ptn = value;
                // Each setter raises a notification under its own property name so the bound page
                // refreshes.
                this.OnPropertyChanged("Ptn");
            }
        }

        public string ServicePlanCode
        {
            get
            {
                return this._servicePlanCode;
            }

            set
            {
                this._servicePlanCode = value;
                this.OnPropertyChanged("ServicePlanCode");
            }
        }

        public string Latitude
        {
            get
            {
                return this._latitude;
            }

            set
            {
                this._latitude = value;
                this.OnPropertyChanged("Latitude");
            }
        }

        public string Longitude
        {
            get
            {
                return this._longitude;
            }

            set
            {
                this._longitude = value;
                this.OnPropertyChanged("Longitude");
            }
        }

        public string FixTime
        {
            get
            {
                return this._fixTime;
            }

            set
            {
                this._fixTime = value;
                this.OnPropertyChanged("FixTime");
            }
        }

        public string NumberOfSatellites
        {
            get
            {
                return this._numberOfSatellites;
            }

            set
            {
                this._numberOfSatellites = value;
                this.OnPropertyChanged("NumberOfSatellites");
            }
        }

        public string Accuracy
        {
            get
            {
                return this._accuracy;
            }

            set
            {
                this._accuracy = value;
                this.OnPropertyChanged("Accuracy");
            }
        }

        public string NetworkStatus
        {
            get
            {
                return this._networkStatus;
            }

            set
            {
                this._networkStatus = value;
                this.OnPropertyChanged("NetworkStatus");
            }
        }

        public string LocationPermission
        {
            get
            {
                return this._locationPermission;
            }

            set
            {
                this._locationPermission = value;
                this.OnPropertyChanged("LocationPermission");
            }
        }

        public string DataRoamingStatus
        {
            get
            {
                return this._dataRoamingStatus;
            }

            set
            {
                this._dataRoamingStatus = value;
                this.OnPropertyChanged("DataRoamingStatus");
            }
        }

        public string AirPlaneMode
        {
            get
            {
                return this._airPlaneMode;
            }

            set
            {
                this._airPlaneMode = value;
                this.OnPropertyChanged("AirPlaneMode");
            }
        }

        public string DataService
        {
            get
            {
                return this._dataService;
            }

            set
            {
                this._dataService = value;
                this.OnPropertyChanged("DataService");
            }
        }

        public string BatteryLevel
        {
            get
            {
                return this._batteryLevel;
            }

            set
            {
                this._batteryLevel = value;
                this.OnPropertyChanged("BatteryLevel");
            }
        }

        /// <summary>
        /// Expects User.Current, with its user info and subscription purchase, to be present,
        /// because the first reads go through those objects directly.
        /// </summary>
        public void Initialize()
        {
            this.Ptn = User.Current.UserInfo.Phone;

            // A missing or empty phone number shows the localized not-available text instead of a
            // blank row.
            if (this.Ptn == null || this.Ptn == string.Empty)
            {
                this.Ptn = StringResource.GetString("IDS_N_A");
            }

            this.ServicePlanCode = User.Current.SubscriptionInfo.CurrentPurchase.Purchased.SocCode;

            // Same fallback as the phone number, for a null or zero-length plan code.
            if (this.ServicePlanCode == null || this.ServicePlanCode.Length == 0)
            {
                this.ServicePlanCode = StringResource.GetString("IDS_N_A");
            }

            // Each location row starts as its label plus ": ", and the branches below append the
            // value. If there is no default provider, none of those branches runs, so the rows
            // show only their labels.
            this.Latitude = StringResource.GetString("IDS_LATITUDE") + ": ";
            this.Longitude = StringResource.GetString("IDS_LONGITUDE") + ": ";
            this.FixTime = StringResource.GetString("IDS_FIX_TIME") + ": ";
            this.NumberOfSatellites = StringResource.GetString("IDS_NUMBER_OF_SATELLITES") + ": ";
            this.Accuracy = StringResource.GetString("IDS_ACCURACY") + ": ";

            if (LocationProvider.Default != null)
            {
                // Only Ready or Active status is treated as having a last known fix; any other
                // status fills every location row with the not-available text.
                if (LocationProvider.Default.Status == LocationingStatus.Ready ||
                    LocationProvider.Default.Status == LocationingStatus.Active)
                {
                    this.Latitude += LocationProvider.Default.LastKnown.Location.Latitude;
                    this.Longitude += LocationProvider.Default.LastKnown.Location.Longitude;

                    try
                    {
                        // Builds a DateTime from the timestamp's tick count and formats it with
                        // the default ToString; if that throws, the row shows the not-available
                        // text instead.
                        this.FixTime += new System.DateTime(LocationProvider.Default.LastKnown.Timestamp.Ticks).ToString();
                    }
                    catch (Exception exception)
                    {
                        exception.ToString();
                        this.FixTime += StringResource.GetString("IDS_N_A");
                    }

                    // In this branch the satellite row also gets the not-available text.
                    this.NumberOfSatellites += StringResource.GetString("IDS_N_A");

                    // Accuracy is shown in meters when the user prefers meters. Otherwise it is
                    // multiplied by FEET_PER_METER and shown in feet, so an accuracy of 25 becomes
                    // 82 feet.
                    if (User.Current.Preferences.DistanceUnit == MeasurementUnit.Meter)
                    {
                        this.Accuracy += LocationProvider.Default.LastKnown.Location.HorizontalAccuracy + StringResource.GetString("IDS_M");
                    }
                    else
                    {
                        this.Accuracy += LocationProvider.Default.LastKnown.Location.HorizontalAccuracy * FEET_PER_METER + StringResource.GetString("IDS_FEET");
                    }
                }
                else
                {
                    this.Latitude += StringResource.GetString("IDS_N_A");
                    this.Longitude += StringResource.GetString("IDS_N_A");
                    this.FixTime += StringResource.GetString("IDS_N_A");
                    this.NumberOfSatellites += StringResource.GetString("IDS_N_A");
                    this.Accuracy += StringResource.GetString("IDS_N_A");
                }
            }

            // The network row reads enabled whenever any network is available.
            this.NetworkStatus = NetworkInformation.IsNetworkAvailable ? StringResource.GetString("IDS_ENABLED") : StringResource.GetString("IDS_DISABLED");

            this.DataRoamingStatus = NetworkInformation.IsCellularDataRoamingEnabled ? StringResource.GetString("IDS_YES").ToLower() : StringResource.GetString("IDS_NO").ToLower();
            // Airplane mode is inferred rather than queried; see IsAirplaneMode.
            this.AirPlaneMode = this.IsAirplaneMode() ? StringResource.GetString("IDS_ON_LOWER") : StringResource.GetString("IDS_OFF_LOWER");
            this.DataService = NetworkInformation.IsCellularDataEnabled ? StringResource.GetString("IDS_ON_LOWER") : StringResource.GetString("IDS_OFF_LOWER");

            // The watcher is started only to learn the permission state; LocationPermission stays
            // unset until the watcher's first StatusChanged event.
            this._locationWatcher = new GeoCoordinateWatcher();
            this._locationWatcher.StatusChanged += locationWatcher_StatusChanged;
            this._locationWatcher.Start();

            this.BatteryLevel = string.Format("{0}%", BatteryInformation.RemainningPercent);
        }

        /// <summary>
        /// Treats the device as in airplane mode only when no network is available and both
        /// cellular data and Wi-Fi are off; if any one of them is on, the result is false.
        /// </summary>
        private bool IsAirplaneMode()
        {
            return !NetworkInformation.IsNetworkAvailable && !NetworkInformation.IsCellularDataEnabled &&
                   !NetworkInformation.IsWiFiEnabled;
        }

        /// <summary>
        /// Every status except Disabled counts as enabled, including NoData and Initializing.
        /// </summary>
        void locationWatcher_StatusChanged(object sender, GeoPositionStatusChangedEventArgs e)
        {
            this.LocationPermission = (e.Status != GeoPositionStatus.Disabled)
                ? StringResource.GetString("IDS_ENABLED")
                : StringResource.GetString("IDS_DISABLED");
        }

        public void Dispose()
        {
            // This guard covers a Dispose call made before Initialize has created the watcher.
            if (this._locationWatcher != null)
            {
                this._locationWatcher.Dispose();
            }
        }
    }
}
