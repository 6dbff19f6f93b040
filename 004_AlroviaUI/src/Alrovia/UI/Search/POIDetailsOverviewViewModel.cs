/*
 * Backs the overview tab of a point-of-interest detail page. It takes the current POI from
 * POIModel.Current and the entry context from POIDetailSession.Current (favorites, recents or a
 * POI list). It exposes the address, distance, phone, hours and ad-provider fields as bindable
 * properties that raise change notifications. The constructor fills the basic fields, and
 * UpdatePOIInfo later adds the detail data: hours, open state and provider. Button handlers add or
 * remove favorites, delete recents, rename favorites and start a call, navigation or nearby
 * search. Deletions and renames go through confirmation or edit popups shown on the current page,
 * and favorite changes refresh the label and icon.
 */
using Coding4Fun.Phone.Controls;
using Microsoft.Phone.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Device.Location;
using System.Text;
using System.Windows;

using Alrovia.Service.Search;
using Alrovia.Service.User;
using Alrovia.UI.Application;
using Alrovia.UI.Addressing;
using Alrovia.Foundation.Primitives;
using Alrovia.Foundation.Locationing;


using KontagentLib;
using Alrovia.Service;

namespace Alrovia.UI.Search
{
    public class POIDetailsOverviewViewModel : ViewModel
    {
        private string _descrbInfo;
        private string _city;
        private string _telephone;
        private string _distance;
        private string _branchTime;
        private string _aTMHours;
        private string _rateNumber;
        private string _openImgSource;
        private string _favLabel;
        private string _favImgSource;
        private bool _isHasPhone;
        private string _headerTitle;
        private string _adProvider;
        private string _adProviderIcon;
        private bool _ishasADprovider;
        private string _mainDescription;
        private double _itemWidth;
        private double _mainDescriptionWidth;
        private double _contentGridHeight;
        private bool _isHasHours;
        private string _editFavImgSource;
        private string _editFavLabel;
        private bool _isFromFav;
        private string _removeRecentImgSource;
        private string _removeRecentLabel;
        private bool _isFromRecent;

        /// <summary>
        /// The POI shown on this page, captured from POIModel.Current at construction; every later
        /// handler acts on this item, not on whatever POIModel holds then.
        /// </summary>
        private POIListItem _poiListItem;
        /// <summary>
        /// Identifier of the session's syncable entry, passed with the POI when a recent is
        /// removed.
        /// </summary>
        private string _syncableItemId;

        private bool _isNearbyEnable;
        private float _nearbyPanelOpacity;

        /// <summary>
        /// Maps upper-case ad-source names to icon paths; UpdatePOIInfo upper-cases the source
        /// before looking it up.
        /// </summary>
        private Dictionary<string, string> _adProviderDictionary;

        public string EditFavImgSource
        {
            get { return _editFavImgSource; }
            set
            {
                _editFavImgSource = value;
                OnPropertyChanged("EditFavImgSource");
            }
        }

        public string EditFavLabel
        {
            get { return _editFavLabel; }
            set
            {
                _editFavLabel = value;
                OnPropertyChanged("EditFavLabel");
            }
        }

        public bool IsFromFav
        {
            get { return _isFromFav; }
            set
            {
                _isFromFav = value;
                OnPropertyChanged("IsFromFav");
            }
        }

        public string RemoveRecentImgSource
        {
            get { return _removeRecentImgSource; }
            set
            {
                _removeRecentImgSource = value;
                OnPropertyChanged("RemoveRecentImgSource");
            }
        }

        public string RemoveRecentLabel
        {
            get { return _removeRecentLabel; }
            set
            {
                _removeRecentLabel = value;
                OnPropertyChanged("RemoveRecentLabel");
            }
        }

        public bool IsFromRecent
        {
            get { return _isFromRecent; }
            set
            {
                _isFromRecent = value;
                OnPropertyChanged("IsFromRecent");
            }
        }

        public string FavLabel
        {
            get { return _favLabel; }
            set
            {
                _favLabel = value;
                OnPropertyChanged("FavLabel");
            }
        }

        public string FavImgSource
        {
            get { return _favImgSource; }
            set
            {
                _favImgSource = value;
                OnPropertyChanged("FavImgSource");
            }
        }

