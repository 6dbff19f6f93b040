/*
 * Turns a tap on the address-source menu into a selected place that is handed to the shared
 * AddressSelectMediator. DriveTo either finishes the selection at once (current location, saved
 * home or work, or a single contact match) or appends a PageInfo to the mediator and calls Next to
 * move on. Choosing current location first runs the base page's permission check. Its callback
 * either continues right away or waits for one location update; in the Favorites flow the position
 * is then reverse-geocoded and passed to AsyncOperationCompleted. When home or work is unset, a
 * one-shot POISelectCompleted handler saves the address later picked on the two-box page to the
 * user profile.
 */
using System;
using System.Collections.Generic;
using System.Device.Location;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using Alrovia.Service;
using Alrovia.Service.Addressing;
using Alrovia.Foundation.Locationing;
using Alrovia.Foundation.Network;
using Alrovia.Foundation.Primitives;
using Alrovia.Service.User;
using Alrovia.UI.Application;
using KontagentLib;


namespace Alrovia.UI.Addressing
{
    public partial class AddressSelectPage : AlroviaPhonePage
    {
        /// <summary>
        /// Also serves as the page's DataContext; it holds the menu rows and the contact matches
        /// that handleContact reads.
        /// </summary>
        private AddressSelectViewModel _viewModel;
        /// <summary>
        /// Set to true by the back key and reset to false when a contacts pick starts, so a contact
        /// verification that finishes after the user backs out neither completes a selection nor
        /// navigates.
        /// </summary>
        private bool _isCancelValidAddr = false;
        private Alrovia.Service.Addressing.ContactsService _contactsService;

        /// <summary>
        /// Loaded can be raised again when the page returns to the visual tree; this flag limits
        /// the menu build to the first time.
        /// </summary>
        private bool _isLoaded = false;
        /// <summary>
        /// Re-entrancy guard for the current-location flow, which stays set while the reverse
        /// geocode is awaited so repeated triggers are ignored; each branch clears it when done.
        /// </summary>
        bool _hasStartedContinueSelectCurrentLocationAction = false;

        public AddressSelectPage()
        {
            this.InitializeComponent();
            this._viewModel = new AddressSelectViewModel();
            this._contactsService = new ContactsService();
            this.DataContext = this._viewModel;
            _isCancelValidAddr = false;
            Loaded += ACOptionsListPage_Loaded;
        }
       

        private void ACOptionsListPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (!_isLoaded)
            {
                _viewModel.UpdateMenuList();
                _isLoaded = true;
                
            }
        }

        /// <summary>
        /// In the Favorites flow it shows a loading popup, reverse-geocodes the last known position
        /// and hands the result on. Otherwise it completes the selection at once with a POI that
        /// holds only the last known coordinates and the localized current-location name.
        /// </summary>
        private async void ContinueSelectCurrentLocationAction()
        {
            if (!_hasStartedContinueSelectCurrentLocationAction)
            {
                _hasStartedContinueSelectCurrentLocationAction = true;
                // Only the Favorites branch reads this position; the other branch reads
                // LocationProvider.Default.LastKnown directly.
                var currentPosition = this.GetLastknownLocation();
                if (AddressSelectMediator.Current.CurrentPageInfo.FromType == FromPageType.Favorites) // Favorites
                {
                    this.ShowLoadingPopup(StringResource.GetString("IDS_VERIFY_ADDRESS"), true);
                    Geocoder reverseGeocoder = new Geocoder();
                    ReverseGeocodingResult results;
                    results = await reverseGeocoder.ReverseGeocodingAsync(currentPosition.Location);
                    this.HideLoadingPopup();
                    // The base page routes the result; OnServiceSucceed is where a
                    // ReverseGeocodingResult becomes the selected POI.
                    this.AsyncOperationCompleted(results);
                    _hasStartedContinueSelectCurrentLocationAction = false;
                }
                else
                {
                    POI poi = new POI()
                    {
                        Address = new Alrovia.Foundation.Primitives.Address()
                        {
                            Location = LocationProvider.Default.LastKnown.Location
                        },
                        Name = StringResource.GetString("IDS_CURRENT_LOCATION")
                    };

                    AddressSelectMediator.Current.AddressSelected = poi;
                    AddressSelectMediator.Current.NotifySelectCompleted();
                    _hasStartedContinueSelectCurrentLocationAction = false;
                }
                
            }
        }

