/*
 * Runs a panorama item on the driving dashboard that starts route planning to saved, resumed,
 * listed or contact addresses. Taps are answered from the view model's home, work and resume
 * addresses. Missing home or work addresses are set through an AddressSelectMediator page flow and
 * then saved to User.Current. A contact address is geocoded, and the number of matches decides
 * whether navigation starts at once or a pick page is shown. Most actions also send a Kontagent
 * custom event.
 */
using KontagentLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Windows.Input;
using Microsoft.Phone.Controls;
using Alrovia.Service.Addressing;
using Alrovia.Foundation.Primitives;
using Alrovia.Service.Map;
using Alrovia.Service.Navigation;
using Alrovia.Service.User;
using Alrovia.UI.Application;
using Alrovia.UI.Controls;
using Alrovia.UI.Navigation;
using Alrovia.UI.Addressing;
using System.Device.Location;


namespace Alrovia.UI.Addressing
{
	public partial class DriveHomePage : PanoramaItem
	{
		DriveHomeViewModel _viewModel;
		/// <summary>
		/// Filled on the first successful lookup; if the root visual is not a Frame the cast gives
		/// null and the lookup repeats on each access.
		/// </summary>
		private Frame _rootVisual;
		internal Frame RootVisual
		{
			get
			{
				return _rootVisual ?? (_rootVisual = System.Windows.Application.Current.RootVisual as Frame);
			}
		}

		public DriveHomePage()
		{
			InitializeComponent();
			_viewModel = new DriveHomeViewModel();
			this.DataContext = _viewModel;
			this.Loaded += ACMainPage_Loaded;
            
            // The header is bound to the view model itself, so the header template's bindings read
            // view model properties.
            HeaderTemplate = Resources["locPanoramaHeader"] as DataTemplate;
            base.Header = _viewModel;
			// Initialize runs on Loaded and Uninitialize on Unloaded, so each time the item enters
			// the visual tree it gets a fresh initialization matched by a teardown.
			this.Unloaded += DriveHomePage_Unloaded;
		}

		void DriveHomePage_Unloaded(object sender, RoutedEventArgs e)
		{
			_viewModel.Uninitialize();
		}

		void ACMainPage_Loaded(object sender, RoutedEventArgs e)
		{
			_viewModel.Initialize();
		}

		private void OnResumeTrip_Tap(object sender, System.Windows.Input.GestureEventArgs e)
		{
			if(_viewModel.ResumeTripAddress != null)
			{
				EnterNavigation(_viewModel.ResumeTripAddress);
			}
			// Logged on every tap, even when there is no resume address and nothing else happens.
			Kontagent.CustomEvent("Resume_Trip_Clicked", "Dashboard");
		}

		private void OnHomeGrid_Tap(object sender, System.Windows.Input.GestureEventArgs e)
		{
			if (_viewModel.HomeAddress != null)
			{
				// When the user is already at home, navigating there is pointless, so only the ETA
				// is recalculated; no event is logged in that branch.
				if (!_viewModel.isHereNow(_viewModel.HomeAddress))
				{
					EnterNavigation(_viewModel.HomeAddress);
					Kontagent.CustomEvent("Home_Clicked", "Dashboard");
				}
				else
				{
					_viewModel.CalculateHomeEta();
				}
			}
			else
			{
				// With no home saved, the tap opens the setup flow in home mode instead.
				EnterSettingPage();
				Kontagent.CustomEvent("Set_Up_Home_Clicked", "Dashboard");
			}
		}

		private void OnWorkGrid_Tap(object sender, System.Windows.Input.GestureEventArgs e)
		{
			if (_viewModel.WorkAddress != null)
			{
				if (!_viewModel.isHereNow(_viewModel.WorkAddress))
				{
					EnterNavigation(_viewModel.WorkAddress);
					Kontagent.CustomEvent("Work_Clicked", "Dashboard");
				}
				else
				{
					_viewModel.CalculateWorkEta();
				}
			}
			else
			{
				// Passing false makes the setup flow use the work title and save through
				// HandleSettingWorkPage.
				EnterSettingPage(false);
				Kontagent.CustomEvent("Set_Up_Work_Clicked", "Dashboard");
			}
		}

