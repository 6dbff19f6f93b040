/*
 * Defines the menu row type and the view model behind the address-source page. LoadMenuList fills
 * Items according to the mediator's current FromType, its BottomPageUri and network availability.
 * Each row carries either a relative key that the page's DriveTo recognizes or a real page URI.
 * UpdateTitle copies header text from the mediator's CurrentPageInfo, and
 * VerifyAddressFromServerAsync geocodes a contact address into a list of candidate addresses.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Device.Location;
using Alrovia.Service;
using Alrovia.Service.Addressing;
using Alrovia.Service.User;
using Alrovia.Foundation.Network;
using Alrovia.Foundation.Locationing;
using Alrovia.Foundation.Primitives;
using Alrovia.UI.Application;
using Alrovia.UI.Search;

namespace Alrovia.UI.Addressing
{
    /// <summary>
    /// One menu row. NextPageUri is either a special relative key such as "curlocation" or a page
    /// URI that DriveTo pushes onto the mediator.
    /// </summary>
    public class AcItem
    {
        public string Description { get; set; }
        public string IconSource { get; set; }
        public Uri NextPageUri { get; set; }
    }

    public class AddressSelectViewModel : Alrovia.UI.Application.ViewModel
    {

        #region Data members
        

        /// <summary>
        /// An ObservableCollection, so the bound list reflects each Clear and Add while the menu is
        /// rebuilt.
        /// </summary>
        public ObservableCollection<AcItem> Items
        {
            get;
            set;
        }

        public string Description { get; set; }
        public string IconSource { get; set; }

        private Alrovia.Service.Addressing.ContactsService _contactService;


        /// <summary>
        /// Filled by the page with the result of VerifyAddressFromServerAsync; it starts as an
        /// empty list.
        /// </summary>
        public IList<Address> ContactsList { get; set; }

        private string _firstTitle;
        public string FirstTitle
        {
            get
            {
                return _firstTitle;
            }

            set
            {
                _firstTitle = value;
                // Raises the change notification so the bound header updates when UpdateTitle
                // assigns a value.
                OnPropertyChanged("FirstTitle");
            }
        }
        private string _secondTitle;
        public string SecondTitle
        {
            get
            {
                return _secondTitle;
            }

            set
            {
                _secondTitle = value;
                OnPropertyChanged("SecondTitle");
            }
        }

        #endregion
        public AddressSelectViewModel()
        {
            this.Items = new ObservableCollection<AcItem>();
            _contactService = new Alrovia.Service.Addressing.ContactsService();
            this.ContactsList = new List<Address>();
        }

        public void UpdateMenuList()
        {
            Items.Clear();

            LoadMenuList();
        }

        /// <summary>
        /// Row order is: current location (only from Common, Weather, Favorites or OneboxSearch),
        /// then home, work and favorites (except from Favorites), then the optional places row. The
        /// last four always follow: recents, address, contacts and airport. Coming from Favorites
        /// with a network gives six rows; with no mediator only those last four appear.
        /// </summary>
        private void LoadMenuList()
        {
            Items.Clear();
            if (AddressSelectMediator.Current != null)
            {
                if (AddressSelectMediator.Current.CurrentPageInfo.FromType == FromPageType.FromCommon || FromPageType.Weather == AddressSelectMediator.Current.CurrentPageInfo.FromType || FromPageType.Favorites == AddressSelectMediator.Current.CurrentPageInfo.FromType || FromPageType.OneboxSearch == AddressSelectMediator.Current.CurrentPageInfo.FromType)
                {
                    Items.Add(new AcItem() { NextPageUri = new Uri("curlocation", UriKind.Relative), Description = StringResource.GetString("IDS_CURRENT_LOCATION_SPECIAL"), IconSource = "/Assets/Images/acicons/ac_fav_currentlocation.png" });
                }

                if (AddressSelectMediator.Current.CurrentPageInfo.FromType != FromPageType.Favorites)
                {
                    Items.Add(new AcItem() { NextPageUri = new Uri("home", UriKind.Relative), Description = StringResource.GetString("IDS_HOME"), IconSource = "/Assets/Images/acicons/ac_home.png" });
                    Items.Add(new AcItem() { NextPageUri = new Uri("work", UriKind.Relative), Description = StringResource.GetString("IDS_WORK"), IconSource = "/Assets/Images/acicons/ac_work.png" });
                    Items.Add(new AcItem() { NextPageUri = new Uri(PageUri.FavoritesPage, UriKind.Relative), Description = StringResource.GetString("IDS_FAVORITES"), IconSource = "/Assets/Images/acicons/ac_favorites.png" });
                }

                {
                    // The places entry is hidden when the mediator's bottom page URI contains the
                    // POI list page, or when no network is available.
                    bool needToAddSearchAlongPageEntrance = true;

                    if (AddressSelectMediator.Current.BottomPageUri != null
                        && !string.IsNullOrEmpty(AddressSelectMediator.Current.BottomPageUri.OriginalString)
                        && AddressSelectMediator.Current.BottomPageUri.OriginalString.IndexOf(PageUri.POIListPage) >= 0
                        )
                    {
                        needToAddSearchAlongPageEntrance = false;
                    }

                    needToAddSearchAlongPageEntrance = needToAddSearchAlongPageEntrance && NetworkInformation.IsNetworkAvailable;

                    if (needToAddSearchAlongPageEntrance)
                    {
                        // Only the label differs between the two branches; the target page and the
                        // icon are the same.
                        if (AlroviaApplication.Current.IsScout)
                        {
                            Items.Add(new AcItem() { NextPageUri = new Uri(PageUri.SearchAlongPage, UriKind.Relative), Description = StringResource.GetString("IDS_NEARBY"), IconSource = "/Assets/Images/acicons/ac_fav_places.png" });
                        } 
                        else
                        {
                            Items.Add(new AcItem() { NextPageUri = new Uri(PageUri.SearchAlongPage, UriKind.Relative), Description = StringResource.GetString("IDS_PLACES"), IconSource = "/Assets/Images/acicons/ac_fav_places.png" });
                        }
                        
                    }
                }
            }
            Items.Add(new AcItem() { NextPageUri = new Uri(PageUri.RecentsPage, UriKind.Relative), Description = StringResource.GetString("IDS_RECENTS"), IconSource = "/Assets/Images/acicons/ac_fav_recents.png" });

            Items.Add(new AcItem() { NextPageUri = new Uri(PageUri.TwoBoxPage, UriKind.Relative), Description = StringResource.GetString("IDS_ADDRESS"), IconSource = "/Assets/Images/acicons/ac_fav_address.png" });

            Items.Add(new AcItem() { NextPageUri = new Uri("contacts", UriKind.Relative), Description = StringResource.GetString("IDS_CONTACTS"), IconSource = "/Assets/Images/acicons/ac_fav_contacts.png" });
            Items.Add(new AcItem() { NextPageUri = new Uri(PageUri.AirportPage, UriKind.Relative), Description = StringResource.GetString("IDS_AIRPORT"), IconSource= "/Assets/Images/acicons/ac_fav_airports.png" });
        }


        /// <summary>
        /// Only non-empty titles overwrite the current values, so an empty title keeps the previous
        /// header. The first title is upper-cased and the second lower-cased; for example,
        /// "Settings" becomes "SETTINGS".
        /// </summary>
        public void UpdateTitle()
        {
            if (AddressSelectMediator.Current != null)
            {
                if (AddressSelectMediator.Current.CurrentPageInfo.Title.Length > 0)
                {
                    FirstTitle = AddressSelectMediator.Current.CurrentPageInfo.Title.ToUpper();
                }

                if (AddressSelectMediator.Current.CurrentPageInfo.SecondTitle.Length > 0)
                {
                    SecondTitle = AddressSelectMediator.Current.CurrentPageInfo.SecondTitle.ToLower();
                }
            }
        }

        #region service

        /// <summary>
        /// Returns an empty list when the geocoder gives no result or a null Result, so callers can
        /// read Count without a null check.
        /// </summary>
        public async System.Threading.Tasks.Task<IList<Address>> VerifyAddressFromServerAsync(Address location)
        {
            IList<Address> returnList = new List<Address>();
            Geocoder Geocoder = new Geocoder();
            var geocodeingResult = await Geocoder.GeoCodingAsync(location);

            if (geocodeingResult != null && geocodeingResult.Result != null)
            {
                returnList = geocodeingResult.Result;
            }
            return returnList;
        }
        #endregion
    }
}
