/*
 * Backs an address details page and an address-picking flow. Initialize copies the POI and
 * syncable item id from AddrDetailSession.Current and fills the bound strings, then picks the
 * favorite and delete button look from the session's FromType. The call, share, drive, nearby and
 * pin actions hand DetailAddress to other sessions or tasks. Favorite add, edit and delete open
 * popups whose callbacks change User.Current.Favorites and the _isInFavorites flag behind the
 * button icons. AddressSelectMediator keeps a static stack of mediators, each with its own stack
 * of PageInfo entries that Next, Last and RollbackToCurrent walk through.
 */
using System;
using System.Collections.Generic;
using Alrovia.Service.User;
using System.Linq;
using Microsoft.Phone.Tasks;
using KontagentLib;
using Alrovia.Foundation.Primitives;
using Alrovia.Foundation.Network;
using Alrovia.Foundation.Locationing;
using Alrovia.UI.Navigation;
using Alrovia.UI.Share;
using Alrovia.UI.Search;
using System.Text;
using System.Windows;
using System.Windows.Navigation;
using Alrovia.UI.Application;
using Microsoft.Phone.Controls;

namespace Alrovia.UI.Addressing
{
    /*
     * View -> Address detailed view properties and actions.
     * 
     */
    public class AddressDetailedViewModel : Alrovia.UI.Application.ViewModel
    {
        private string _addressCity;
        private string _detailType;
        private string _distance;
        private bool _isPhoneVisible;
        private string _phoneNumber = String.Empty;
        private string _addFavoriteIcon;
        private string _addFavoriteText;
        private Action<bool> _appBarUpdated; /* used to indicate page to change the appbar content */
        private string _street;
        private string _cityState;
        private bool _isEnablePinToStart;
        private bool _isDeleteVisible;
        private bool _isSearchNearByVisible;
        private bool _isOverViewVisible;
        private string _deleteFavoriteIcon;
        private string _deleteFavoriteText;
        /// <summary>
        /// Whether DetailAddress counts as a favorite. UpdateRecentData sets it only for Recent and
        /// other non-Favorite sessions, UpdateUI flips it after each add or remove, and it decides
        /// both UpdateIconStyle and which branch a favorite toggle takes.
        /// </summary>
        private bool _isInFavorites = false;
        /// <summary>
        /// Copied from the session in Initialize. It locates the favorite item during an edit,
        /// identifies the recent entry to remove, and is passed along when pinning a tile.
        /// </summary>
        private string _syncableItemId;
        private bool _isNearbyEnable;
        /// <summary>
        /// Opacity of the nearby grid. It starts at 1 in the constructor and is changed only by
        /// UpdateNearbySatus.
        /// </summary>
        private float _nearbyGridOpacity;

        public string AddressCity
        {
            get
            {
                return _addressCity;
            }
            set
            {
                _addressCity = value;
                OnPropertyChanged("AddressCity");
            }
        }
        public string DetailType
        {
            get
            {
                return _detailType;
            }
            set
            {
                _detailType = value;
                OnPropertyChanged("DetailType");
            }
        }
        public string Distance
        {
            get { return _distance; } set { _distance = value; OnPropertyChanged("Distance"); }
        }
        /// <summary>
        /// Besides raising the change notification, the setter passes the new value to the
        /// AppBarUpdated callback. The page must set AppBarUpdated before Initialize runs, or the
        /// phone state chosen there never reaches the app bar.
        /// </summary>
        public bool IsPhoneVisible
        {
            get { return _isPhoneVisible; }
            set
            {
                _isPhoneVisible = value;
                OnPropertyChanged("IsPhoneVisible");
                if (_appBarUpdated != null)
                {
                    _appBarUpdated(_isPhoneVisible);
                }
            }
        }