		private void OnACListBox_Tap(object sender, System.Windows.Input.GestureEventArgs e)
		{
			ListBox listBox = sender as ListBox;
			if (listBox != null)
			{
				AcActionItem actionItem = listBox.SelectedItem as AcActionItem;
				// Clearing the selection lets the same item be picked again on a later tap.
				listBox.SelectedItem = null;

				if (actionItem != null)
				{
					// "contacts" is not a page address: any other URI is navigated to directly,
					// while this value opens the contact chooser.
					if ((actionItem.NextPageUri.OriginalString.CompareTo("contacts")) != 0)
					{
						// A PanoramaItem has no NavigationService of its own, so navigation goes
						// through the page currently shown in the root frame.
						PhoneApplicationPage p = this.RootVisual.Content as PhoneApplicationPage;
						p.NavigationService.Navigate(actionItem.NextPageUri);

						if (actionItem.NextPageUri.OriginalString == PageUri.RecentsPage)
						{
							Kontagent.CustomEvent("Recents_Clicked", "Dashboard");
						}

						if (actionItem.NextPageUri.OriginalString == PageUri.TwoBoxPage)
						{
							Kontagent.CustomEvent("Address_Clicked", "Dashboard");
						}

						if (actionItem.NextPageUri.OriginalString == PageUri.AirportPage)
						{
							Kontagent.CustomEvent("Airports_Clicked", "Dashboard");
						}
						
						if (actionItem.NextPageUri.OriginalString == PageUri.FavoritesPage)
						{
							Kontagent.CustomEvent("Favorites_Clicked", "Dashboard");
						}

					}
					else
					{
						SelectAddressFromContacts();
					}
				}
			}
		}


		private void SelectAddressFromContacts()
		{
            Kontagent.CustomEvent("Contacts_Clicked", "Dashboard");
            var userChooser = new ContactsService();
			// Subscribed before SelectAddressFromContacts is called so the completion is not
			// missed.
			userChooser.SelectAddressCompleted += async (sender, e) =>
			{
				LoadingPopup popup = new LoadingPopup(StringResource.GetString("IDS_VERIFY_ADDRESS"));
				popup.Show();
				// Reset first so that a failed or empty geocode leaves a count of 0 and shows the
				// error, not the previous results.
				_viewModel.ContactsList = new List<Address>();

				var address = userChooser.UserSelectedAddress;
				GeocodingResult result = await new Geocoder().GeoCodingAsync(address);
                if (null != result && null != result.Result)
                {
                    _viewModel.ContactsList = result.Result;
                }
                popup.Dismiss();
				// For example, three geocode matches give a count of 3 and open the pick page; one
				// match navigates directly.
				HandleContacts(_viewModel.ContactsList.Count);
			};
			userChooser.SelectAddressFromContacts();
		}

		private void EnterNavigation(POI destination)
		{
			if (null == destination)
			{
				return;
			}

			// The source, type and input codes are passed as they stand, and planning starts at
			// once.
			new NavigationSession() {
				Destination = destination,
				AddressSource = "11",
				AddressType = "5",
				AddressInput = "2"
			}.StartRoutePlanning();


		}

        private void EnterSettingPage(bool isHome = true)
        {
            // A new mediator replaces any earlier one, so handlers from a previous flow are not
            // carried over.
            AddressSelectMediator.Current = new AddressSelectMediator();

            var pi = new PageInfo();
            pi.PageUri = PageUri.TwoBoxPage;
            pi.Title = StringResource.GetString("IDS_SETTINGS");
            pi.SecondTitle = StringResource.GetString("IDS_HOME_ADDRESS");

            if (false == isHome)
            {
                pi.SecondTitle = StringResource.GetString("IDS_WORK_ADDRESS");
            }
           
            AddressSelectMediator.Current.AppendPage(pi);

            // Runs when the user finishes picking. An address that CheckAddressUsed reports as
            // already used shows a message and sets IsClean to false on the args. Any other
            // address is saved to home or work.
            AddressSelectMediator.Current.POISelectCompleted += (object sender, EventArgs e) =>
            {
                if (UIHelper.CheckAddressUsed(AddressSelectMediator.Current.AddressSelected, isHome))
                {
                    AlroviaPhonePage page = this.RootVisual.Content as AlroviaPhonePage;
                    page.ShowMessagePopup(StringResource.GetString("IDS_MESSAGE_AC_EXIST_ADDRESS"), "", null);
                    POISelectedArgs args = e as POISelectedArgs;
                    if (null != args)
                    {
                        args.IsClean = false;
                    }
                }
                else
                {
                    if (isHome)
                    {
                        HandleSettingHomePage();
                    }
                    else
                    {
                        HandleSettingWorkPage();
                    }
                }
            };

            // Starts the flow by moving to the page appended above.
            AddressSelectMediator.Next();
        }

