/*
 * Builds the model behind a drive-home screen: a fixed set of action tiles made at construction,
 * plus helpers that call navigation, ads, weather, geocoding, ETA and user services. Some results
 * are kept on the model: GetResumeTrip fills ResumeTripAddress and LoadHouseAds fills AdsList, so
 * callers should await those before reading the properties. Weather display goes through GetWather
 * for data, CalculateTemperature for the unit, and CalculateWeatherImage, which maps the service
 * code to an image code and then to a night variant when one exists. The delay helpers turn
 * seconds into rounded-up minute text and a singular or plural label.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Linq;
using System.Threading.Tasks;
using Alrovia.Foundation.Primitives;
using Alrovia.Service.Addressing;
using Alrovia.Service.User;
using Alrovia.Service.Navigation;
using Alrovia.Service.Misc;
using Alrovia.Foundation;
using Alrovia.Foundation.Locationing;

namespace Alrovia.UI.Addressing
{
    public class DriveHomeModel
    {
        private IList<AcActionItem> _items;
        public IList<AcActionItem> Items
        {
            get
            {
                return this._items;
            }
            set
            {
                _items = value;
            }
        }
        public IList<Address> ContactsList { get; set; }
        public IList<DashBoardAdsData> AdsList { get; set; }

        public POI ResumeTripAddress { get; set; }

        public DriveHomeModel()
        {
            LoadACItems();
        }

        /// <summary>
        /// Tiles are added in a fixed order (Recents, Contacts, Address, Airport); the scout branch
        /// below depends on that order.
        /// </summary>
        private void LoadACItems()
        {
            List<AcActionItem> items = new List<AcActionItem>();
            items.Add(new AcActionItem()
            {
                Title = StringResource.GetString("IDS_RECENTS"),
                ImageSource = "/Assets/Images/acicons/ac_recent.png",
                NextPageUri = new Uri(PageUri.RecentsPage, UriKind.Relative),
                ShareNumberVisible = Visibility.Collapsed,
                ShareCount = ""
            });
            items.Add(new AcActionItem()
            {
                Title = StringResource.GetString("IDS_CONTACTS"),
                ImageSource = "/Assets/Images/acicons/ac_contacts.png",
                NextPageUri = new Uri("contacts", UriKind.Relative),
                ShareNumberVisible = Visibility.Collapsed,
                ShareCount = ""
            });
            items.Add(new AcActionItem()
            {
                Title = StringResource.GetString("IDS_ADDRESS"),
                ImageSource = "/Assets/Images/acicons/ac_address.png",
                NextPageUri = new Uri(PageUri.TwoBoxPage, UriKind.Relative),
                ShareNumberVisible = Visibility.Collapsed,
                ShareCount = ""
            });
            items.Add(new AcActionItem()
            {
                Title = StringResource.GetString("IDS_AIRPORT"),
                ImageSource = "/Assets/Images/acicons/ac_airport.png",
                NextPageUri = new Uri(PageUri.AirportPage, UriKind.Relative),
                ShareNumberVisible = Visibility.Collapsed,
                ShareCount = ""
            });
            this._items = items;

            // In scout mode the last two tiles, Airport and then Address, are removed and
            // Favorites is appended, leaving Recents, Contacts and Favorites. Reordering or adding
            // tiles above would change which ones are dropped.
            if (Application.AlroviaApplication.Current.IsScout)
            {
                this._items.RemoveAt(this.Items.Count - 1);
                this._items.RemoveAt(this.Items.Count - 1);
                this._items.Add(new AcActionItem()
                {
                    Title = StringResource.GetString("IDS_MYFAVES"),
                    ImageSource = "/Assets/Images/acicons/ac_myfaves.png",
                    NextPageUri = new Uri(PageUri.FavoritesPage, UriKind.Relative),
                    ShareNumberVisible = Visibility.Collapsed,
                    ShareCount = ""
                });

            }
        }

        public Task GetResumeTrip()
        {
            // Runs the navigation lookup on the thread pool. ResumeTripAddress is set only when a
            // trip with an address exists; otherwise it keeps its previous value, which is null on
            // a fresh model.
            return Task.Run(() =>
                {
                    ResumeTrip rp = NavigationService.GetResumeTrip();
                    if (rp != null && rp.Address != null)
                    {
                        ResumeTripAddress = rp.Address;
                    }
                });
        }

        //calculate delay weight
        public uint CalculateDelayWeight(long eta, long delay)
        {
            // Returns the delay as a percentage of the ETA, rounded half up by adding 0.5 before
            // truncation. For example, eta 700 and delay 90 give 9000 / 700 = 12.857, plus 0.5 is
            // 13.357, so the weight is 13. A zero eta or delay returns 0, which also avoids
            // dividing by zero.
            uint weight = 0;
            if (eta != 0 && delay != 0)
            {
                double fdelay = (double)(delay * 100);
                fdelay = fdelay / eta + 0.5;
                weight = (uint)fdelay;
            }
            return weight;
        }

        //update delay time
        public void UpdateDeleyTime(long delay, out string deleyTime, out string deleyText)
        {
            // A zero delay gives two empty strings, so nothing is shown. Any other delay yields
            // the minute count and a label that depends on it.
            if (0 == delay)
            {
                deleyTime = string.Empty;
                deleyText = string.Empty;
                return;
            }

            deleyTime = FormatDelayTime(delay);
            deleyText = GetDelayString(deleyTime);
        }

        private string GetDelayString(string deleyTime)
        {
            long time = 0;
            // Parses the minute text back to a number. Only exactly 1 selects the singular
            // resource; every other value, including text that fails to parse, gets the plural
            // one.
            if (long.TryParse(deleyTime, out time) && 1 == time)
            {
                return StringResource.GetString("IDS_MINI_DELAY");
            }
            else
            {
                return StringResource.GetString("IDS_MINIS_DELAY");
            }
        }

        private string FormatDelayTime(long delay)
        {
            // Converts seconds to whole minutes, rounding any remainder up. For example, 61 gives
            // 1 with remainder 1 and becomes 2, while 120 stays 2.
            long time = delay / 60;
            if ((delay%60)!=0)
            {
                time++;
            }
            StringBuilder sbTime = new StringBuilder();
            sbTime.AppendFormat("{0}", time);
            return sbTime.ToString();
        }

        private bool IsNight()
        {
            bool isDay = true;
            // In Auto mode, day or night comes from the last known location. With no location
            // provider the default of day is kept. Day mode forces day, and any other mode counts
            // as night.
            if (User.Current.Preferences.MapColorMode == MapColorMode.Auto)
            {
                if (LocationProvider.Default != null)
                {
                    isDay = DayNightHelper.IsDay(LocationProvider.Default.LastKnown.Location);
                }
            }
            else if (User.Current.Preferences.MapColorMode == MapColorMode.Day)
            {
                isDay = true;
            }
            else
            {
                isDay = false;
            }

            return !isDay;
        }

        internal async Task<IList<DashBoardAdsData>> LoadHouseAds()
        {
            // Stores the fetched list in AdsList and also returns that same list to the caller.
            HouseAdsServices service = new HouseAdsServices();
            HouseAdsResult result = await service.GetHouseAdsAsync();
            this.AdsList = result.AdsList;
            return result.AdsList;
        }

        internal async Task<WeatherData> GetWather()
        {
            // Returns null when there is no location provider or when the weather call is not
            // successful, so callers must handle a null result.
            if (LocationProvider.Default != null)
            {
                WeatherServices service = new WeatherServices();
                WeatherResult result = await service.GetWeatherAsync(LocationProvider.Default.LastKnown.Location);
                if (result.IsSuccessful)
                {
                    return result.Weather;
                }
            }

            return null;
        }

        private bool IsCentigrade()
        {
            // Celsius is chosen when the user's distance unit is Metric. With no current user the
            // value stays Fahrenheit.
            bool isCentigrade = false;
            if (User.Current != null)
            {
                isCentigrade = User.Current.Preferences.DistanceUnit == MeasurementUnit.Metric ? true : false;
            }
            return isCentigrade;
        }

        internal double CalculateTemperature(double f)
        {
            // The input is treated as Fahrenheit and returned unchanged unless Celsius applies.
            // For example, 50 becomes (50 - 32) * 5 / 9 = 10.
            double result = f;
            if (this.IsCentigrade())
            {
                result = (f - 32) * 5 / 9;
            }

            return result;
        }

        internal int CalculateWeatherImage(int weatherCondition)
        {
            // These are the only image codes that have a night variant.
            int[] nightWeather={22,23,25,36};
            // The service code is first mapped to an image code. At night, 21 is added, and the
            // result is used only if it is in nightWeather. For example, image 4 becomes 25, which
            // is in the set, so 25 is returned; image 3 becomes 24, which is not, so 3 is kept.
            weatherCondition = this.ConvertWeatherCodeToImageCode(weatherCondition);
            int result = weatherCondition;
            if (this.IsNight())
            {
                bool containNightImage = false;
                Foundation.IO.ClientLog.GetInstance().AddLog("input weather condition is " + weatherCondition);
                int nightCondition = weatherCondition+21;
                for (int i = 0; i < nightWeather.Length; i++)
                {
                    if (nightWeather[i] == nightCondition)
                    {
                        containNightImage = true;
                        break;
                    }
                }

                if (containNightImage)
                {
                    result = nightCondition;
                }
            }
            return result;
        }

        private int ConvertWeatherCodeToImageCode(int code)
        {
            WeatherCode wcode = (WeatherCode)code;
            // Codes with no matching case fall back to 3, the same image used for FAIR. Several
            // weather codes deliberately share one image, such as BLIZZARD and BLOWING_SNOW.
            int result = 3;
            switch (wcode)
            {
                case WeatherCode.BLIZZARD:
                    result = 15;
                    break;
                case WeatherCode.BLOWING_SNOW:
                    result = 15;
                    break;
                case WeatherCode.CLEAR:
                    result = 18;
                    break;
                case WeatherCode.HEAVY_RAIN:
                    result = 13;
                    break;
                case WeatherCode.LIGHT_RAIN:
                    result = 17;
                    break;
                case WeatherCode.LIGHT_RAIN_AND_OR_SNOW:
                    result = 16;
                    break;
                case WeatherCode.OVERCAST_WITH_RAIN_AND_OR_SNOW:
                    result = 16;
                    break;
                case WeatherCode.PARTLY_CLOUDY:
                    result = 14;
                    break;
                case WeatherCode.MOSTLY_CLOUDY:
                    result = 14;
                    break;
                case WeatherCode.MEDIUM_RAIN:
                    result = 11;
                    break;
                case WeatherCode.MEDIUM_RAIN_AND_OR_SNOW:
                    result = 12;
                    break;
                case WeatherCode.BROKEN_CLOUDS:
                    result = 7;
                    break;
                case WeatherCode.DRIZZLE:
                    result = 2;
                    break;
                case WeatherCode.FAIR:
                    result = 3;
                    break;
                case WeatherCode.FOG:
                    result = 4;
                    break;
                case WeatherCode.FOGGY:
                    result = 4;
                    break;
                case WeatherCode.HAIL:
                    result = 1;
                    break;
                case WeatherCode.LIGHT_SNOW:
                    result = 21;
                    break;
                case WeatherCode.SNOW_SHOWERS:
                    result = 6;
                    break;
                default:
                    result = 3;
                    break;
            }

            return result;
        }

        internal async Task<Address> LoadCurrentLocation()
        {
            // Reverse-geocodes the last known location. It returns null when there is no provider
            // or the lookup fails.
            if (LocationProvider.Default != null)
            {
                Geocoder geocoder = new Geocoder();
                ReverseGeocodingResult result = await geocoder.ReverseGeocodingAsync(LocationProvider.Default.LastKnown.Location);
                if (result.IsSuccessful)
                {
                    Alrovia.Foundation.Primitives.Address address = result.Result;
                    return address;
                }
            }

            return null;
        }

        internal Task<ETAResult> CalculateEta(POI address, int id)
        {
            // The service task is returned without being awaited, so any failure shows up in the
            // caller's await.
            AddressingService service = new AddressingService();
            return service.GetEtaAsync(id, address);
        }

		internal async Task GetHomeWorkAddress()
        {
			// The worker starts an update only for a missing home or work address, then blocks
			// until all started updates finish. If both are already set, the list is empty and
			// WaitAll returns at once. A failed update would surface as an AggregateException from
			// WaitAll and fault the awaited task.
			await Task.Factory.StartNew(delegate()
			{
				List<Task> task = new List<Task>();
				if (User.Current.Home == null)
				{
					task.Add(User.Current.UpdateHomeAsync());
				}
				if (User.Current.Work == null)
				{
					task.Add(User.Current.UpdateWorkAsync());
				}
				Task.WaitAll(task.ToArray());
			},TaskCreationOptions.PreferFairness);
		}
    }

}