        public string PhoneNumber
        {
            get { return _phoneNumber; }
            set
            {
                _phoneNumber = value;
                OnPropertyChanged("PhoneNumber");
            }
        }
        public string AddFavoriteIcon
        {
            get
            {
                return _addFavoriteIcon;
            }
            set
            {
                _addFavoriteIcon = value;
                OnPropertyChanged("AddFavoriteIcon");
            }
        }
        public string AddFavoriteText
        {
            get
            {
                return _addFavoriteText;
            }
            set
            {
                _addFavoriteText = value;
                OnPropertyChanged("AddFavoriteText");
            }
        }
        public string Street
        {
            get
            {
                return _street;
            }

            set
            {
                _street = value;
                OnPropertyChanged("Street");
            }
        }

        public string CityState
        {
            get
            {
                return _cityState;
            }

            set
            {
                _cityState = value;
                OnPropertyChanged("CityState");
            }
        }

        /// <summary>
        /// A plain field wrapper with no change notification. The constructor resets it to null.
        /// </summary>
        public Action<bool> AppBarUpdated
        {
            get { return _appBarUpdated; }
            set { _appBarUpdated = value; }
        }
        /// <summary>
        /// This setter raises no OnPropertyChanged, so a binding only sees the value that was there
        /// when it last read it.
        /// </summary>
        public bool IsEnablePinToStart
        {
            get
            {
                return _isEnablePinToStart;
            }
            set
            {
                _isEnablePinToStart = value;
            }
        }
        public bool IsDeleteVisible
        {
            get
            {
                return _isDeleteVisible;
            }
            set
            {
                _isDeleteVisible = value;
                OnPropertyChanged("IsDeleteVisible");
            }
        }

        public bool IsSearchNearByVisible
        {
            get
            {
                return _isSearchNearByVisible;
            }
            set
            {
                _isSearchNearByVisible = value;
                OnPropertyChanged("IsSearchNearByVisible");
            }
        }
        public bool IsOverViewVisible
        {
            get
            {
                return _isOverViewVisible;
            }
            set
            {
                _isOverViewVisible = value;
                OnPropertyChanged("IsOverViewVisible");
            }
        }

        public string DeleteFavoriteIcon
        {
            get
            {
                return _deleteFavoriteIcon;
            }
            set
            {
                _deleteFavoriteIcon = value;
                OnPropertyChanged("DeleteFavoriteIcon");
            }
        }
        public string DeleteFavoriteText
        {
            get
            {
                return _deleteFavoriteText;
            }
            set
            {
                _deleteFavoriteText = value;
                OnPropertyChanged("DeleteFavoriteText");
            }
        }
        public bool IsNearbyEnable
        {
            get
            {
                return _isNearbyEnable;
            }
            set
            {
                _isNearbyEnable = value;
                OnPropertyChanged("IsNearbyEnable");
            }
        }

        public float NearbyGridOpacity
        {
            get
            {
                return _nearbyGridOpacity;
            }
            set
            {
                _nearbyGridOpacity = value;
                OnPropertyChanged("NearbyGridOpacity");
            }
        }


        /// <summary>
        /// Auto property with no change notification. Nearly every action and the favorite handlers
        /// read it, and HandleAddFavorite may replace it with the POI returned by the popup.
        /// </summary>
        public POI DetailAddress
        {
            get;
            set;
        }

        /// <summary>
        /// The visibility flags and the nearby state are written to their backing fields, so
        /// setting them here raises no notifications. Nearby starts enabled and fully opaque until
        /// UpdateNearbySatus runs.
        /// </summary>
        public AddressDetailedViewModel()
        {
            AppBarUpdated = null;
            _isDeleteVisible = false; _isSearchNearByVisible = false; _isOverViewVisible = false;
            AddressCity = String.Empty;
            Distance = String.Empty;
            Street = String.Empty;
            CityState = String.Empty;
            DetailAddress = new POI();
            _syncableItemId = String.Empty;
            _nearbyGridOpacity = 1f; 
            _isNearbyEnable = true;
        }

