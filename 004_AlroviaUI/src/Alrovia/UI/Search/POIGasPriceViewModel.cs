/*
 * Builds the gas price list for the current place when constructed: it sets a localized header,
 * then walks the price entries of POIModel.Current.CurrentPOI.POI.Detail, normalizing each and
 * adding it to GasPriceItems.
 */
using System;
using System.Collections.ObjectModel;
using System.Text;

using Alrovia.Service.Search;
using System.Windows;
using Alrovia.Foundation.Primitives;
namespace Alrovia.UI.Search
{
    class POIGasPriceViewModel : Application.ViewModel
    {
        public ObservableCollection<POIDetailGasPrice> GasPriceItems { get; set; }

        private string _headerTitle;
        public POIGasPriceViewModel()
        {
            InitializeData();
        }

        private void InitializeData()
        {
            this.HeaderTitle = StringResource.GetString("IDS_GASPRICES");
            GasPriceItems = new ObservableCollection<POIDetailGasPrice>();
            var POI = POIModel.Current.CurrentPOI.POI;
            // The as cast yields null when Detail is not a POIDetail, and the foreach below would
            // then throw.
            var details = POI.Detail as POIDetail;
            foreach (var item in details.GasPrice)
            {
                // Entries are changed in place, so the place's own detail data is lowered and
                // prefixed as well.
                item.Name = item.Name.ToLower();
                // "2.99" becomes "$2.99", while "$2.99" is kept, so building the view model again
                // does not add a second sign.
                if (!item.Price.StartsWith("$"))
                {
                    item.Price = "$" + item.Price;
                }
                GasPriceItems.Add(item);
            }
        }

        public string HeaderTitle
        {
            get { return _headerTitle; }
            set { _headerTitle = value; OnPropertyChanged("HeaderTitle"); }
        }
    }
    
}