        public string DescrbInfo
        {
            get { return _descrbInfo; }
            set
            {
                _descrbInfo = value;
                OnPropertyChanged("DescrbInfo");
            }
        }

        public string City
        {
            get { return _city; }
            set
            {
                _city = value;
                OnPropertyChanged("City");
            }
        }

        public bool IsHasPhone
        {
            get { return _isHasPhone; }
            set
            {
                _isHasPhone = value;
                OnPropertyChanged("IsHasPhone");
            }
        }

        public string Telephone
        {
            get { return _telephone; }
            set
            {
                _telephone = value;
                OnPropertyChanged("Telephone");
            }
        }

        public String Distance
        {
            get { return _distance; }
            set
            {
                _distance = value;
                OnPropertyChanged("Distance");
            }
        }

        public string BranchTime
        {
            get { return _branchTime; }
            set
            {
                _branchTime = value;
                OnPropertyChanged("BranchTime");
            }
        }

        public string OpenImgSource
        {
            get { return _openImgSource; }
            set
            {
                _openImgSource = value;
                OnPropertyChanged("OpenImgSource");
            }
        }

        public string ATMHours
        {
            get { return _aTMHours; }
            set
            {
                _aTMHours = value;
                OnPropertyChanged("ATMHours");
            }
        }

        public string RateNumber
        {
            get { return _rateNumber; }
            set
            {
                _rateNumber = value;
                OnPropertyChanged("RateNumber");
            }
        }

        public string ADProvider
        {
            get { return _adProvider; }
            set
            {
                _adProvider = value;
                OnPropertyChanged("ADProvider");
            }
        }

        public bool IsHasADProvider
        {
            get { return _ishasADprovider; }
            set
            {
                _ishasADprovider = value;
                OnPropertyChanged("IsHasADProvider");
            }
        }

        public string MainDescription
        {
            get { return _mainDescription; }
            set
            {
                _mainDescription = value;
                OnPropertyChanged("MainDescription");
            }
        }

        public string HeaderTitle
        {
            get { return _headerTitle; }
            set
            {
                _headerTitle = value;
                OnPropertyChanged("HeaderTitle");
            }
        }

        public double ItemWidth
        {
            get { return _itemWidth; }
            set
            {
                _itemWidth = value;
                OnPropertyChanged("ItemWidth");
            }
        }

        public double MainDescriptionWidth
        {
            get { return _mainDescriptionWidth; }
            set
            {
                _mainDescriptionWidth = value;
                OnPropertyChanged("MainDescriptionWidth");
            }
        }

        public double ContentGridHeight
        {
            get { return _contentGridHeight; }
            set
            {
                _contentGridHeight = value;
                OnPropertyChanged("ContentGridHeight");
            }
        }

        public bool IsHasHours
        {
            get { return _isHasHours; }
            set
            {
                _isHasHours = value;
                OnPropertyChanged("IsHasHours");
            }
        }

        public String AdProviderIcon
        {
            get { return _adProviderIcon; }
            set
            {
                _adProviderIcon = value;
                OnPropertyChanged("AdProviderIcon");
            }
        }

        public ObservableCollection<string> WeeklyHoursList
        {
            get;
            set;
        }

        public AlroviaPhonePage AlroviaPage
        {
            // Reads the page from the root frame at each access; it is null when the frame's
            // content is not an AlroviaPhonePage, and a root visual that is not a
            // PhoneApplicationFrame makes the Content access throw.
            get
            {
                PhoneApplicationFrame frame = System.Windows.Application.Current.RootVisual as PhoneApplicationFrame;
                AlroviaPhonePage page = frame.Content as AlroviaPhonePage;
                return page;
            }
        }

        public bool IsNearbyEnable
        {
            set
            {
                _isNearbyEnable = value;
                OnPropertyChanged("IsNearbyEnable");
            }
            get
            {
                return _isNearbyEnable;
            }
        }

        public float NearbyPanelOpacity
        {
            set
            {
                _nearbyPanelOpacity = value;
                OnPropertyChanged("NearbyPanelOpacity");
            }
            get
            {
                return _nearbyPanelOpacity;
            }
        }

        public POIDetailsOverviewViewModel()
        {
            InitiallizeData();
        }

        #region Private Method