        /// <summary>
        /// May run more than once, because HandleEditFavorite calls it again to refresh the page.
        /// When a session exists its DetailAddress replaces the constructor's empty POI, and a null
        /// POI from the session skips all display work.
        /// </summary>
        public void Initialize()
        {
            if (AddrDetailSession.Current != null)
            {
                DetailAddress = AddrDetailSession.Current.DetailAddress;
                _syncableItemId = AddrDetailSession.Current.SyncableItemId;
            }

            if (DetailAddress != null)
            {
                IsSearchNearByVisible = true;
                IsOverViewVisible = true;
                IsEnablePinToStart = JudgeTileEnable();

                // The title comes from the POI name in upper case. When the name is empty, it
                // falls back to a name extracted from the address.
                AddressCity = DetailAddress.Name.ToUpper();
                if (AddressCity.Length == 0)
                {
                    AddressCity = DetailAddress.Address.ExtractName().ToUpper();
                }

                DetailType = StringResource.GetString("IDS_ADDRESS");
                Distance = GetDistance(DetailAddress.Address);
                Street = DetailAddress.Address.Street;
                CityState = DetailAddress.Address.FormatSecondLine(true);
                // A comma ends the street only when both lines have text, so the two lines read as
                // "street," over "city state".
                if (CityState.Length > 0 && Street.Length > 0)
                {
                    Street += ",";
                }

                // An empty street moves the city/state text up to the first line. For example,
                // Street "" with CityState "Springfield, IL" becomes Street "Springfield, IL" with
                // CityState "", which lets the next check fill the second line.
                if (Street.Length == 0 && CityState.Length > 0)
                {
                    Street = CityState;
                    CityState = String.Empty;
                }


                // An empty second line is filled with a GPS line, but only when the address has a
                // known location.
                if (CityState.Length == 0 && !DetailAddress.Address.Location.IsUnknown)
                {
                    CityState = UIHelper.FormatGPSLine(DetailAddress.Address);
                    // if name , region and street are empty, region also  show unknown
                    if (String.IsNullOrEmpty(AddressCity)
                        && String.IsNullOrEmpty(Street))
                    {
                        AddressCity = StringResource.GetString("IDS_AC_UNKNOWN");
                    }
                }

                // With a null phone, IsPhoneVisible keeps whatever value it had before.
                // PhoneNumber is only overwritten when the phone text is non-empty.
                if (DetailAddress.Phone != null)
                {
                    IsPhoneVisible = DetailAddress.Phone.Length > 0;
                    if (IsPhoneVisible)
                    {
                        PhoneNumber = DetailAddress.Phone;
                    }
                }

                UpdateRecentData();
            }

        }

        /// <summary>
        /// Returns the formatted distance from the last known device position to the given address.
        /// It returns an empty string when there is no location provider or either location is
        /// unknown.
        /// </summary>
        private string GetDistance(Alrovia.Foundation.Primitives.Address current)
        {
            StringBuilder result = new System.Text.StringBuilder();
            if (LocationProvider.Default != null
                && !current.Location.IsUnknown && !LocationProvider.Default.LastKnown.Location.IsUnknown)
            {
                double distance = current.Location.GetDistanceTo(LocationProvider.Default.LastKnown.Location);
                string value = String.Empty, unit = String.Empty;
                // The user's Miles preference picks the unit system for the display conversion.
                // The converted value and unit are then appended with no separator.
                bool isUS = MeasurementUnit.Miles == User.Current.Preferences.DistanceUnit;
                NavigationDisplayHelper.ConvertMeterToDisplayDistance(isUS, distance, out value, out unit);
                result.Append(value);
                result.Append(unit);
            }
            return result.ToString();
        }

        /// <summary>
        /// Sets the favorite and delete buttons by the page source. Favorite turns the add button
        /// into Edit and the delete button into Remove Favorites. Recent shows Delete and sets the
        /// add button from a live favorites lookup. Any other source sets only the add button and
        /// leaves IsDeleteVisible untouched.
        /// </summary>
        private void UpdateRecentData()
        {
            if (AddrDetailSession.Current != null)
            {
                //favoirte
                if (AddrDetailSession.Current.FromType == AddrDetailPageType.Favorite)
                {
                    AddFavoriteIcon = "/Assets/Images/searchIcons/favorite_edit.png";
                    AddFavoriteText = StringResource.GetString("IDS_EDIT");
                    IsDeleteVisible = true;
                    DeleteFavoriteIcon = "/Assets/Images/searchIcons/favorites_remove.png";
                    DeleteFavoriteText = StringResource.GetString("IDS_REMOVE_FAVORITES");
                }
                //recent
                else if (AddrDetailSession.Current.FromType == AddrDetailPageType.Recent)
                {

                    IsDeleteVisible = true;
                    _isInFavorites = FavoritesExtension.IsFavorite(User.Current.Favorites, DetailAddress);
                    UpdateIconStyle();
                    DeleteFavoriteIcon = "/Assets/Images/acicons/ac_delete.png";
                    DeleteFavoriteText = StringResource.GetString("IDS_DELETE");
                }
                else
                {
                    _isInFavorites = FavoritesExtension.IsFavorite(User.Current.Favorites, DetailAddress);
                    UpdateIconStyle();
                }
            }

        }