        #region UI events
        /// <summary>
        /// Clearing the selection after dispatch leaves no row highlighted and returns
        /// SelectedIndex to -1 for the next tap.
        /// </summary>
        private void OnChangeLocation_Tap(object sender, GestureEventArgs e)
        {
            ListBox lb = sender as ListBox;
            if (lb != null && lb.SelectedIndex >= 0)
            {
                AcItem ai = lb.SelectedItem as AcItem;

                DriveTo(ai);
                lb.SelectedItem = null;
            }
        }

        /// <summary>
        /// Dispatches on NextPageUri.OriginalString. The relative keys "curlocation", "home",
        /// "work" and "contacts" are handled in place, and any other value is treated as a page URI
        /// and pushed onto the mediator. Afterwards IsCurrentLocationSelected is set to true only
        /// for "curlocation".
        /// </summary>
        public void DriveTo(AcItem actionItem)
        {
            if (actionItem != null)
            {
                if (actionItem.NextPageUri.OriginalString.CompareTo("curlocation") == 0)
                {
                    // The permission answer arrives later in
                    // OnCheckUserLocationPermissionCompleted, which continues the current-location
                    // flow.
                    CheckUserLocationPermission();
                }
                else if (actionItem.NextPageUri.OriginalString.CompareTo("home") == 0)
                {
                    if (User.Current.Home != null)
                    {
                        AddressSelectMediator.Current.AddressSelected = User.Current.Home;
                        AddressSelectMediator.Current.NotifySelectCompleted();
                    }
                    else
                    {
                        //handle Home selection completion.
                        AddressSelectMediator.Current.POISelectCompleted -= OnHomeAddressSelectedCompleted;
                        // The handler is removed before it is added so repeated taps on an unset
                        // Home register it only once; the handler also unsubscribes itself when it
                        // first runs.
                        AddressSelectMediator.Current.POISelectCompleted += OnHomeAddressSelectedCompleted;
                        //dispatch to two box page.
                        DispatchToPage(true);
                    }
                }
                else if (actionItem.NextPageUri.OriginalString.CompareTo("work") == 0)
                {
                    if (User.Current.Work != null)
                    {
                        AddressSelectMediator.Current.AddressSelected = User.Current.Work;
                        AddressSelectMediator.Current.NotifySelectCompleted();
                    }
                    else
                    {

                        AddressSelectMediator.Current.POISelectCompleted -= OnWorkAddressSelectedCompleted;
                        AddressSelectMediator.Current.POISelectCompleted += OnWorkAddressSelectedCompleted;

                        DispatchToPage();
                    }
                }
                else if (actionItem.NextPageUri.OriginalString.CompareTo("contacts") == 0)
                {
                    var userChooser = new Alrovia.Service.Addressing.ContactsService();
                    _isCancelValidAddr = false;
                    // Each pick uses a new ContactsService. The chosen contact address is geocoded
                    // on the server, and handleContact then acts on how many candidates came back.
                    userChooser.SelectAddressCompleted += async (sender, e) =>
                        {
                            this.ShowLoadingPopup(StringResource.GetString("IDS_VERIFY_ADDRESS"), true);
                            // The result replaces ContactsList, which handleContact and
                            // ConvertToPOI read next.
                            _viewModel.ContactsList = await _viewModel.VerifyAddressFromServerAsync(userChooser.UserSelectedAddress);
                            this.HideLoadingPopup();
                            this.handleContact(this._viewModel.ContactsList.Count);
                        };
                    userChooser.SelectAddressFromContacts();
                }
                else
                {
                    // The search-along page starts with a fresh SearchSession set to SearchPlaces
                    // before navigation.
                    if (actionItem.NextPageUri.OriginalString.Contains(PageUri.SearchAlongPage))
                    {
                        Alrovia.UI.Search.SearchSession.Current = new Alrovia.UI.Search.SearchSession();
                        Alrovia.UI.Search.SearchSession.Current.SearchAlongPageType = Alrovia.UI.Search.SearchAlongPageType.SearchPlaces;
                    }
                    
                    PageInfo page = new PageInfo();
                    page.PageUri = actionItem.NextPageUri.ToString();
                    AddressSelectMediator.Current.AppendPage(page);
                    AddressSelectMediator.Next();
                }
            }

            // Records whether the latest choice was the current location; every other item resets
            // the flag to false.
            if (AddressSelectMediator.Current != null)
            {
                if (actionItem.NextPageUri.OriginalString.CompareTo("curlocation") == 0)
                {
                    AddressSelectMediator.Current.IsCurrentLocationSelected = true;
                }
                else
                {
                    AddressSelectMediator.Current.IsCurrentLocationSelected = false;
                }
            }
        }

