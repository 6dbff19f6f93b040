/*
 * A panorama item for the driving dashboard: from it the user starts route planning to home, work,
 * a resumed trip or a contact's address, or opens other address pages. One DriveHomeViewModel
 * serves as both data context and header, and it is initialized on Loaded and uninitialized on
 * Unloaded. A home or work tap either plans a route, recalculates the ETA when the user is already
 * there, or starts a settings flow through AddressSelectMediator. That flow's callback stores the
 * chosen address on the view model and on User.Current. Picking a contact geocodes the address and
 * branches on the result count, and all route planning ends in EnterNavigation.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using KontagentLib;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Alrovia.Foundation.Primitives;
using Alrovia.UI.Controls;
using Alrovia.Service;
using Alrovia.Service.Addressing;
using Alrovia.UI.Navigation;
using Alrovia.UI.Purchase;
using Alrovia.Service.User;
using Microsoft.Phone;
using System.Collections.Generic;
using System.Threading.Tasks;
using Alrovia.Service.Logging;
using Alrovia.UI.Application;
using GestureEventArgs = System.Windows.Input.GestureEventArgs;

namespace Alrovia.UI.Addressing
{

    public partial class ScoutDashboardPage : PanoramaItem
    {
        /// <summary>
        /// Created once in the constructor, so Initialize and Uninitialize run on this same
        /// instance each time the item is loaded and unloaded.
        /// </summary>
        private DriveHomeViewModel _viewModel;
        #region properties
        private Frame _rootVisual;
        internal Frame RootVisual
        {
            get
            {
                // Caches the root Frame on first access. If the root visual is not a Frame, the
                // cast yields null, nothing is cached, and later reads repeat the lookup.
                return _rootVisual ?? (_rootVisual = System.Windows.Application.Current.RootVisual as Frame);
            }
        }
        #endregion

        public ScoutDashboardPage()
        {
            InitializeComponent();
            _viewModel = new DriveHomeViewModel();
            this.DataContext = _viewModel;
            this.Loaded += ACMainPage_Loaded;
            // The header is bound to the same view model as the body, so the header template and
            // the content read the same state.
            this.HeaderTemplate = this.Resources["locPanoramaHeader"] as DataTemplate;
            this.Header = _viewModel;
            this.Unloaded += OnUnloaded;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            _viewModel.Uninitialize();
        }

        private void ACMainPage_Loaded(object sender, RoutedEventArgs e)
        {
            _viewModel.Initialize();
        }
//Resume trip start
        private void OnResumeTrip_Tap(object sender, GestureEventArgs e)
        {
            // With no resume address, nothing is planned, but the tap event is still recorded.
            if (_viewModel.ResumeTripAddress != null)
            {
                EnterNavigation(_viewModel.ResumeTripAddress);
            }

            Kontagent.CustomEvent("Resume_Trip_Clicked", "Dashboard", 1);
        }
//Resume trip end

        private void OnHomeGrid_Tap(object sender, GestureEventArgs e)
        {
            if (_viewModel.HomeAddress != null)
            {
                // If the user is already at home, no route is planned and the home ETA is
                // recalculated instead.
                if (!_viewModel.isHereNow(_viewModel.HomeAddress))
                {
                    // Overwrites the address name with the localized home label before it becomes
                    // the route destination.
                    _viewModel.HomeAddress.Name = StringResource.GetString("IDS_HOME");
                    this.EnterNavigation(_viewModel.HomeAddress);
                    Kontagent.CustomEvent("Home_Clicked", "Dashboard", 1);
                }
                else
                {
                    _viewModel.CalculateHomeEta();
                }
            }
            else
            {
                // No home is set yet, so the settings flow opens with the default isHome = true.
                this.EnterSettingPage();
                Kontagent.CustomEvent("Set_Up_Home_Clicked", "Dashboard", 1);
            }
        }

        private void OnWorkGrid_Tap(object sender, GestureEventArgs e)
        {
            if (_viewModel.WorkAddress != null)
            {
                if (!_viewModel.isHereNow(_viewModel.WorkAddress))
                {
                    _viewModel.WorkAddress.Name = StringResource.GetString("IDS_WORK");
                    this.EnterNavigation(_viewModel.WorkAddress);
                    Kontagent.CustomEvent("Work_Clicked", "Dashboard", 1);
                }
                else
                {
                    _viewModel.CalculateWorkEta();
                }
            }
            else
            {
                // Passing false makes the settings flow title and store a work address instead of
                // a home address.
                this.EnterSettingPage(false);
                Kontagent.CustomEvent("Set_Up_Work_Clicked", "Dashboard", 1);
            }
        }


        private void OnACListBox_Tap(object sender, GestureEventArgs e)
        {
            ListBox lb = sender as ListBox;
            if (lb != null)
            {
                AcActionItem actionItem = lb.SelectedItem as AcActionItem;
                // The selection is cleared right after it is read, so the item does not stay
                // selected and can be chosen again.
                lb.SelectedItem = null;
                if (actionItem != null)
                {
                    // Any item whose URI string is not "contacts" is navigated to directly; the
                    // "contacts" item starts the contact chooser instead.
                    if (actionItem.NextPageUri.OriginalString.CompareTo("contacts") != 0)
                    {
                        PhoneApplicationPage page = RootVisual.Content as PhoneApplicationPage;
                        page.NavigationService.Navigate(actionItem.NextPageUri);

                        // The event name is chosen by matching the URI against known pages; any
                        // other page is navigated to without an event.
                        if (actionItem.NextPageUri.OriginalString == PageUri.RecentsPage)
                        {
                            Kontagent.CustomEvent("Recents_Clicked", "Dashboard", 1);
                        }
                        else if (actionItem.NextPageUri.OriginalString == PageUri.TwoBoxPage)
                        {
                            Kontagent.CustomEvent("Address_Clicked", "Dashboard", 1);                           
                        }
                        else if (actionItem.NextPageUri.OriginalString == PageUri.AirportPage)
                        {
                            Kontagent.CustomEvent("Airports_Clicked", "Dashboard", 1);
                        }
                        else if (actionItem.NextPageUri.OriginalString == PageUri.FavoritesPage)
                        {
                            Kontagent.CustomEvent("Favorites_Clicked", "Dashboard", 1);
                        }
                    }
                    else
                    {
                        this.SelectAddressFromContacts();
                    }
                }
            }
        }

        private void SelectAddressFromContacts()
        {
            Kontagent.CustomEvent("Contacts_Clicked", "Dashboard", 1);
                var userChooser = new ContactsService();
                 // The completion handler is attached before the chooser starts so its result is
                 // not missed.
                 userChooser.SelectAddressCompleted += async (sender, e) =>
                        {
                            LoadingPopup loadingPopup = null;
                            loadingPopup = new LoadingPopup(StringResource.GetString("IDS_VERIFY_ADDRESS"));
                            loadingPopup.Show();
                            // Reset to an empty list before geocoding, so a null result or a null
                            // Result leaves Count at 0 and HandleContacts shows the error popup.
                            _viewModel.ContactsList = new List<Address>();
                            Geocoder geocoder = new Geocoder();
                            GeocodingResult result = await geocoder.GeoCodingAsync(userChooser.UserSelectedAddress);
                            if(result != null && result.Result != null)
                            {
                                _viewModel.ContactsList = result.Result;
                            }
                            // The loading popup is dismissed before branching, so any follow-up
                            // popup or page is not covered by it.
                            loadingPopup.Dismiss();
                            HandleContacts(_viewModel.ContactsList.Count);
                        };

                userChooser.SelectAddressFromContacts();
        }

        private void  OnHouseAds_Tap(object sender, GestureEventArgs e)
        {
            string type = _viewModel.GetCurrentAdsType();
            // Only the UPSELL_INFO type, compared without regard to case, starts a purchase; the
            // house-ads report below is sent for every tap.
            if (String.Compare(type, "UPSELL_INFO", StringComparison.OrdinalIgnoreCase) == 0)
            {
                // Replaces the static current session, and it navigates with the navigation
                // service of the page currently shown.
                PurchaseSession.Current = new PurchaseSession();
                PurchaseSession.Current.Type = PurchaseType.HOUSEADS_PURCHASE;
                PhoneApplicationPage page = RootVisual.Content as PhoneApplicationPage;
                PurchaseSession.Current.NavigationService = page.NavigationService;
                PurchaseSession.Current.ShowUpsellPage();
            }

            MISLogService.ReportHouseAds(MISLogType._5_Ads, _viewModel.GetCurrentAdsType(), _viewModel.HouseAdsContent);            
        }

        private void HandleSelectAddress(object sender, IList<Address> addrList)
        {
            // Runs when the select-one page completes. It plans a route to the chosen address,
            // then removes the most recent back-stack entry.
            if (AddressSelectMediator.Current.AddressSelected != null)
            {
                this.EnterNavigation(AddressSelectMediator.Current.AddressSelected);
                PhoneApplicationPage page = RootVisual.Content as PhoneApplicationPage;
                page.NavigationService.RemoveBackEntry();
            }
        }


        private void HandleContacts(int count)
        {
            // For example, 0 results show an error, 1 result plans a route directly, and 3 results
            // open the select-one page listing 3 POIs.
            if (count == 0)
            {
                ShowMessagePopup(StringResource.GetString("IDS_ERROR_AC_VALIDATE_ADDRESS"));
            }
            else if (1 == count)
            {
                POI poi = new POI();
                poi.Address = _viewModel.ContactsList[0];
                this.EnterNavigation(poi);
            }
            else if (count > 1)
            {
                // A fresh mediator replaces any earlier flow's state. Its items and page are set
                // up before Next moves on to that page.
                AddressSelectMediator.Current = new AddressSelectMediator();
                AddressSelectMediator.Current.ItemsForSelection = ConvertToPOI();
                PageInfo pageInfo = new PageInfo();
                pageInfo.PageUri = PageUri.SelectOneAddrPage;
                pageInfo.Title = StringResource.GetString("IDS_CONTACTS");
                AddressSelectMediator.Current.AppendPage(pageInfo);
                // Assigned with "=", so this replaces any earlier completion handler on this
                // mediator.
                AddressSelectMediator.Current.POISelectCompleted = (object selector, EventArgs args) =>
                {
                    this.HandleSelectAddress(selector, _viewModel.ContactsList);
                };
                AddressSelectMediator.Next();
            }
        }

        /// <summary>
        /// Wraps each geocoded address, in order, as a POI with the category "Geocoding".
        /// </summary>
        private List<POI> ConvertToPOI()
        {
            List<POI> poiList = new List<POI>();
            foreach (Address address in _viewModel.ContactsList)
            {
                POI poi = new POI() { Address = address, Category = "Geocoding" };

                poiList.Add(poi);
            }
            return poiList;
        }

        #region navigation entrance
        private void EnterNavigation(POI destination)
        {
            // A null destination is ignored silently, so callers need no null check of their own.
            if (destination == null)
            {
                return;
            }

            NavigationSession session = new NavigationSession();
            session.Destination = destination;
            // These three codes are the same for every route started from this page.
            session.AddressSource = "11";
            session.AddressType = "5";
            session.AddressInput = "2";
            session.StartRoutePlanning();
        }
        #endregion

        private void EnterSettingPage(bool isHome = true)
        {
            // A new mediator is used for each settings flow; the completion lambda captures isHome
            // to decide which address to store.
            AddressSelectMediator.Current = new AddressSelectMediator();
            PageInfo pageInfo = new PageInfo();
            pageInfo.PageUri = PageUri.TwoBoxPage;
            pageInfo.Title = StringResource.GetString("IDS_SETTINGS");
            pageInfo.SecondTitle = StringResource.GetString("IDS_HOME_ADDRESS");
            if (!isHome)
                pageInfo.SecondTitle = StringResource.GetString("IDS_WORK_ADDRESS");

            AddressSelectMediator.Current.AppendPage(pageInfo);
            AddressSelectMediator.Current.POISelectCompleted += (object sender, EventArgs e) =>
            {
                // An address already in use shows a message and sets IsClean to false on
                // POISelectedArgs; otherwise the selection is stored as home or work.
                if (UIHelper.CheckAddressUsed(AddressSelectMediator.Current.AddressSelected, isHome))
                {
                    AlroviaPhonePage page = this.RootVisual.Content as AlroviaPhonePage;
                    page.ShowMessagePopup(StringResource.GetString("IDS_MESSAGE_AC_EXIST_ADDRESS"), "");
                    if (e is POISelectedArgs)
                    {
                        (e as POISelectedArgs).IsClean = false;
                    }
                }
                else
                {
                    if (isHome)
                    {
                        this.HandleSettingHomePage();
                    }
                    else
                    {
                        this.HandleSettingWorkPage();
                    }
                }
            };

             AddressSelectMediator.Next();
        }

        private void HandleSettingWorkPage()
        {
            // The view model is updated and the mediator rolled back even for a null selection;
            // the user profile changes only for a non-null address.
            _viewModel.WorkAddress = AddressSelectMediator.Current.AddressSelected;
            AddressSelectMediator.Current.RollbackToCurrent();
            if(_viewModel.WorkAddress != null)
            {
                User.Current.Work = _viewModel.WorkAddress;
                User.Current.Work.Name = StringResource.GetString("IDS_WORK");
                // Called without awaiting, so the tap handler returns before the update finishes.
                User.Current.UpdateWorkAsync();
                Kontagent.CustomEvent("Set_Up_Work_Finished", "SetupWork", 1);
            }
        }

        private void HandleSettingHomePage()
        {
            _viewModel.HomeAddress = AddressSelectMediator.Current.AddressSelected;
            AddressSelectMediator.Current.RollbackToCurrent();
            if(_viewModel.HomeAddress != null)
            {
                User.Current.Home = _viewModel.HomeAddress;
                User.Current.Home.Name = StringResource.GetString("IDS_HOME");
                User.Current.UpdateHomeAsync();
                Kontagent.CustomEvent("Set_Up_Home_Finished", "SetupHome", 1);
            }
        }

        private void ShowMessagePopup(string popupText="")
        {
            // Null or empty text shows no popup at all.
            if (String.IsNullOrEmpty(popupText) == true)
            {
                return;
            }
            CustomMessageBoxEx messageBox = new CustomMessageBoxEx()
            {
                Message = popupText,
                ID = 3,
                LeftButtonContent = StringResource.GetString("IDS_OK"),
                IsLeftButtonEnabled = true
            };
            messageBox.Show();
        }
        /// <summary>
        /// Lets the caller await the view model's house-ads load.
        /// </summary>
        public async Task LoadHouseAds()
        {
            await _viewModel.LoadHouseAds();
        }
    }
}