        /// <summary>
        /// Does nothing while PhoneNumber is empty. PhoneNumber starts as String.Empty and
        /// Initialize sets it only for a non-empty phone.
        /// </summary>
        public void OnMakeCall()
        {
            if (PhoneNumber.Length > 0)
            {
                PhoneCallTask task = new PhoneCallTask();
                task.PhoneNumber = PhoneNumber;
                task.Show();
            }
        }


        public void OnShare()
        {
            ShareSession ses = new ShareSession();
            ses.SharingPOI = DetailAddress;
            ses.StartShare();
        }

        /// <summary>
        /// Starts route planning to DetailAddress. The three code strings go into the navigation
        /// session as they stand.
        /// </summary>
        public void DriveTo()
        {
            NavigationSession session = new NavigationSession();
            session.Destination = DetailAddress;
            session.AddressSource = "11";
            session.AddressType = "5";
            session.AddressInput = "2";
            session.StartRoutePlanning();
        }

        /// <summary>
        /// Opens the search-along page in nearby mode, centered on DetailAddress.
        /// </summary>
        public void OnSearchNearBy()
        {
            SearchSession ses = new SearchSession();
            ses.SearchAlongPageType = SearchAlongPageType.SearchNearby;
            ses.LinkedPageName = PageUri.SearchAlongPage;
            ses.NearbyPOI = DetailAddress;
            ses.Start();
        }

        /**
        * Judge whether pin to start is enable
        * return value: if the tile has been created return false, else return true
        **/

        public bool JudgeTileEnable()
        {
            // The tile key comes from the address and the tile URI from the entry type, so the
            // result depends on AddrDetailSession.Current.FromType as well as the address.
            string tileKey = TilesHelper.MakeTileKeyForAddress(DetailAddress.Address);
            string tileUri = TilesHelper.MakeTileUri(GetTileEntryType(), tileKey);
            bool isTileExist = TilesHelper.IsTileExist(tileUri);
            if (!isTileExist)
            {
                return true;
            }
            else
            {
                return false;
            }

        }




        /// <summary>
        /// Splits by page source. Favorite opens an edit popup answered by HandleEditFavorite.
        /// Address opens the delete confirmation when the item is already a favorite, or the add
        /// popup when it is not. Any other source, such as Recent, toggles the favorite at once
        /// through UpdateUI with no popup.
        /// </summary>
        public void HandleAddOrRemoveFavorite(Alrovia.UI.Application.AlroviaPhonePage page)
        {
            if (AddrDetailSession.Current.FromType == AddrDetailPageType.Favorite)
            {
                SyncableItem item = new SyncableItem() { Content = DetailAddress };

                ACItemEditMessageBox editFavorite = new ACItemEditMessageBox(item, ACItemEditMessageBox.Mode.enum_Edit);
              
                editFavorite.UpdateObeserver += HandleEditFavorite;
                
                page.ShowInactivePopup(editFavorite);
             
            }
            else if (AddrDetailSession.Current.FromType == AddrDetailPageType.Address)
            {
                if (_isInFavorites)
                {
                    HandleDelete(page);
                }
                else
                {
                    HandleAddFavorite(page);
                }
            }
            else
            {
                UpdateUI();
            }
        }