        /// <summary>
        /// Order matters here: _poiListItem must be set before UpdateBasicInfo reads it, and the
        /// provider dictionary must exist before UpdatePOIInfo looks names up in it.
        /// </summary>
        private void InitiallizeData()
        {
            ItemWidth = System.Windows.Application.Current.Host.Content.ActualWidth;
            // Subtracts fixed heights totalling 503 from the host height; an 800-pixel-high host
            // gives a content grid of 297.
            ContentGridHeight = System.Windows.Application.Current.Host.Content.ActualHeight - 108 - 75 - 130-70-120;
            MainDescriptionWidth = ItemWidth - 50;

            InitADProviderDictionary();

            WeeklyHoursList = new ObservableCollection<string>();

            this._poiListItem = POIModel.Current.CurrentPOI;

            UpdateBasicInfo();

            HeaderTitle = StringResource.GetString("IDS_OVERVIEW");

            IsFromFav = POIDetailSession.Current.FromType == POIDetailFromType.Favorite;
            // At construction the favorite state comes from the session, not from the favorites
            // store: entering from favorites, or the session's IsPoiInFav flag, counts as already
            // a favorite.
            bool isFavorite = IsFromFav || POIDetailSession.Current.IsPoiInFav;
            FavLabel = isFavorite ? StringResource.GetString("IDS_REMOVE_FAVORITES") : StringResource.GetString("IDS_SAVE_AS_FAVORITE");
            FavImgSource = isFavorite ? "/Assets/Images/searchIcons/favorites_remove.png" : "/Assets/Images/searchIcons/favorites_add.png";

            if (IsFromFav)
            {
                EditFavImgSource = "/Assets/Images/searchIcons/favorite_edit.png";
                EditFavLabel = StringResource.GetString("IDS_EDIT");
            }

            IsFromRecent = POIDetailSession.Current.FromType == POIDetailFromType.Recent;
            if (IsFromRecent)
            {
                RemoveRecentImgSource = "/Assets/Images/acicons/ac_delete.png";
                RemoveRecentLabel = StringResource.GetString("IDS_DELETE");
            }

            this._syncableItemId = POIDetailSession.Current.SyncableItemId;

            // Sets the backing fields directly, so no change notifications are raised for these
            // initial values.
            this._isNearbyEnable = true;
            this._nearbyPanelOpacity = 1f;
        }

        private void InitADProviderDictionary()
        {
            _adProviderDictionary = new Dictionary<string, string>();
            _adProviderDictionary.Add("TN", "/Assets/Images/searchIcons/alrovia.png");
            _adProviderDictionary.Add("ATTI", "/Assets/Images/searchIcons/yelp.png");
            _adProviderDictionary.Add("SCOUT CS", "/Assets/Images/searchIcons/scout.png");
            _adProviderDictionary.Add("GROUPON", "/Assets/Images/searchIcons/groupon.png");
        }

        #endregion Private Method

        #region POI Info Public Methods

        //favorites button
        public void HandleAddorRemoveFav()
        {
            // Checks the favorites store itself, so the button acts on the current state even if
            // it changed after the page opened.
            POI poi = this._poiListItem.POI;
            bool isFavorite = User.Current.Favorites.IsFavorite(poi);
            if (isFavorite)
            {
                // Removal goes through HandleRemoveFav, which asks for confirmation only when the
                // page was opened from the favorites list.
                HandleRemoveFav();
            }
            else
            {
                User.Current.Favorites.AddFavorite(poi);
                // Logs the add event only when the page came from the favorites list or a POI
                // list; other entry points add the favorite without an event.
                if (POIDetailSession.Current.FromType == POIDetailFromType.Favorite)
                {
                    Kontagent.CustomEvent("Favorites_Add_Clicked", "Favorites", 1);
                }
                else if (POIDetailSession.Current.FromType == POIDetailFromType.POIList)
                {
                    Kontagent.CustomEvent("Favorites_Add_Clicked", "POIInfo", 1);
                }
                UpdateFavoriteStyle();
            }
        }

