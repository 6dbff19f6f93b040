/*
 * Airport picker page that, on first load, fetches a nearby airport list through the view model,
 * filters it as the user types, and sends a tapped airport either back to an active
 * AddressSelectMediator or straight into route planning. Text of three or more characters can also
 * be submitted as a server search. The search result goes to the base page's
 * AsyncOperationCompleted, and this page's OnServiceSucceed and OnServiceErrorOccurred overrides
 * react to its airport count or error kind. Whether AddressSelectMediator.Current is set decides
 * if the page hands a choice back to a caller or starts navigation itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

using Alrovia.Data;
using Alrovia.Foundation.Primitives;
using Alrovia.Service;
using Alrovia.Service.Search;
using Alrovia.UI.Addressing;
using Alrovia.UI.Application;
using Alrovia.UI.Navigation;
using Alrovia.UI.Controls;

namespace Alrovia.UI
{
    public partial class AirportPage : AlroviaPhonePage
    {
        /// <summary>
        /// Set as the DataContext, so the list bindings read its Items while the page reads and
        /// writes its filter text.
        /// </summary>
        private AirportViewModel _viewModel;
        /// <summary>
        /// Guards OnLoadContent so the airport list is requested only once per page instance.
        /// </summary>
        private bool _isDataLoaded;

        public AirportPage()
        {
            InitializeComponent();

            this.txtAirport.Hint = StringResource.GetString("IDS_AIRPORT_SEARCH");
            SecondTitleTxb.Text = StringResource.GetString("IDS_AC_DRIVE_UPCASE");
            ListTitleTxb.Text = StringResource.GetString("IDS_AIRPORT");

            // The bar starts minimized and is switched between Minimized and Default by the text
            // box focus handlers below.
            ApplicationBarIconButton appBarSubmit = new ApplicationBarIconButton(
                new Uri("/Assets/Images/appbarIcons/submit.png", UriKind.Relative));
            appBarSubmit.Click += OnSubmitButton_Click;
            appBarSubmit.Text = StringResource.GetString("IDS_SUBMIT");

            ApplicationBar.BackgroundColor = (System.Windows.Media.Color)System.Windows.Application.Current.Resources["locAppBarBackgroundColor"];
            ApplicationBar.Mode = ApplicationBarMode.Minimized;
            ApplicationBar.IsVisible = true;
            ApplicationBar.Buttons.Add(appBarSubmit);

            _viewModel = new AirportViewModel();
            base.DataContext = _viewModel;


            _isDataLoaded = false;
        }

        public async override void OnLoadContent(NavigationEventArgs e)
        {
            base.OnLoadContent(e);

            // The flag is set after the await whether or not the load succeeded, so a failed load
            // is not retried when the page loads content again.
            if (_isDataLoaded == false)
            {
                UpdateSystemTrayIndicator(StringResource.GetString("IDS_LOADING"));

                AirportsResult result = await _viewModel.LoadAirportAsync();
                // The loading indicator is cleared before any error popup is shown.
                UpdateSystemTrayIndicator("");

                if (!result.IsSuccessful)
                {
                    // Load failures reuse the same error handler as failed submits.
                    OnServiceErrorOccurred(this, result);
                }

                _isDataLoaded = true;
            }
        }

        private void OnAirport_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            ListBox list = sender as ListBox;
            if (list != null)
            {
                // The item's Id is an index into the view model's full list, not its position in
                // the filtered list, so SelectAirport finds the right POI while a filter is
                // active.
                AirportItem item = list.SelectedItem as AirportItem;
                if (item != null)
                {
                    POI poi = _viewModel.SelectAirport(item.Id);
                    // With an active mediator the page acts as a picker and returns the POI;
                    // otherwise it starts routing itself.
                    if (Alrovia.UI.Addressing.AddressSelectMediator.Current != null)
                    {
                        AddressSelectMediator.Current.AddressSelected = poi;
                        AddressSelectMediator.Current.NotifySelectCompleted();
                    }
                    else
                    {
                        EnterNavigation(poi);
                    }
                }

                // Clearing the selection lets a later tap on the same row select it again.
                list.SelectedItem = null;
            }
        }

        /// <summary>
        /// Starts route planning to the airport with fixed address source, type and input codes; a
        /// null airport does nothing.
        /// </summary>
        private void EnterNavigation(POI airport)
        {
            if (airport != null)
            {
                NavigationSession session = new NavigationSession();

                session.Destination = airport;

                session.AddressSource = "11";
                session.AddressType = "4";
                session.AddressInput = "2";

                session.StartRoutePlanning();
            }
        }

        private void OnAirportEditBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            PhoneTextBox textBox = sender as PhoneTextBox;
            if (textBox != null)
            {
                // Skips repeated TextChanged events for unchanged text so the list is not rebuilt
                // needlessly.
                if (_viewModel.OldUserInputText == textBox.Text)
                {
                    return;
                }

                _viewModel.OldUserInputText = textBox.Text;
                _viewModel.UpdateAirportFilter(_viewModel.OldUserInputText);
            }
        }

        private void OnSubmitButton_Click(object sender, EventArgs e)
        {
            Submit();
        }

        /// <summary>
        /// Reached from the submit button and from the Enter key, so both paths share the
        /// three-character check.
        /// </summary>
        private async void Submit()
        {
            string key = txtAirport.Text;
            // For example "JF" has length 2 and shows the error popup; no search is sent.
            if (txtAirport.Text.Length < 3)
            {
                this.Focus();
                var popupParams = new CustomMessagePopupParams();
                // ID 4 lets OnMessagePopupHiddenCompleted recognise this popup and return focus to
                // the text box after OK.
                popupParams.ID = 4;
                popupParams.LeftButtonContent = StringResource.GetString("IDS_OK");
                popupParams.IsLeftButtonEnabled = true;
                this.ShowMessagePopup(StringResource.GetString("IDS_ERROR_AC_THREE_LETTERS"), "", popupParams);
                return;
            }

            this.Focus();
            this.ShowLoadingPopup(StringResource.GetString("IDS_SEARCHING"), true);
            // The loading popup is hidden after the await whatever the result, then the result
            // goes to the base page.
            AirportsResult result = await _viewModel.Submit(key);

            this.HideLoadingPopup();
            this.AsyncOperationCompleted(result);
        }

        public override void OnMessagePopupHiddenCompleted(object sender, DismissedEventArgs e)
        {
            CustomMessageBoxEx messagebox = sender as CustomMessageBoxEx;
            if (messagebox != null)
            {
                // Only the OK button of the three-letter popup refocuses the box, so the user can
                // keep typing.
                if (e.Result == CustomMessageBoxResult.LeftButton && messagebox.ID == 4 && txtAirport != null)
                {
                    txtAirport.Focus();
                }
            }

            base.OnMessagePopupHiddenCompleted(sender, e);
        }

        public override void OnServiceSucceed(object sender, AsyncOperationResult e)
        {
            AirportsResult result = e as AirportsResult;
            if (result != null)
            {
                // No mediator means this page owns the flow and must start navigation from the
                // result.
                if (Alrovia.UI.Addressing.AddressSelectMediator.Current == null)
                {
                    if (result.Airports.Count == 1)
                    {
                        EnterNavigation(result.Airports[0]);
                    }
                    else if (result.Airports.Count > 1)
                    {
                        // For several matches a new mediator is created, given the airports, and
                        // pointed at the single-selection page before Next moves on.
                        Alrovia.UI.Addressing.AddressSelectMediator.Current = new Alrovia.UI.Addressing.AddressSelectMediator();
                        Alrovia.UI.Addressing.AddressSelectMediator.Current.ItemsForSelection = result.Airports;


                        PageInfo p = new PageInfo();
                        p.PageUri = PageUri.SelectOneAddrPage;
                        p.Title = StringResource.GetString("IDS_AC_DRIVE_UPCASE");

                        Alrovia.UI.Addressing.AddressSelectMediator.Current.AppendPage(p);
                        // The handler uses the captured result and starts navigation once the user
                        // picks an entry on the selection page.
                        Alrovia.UI.Addressing.AddressSelectMediator.Current.POISelectCompleted += (selector, args) =>
                        {
                            HandleSelectAddress(selector, result.Airports);
                        };
                        Alrovia.UI.Addressing.AddressSelectMediator.Next();
                    }
                    else if (result.Airports.Count == 0)
                    {
                        ShowMessagePopup(StringResource.GetString("IDS_ERROR_AC_AIRPORT_NOT_FOUND"), "");
                    }
                }
                else
                {
                    // An existing mediator belongs to a caller: one match is returned at once, and
                    // several add a selection page without subscribing here, so the caller's own
                    // listener receives the choice.
                    if (result.Airports.Count == 1)
                    {
                        Alrovia.UI.Addressing.AddressSelectMediator.Current.AddressSelected = result.Airports[0];
                        Alrovia.UI.Addressing.AddressSelectMediator.Current.NotifySelectCompleted();
                    }
                    else if (result.Airports.Count > 1)
                    {
                        Alrovia.UI.Addressing.AddressSelectMediator.Current.ItemsForSelection = result.Airports;

                        PageInfo p = new PageInfo();
                        p.PageUri = PageUri.SelectOneAddrPage;
                        p.Title = StringResource.GetString("IDS_AC_DRIVE_UPCASE");

                        Alrovia.UI.Addressing.AddressSelectMediator.Current.AppendPage(p);
                        Alrovia.UI.Addressing.AddressSelectMediator.Next();
                    }
                    else
                    {
                        ShowMessagePopup(StringResource.GetString("IDS_ERROR_AC_AIRPORT_NOT_FOUND"), "");
                    }
                }
            }
        }

        public override void OnServiceErrorOccurred(object sender, AsyncOperationResult e)
        {
            AirportsResult result = e as AirportsResult;
            if (result != null)
            {
                // The not-found text is the default; a network error id replaces it, and a
                // disconnected or timeout error type, checked last, wins over both.
                string errMsg = StringResource.GetString("IDS_ERROR_AC_AIRPORT_NOT_FOUND");
                if (e.Error.Id == "SearchError_NetworkError")
                {
                    errMsg = StringResource.GetString("IDS_ERROR_CANNOT_CONNECT_TO_SERVER");
                }
                if (e.Error is Alrovia.Foundation.Network.NetworkErrorDisconnected ||
                    e.Error is Alrovia.Foundation.Network.NetworkErrorTimeOut)
                {
                    errMsg = StringResource.GetString("IDS_MESSAGE_SERVICECONNECT_ERROR");
                }

                ShowMessagePopup(errMsg, "");
            }
        }

        /// <summary>
        /// Navigates to the address the mediator holds, then removes the most recent back stack
        /// entry.
        /// </summary>
        private void HandleSelectAddress(object sender, IList<POI> airports)
        {
            if (Alrovia.UI.Addressing.AddressSelectMediator.Current != null)
            {
                EnterNavigation(Alrovia.UI.Addressing.AddressSelectMediator.Current.AddressSelected);

                NavigationService.RemoveBackEntry();
            }
        }

        /// <summary>
        /// Enter submits exactly as the app bar button does.
        /// </summary>
        private void OnAirportsTextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                Submit();
            }
        }

        private void OnAirpotsTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            if (ApplicationBar != null)
            {
                // The bar is expanded while typing so the submit button is fully shown.
                ApplicationBar.Mode = ApplicationBarMode.Default;
            }
        }

        private void OnAirpotsTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (ApplicationBar != null)
            {
                ApplicationBar.Mode = ApplicationBarMode.Minimized;
            }
        }

        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            base.OnBackKeyPress(e);

            // AddressSelectMediator.Last is called only when the base handler did not cancel the
            // back navigation.
            if (e.Cancel == false)
            {
                AddressSelectMediator.Last();
            }
        }


    }
}