        /// <summary>
        /// Opens the add-favorite popup. The callback acts only on a non-cancelled add result.
        /// </summary>
        private void HandleAddFavorite(Alrovia.UI.Application.AlroviaPhonePage page)
        {
            SyncableItem syncAddItem = new SyncableItem() { Content = DetailAddress };
            ACItemEditMessageBox AddFavorite = new ACItemEditMessageBox(syncAddItem, ACItemEditMessageBox.Mode.enum_add);
            AddFavorite.UpdateObeserver += new EventHandler((s, e) =>
            {
                if (e is ACItemEditMessageBox.EditFavoriteArgs)
                {
                    var args = e as ACItemEditMessageBox.EditFavoriteArgs;
                    if (args != null && args.Mode == ACItemEditMessageBox.Mode.enum_add
                            && !args.IsCancel)
                    {
                        // The popup's POI replaces DetailAddress before UpdateUI, so whatever the
                        // user changed in the popup is what gets added. Because _isInFavorites was
                        // false on this path, UpdateUI adds and then flips the flag to true.
                        if (args.CurrentFavorite.Content != null)
                        {
                            POI favoritePOI = args.CurrentFavorite.Content as POI;
                            if (favoritePOI != null)
                            {
                                DetailAddress = favoritePOI;
                            }
                        }

                        UpdateUI();
                    }
                }
            });
            page.ShowInactivePopup(AddFavorite);

           
        }

        /// <summary>
        /// Handles a non-cancelled edit from the Favorite page. If the edited POI matches an
        /// existing favorite, the current page shows an "already exists" toast. Otherwise the new
        /// name is copied onto the original POI, and the item whose Id equals _syncableItemId
        /// across all favorite categories goes to EditFavorite. Initialize then refreshes the
        /// display.
        /// </summary>
        private void HandleEditFavorite(object sender, EventArgs e)
        {
            if (e is ACItemEditMessageBox.EditFavoriteArgs)
            {
                var args = e as ACItemEditMessageBox.EditFavoriteArgs;
                if (args != null && args.Mode == ACItemEditMessageBox.Mode.enum_Edit
                    && !args.IsCancel)
                {
                    //Check the name is the same with the other   Favorite item or not
                    if (FavoritesExtension.IsFavorite(User.Current.Favorites,
                                                    args.CurrentFavorite.Content as POI))
                    {
                        // The handler has no page argument, so the page for the toast is taken
                        // from the root frame's current content.
                        var frame = System.Windows.Application.Current.RootVisual as PhoneApplicationFrame;
                        Alrovia.UI.Application.AlroviaPhonePage page = frame.Content as Alrovia.UI.Application.AlroviaPhonePage;

                        page.ShowToastPrompt(StringResource.GetString("IDS_MESSAGE_AC_FAVORITE_EXIST"), "", null);
                    }
                    else
                    {
                        (args.OrginFavorite.Content as POI).Name = (args.CurrentFavorite.Content as POI).Name;
                        if (User.Current != null
                            && User.Current.Favorites != null)
                        {
                            FavoritesExtension.EditFavorite(User.Current.Favorites, User.Current.Favorites.SelectMany(category => category.Items).FirstOrDefault(item => item.Id == _syncableItemId));
                        }
                        this.Initialize();
                    }
                }
            }

        }

        /// <summary>
        /// The confirmation mode is deleteFavorite on the Favorite page and deleteAddress for every
        /// other source. The popup's Notifier calls HandleDeleteFavorite.
        /// </summary>
        public void HandleDelete(Alrovia.UI.Application.AlroviaPhonePage page)
        {
            ACItemDelConfirmationMessageBox.Mode delMode = ACItemDelConfirmationMessageBox.Mode.deleteAddress;
            if (AddrDetailSession.Current.FromType == AddrDetailPageType.Favorite)
            {
                delMode = ACItemDelConfirmationMessageBox.Mode.deleteFavorite;
            }

            SyncableItem item = new SyncableItem() { Content = DetailAddress };
            ACItemDelConfirmationMessageBox deleteFavorite = new ACItemDelConfirmationMessageBox(item, delMode); ;
            deleteFavorite.Notifier += HandleDeleteFavorite;
            page.ShowInactivePopup(deleteFavorite);

        }