        private string GetDistanceString()
        {
            // Distance is measured from the nearby-search anchor POI when one with a non-empty
            // identity is set, and otherwise from the last known device location.
            bool isSuggestList = POIModel.Current.SearchNearbyPOI != null && !string.IsNullOrEmpty(POIModel.Current.SearchNearbyPOI.Identity);
            GeoCoordinate StartLocation = isSuggestList ? (POIModel.Current.SearchNearbyPOI.Address.Location) : LocationProvider.Default.LastKnown.Location;
            GeoCoordinate destLocation = this._poiListItem.POI.Address.Location;

            // Sponsored items show the literal text "Sponsored" instead of a distance.
            if (!_poiListItem.IsSponsor)
            {
                return SearchDisplayHelper.FormatDistance(SearchDisplayHelper.GetDistance(StartLocation.Latitude, StartLocation.Longitude, destLocation.Latitude, destLocation.Longitude));
            }
            else
            {
                return "Sponsored";
            }
        }

        private void UpdateBasicInfo()
        {
            this.DescrbInfo = _poiListItem.POI.Address.Street;
            // Prefers the item's precomputed SubInfo and computes a distance only when SubInfo is
            // null or empty.
            this.Distance = string.IsNullOrEmpty(_poiListItem.SubInfo) ? GetDistanceString() : _poiListItem.SubInfo;

            this.City = _poiListItem.POI.Address.FormatSecondLine(true);
            // When the address has no second line but a known location, the city line becomes a
            // formatted GPS line instead.
            if (this.City.Length == 0 && !_poiListItem.POI.Address.Location.IsUnknown)
            {
                this.City = UIHelper.FormatGPSLine(_poiListItem.POI.Address);
            }

            // With no street, the city or GPS line moves up to the first line and the second line
            // is cleared, so the same text does not appear twice.
            if (string.IsNullOrEmpty(DescrbInfo))
            {
                DescrbInfo = City;
                City = string.Empty;
            }

            // With no phone number, Telephone and IsHasPhone are left as they are; this method
            // only sets them.
            if (!string.IsNullOrEmpty(_poiListItem.POI.Phone))
            {
                this.Telephone = PhoneNumberFormatter.ToUSADisplayFormat(_poiListItem.POI.Phone);
                this.IsHasPhone = true;
            }
        }

        public void UpdateDistance()
        {
            // Recomputes from the current start location and ignores SubInfo, unlike
            // UpdateBasicInfo.
            this.Distance = GetDistanceString();
        }

        public void UpdatePOIInfo()
        {
            UpdateBasicInfo();

            UpdateFavoriteStyle();

            // Reads the detail through an "as" cast, so it expects Detail to be a POIDetail here.
            POIDetail detail = _poiListItem.POI.Detail as POIDetail;
            if (detail.HasMain())
            {
                BranchTime = detail.Main.BusinessHours;
                // Both the branch-time and ATM-hours fields show the main business hours.
                ATMHours = detail.Main.BusinessHours;
                OpenImgSource = detail.Main.IsOpen ? "/Assets/Images/searchIcons/open.png" : "/Assets/Images/searchIcons/closed.png";
                IsHasHours = detail.Main.HasBusinessHours();

                // The list is cleared and refilled rather than replaced, so a view bound to the
                // existing collection receives the changes.
                this.WeeklyHoursList.Clear();
                foreach (string timestr in detail.Main.FullBusinessHours)
                {
                    this.WeeklyHoursList.Add(timestr);
                }

                string providerName = detail.Main.AdSource;
                // The lookup ignores case by upper-casing the source name; "Groupon", for example,
                // finds the "GROUPON" icon. An unknown or empty source leaves the provider fields
                // as they were.
                if (!string.IsNullOrEmpty(providerName) && _adProviderDictionary.ContainsKey(providerName.ToUpper()))
                {
                    IsHasADProvider = true;
                    this.ADProvider = providerName;
                    AdProviderIcon = _adProviderDictionary[ADProvider.ToUpper()];
                }
            }
        }

        private void UpdateFavoriteStyle()
        {
            // Always re-reads the favorites store, unlike the session-based check in
            // InitiallizeData.
            bool isFavorite = User.Current.Favorites.IsFavorite(_poiListItem.POI);
            FavLabel = isFavorite ? StringResource.GetString("IDS_REMOVE_FAVORITES") : StringResource.GetString("IDS_SAVE_AS_FAVORITE");
            FavImgSource = isFavorite ? "/Assets/Images/searchIcons/favorites_remove.png" : "/Assets/Images/searchIcons/favorites_add.png";
        }

        //take me
        public void EnterIntoNavPage()
        {
            POIModel.Current.Navigation();
        }