        private void HandleSettingWorkPage()
        {
            // The view model is updated before the rollback, and the save to User.Current is
            // started without being awaited.
            _viewModel.WorkAddress = AddressSelectMediator.Current.AddressSelected;
			AddressSelectMediator.Current.RollbackToCurrent();
            if (null != _viewModel.WorkAddress)
            {
                User.Current.Work = _viewModel.WorkAddress;
                User.Current.Work.Name = StringResource.GetString("IDS_WORK");
                User.Current.UpdateWorkAsync();
                Kontagent.CustomEvent("Set_Up_Work_Finished", "SetupWork");
            }
        }

        private void HandleSettingHomePage()
        {
            // Same order as the work case: the view model is updated, the mediator is rolled back,
            // then the address is named and saved.
            _viewModel.HomeAddress = AddressSelectMediator.Current.AddressSelected;
			AddressSelectMediator.Current.RollbackToCurrent();
            if (null != _viewModel.HomeAddress)
            {
                User.Current.Home = _viewModel.HomeAddress;
                User.Current.Home.Name = StringResource.GetString("IDS_HOME");
                User.Current.UpdateHomeAsync();
                Kontagent.CustomEvent("Set_Up_Home_Finished", "SetupHome");
            }
        }

        private void HandleSelectAddress(object sender, IList<Address> addrList)
        {
            // The address list argument is not read; the choice comes from the mediator. After
            // navigation starts, the newest back-stack entry is removed from the current page.
            if (null != AddressSelectMediator.Current.AddressSelected)
            {
                EnterNavigation(AddressSelectMediator.Current.AddressSelected);
                PhoneApplicationPage p = this.RootVisual.Content as PhoneApplicationPage;
                p.NavigationService.RemoveBackEntry();
            }
        } 
 
		private void HandleContacts(int count)
		{
			if (0 == count)
			{
                ShowMessagePopup(StringResource.GetString("IDS_ERROR_AC_VALIDATE_ADDRESS"));
				return;
			}
			
			if (1 == count)
			{
				// A single match is wrapped in a POI that has only its address set.
				POI poi = new POI { Address = _viewModel.ContactsList[0] };
				EnterNavigation(poi);
				return;
			}

			if (count > 1)
			{
				AddressSelectMediator.Current = new AddressSelectMediator();
				// Each geocoded address becomes one POI with Category "Geocoding", in list order.
				AddressSelectMediator.Current.ItemsForSelection = ConvertToPOI();

				var pageInfo = new PageInfo();
				pageInfo.PageUri = PageUri.SelectOneAddrPage;
				pageInfo.Title = StringResource.GetString("IDS_CONTACTS");
				AddressSelectMediator.Current.AppendPage(pageInfo);
				AddressSelectMediator.Current.POISelectCompleted += (selector, args) =>
				{
					// The pick page's result is handled with the mediator's selected address, as
					// in HandleSelectAddress.
					HandleSelectAddress(selector, _viewModel.ContactsList);
				};
				AddressSelectMediator.Next();
			}
		}

		private List<POI> ConvertToPOI()
		{
			var altAddrs = _viewModel.ContactsList;
			List<POI> poiList = new List<POI>();
			foreach (var addr in altAddrs)
			{
				poiList.Add(new POI { Address = addr, Category = "Geocoding" });
			}
			return poiList;
		}

        private void ShowMessagePopup(string popupText = "")
        {
            // Empty or null text shows nothing.
            if (string.IsNullOrEmpty(popupText))
            {
                return;
            }

            // ID 3 is passed as it stands, and only the left button is enabled, labelled with the
            // OK string.
            var popup = new CustomMessageBoxEx() 
            {
                Message = popupText,
                ID = 3,
                LeftButtonContent = StringResource.GetString("IDS_OK"),
                IsLeftButtonEnabled = true
            };
            popup.Show();
        }
	}
}