        /// <summary>
        /// Recent removes the recent entry and leaves the page. Favorite removes the favorite, logs
        /// an analytics event and leaves the page. Any other source toggles through UpdateUI. On
        /// the Address path that runs only when _isInFavorites is true, so the toggle removes the
        /// favorite.
        /// </summary>
        private void HandleDeleteFavorite(object sender, EventArgs e)
        {
            if (AddrDetailSession.Current.FromType == AddrDetailPageType.Recent)
            {
                DeleteRecentOrShare();
                UIHelper.BackOrExitApplication();
            }
            else if (AddrDetailSession.Current.FromType == AddrDetailPageType.Favorite)
            {
                UIHelper.RemoveFavorite(DetailAddress);
                Kontagent.CustomEvent("Delete_Clicked", "Favorites", 1);
                UIHelper.BackOrExitApplication();
            }
            else
            {
                UpdateUI();
            }

        }

        /// <summary>
        /// Changes the stored favorites first, then flips the flag, then redraws the icon. For
        /// example, with _isInFavorites false the address is added, the flag becomes true, and the
        /// button switches to the remove icon.
        /// </summary>
        private void UpdateUI()
        {
            if (_isInFavorites)
            {
                UIHelper.RemoveFavorite(DetailAddress);
            }
            else
            {
                FavoritesExtension.AddFavorite(User.Current.Favorites, DetailAddress);                
            }

            _isInFavorites = !_isInFavorites;
            UpdateIconStyle();
            
        }

        /// <summary>
        /// The remove icon shows when the flag is set, or when the session marks the page as opened
        /// from a pinned tile and the address as a favorite. With both session flags set, the
        /// remove icon stays whatever _isInFavorites holds.
        /// </summary>
        private void UpdateIconStyle()
        {
            if (_isInFavorites
            || (AddrDetailSession.Current.IsPinToStart && AddrDetailSession.Current.IsAddressInFav))
            {
                AddFavoriteIcon = "/Assets/Images/searchIcons/favorites_remove.png";
                AddFavoriteText = StringResource.GetString("IDS_REMOVE_FAVORITES");
            }
            else
            {
                AddFavoriteIcon = "/Assets/Images/searchIcons/favorites_add.png";
                AddFavoriteText = StringResource.GetString("IDS_SAVE_AS_FAVORITE");
            }
        }

        /// <summary>
        /// Removes the recent entry by both the POI and the syncable item id.
        /// </summary>
        private void DeleteRecentOrShare()
        {
            UIHelper.RemoveRecent(DetailAddress, _syncableItemId);

        }

        /// <summary>
        /// The favorite status passed to the tile comes from a fresh lookup in
        /// User.Current.Favorites, not from _isInFavorites.
        /// </summary>
        internal void PinToStart()
        {
            TilesHelper.PinToStart(DetailAddress, GetTileEntryType(), FavoritesExtension.IsFavorite(User.Current.Favorites, DetailAddress), _syncableItemId);
        }

        /// <summary>
        /// Maps the page source to the entry type used for tile URIs. A FromType not listed here
        /// gives an empty string.
        /// </summary>
        private string GetTileEntryType()
        {
            string entryType = string.Empty;

            switch (AddrDetailSession.Current.FromType)
            {
                case AddrDetailPageType.Favorite:
                    entryType = "FavoriteDetail";
                    break;

                case AddrDetailPageType.Recent:
                    entryType = "RecentDetail";
                    break;

                case AddrDetailPageType.Address:
                    entryType = "AddressDetail";
                    break;
            }

            return entryType;
        }

        /// <summary>
        /// Nearby search follows network availability. For example, with no network the nearby
        /// button is disabled and its grid drops to 0.5 opacity.
        /// </summary>
        public void UpdateNearbySatus()
        {
            this.IsNearbyEnable = NetworkInformation.IsNetworkAvailable;
            this.NearbyGridOpacity = (this.IsNearbyEnable ? 1.0f : 0.5f);
        }
    }