        //call button
        public void MakeCall()
        {
            POIModel.Current.MakeCall(_poiListItem.POI.Phone);
        }

        //Nearby POI button
        public void EnterIntoSearchAlongPage()
        {
            // Starts a nearby search session anchored on this POI, which then leads to the
            // search-along page.
            new SearchSession()
                {
                    SearchAlongPageType = SearchAlongPageType.SearchNearby,
                    NearbyPOI = this._poiListItem.POI,
                    LinkedPageName = PageUri.SearchAlongPage
                }.Start();
        }
        #endregion POI Info Public Methods
        #region Remvoe POI and Edit Rename//ContextMenu

        internal void HandleRemoveRecent()
        {
            // Deletion runs only after the user confirms; the popup calls RemoveRecent through its
            // Notifier event.
            ConfirmRemove(ACItemDelConfirmationMessageBox.Mode.deleteAddress, new EventHandler(RemoveRecent));
        }

        void RemoveRecent(object sender, EventArgs e)
        {
            UIHelper.RemoveRecent(_poiListItem.POI, _syncableItemId);
            Kontagent.CustomEvent("Delete_Clicked", "Recents", 1);
            // After deleting the recent entry the page leaves, going back or exiting when there is
            // nothing to go back to.
            UIHelper.BackOrExitApplication();
        }

        internal void HandleRemoveFav()
        {
            // From the favorites list, removal needs confirmation and then leaves the page; from
            // anywhere else it removes at once and keeps the page open with a refreshed button.
            if (POIDetailSession.Current.FromType == POIDetailFromType.Favorite)
            {
                ConfirmRemove(ACItemDelConfirmationMessageBox.Mode.deleteFavorite, new EventHandler(RemoveFav));
            }
            else
            {
                UIHelper.RemoveFavorite(_poiListItem.POI);
                UpdateFavoriteStyle();
            }
        }

        private void ConfirmRemove(ACItemDelConfirmationMessageBox.Mode mode, EventHandler removeHandler)
        {
            // Wraps the POI in a new SyncableItem only to hand it to the confirmation box.
            SyncableItem syncableItem = new SyncableItem();
            syncableItem.Content = _poiListItem.POI;
            ACItemDelConfirmationMessageBox syncItemDeleteMessageBox = new ACItemDelConfirmationMessageBox(syncableItem, mode);
            // The handler is attached to Notifier, so the removal runs only when the box raises
            // that event.
            syncItemDeleteMessageBox.Notifier += removeHandler;
            // Throws if the current frame content is not an AlroviaPhonePage, because AlroviaPage
            // is then null.
            this.AlroviaPage.ShowInactivePopup(syncItemDeleteMessageBox);
        }

        private void RemoveFav(object sender, EventArgs e)
        {
            UIHelper.RemoveFavorite(_poiListItem.POI);
            Kontagent.CustomEvent("Delete_Clicked", "Favorites", 1);
            UIHelper.BackOrExitApplication();
        }

        internal void HandleEditFav()
        {
            SyncableItem syncableItem = new SyncableItem();
            syncableItem.Content = _poiListItem.POI;

            ACItemEditMessageBox acItemEditMessageBox = new ACItemEditMessageBox(syncableItem, ACItemEditMessageBox.Mode.enum_Edit);
            acItemEditMessageBox.UpdateObeserver += new EventHandler(delegate(object s, EventArgs e)
            {
                ACItemEditMessageBox.EditFavoriteArgs editFavoriteArgs = e as ACItemEditMessageBox.EditFavoriteArgs;
                // A missing argument or a cancelled edit changes nothing.
                if (editFavoriteArgs != null && !editFavoriteArgs.IsCancel)
                {
                    string name = (editFavoriteArgs.CurrentFavorite.Content as POI).Name;
                    (editFavoriteArgs.OrginFavorite.Content as POI).Name = name;
                    editFavoriteArgs.OrginFavorite.Status = SyncableStatus.Modified;
                    editFavoriteArgs.OrginFavorite.Modified = DateTime.Now;
                    User.Current.Favorites.SaveFavorites();

                    // Pushes the new name to the main detail page so its header shows the rename
                    // without reloading.
                    POIDetailsMainPageViewModel.Current.AddressInfo = name;
                }
            });

            this.AlroviaPage.ShowInactivePopup(acItemEditMessageBox);
        }

        #endregion
    }
}