        /// <summary>
        /// One-shot handler: it unsubscribes first, then stores the selected address as Work if
        /// CheckAddressUsed(..., false) returns false. It renames the address to the localized work
        /// label, starts UpdateWorkAsync without awaiting it, and logs an analytics event.
        /// </summary>
        void OnWorkAddressSelectedCompleted(object sender, EventArgs e)
        {
            if (AddressSelectMediator.Current != null)
            {
                AddressSelectMediator.Current.POISelectCompleted -= OnWorkAddressSelectedCompleted;
                if (AddressSelectMediator.Current.AddressSelected != null)
                {
                    if (!UIHelper.CheckAddressUsed(AddressSelectMediator.Current.AddressSelected, false))
                    {
                        User.Current.Work = AddressSelectMediator.Current.AddressSelected;
                        User.Current.Work.Name = StringResource.GetString("IDS_WORK");
                        User.Current.UpdateWorkAsync();
                        Kontagent.CustomEvent("Set_Up_Work_Finished", "SetupWork", 1);
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors the work handler for Home, passing true to CheckAddressUsed and starting
        /// UpdateHomeAsync.
        /// </summary>
        void OnHomeAddressSelectedCompleted(object sender, EventArgs e)
        {
            if (AddressSelectMediator.Current != null)
            {
                AddressSelectMediator.Current.POISelectCompleted -= OnHomeAddressSelectedCompleted;
                if (AddressSelectMediator.Current.AddressSelected != null)
                {
                    if (!UIHelper.CheckAddressUsed(AddressSelectMediator.Current.AddressSelected, true))
                    {
                        User.Current.Home = AddressSelectMediator.Current.AddressSelected;
                        User.Current.Home.Name = StringResource.GetString("IDS_HOME");
                        User.Current.UpdateHomeAsync();
                        Kontagent.CustomEvent("Set_Up_Home_Finished", "SetupHome", 1);
                    }
                }
            }
        }

        #endregion
        /// <summary>
        /// Zero matches shows a validation error, and one match completes the selection with that
        /// address. More than one converts all matches into ItemsForSelection and pushes
        /// SelectOneAddrPage titled with the contacts label; for example, three matches give three
        /// choices.
        /// </summary>
        private void handleContact(int count)
        {
            // Skips everything once the back key has been pressed, so late results are dropped.
            if (!_isCancelValidAddr)
            {
                if (count == 0)
                {
                    this.ShowMessagePopup(StringResource.GetString("IDS_ERROR_AC_VALIDATE_ADDRESS"), "");
                }
                else if (1 == count)
                {
                    POI poi = new POI()
                    {
                        Address = _viewModel.ContactsList[0],
                    };

                    AddressSelectMediator.Current.AddressSelected = poi;
                    AddressSelectMediator.Current.NotifySelectCompleted();
                }
                else if (count > 1)
                {
                    AddressSelectMediator.Current.ItemsForSelection = ConvertToPOI();
                    PageInfo page = new PageInfo();
                    page.PageUri = PageUri.SelectOneAddrPage;
                    page.Title = StringResource.GetString("IDS_CONTACTS");
                    AddressSelectMediator.Current.AppendPage(page);
                    AddressSelectMediator.Next();
                }
            }
        }

        /// <summary>
        /// Builds one POI per verified contact address, in list order, with Category "Geocoding"
        /// like the reverse-geocoded POI in OnServiceSucceed.
        /// </summary>
        private List<POI> ConvertToPOI()
        {
            var poiList = new List<POI>();
           
            foreach (var x in _viewModel.ContactsList)
            {
                poiList.Add(new POI()
                {
                    Address = x,
                    Category = "Geocoding"
                });
            }
            return poiList;
        }

        /// <summary>
        /// Pushes the two-box entry page with the settings title. The second title defaults to the
        /// work-address label and is replaced by the home-address label when isHome is true.
        /// </summary>
        private static void DispatchToPage(bool isHome = false)
        {
            PageInfo page = new PageInfo();

            page.PageUri = PageUri.TwoBoxPage;
            page.Title = StringResource.GetString("IDS_SETTINGS");

            page.SecondTitle = StringResource.GetString("IDS_WORK_ADDRESS");
            if (isHome)
            {
                page.SecondTitle = StringResource.GetString("IDS_HOME_ADDRESS");
            }

            AddressSelectMediator.Current.AppendPage(page);

            AddressSelectMediator.Next();
        }

        #region Service event handle

        /// <summary>
        /// A denied permission does nothing. With a location status of OK the flow continues from
        /// the last known position; otherwise a location update is requested and
        /// OnPrivateLocationUpdatedHandler continues the flow.
        /// </summary>
        protected override void OnCheckUserLocationPermissionCompleted(bool allowToUser)
        {
            if (allowToUser) 
            {
                if (LocationProvider.Default.Status == LocationingStatus.OK)
                {
                    ContinueSelectCurrentLocationAction();
                }
                else
                {
                    this.StartToGetCurrentLocation(OnPrivateLocationUpdatedHandler);
                }

            }
        }

        private void OnPrivateLocationUpdatedHandler(object sender, Alrovia.Foundation.Locationing.LocationProviderArgs e)
        {
            // Unsubscribing first makes this a one-shot handler, so only the first update after
            // the request is used.
            LocationProvider.Default.LocationUpdated -= OnPrivateLocationUpdatedHandler;
            // If the page is no longer active or the position is unknown, the flow ends without a
            // message.
            if (this.IsActive && !e.GpsPosition.Location.IsUnknown)
            {
                ContinueSelectCurrentLocationAction();
            }
        }

        public override void OnServiceSucceed(object sender, Service.AsyncOperationResult e)
        {
            // The exact-type comparison ignores other result types and any subclass of
            // ReverseGeocodingResult.
            if (typeof(Alrovia.Service.Addressing.ReverseGeocodingResult) == e.GetType())
            {

                Alrovia.Service.Addressing.ReverseGeocodingResult result = e as Alrovia.Service.Addressing.ReverseGeocodingResult;

                POI poi = new POI()
                {
                    Address = result.Result,
                    Category = "Geocoding"
                };

                AddressSelectMediator.Current.AddressSelected = poi;
                AddressSelectMediator.Current.NotifySelectCompleted();
            }
        }

        /// <summary>
        /// Fallback for a failed service call. It builds a POI from the last known coordinates and
        /// completes the selection if IsAddressValid accepts it; otherwise it shows an error popup.
        /// </summary>
        public override void OnServiceErrorOccurred(object sender, Service.AsyncOperationResult e)
        {
            POI poi = new POI();
            if (LocationProvider.Default != null)
            {
                poi.Address.Location.Longitude = LocationProvider.Default.LastKnown.Location.Longitude;
                poi.Address.Location.Latitude = LocationProvider.Default.LastKnown.Location.Latitude;
            }

            if (UIHelper.IsAddressValid(poi.Address))
            {
                AddressSelectMediator.Current.AddressSelected = poi;
                AddressSelectMediator.Current.NotifySelectCompleted();
            }
            else
            {
                string errorMsg = StringResource.GetString("IDS_ERROR_AC_REVERSE_GEO_FAILED");
                // The popup text prefers the error's message, then its id, and falls back to the
                // localized reverse-geocode failure string when both are empty.
                if (e.Error.Message != string.Empty)
                {
                    errorMsg = e.Error.Message;
                }
                else if (e.Error.Id != string.Empty)
                {
                    errorMsg = e.Error.Id;
                }
                this.ShowMessagePopup(errorMsg, StringResource.GetString("IDS_AC_INVALID_ADDRESS"));
            }
        }

        #endregion

        #region overview routed events

        public override void OnLoadContent(NavigationEventArgs e)
        {
            base.OnLoadContent(e);
            // Titles are refreshed every time the content loads, unlike the menu, which is built
            // once.
            this._viewModel.UpdateTitle();
        }

        /// <summary>
        /// If the base handler did not cancel the back navigation, the mediator steps back with
        /// Last. If it did cancel, address validation on _contactsService is cancelled instead.
        /// </summary>
        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            base.OnBackKeyPress(e);
            if (!e.Cancel)
            {
                AddressSelectMediator.Last();
            }
            // Set on both paths so any pending contact verification is ignored by handleContact.
            _isCancelValidAddr = true;
            if (e.Cancel)
            {
                this._contactsService.CancelValideAddress();
            }
        }
        #endregion
    }
}