    ///// <summary>
    ///// Properties for page want to display.
    ///// </summary>
    public class PageInfo
    {
        /// <summary>
        /// Holds a relative URI string. AddressSelectMediator.Next turns it into a relative Uri
        /// when navigating.
        /// </summary>
        public string PageUri { get; set; }
        public string Title { get; set; }
        public string SecondTitle { get; set; }
        public FromPageType FromType { get; set; }
        /// <summary>
        /// The strings start empty, and FromType keeps its default value.
        /// </summary>
        public PageInfo()
        {
            this.PageUri = string.Empty;
            this.Title = string.Empty;
            this.SecondTitle = string.Empty;
        }
    }

    /// <summary>
    /// NotifySelectCompleted sets IsClean to true before raising the event. A handler can set it to
    /// false to keep the mediator on the stack.
    /// </summary>
    public class POISelectedArgs : EventArgs
    {
        public bool IsClean { get; set; }
    }

    /// <summary>
    /// Each instance holds one address-picking flow. Instances nest on the static stack, so a flow
    /// started inside another one becomes Current until it ends.
    /// </summary>
    internal class AddressSelectMediator
    {
        /// <summary>
        /// Stack&lt;T&gt; enumerates top first, so ElementAt(0) everywhere in this class reads the
        /// most recently pushed mediator.
        /// </summary>
        private static Stack<AddressSelectMediator> _mediatorStack = new Stack<AddressSelectMediator>();

        /// <summary>
        /// Get Mediator instance
        /// </summary>
        public static AddressSelectMediator Current
        {
            // Returns the top mediator, or null when no flow is active.
            get
            {
                if (_mediatorStack.Count == 0)
                {
                    return null;
                }
                return _mediatorStack.ElementAt(0);
            }
            // Setting the property does not replace the current mediator. A non-null value is
            // pushed on top, and null pops the top mediator, doing nothing if the stack is empty.
            set
            {
                if (value == null)
                {
                    if (_mediatorStack.Count > 0)
                    {
                        _mediatorStack.Pop();
                    }
                }
                else
                {
                    _mediatorStack.Push(value);
                }
            }
        }

        /// <summary>
        /// The pages of this flow, with the page to show next on top.
        /// </summary>
        private Stack<PageInfo> _pageInfo = new Stack<PageInfo>();
        /// <summary>
        /// The URI of the page that was showing when the mediator was built. RollbackToCurrent
        /// returns to it.
        /// </summary>
        Uri _bottomPageUri;
        NavigationService _navigationService;
        //When call POISelectCompleted method, if this value is true that means the call in completed UserForward is valid.
        //Otherwise the POISelectCompleted is called by mouth.
        bool _isCallInCompleted;

        /// <summary>
        /// POI selected which will send to caller
        /// </summary>
        public POI AddressSelected
        {
            get;
            set;
        }

        /// <summary>
        /// Event handler when the process completed.
        /// </summary>
        public EventHandler POISelectCompleted { get; set; }

        /// <summary>
        /// Control the usefor add detour selected "Use current location"
        /// </summary>
        public bool IsCurrentLocationSelected
        {
            get;
            set;
        }

        /// <summary>
        /// Page which caller use to display.
        /// </summary>
        public IList<POI> ItemsForSelection
        {
            get;
            set;
        }

        /// <summary>
        /// Current PageUri which will be display.
        /// </summary>
        public PageInfo CurrentPageInfo
        {
            get
            {
                if (_pageInfo != null && _pageInfo.Count > 0)
                {
                    return _pageInfo.ElementAt(0);
                }
                return null;
            }
        }



        /// <summary>
        /// Page address picker start
        /// </summary>
        public Uri BottomPageUri
        {
            get
            {
                return _bottomPageUri;
            }
        }

        /// <summary>
        /// Must run while the frame's content is a PhoneApplicationPage, because it captures that
        /// page's NavigationService and current URI. Building a mediator does not make it Current;
        /// the caller has to assign it.
        /// </summary>
        public AddressSelectMediator()
        {
            AddressSelected = new POI();
            PhoneApplicationFrame frame = System.Windows.Application.Current.RootVisual as PhoneApplicationFrame;
            var page = frame.Content as PhoneApplicationPage;
            _navigationService = page.NavigationService;
            _bottomPageUri = page.NavigationService.CurrentSource;
            IsCurrentLocationSelected = false;
        }

