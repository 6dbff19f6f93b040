/*
 * Keeps a list of airports fetched once from the search service near the last known location, and
 * turns it into a bindable collection filtered by text. LoadAirportAsync fills the cached list
 * only while it is empty, then reapplies the last filter text. UpdateAirportFilter rebuilds Items
 * from that cache, and SelectAirport maps an item's Id back to its cached airport. Submit runs a
 * separate keyword search and leaves the cache unchanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Device.Location;

using Alrovia.Data;
using Alrovia.Foundation;
using Alrovia.Foundation.Primitives;
using Alrovia.Foundation.Network;
using Alrovia.Foundation.Locationing;
using Alrovia.Service;
using Alrovia.Service.Search;
using Alrovia.UI.Application;

namespace Alrovia.UI
{
    class AirportItem
    {
        public string Name { get; set; }
        public string Detail { get; set; }
        /// <summary>
        /// Index into the full airport list, not the position in Items, so SelectAirport still
        /// finds the right airport after filtering.
        /// </summary>
        public int Id { get; set; }
    }

    class AirportViewModel:Alrovia.UI.Application.ViewModel
    {
        #region Properties
        public ObservableCollection<AirportItem> Items { get; set; }
        /// <summary>
        /// Filter text reapplied after each load; while it is empty, every airport is shown.
        /// </summary>
        public string OldUserInputText { get; set; }
        #endregion

        #region Local Variable
        private IList<POI> _airportList;
        #endregion

        #region Constructors
        public AirportViewModel()
            : base()
        {
            this._airportList = new List<POI>();

            this.Items = new ObservableCollection<AirportItem>();
            this.OldUserInputText = string.Empty;
        }
        #endregion

        #region Methods
        internal async Task<AirportsResult> LoadAirportAsync()
        {
            AirportsResult result = new AirportsResult();

            // A fetch that returns no airports leaves the cache empty, so the next call fetches
            // again; otherwise success is reported without a network call.
            if (_airportList.Count == 0)
            {
                GeoCoordinate location = null;
                // Without a provider the search runs with a null location.
                if (LocationProvider.Default != null)
                {
                    location = LocationProvider.Default.LastKnown.Location;
                }

                AirportsResult asyncResult = await SearchService.GetAirportsAsync(location);
                if (asyncResult.Airports != null && asyncResult.Airports.Count > 0)
                {
                    this._airportList = asyncResult.Airports;
                }
                this.UpdateAirportFilter(this.OldUserInputText);

                result = asyncResult;
            }
            else
            {
                result.IsSuccessful = true;
            }
                
            return result;
        }

        public void UpdateAirportFilter(string filter)
        {
            // Items keeps its current contents when there is nothing cached.
            if (this._airportList == null || this._airportList.Count == 0)
            {
                return;
            }

            this.Items.Clear();
            for (int index = 0; index < this._airportList.Count; index++)
            {
                POI poi = this._airportList[index];

                if (poi == null)
                {
                    continue;
                }
                
                string name = poi.Name;
                string address = poi.Address.FormatAddress(true);

                // Case-insensitive substring match on the name or the formatted address, so "int"
                // matches a name containing "International".
                if (filter.Length == 0 || name.ToUpper().Contains(filter.ToUpper()) || address.ToUpper().Contains(filter.ToUpper()))
                {
                    AirportItem item = new AirportItem()
                    {
                        Name = poi.Name,
                        Detail = poi.Address.FormatAddress(true),
                        Id = index
                    };

                    this.Items.Add(item);
                }
            }
        }

        internal POI SelectAirport(int index)
        {
            // An index past the end returns null.
            if (_airportList != null && index < _airportList.Count)
            {
                return _airportList[index];
            }

            return null;
        }

        internal async Task<AirportsResult> Submit(string userInputText)
        {
            Alrovia.Service.Search.SearchService service = new Alrovia.Service.Search.SearchService();
            service.Key = userInputText;
            Alrovia.Service.Search.AirportsResult result = await service.SearchAirportsAsync();

            return result;
        }
        #endregion

    }
}
