/*
 * Backs a dashboard screen with bindable text, brushes and visibilities for a resume-trip tile,
 * home and work ETA tiles, a location and weather banner, rotating house ads and a list of action
 * items. Initialize loads addresses and data through DriveHomeModel and User.Current, then
 * subscribes to sync and location events, and Uninitialize stops the timers and drops those
 * subscriptions. Three DispatcherTimers drive the refreshes: one rotates ads, one polls location
 * and weather, and one recomputes the ETAs. Location updates switch the ETA timer between a 10 and
 * a 120 second cycle by speed. ETA and weather requests wait until a static preference-sync flag,
 * shared by every instance, has been set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Device.Location;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using Alrovia.Foundation.Locationing;
using Alrovia.Foundation.Primitives;
using Alrovia.Service;
using Alrovia.Service.Addressing;
using Alrovia.Service.Logging;
using Alrovia.Service.Misc;
using Alrovia.Service.User;
using Alrovia.UI.Application;

namespace Alrovia.UI.Addressing
{
    internal class DriveHomeViewModel : Alrovia.UI.Application.ViewModel
    {
        /// <summary>
        /// Filled from the model's items in Initialize; the first entry carries the unread
        /// shared-address badge set by OnSyncupFavoriteRecentsCompleted.
        /// </summary>
        public ObservableCollection<AcActionItem> Items
        {
            get { return _items; }
            set { _items = value; }
        }
        
        public Brush ResumeTripBackBrush
        {
            get { return _resumeTripBackBrush; }
            set
            {
                _resumeTripBackBrush = value;
                OnPropertyChanged("ResumeTripBackBrush");
            }
        }

        public Visibility ResumeTripVisible
        {
            get { return _resumeTripVisible; }
            set
            {
                _resumeTripVisible = value;
                OnPropertyChanged("ResumeTripVisible");
            }
        }

        public string ResumeTripContent
        {
            get { return _resumeTripContent; }
            set
            {
                _resumeTripContent = value;
                OnPropertyChanged("ResumeTripContent");
            }
        }

        public string TripAddress
        {
            get { return _tripAddress; }
            set
            {
                _tripAddress = value;
                OnPropertyChanged("TripAddress");
            }
        }

        public string ResumeETA
        {
            get { return _resumeETA; }
            set
            {
                _resumeETA = value;
                OnPropertyChanged("ResumeETA");
            }
        }

        public Brush HomeBackGround
        {
            get { return _homeBackGround; }
            set
            {
                _homeBackGround = value;
                OnPropertyChanged("HomeBackGround");
            }
        }

        public string HomeTimeContent
        {
            get { return _homeTimeContent; }
            set
            {
                _homeTimeContent = value;
                OnPropertyChanged("HomeTimeContent");
            }
        }

        public string HomePrompt
        {
            get { return _homePrompt; }
            set
            {
                _homePrompt = value;
                OnPropertyChanged("HomePrompt");
            }
        }

        public string HomeDelayTime
        {
            get { return _homeDelayTime; }
            set
            {
                _homeDelayTime = value;
                OnPropertyChanged("HomeDelayTime");
            }
        }

        public string HomeDelayText
        {
            get { return _homeDelayText; }
            set
            {
                _homeDelayText = value;
                OnPropertyChanged("HomeDelayText");
            }
        }

        public Brush WorkBackGround
        {
            get { return _workBackGround; }
            set
            {
                _workBackGround = value;
                OnPropertyChanged("WorkBackGround");
            }
        }

        public string WorkTimeContent
        {
            get { return _workTimeContent; }
            set
            {
                _workTimeContent = value;
                OnPropertyChanged("WorkTimeContent");
            }
        }

        public string WorkPrompt
        {
            get { return _workPrompt; }
            set
            {
                _workPrompt = value;
                OnPropertyChanged("WorkPrompt");
            }
        }

        public string WorkDelayTime
        {
            get { return _workDelayTime; }
            set
            {
                _workDelayTime = value;
                OnPropertyChanged("WorkDelayTime");
            }
        }

        public string WorkDelayText
        {
            get { return _workDelayText; }
            set
            {
                _workDelayText = value;
                OnPropertyChanged("WorkDelayText");
            }
        }

        public string FontSizeHome
        {
            get { return _fontSizeHome; }
            set
            {
                _fontSizeHome = value;
                OnPropertyChanged("FontSizeHome");
            }
        }
        public string FontSizeWrok
        {
            get { return _fontSizeWrok; }
            set
            {
                _fontSizeWrok = value;
                OnPropertyChanged("FontSizeWrok");
            }
        }

        public Visibility WeatherVisible
        {
            get { return _weatherVisible; }
            set
            {
                _weatherVisible = value;
                OnPropertyChanged("WeatherVisible");
            }
        }

        public string WeatherTemp
        {
            get { return _weatherTemp; }
            set
            {
                _weatherTemp = value;
                OnPropertyChanged("WeatherTemp");
            }
        }

        public string WeatherImage
        {
            get { return _weatherImage; }
            set
            {
                _weatherImage = value;
                OnPropertyChanged("WeatherImage");
            }
        }

        public string CityName
        {
            get { return _cityName; }
            set
            {
                _cityName = value;
                OnPropertyChanged("CityName");
            }
        }

        public string StreetName
        {
            get { return _streetName; }
            set
            {
                _streetName = value;
                OnPropertyChanged("StreetName");
            }
        }

        public string HouseAdsContent
        {
            get { return _houseAdsContent; }
            set
            {
                _houseAdsContent = value;
                OnPropertyChanged("HouseAdsContent");
            }
        }

        public Visibility HouseAdsVisible
        {
            get { return _houseAdsVisible; }
            set
            {
                _houseAdsVisible = value;
                OnPropertyChanged("HouseAdsVisible");
            }
        }

		#region properties

		/// <summary>
		/// Passed to the model's ETA calculation for the home tile; the work and resume-trip
		/// requests pass their own literal ids.
		/// </summary>
		private const Int32 HOME_ETA_ID = 2030;
        /// <summary>
        /// ETA timer interval in seconds while the reported speed is above SPEED_THRESHOLD.
        /// </summary>
        private const int DAYNAMIC_UPDATE_CYCLE = 10;
        private const int STATIC_UPDATE_CYCLE = 120; //seconds
        /// <summary>
        /// Compared against the position's GeoCoordinate.Speed, which is in meters per second; at
        /// or below it the vehicle counts as stationary and the 120 second cycle applies.
        /// </summary>
        private const double SPEED_THRESHOLD = 0.2;

        /// <summary>
        /// Always reads the localized drive title; the setter only raises a change notification so
        /// bindings read the title again, and the assigned value goes unused.
        /// </summary>
        public String HeaderTitle
        {
            get
            { 
                return StringResource.GetString("IDS_AC_DRIVE");
            }
            set
            {
                this.OnPropertyChanged("HeaderTitle");
            }
        }

        /// <summary>
        /// Set from User.Current.Home by LoadHomeWorkInfo; null switches the home tile to a set-up
        /// prompt and keeps the ETA timer from starting on its account.
        /// </summary>
        public Alrovia.Foundation.Primitives.POI HomeAddress
        {
            get;
            set;
        }

        public Alrovia.Foundation.Primitives.POI WorkAddress
        {
            get;
            set;
        }

        /// <summary>
        /// Passes straight through to the model and raises no change notification.
        /// </summary>
        public IList<Address> ContactsList
        {
            get { return _model.ContactsList; }
            set { _model.ContactsList = value; }
        }

        public POI ResumeTripAddress
        {
            get { return _model.ResumeTripAddress; }
        }

		#endregion

        public DriveHomeViewModel()
        {
            _houseAdsContent = string.Empty;
            _houseAdsVisible = Visibility.Collapsed;
            // Both tiles start at the FontSizeExtraLarge resource; JudgeFontSize later picks the
            // size from the text each tile shows.
            _fontSizeHome = System.Windows.Application.Current.Resources["FontSizeExtraLarge"].ToString();
            _fontSizeWrok = _fontSizeHome;
            _model = new DriveHomeModel();
            _items = new ObservableCollection<AcActionItem>();
            // Ad rotation fires every UPDATE_CYCLE (30) seconds, but LoadHouseAds starts it only
            // when more than one ad came back.
            _houseAdsUpdater = new DispatcherTimer { Interval = new TimeSpan(0, 0, UPDATE_CYCLE) };
            _houseAdsUpdater.Tick += OnHouseAdsUpdated;
            _houseAdsIndex = 0;
            // The banner poll starts at 5 seconds; UpdateCurrentLocation stretches it to one
            // minute once an address resolves.
            _updateTimer = new DispatcherTimer { Interval = new TimeSpan(0, 0, 5) };
            _updateTimer.Tick += OnUpdateInfoTick;
            this.CityName = StringResource.GetString("IDS_AC_CALCULATE_LOCATION");

            // The ETA timer starts at 2 seconds so the first refresh comes soon; OnLocationUpdated
            // later moves it to the 10 or 120 second cycle.
            _etaUpdater = new DispatcherTimer { Interval = new TimeSpan(0, 0, 2) };
            _etaUpdater.Tick += OnUpdateEta;
            _isEtaSuccess = false;
            _isHomeEtaSuccess = false;
            _isWorkEtaSuccess = false;
            _isResumeEtaSuccess = false;
            // ETA and weather requests are held back until this event fires and sets the static
            // sync flag.
            User.Current.SyncupPreferenceCompleted += OnSyncupPreferenceCompleted;
        }

        /// <summary>
        /// The flag is set first because CalculateHomeEta, CalculateWorkEta and LoadWeatherInfo
        /// check it before making any request.
        /// </summary>
        private void OnSyncupPreferenceCompleted(object sender, EventArgs e)
        {
            DriveHomeViewModel._isSyncupPreference = true;
            CalculateHomeEta();
            CalculateWorkEta();
            LoadWeatherInfo();
        }

        /// <summary>
        /// Order matters: the items are copied before OnSyncupFavoriteRecentsCompleted runs, since
        /// that handler writes the badge on Items[0] and does nothing while the list is empty.
        /// </summary>
        public void Initialize()
        {
            // Loads the stored addresses so UpdateTitleContent can read User.Current.Home and
            // Work.
            User.Current.LoadHomeWorkAddress();
            this.UpdateResumeTrip();
            this.UpdateTitleContent();
            // Clearing before copying keeps a repeated Initialize from duplicating the list.
            this._items.Clear();
            foreach (var item in this._model.Items)
            {
                this._items.Add(item);
            }
            if (AlroviaApplication.Current.IsScout)
            {
                this.UpdateBanner();
            }

            RegisterSyncupEvent();
            // Called directly once so the badge shows the current unread count without waiting for
            // the next sync.
            OnSyncupFavoriteRecentsCompleted(null, null);
            RegisterLocationMonitor();
        }

        /// <summary>
        /// Hides the tile first so a stale trip is not shown while the model loads the saved trip;
        /// as async void, callers carry on before it finishes.
        /// </summary>
        private async void UpdateResumeTrip()
        {
            this.ClearResumeTrip();
            await _model.GetResumeTrip();

            if (null != _model.ResumeTripAddress)
            {
                // GetResumeTripETA is async void and not awaited, so the flag checked next
                // reflects only ETAs finished before this point; a later success writes ResumeETA
                // directly.
                this.GetResumeTripETA();

                if (!this._isResumeEtaSuccess)
                {
                    this.ResumeETA = this.LoadTimePromptMessage();
                }

                this.ResumeTripContent = StringResource.GetString("IDS_AC_RESUME_TRIP");
                this.TripAddress = GetTripAddressDescription();
                // The tile becomes visible only if the localized resume text is non-empty.
                this.ResumeTripVisible = this.JudgeTripVisible(ResumeTripContent);
                this.ResumeTripBackBrush = this.GetTileBackgroundColor(0);
            }
        }

        /// <summary>
        /// Builds the address line with fallbacks: street and second line joined by a comma, else
        /// the POI name, else a GPS line. For street "1 A St" and second line "B City" it gives "1
        /// A St, B City"; with no street it gives "B City" alone. Returns an empty string when
        /// there is no resume trip.
        /// </summary>
        private string GetTripAddressDescription()
        {
            string address = "";

            if (null != _model.ResumeTripAddress)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(_model.ResumeTripAddress.Address.Street);

                string size = _model.ResumeTripAddress.Address.FormatSecondLine(false);
                // The separator goes in only when both parts exist, so a lone part never gets a
                // leading or trailing comma.
                if (sb.Length > 0
                    && !String.IsNullOrEmpty(size))
                {
                    sb.Append(",");
                    sb.Append(" ");
                }

                if (!String.IsNullOrEmpty(size))
                {
                    sb.Append(size);
                }

                address = sb.ToString();

                if (address.Length == 0)
                {
                    address = _model.ResumeTripAddress.Name;
                }

                if (address.Length == 0)
                {
                    address = UIHelper.FormatGPSLine(_model.ResumeTripAddress.Address);
                }
            }

            return address;
        }
        /// <summary>
        /// Skips the request when there is no trip or its location is unknown; on failure ResumeETA
        /// keeps whatever it showed.
        /// </summary>
        private async void GetResumeTripETA()
        {
            if ((null != _model.ResumeTripAddress) && (!_model.ResumeTripAddress.Address.Location.IsUnknown))
            {
                ETAResult result = await _model.CalculateEta(_model.ResumeTripAddress, 2032);
                if (result.IsSuccessful)
                {
                    this.ResumeETA = UIHelper.FormatETA(result.EtaTime);
                    _isResumeEtaSuccess = true;
                }
            }
        }

        /// <summary>
        /// Once a location fix has been seen it refreshes the address and weather at once;
        /// otherwise it shows the calculating text. Either way the poll timer restarts at 5 seconds
        /// so the banner is retried soon.
        /// </summary>
        private void UpdateBanner()
        {
            if (_isLocationValide)
            {
                this.UpdateCurrentLocation();
                this.LoadWeatherInfo();
            }
            else
            {
                this.CityName = StringResource.GetString("IDS_AC_CALCULATE_LOCATION");
                this.StreetName = String.Empty;
            }
            
            // Stopping before setting the interval makes the restart count a fresh 5 seconds.
            if (_updateTimer.IsEnabled)
            {
                _updateTimer.Stop();
            }

            _updateTimer.Interval = new TimeSpan(0, 0, 5);
            _updateTimer.Start();
        }

        /// <summary>
        /// Resolves the address only in scout mode. On success with location enabled it slows the
        /// poll, so the banner is polled every 5 seconds until an address comes back and every 60
        /// seconds after that.
        /// </summary>
        private async void UpdateCurrentLocation()
        {
            if (AlroviaApplication.Current.IsScout)
            {
                var loc = await _model.LoadCurrentLocation() as Address;
                if ((null != loc) && AlroviaApplication.Current.Settings.IsLocationEnabled)
                {
                    this.CityName = loc.City;
                    this.StreetName = loc.Street;

                    TimeSpan timeSpan = new TimeSpan(0, 1, 0);
                    if (this._updateTimer.Interval != timeSpan)
                    {
                        this._updateTimer.Stop();
                        this._updateTimer.Interval = timeSpan;
                        this._updateTimer.Start();
                    }
                }
                else
                {
                    // A failed lookup or disabled location shows the unknown city and hides the
                    // weather; LoadWeatherInfo keeps it hidden while the city stays unknown.
                    this.CityName = StringResource.GetString("IDS_AC_UNKNOWN");
                    this.StreetName = String.Empty;
                    SetWeatherVisible(false);
                }
            }
        }

        /// <summary>
        /// Called from the sync handler, the banner, the poll tick and the first location update;
        /// the getting flag stops these from starting overlapping requests.
        /// </summary>
        private async void LoadWeatherInfo()
        {
            if (DriveHomeViewModel._isSyncupPreference && AlroviaApplication.Current.IsScout && !_isWeatherGetting)
            {
                _isWeatherGetting = true;
                WeatherData weather = await _model.GetWather();
                _isWeatherGetting = false;
                if (null != weather)
                {
                    // Adds 0.5 and truncates, so 21.6 becomes 22 and 21.4 becomes 21; the int cast
                    // truncates toward zero, so -3.7 becomes -3.2 and then -3.
                    this.WeatherTemp = (int)(_model.CalculateTemperature(weather.Temperature) + 0.5f) + "°";
                    this.WeatherImage = @"/Assets/Images/weatherIcons/dashboard_weather"
                        + _model.CalculateWeatherImage(weather.WeatherCondition) + ".png";

                    // Compares without regard to case against the localized unknown text; zero
                    // means the banner shows the city as unknown.
                    int loc = String.Compare(CityName, StringResource.GetString("IDS_AC_UNKNOWN"), StringComparison.OrdinalIgnoreCase);
                    // Weather is shown once a known city is displayed and hidden again if the city
                    // becomes unknown; in the other cases visibility is left alone.
                    if ((WeatherVisible == Visibility.Collapsed) && (loc != 0))
                    {
                        this.SetWeatherVisible(true);
                    }
                    else if ((0 == loc) && (WeatherVisible == Visibility.Visible))
                    {
                        this.SetWeatherVisible(false);
                    }
                }
            }
        }

        /// <summary>
        /// Hides the ad area before loading so an old ad is not shown during the request, then
        /// shows the first ad and reports its impression. Rotation starts only when more than one
        /// ad came back, with the index reset to the ad on screen.
        /// </summary>
        public async Task LoadHouseAds()
        {
            this.HouseAdsContent = String.Empty;
            this.HouseAdsVisible = Visibility.Collapsed;
            IList<DashBoardAdsData> adsList = await _model.LoadHouseAds();

            if (adsList.Count > 0)
            {
                this.HouseAdsContent = adsList[0].Value;
                this.HouseAdsVisible = Visibility.Visible;
                MISLogService.ReportHouseAds(MISLogType.DashBoardAssistant_HouseAdsImpression, 
                    adsList[0].AdsType, adsList[0].Value);
                if (adsList.Count > 1)
                {
                    this._houseAdsIndex = 0;
                    this._houseAdsUpdater.Start();
                }
            }            
        }
        
        /// <summary>
        /// If either address is missing, it asks the model to load them from the account and reads
        /// them again. The ETA timer starts when at least one exists; the IsEnabled check leaves an
        /// already running timer alone.
        /// </summary>
        private async void UpdateTitleContent()
        {
            LoadHomeWorkInfo();
            if ((WorkAddress == null) || (HomeAddress == null))
            {
                //Load data from account
                await _model.GetHomeWorkAddress();
                LoadHomeWorkInfo();
            }

            if ((WorkAddress != null) || (HomeAddress != null))
            {
                if (!_etaUpdater.IsEnabled)
                {
                    _etaUpdater.Start();
                }
            }
        }

        /// <summary>
        /// Relabels the home and work POIs with localized names, then recomputes both tiles; it
        /// runs on every ETA tick and on location changes, so it is the main refresh path for the
        /// tiles.
        /// </summary>
        private void LoadHomeWorkInfo()
        {
            this.HomeAddress = User.Current.Home;
            this.WorkAddress = User.Current.Work;

            if (HomeAddress != null)
            {
                HomeAddress.Name = StringResource.GetString("IDS_HOME");
            }
            
            if (WorkAddress != null)
            {
                WorkAddress.Name = StringResource.GetString("IDS_WORK");
            }
           
            this.CalculateHomeEta();
            this.CalculateWorkEta();
        }

        /// <summary>
        /// Visible for any non-empty text and collapsed for empty; callers must pass a non-null
        /// string, since Length is read directly.
        /// </summary>
        private Visibility JudgeTripVisible(string tripText)
        {
            Visibility tripVisible = Visibility.Collapsed;
            if (0 != tripText.Length)
            {
                //len is not 0, show
                tripVisible = Visibility.Visible;
            }
            
            return tripVisible;
        }

        private void SetWeatherVisible(bool visible)
        {
            if (visible)
            {
                WeatherVisible = Visibility.Visible;
            }
            else
            {
                WeatherVisible = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Empty text gets the FontSizeExtraLarge resource and any non-empty text gets
        /// FontSizeExtraLarge2, both as strings for binding. The here-now updaters pass an empty
        /// string, so here-now tiles get the first size while placeholders and set-up prompts get
        /// the second.
        /// </summary>
        private string JudgeFontSize(string strContent)
        {
            object fontSizeWeather = System.Windows.Application.Current.Resources["FontSizeExtraLarge2"];
            object fontSizeNormal = System.Windows.Application.Current.Resources["FontSizeExtraLarge"];
            if (0 == strContent.Length)
            {
                return fontSizeNormal.ToString();
            }

            return fontSizeWeather.ToString();
        }

        /// <summary>
        /// Picks one of three displays: here-now when at the address with location enabled, the
        /// placeholder when no usable ETA is on screen, or the current ETA left unchanged. An ETA
        /// request then follows when allowed.
        /// </summary>
        internal void CalculateHomeEta()
        {
            if (HomeAddress != null)
            {
                bool isHereNow = UIHelper.IsHereNow(HomeAddress);
                if (isHereNow && AlroviaApplication.Current.Settings.IsLocationEnabled)
                {
                    this.UpdateHomeHereNow();
                }
                else if (!_isHomeEtaSuccess
                    || !AlroviaApplication.Current.Settings.IsLocationEnabled
                    || this.HomeTimeContent == StringResource.GetString("IDS_AC_HERE_NOW"))
                {
                    // Reached when no ETA has succeeded yet, location is off, or the tile still
                    // shows here-now; otherwise the last ETA stays on screen until the request
                    // below replaces it.
                    this.HomeBackGround = this.GetTileBackgroundColor(0);
                    this.HomeTimeContent = this.LoadTimePromptMessage();
                    this.HomePrompt = StringResource.GetString("IDS_TIME_TO_HOME");
                    this.HomeDelayText = String.Empty;
                    this.HomeDelayTime = String.Empty;
                    this.FontSizeHome = JudgeFontSize(this.HomeTimeContent);
                }

                // The request waits for preference sync and enabled location; until then the
                // placeholder or last ETA stays.
                if (DriveHomeViewModel._isSyncupPreference
                    && AlroviaApplication.Current.Settings.IsLocationEnabled)
                {
                    CalculateAndUpdateHomeETA();
                }
            }
            else
            {
                // With no home set the tile asks the user to set one; the non-empty prompt selects
                // FontSizeExtraLarge2.
                this.HomeBackGround = this.GetTileBackgroundColor(0);
                this.HomeTimeContent = StringResource.GetString("IDS_SET_UP_HOME");
                this.HomePrompt = String.Empty;
                this.HomeDelayText = String.Empty;
                this.HomeDelayTime = String.Empty;
                this.FontSizeHome = JudgeFontSize(this.HomeTimeContent);
            }
        }

        /// <summary>
        /// On success the result is also published to UIETAHelper.HomeResult. Here-now is checked
        /// again because the position can change while the request runs, and in that case no ETA
        /// text is shown. On failure the tile keeps its current display.
        /// </summary>
        private async void CalculateAndUpdateHomeETA()
        {
            ETAResult result = await _model.CalculateEta(this.HomeAddress, HOME_ETA_ID);
            if (result.IsSuccessful)
            {
                UIETAHelper.HomeResult = result;
                if (UIHelper.IsHereNow(this.HomeAddress))
                {
                    this.UpdateHomeHereNow();
                    return;
                }

                _isHomeEtaSuccess = true;
                // Any successful home or work ETA sets this flag, which lets OnLocationUpdated
                // switch the ETA timer between its moving and stationary cycles.
                this._isEtaSuccess = true;
                this.HomeTimeContent = UIHelper.FormatETA(result.EtaTime);
                this.HomePrompt = StringResource.GetString("IDS_TIME_TO_HOME");
                string delayTime;
                string delayText;
                _model.UpdateDeleyTime(result.DelayTime, out delayTime, out delayText);
                this.HomeDelayTime = delayTime;
                this.HomeDelayText = delayText;
                // The delay weight picks the brush: up to 5 keeps the normal brush, 6 to 25 gives
                // orange and above 25 gives red.
                this.HomeBackGround = this.GetTileBackgroundColor(_model.CalculateDelayWeight(result.EtaTime, result.DelayTime));
            }
        }

        /// <summary>
        /// The here-now tile drops the prompt and delay text and uses the normal brush and the
        /// FontSizeExtraLarge size.
        /// </summary>
        private void UpdateHomeHereNow()
        {
            this.HomePrompt = String.Empty;
            this.HomeTimeContent = StringResource.GetString("IDS_AC_HERE_NOW");
            this.HomeDelayText = String.Empty;
            this.HomeDelayTime = String.Empty;
            this.FontSizeHome = JudgeFontSize("");
            this.HomeBackGround = this.GetTileBackgroundColor(0);
        }

        /// <summary>
        /// Placeholder time text used while no ETA is available for a tile.
        /// </summary>
        private string LoadTimePromptMessage()
        {
            string strContent = "--:--";
            return strContent;
        }

        /// <summary>
        /// Mirrors CalculateHomeEta for the work tile, with the same three display cases and the
        /// same sync and location gate before the request.
        /// </summary>
        internal void CalculateWorkEta()
        {
            if (WorkAddress != null)
            {
                bool isHereNow = UIHelper.IsHereNow(WorkAddress);
                if (isHereNow && AlroviaApplication.Current.Settings.IsLocationEnabled)
                {
                    this.UpdateWorkHereNow();
                }
                else if (!_isWorkEtaSuccess
                    || !AlroviaApplication.Current.Settings.IsLocationEnabled
                    || this.WorkTimeContent == StringResource.GetString("IDS_AC_HERE_NOW"))
                {
                    this.WorkBackGround = this.GetTileBackgroundColor(0);
                    this.WorkTimeContent = this.LoadTimePromptMessage();
                    this.WorkPrompt = StringResource.GetString("IDS_TIME_TO_WORK");
                    this.WorkDelayTime = String.Empty;
                    this.WorkDelayText = String.Empty;
                    this.FontSizeWrok = JudgeFontSize(this.WorkTimeContent);
                }

                if (DriveHomeViewModel._isSyncupPreference
                    && AlroviaApplication.Current.Settings.IsLocationEnabled)
                {
                    CalculateAndUpdateWorkETA();
                }
            }
            else
            {
                this.WorkBackGround = this.GetTileBackgroundColor(0);
                this.WorkTimeContent = StringResource.GetString("IDS_SET_UP_WORK");
                this.FontSizeWrok = JudgeFontSize(this.WorkTimeContent);
                this.WorkPrompt = String.Empty;
                this.WorkDelayTime = String.Empty;
                this.WorkDelayText = String.Empty;
            }
        }

        /// <summary>
        /// Same flow as the home request, publishing the result to UIETAHelper.WorkResult and
        /// rechecking here-now after the await.
        /// </summary>
        private async void CalculateAndUpdateWorkETA()
        {
            ETAResult result = await _model.CalculateEta(this.WorkAddress, 2031);
            if (result.IsSuccessful)
            {
                UIETAHelper.WorkResult = result;
                if (UIHelper.IsHereNow(this.WorkAddress))
                {
                    this.UpdateWorkHereNow();
                    return;
                }

                _isWorkEtaSuccess = true;
                this._isEtaSuccess = true;
                this.WorkTimeContent = UIHelper.FormatETA(result.EtaTime);
                this.WorkPrompt = StringResource.GetString("IDS_TIME_TO_WORK");
                string delayTime;
                string delayText;
                _model.UpdateDeleyTime(result.DelayTime, out delayTime, out delayText);
                this.WorkDelayTime = delayTime;
                this.WorkDelayText = delayText;
                this.WorkBackGround = this.GetTileBackgroundColor(_model.CalculateDelayWeight(result.EtaTime, result.DelayTime));
            }
        }
        
        private void UpdateWorkHereNow()
        {
            this.WorkPrompt = String.Empty;
            this.WorkTimeContent = StringResource.GetString("IDS_AC_HERE_NOW");
            this.WorkDelayText = String.Empty;
            this.WorkDelayTime = String.Empty;
            this.FontSizeWrok = JudgeFontSize("");
            this.WorkBackGround = this.GetTileBackgroundColor(0);
        }

        /// <summary>
        /// Maps a weight to one of three application brushes: 0 to 5 the normal tile brush, 6 to 25
        /// orange, 26 and above red; a weight of 12 gives orange. The parameter is unsigned, so
        /// there is no negative case, and the as-cast yields null if a resource is not a
        /// SolidColorBrush.
        /// </summary>
        private Brush GetTileBackgroundColor(uint toning)
        {
            Brush colorResult = null;
            if (toning <= 5)
            {
                colorResult = System.Windows.Application.Current.Resources["locTileBackgroundBrush"] as SolidColorBrush;
            }
            else if ((toning > 5) && (toning <= 25))
            {
                colorResult = System.Windows.Application.Current.Resources["locTileBackgroundOrangeBrush"] as SolidColorBrush;
            }
            else
            {
                colorResult = System.Windows.Application.Current.Resources["locTileBackgroundRedBrush"] as SolidColorBrush;
            }
            
            return colorResult;
        }

        #region consts
        //in seconds
        private const int UPDATE_CYCLE = 30;

        #endregion

        #region Methods

        /// <summary>
        /// Undoes Initialize: stops all three timers, clears the ads and resume trip, drops the
        /// event subscriptions and resets the location flag, so the first location update after the
        /// next Initialize refreshes the banner again.
        /// </summary>
        internal void Uninitialize()
        {
            if (null != _houseAdsUpdater)
            {
                _houseAdsUpdater.Stop();
            }

            if (null != _model.AdsList)
            {
                _model.AdsList.Clear();
            }
            this.HouseAdsVisible = Visibility.Collapsed;
            this.HouseAdsContent = String.Empty;
            _updateTimer.Stop();
			_etaUpdater.Stop();
            ClearResumeTrip();
            UnregisterSyncupEvent();
            UnregisterLocationMonitor();
            _isLocationValide = false;
        }

        /// <summary>
        /// Empty content makes JudgeTripVisible collapse the tile.
        /// </summary>
        private void ClearResumeTrip()
        {
            ResumeTripContent = String.Empty;
            TripAddress = String.Empty;
            ResumeTripVisible = this.JudgeTripVisible(ResumeTripContent);
            ResumeTripBackBrush = this.GetTileBackgroundColor(0);
        }

        /// <summary>
        /// Advances to the next ad and wraps with modulo: with 3 ads, index 2 becomes 3 % 3 = 0 and
        /// the first ad shows again. If the model's list is null or empty, the timer stops and the
        /// ad area hides.
        /// </summary>
        private void OnHouseAdsUpdated(object sender, EventArgs e)
        {
            int adsCount = 0;
            if ((null != _model.AdsList) && (_model.AdsList.Count > 0))
            {
                adsCount = _model.AdsList.Count();
            }

            if (adsCount > 0)
            {
                _houseAdsIndex++;
                _houseAdsIndex = _houseAdsIndex % adsCount;
                this.HouseAdsContent = _model.AdsList[_houseAdsIndex].Value;
                if (Visibility.Collapsed == this.HouseAdsVisible)
                {
                    this.HouseAdsVisible = Visibility.Visible;
                }
            }
            else
            {
                this._houseAdsUpdater.Stop();
                this.HouseAdsVisible = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Returns the type of the ad at the current rotation index, or an empty string when the
        /// list is null or empty or the index is past its end.
        /// </summary>
        internal string GetCurrentAdsType()
        {
            int adsCount = 0;
            if ((null != this._model.AdsList) && (this._model.AdsList.Count > 0))
            {
                adsCount = this._model.AdsList.Count();
            }

            if (adsCount > 0 && this._houseAdsIndex < adsCount)
            {
                return this._model.AdsList[this._houseAdsIndex].AdsType;
            }

            return string.Empty;
        }

        /// <summary>
        /// Banner poll tick; its interval is 5 seconds until an address resolves and one minute
        /// after.
        /// </summary>
        private void OnUpdateInfoTick(object sender, EventArgs e)
        {
            this.UpdateCurrentLocation();
            this.LoadWeatherInfo();
        }
        #endregion


		#region member

        private DriveHomeModel _model;
        private ObservableCollection<AcActionItem> _items;

        private Brush _resumeTripBackBrush;
        private Visibility _resumeTripVisible;
        private string _resumeTripContent;
        private string _tripAddress;
        private string _resumeETA;
        
        private Brush _homeBackGround;
        private string _homeTimeContent;
        private string _homePrompt;
        private string _homeDelayTime;
        private string _homeDelayText;

        private Brush _workBackGround;
        private string _workTimeContent;
        private string _workPrompt;
        private string _workDelayTime;
        private string _workDelayText;

        private string _fontSizeHome;
        private string _fontSizeWrok;

        private Visibility _weatherVisible;
        private string _weatherTemp;
        private string _weatherImage;

        private string _cityName;
        private string _streetName;

        //house ads
        private string _houseAdsContent;
        private Visibility _houseAdsVisible;
        private DispatcherTimer _houseAdsUpdater;
        /// <summary>
        /// Position in the model's AdsList of the ad on screen; reset by LoadHouseAds and advanced
        /// by OnHouseAdsUpdated.
        /// </summary>
        private int _houseAdsIndex;

        private DispatcherTimer _updateTimer;
        private DispatcherTimer _etaUpdater;
        /// <summary>
        /// True once any home or work ETA has succeeded; it gates the speed-based interval
        /// switching in OnLocationUpdated.
        /// </summary>
        private bool _isEtaSuccess;
        /// <summary>
        /// Static, so it is shared by every instance: after one preference sync, all instances may
        /// request ETAs and weather, and nothing in this class sets it back to false.
        /// </summary>
        private static bool _isSyncupPreference;
        /// <summary>
        /// While false, the tile shows the placeholder instead of keeping an earlier ETA.
        /// </summary>
        private bool _isHomeEtaSuccess;
        private bool _isWorkEtaSuccess;
        private bool _isResumeEtaSuccess;
        /// <summary>
        /// Set for the length of a weather request so that overlapping calls return without
        /// requesting.
        /// </summary>
        private bool _isWeatherGetting;
        #endregion
        #region location relatived

        /// <summary>
        /// Last position seen while stationary; the next slow update is compared with it to detect
        /// moves of more than 10 meters.
        /// </summary>
        private GeoCoordinate _lastKnowPosition;
        /// <summary>
        /// Set by the first location update and cleared by Uninitialize; UpdateBanner uses it to
        /// decide whether a location is available.
        /// </summary>
        private bool _isLocationValide;
        #region location monitor

        /// <summary>
        /// Removing the handler before adding it keeps a repeated Initialize from attaching it
        /// twice.
        /// </summary>
        private void RegisterSyncupEvent()
        {
            if (User.Current != null)
            {
                User.Current.SyncupFavoriteRecentsWithSeverCompleted -= this.OnSyncupFavoriteRecentsCompleted;
                User.Current.SyncupFavoriteRecentsWithSeverCompleted += this.OnSyncupFavoriteRecentsCompleted;
            }
        }

        private void UnregisterSyncupEvent()
        {
            if (User.Current != null)
            {
                User.Current.SyncupFavoriteRecentsCompleted -= this.OnSyncupFavoriteRecentsCompleted;
            }
        }

        /// <summary>
        /// Updates the share badge on the first action item, showing the unread shared-address
        /// count when it is above zero and an empty, collapsed badge otherwise.
        /// </summary>
        private void OnSyncupFavoriteRecentsCompleted(object sender, EventArgs e)
        {
            if (this._items != null && this._items.Count > 0)
            {
                var count = User.Current.Favorites.UnreadSharedAddressCount();
                if (count > 0)
                {
                    this.Items[0].ShareCount = count.ToString();
                    this.Items[0].ShareNumberVisible = Visibility.Visible;
                }
                else
                {
                    this.Items[0].ShareCount = String.Empty;
                    this.Items[0].ShareNumberVisible = Visibility.Collapsed;
                }
            }
        }

        internal bool isHereNow(POI poi)
        {
            return UIHelper.IsHereNow(poi);
        }

        #endregion
        #region LocationMonitor

        /// <summary>
        /// Removing each handler before adding it keeps a repeated Initialize from attaching it
        /// twice.
        /// </summary>
        private void RegisterLocationMonitor()
        {
            if (LocationProvider.Default != null)
            {
                LocationProvider.Default.LocationUpdated -= this.OnLocationUpdated;
                LocationProvider.Default.LocationUpdated += this.OnLocationUpdated;
                LocationProvider.Default.StatusChanged -= this.OnLocationStatusChanged;
                LocationProvider.Default.StatusChanged += this.OnLocationStatusChanged;
            }
        }

        private void UnregisterLocationMonitor()
        {
            if (LocationProvider.Default != null)
            {
                LocationProvider.Default.LocationUpdated -= this.OnLocationUpdated;
                LocationProvider.Default.StatusChanged -= this.OnLocationStatusChanged;
            }
        }

        /// <summary>
        /// Each ETA tick recomputes both tiles when at least one address exists.
        /// </summary>
        private void OnUpdateEta(object sender, EventArgs e)
        {
            if ((WorkAddress != null) || (HomeAddress != null))
            {
                this.LoadHomeWorkInfo();
            }

            if (_isEtaSuccess)
            {
                if (null != _etaUpdater)
                {
                    int interval = (int)_etaUpdater.Interval.TotalSeconds;
                    if (interval == 1)
                    {
                        _etaUpdater.Interval = new TimeSpan(0, 0, DriveHomeViewModel.STATIC_UPDATE_CYCLE);
                    }
                }
            }
        }

        /// <summary>
        /// The first update after Initialize refreshes the banner at once instead of waiting for
        /// the poll. After any ETA has succeeded, speed selects the ETA cycle: 10 seconds above 0.2
        /// m/s and 120 seconds otherwise, and a switch refreshes the tiles at once.
        /// </summary>
        private void OnLocationUpdated(object sender, LocationProviderArgs e)
        {
            if (!this._isLocationValide)
            {
                this.UpdateCurrentLocation();
                this.LoadWeatherInfo();
                this._isLocationValide = true;
            }

            if (_isEtaSuccess)
            {
                if (e.GpsPosition.Location.Speed > DriveHomeViewModel.SPEED_THRESHOLD)
                {
                    int interval = (int)_etaUpdater.Interval.TotalSeconds;
                    if (interval != DAYNAMIC_UPDATE_CYCLE)
                    {
                        // Stopping, refreshing and restarting puts the next tick a full new
                        // interval after this refresh.
                        this._etaUpdater.Stop();
                        this.LoadHomeWorkInfo();
                        this._etaUpdater.Interval = new TimeSpan(0, 0, DriveHomeViewModel.DAYNAMIC_UPDATE_CYCLE);
                        this._etaUpdater.Start();
                    }
                }
                else
                {
                    //set ETA Tick interval to 120 seconds
                    int interval = (int)_etaUpdater.Interval.TotalSeconds;
                    if (interval != STATIC_UPDATE_CYCLE)
                    {
                        this._etaUpdater.Stop();
                        this.LoadHomeWorkInfo();
                        this._etaUpdater.Interval = new TimeSpan(0, 0, DriveHomeViewModel.STATIC_UPDATE_CYCLE);
                        this._etaUpdater.Start();
                    }

                    if (this._lastKnowPosition != null)
                    {
                        // GetDistanceTo returns meters, so a drift of more than 10 meters while
                        // stationary refreshes the tiles without waiting for the 120 second tick.
                        var distance = e.GpsPosition.Location.GetDistanceTo(_lastKnowPosition);
                        if (distance > 10)
                        {
                            this.LoadHomeWorkInfo();
                        }
                    }

                    // Updated only while slow, so after a moving phase the comparison uses the
                    // last stationary position.
                    this._lastKnowPosition = e.GpsPosition.Location;
                }
            }
        }

        /// <summary>
        /// Valid and invalid statuses alike start the ETA timer if it is stopped, Unavailable stops
        /// it, and any other status leaves it unchanged.
        /// </summary>
        private void OnLocationStatusChanged(object sender, LocationingStatusArgs e)
        {
            if (null != _etaUpdater)
            {
                if ((e.Status == LocationingStatus.ValidRefreshed)
                    || (e.Status == LocationingStatus.InvalidRecentlyValid)
                    || (e.Status == LocationingStatus.InvalidNeverValid)
                    || (e.Status == LocationingStatus.InvalidRecentlyInvalid))
                {
                    if (!_etaUpdater.IsEnabled)
                    {
                        _etaUpdater.Start();
                    }
                }
                else if (e.Status == LocationingStatus.Unavailable)
                {
                    if (_etaUpdater.IsEnabled)
                    {
                        _etaUpdater.Stop();
                    }
                }
            }
		}
		#endregion
        #endregion
	}
}