        /// <summary>
        /// Add next view will show.
        /// </summary>
        /// <param name="info"></param>
        public void AppendPage(PageInfo info)
        {
            // A null PageInfo is ignored. Next navigates to the most recently appended page.
            if (info != null)
            {
                _pageInfo.Push(info);
            }
        }

        public void NotifySelectCompleted()
        {
            POISelectedArgs args = new POISelectedArgs();
            args.IsClean = true;
            // The flag is raised only while the handlers run. A RollbackToCurrent called from a
            // handler then leaves the stack alone, and the IsClean check below does the single
            // pop.
            _isCallInCompleted = true;
            if (POISelectCompleted != null)
            {
                POISelectCompleted(this, args);
            }
            if (args.IsClean)
            {
                Current = null;
            }

            _isCallInCompleted = false;
        }

        /// <summary>
        /// Page will rollback to current state
        /// </summary>
        public void RollbackToCurrent()
        {
            // Removes the back entries newer than the bottom page, then goes back once to reach
            // it. For example, with a back stack of C, B, Bottom, A (newest first), the count is
            // 2, C and B are removed, and GoBack lands on Bottom. If Bottom is not in the stack,
            // nothing is removed and GoBack just goes back one page.
            if (_bottomPageUri != null)
            {
                int counts = CalculateCurrentToTop(_bottomPageUri, _navigationService);
                RemoveBackentrys(counts, _navigationService);
                _navigationService.GoBack();
            }
            // Outside a completion callback, rolling back also ends the flow by popping this
            // mediator. In every case the page list is cleared.
            if (!_isCallInCompleted)
            {
                Current = null;
            }
            _pageInfo.Clear();
        }

        /// <summary>
        /// Returns the index of the first back entry whose Source equals pageUri, which is also the
        /// number of entries in front of it. It returns 0 when no entry matches, the same as when
        /// the match is the newest entry.
        /// </summary>
        int CalculateCurrentToTop(Uri pageUri, NavigationService navigationService)
        {
            var stack = navigationService.BackStack;
            int counts = 0;
            for (counts = 0; counts < stack.Count(); counts++)
            {
                var entry = stack.ElementAt(counts);
                if (entry.Source == pageUri)
                {
                    break;
                }
            }

            if (counts != stack.Count())
            {
                return counts;
            }
            return 0;
        }

        /// <summary>
        /// Each call to RemoveBackEntry drops the newest back entry, so removing counts entries
        /// uncovers the bottom page.
        /// </summary>
        void RemoveBackentrys(int counts, NavigationService navigationService)
        {
            for (int i = 0; i < counts; i++)
            {
                navigationService.RemoveBackEntry();
            }
        }

        /// <summary>
        /// Process page navigation when next page is requested.
        /// </summary>
        public static void Next()
        {
            // Acts only on the top mediator, and only when it has a navigation service and at
            // least one page. It navigates to the top page without popping it.
            if (_mediatorStack.Count > 0)
            {
                AddressSelectMediator current = _mediatorStack.ElementAt(0);
                if (current != null && current._navigationService != null
                     && current._pageInfo.Count > 0)
                {
                    PageInfo info = current._pageInfo.ElementAt(0);
                    current._navigationService.Navigate(new Uri(info.PageUri, UriKind.Relative));
                }
            }
        }
        /// <summary>
        /// Process last pls navigation
        /// </summary>
        public static void Last()
        {
            // Pops the top page of the current flow. When that was the last page, the mediator
            // itself is popped. For example, with one page left, Last empties the page stack and
            // Current becomes the mediator below, or null.
            if (_mediatorStack.Count > 0)
            {
                AddressSelectMediator current = _mediatorStack.ElementAt(0);
                if (current._pageInfo.Count > 0)
                {
                    current._pageInfo.Pop();
                    if (current._pageInfo.Count == 0)
                    {
                        Current = null;
                    }
                }
            }
        }


    }


}
