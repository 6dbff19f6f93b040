/*
 * Code-behind for the overview pivot item of place details: it localizes its labels, creates its
 * own POIDetailsOverviewViewModel as DataContext and captures the session's FromType once at
 * construction. The address and phone tap handlers first call the view model, then log a custom
 * event whose second argument is picked from that origin; origins matched by no branch log
 * nothing. The list tap handler dispatches on the Name of the selected panel, and the public
 * Update methods let the hosting page refresh the view model.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using KontagentLib;
using Alrovia.Foundation.Network;

namespace Alrovia.UI.Search
{
    public partial class POIDetailsOverviewPage : PivotItem
    {
        POIDetailsOverviewViewModel _viewModel;

        private POIDetailFromType _fromType;
        public POIDetailsOverviewPage()
        {
            this.InitializeComponent();
            NearbyTxb.Text = StringResource.GetString("IDS_SEARCH_NEARBY");
            this.AddressTitle.Text = StringResource.GetString("IDS_ADDRESS");
            this.PhoneTitle.Text = StringResource.GetString("IDS_PHONE");
            OpenTitle.Text = StringResource.GetString("IDS_HOURES");
            this.Loaded += new RoutedEventHandler(POIDetailsOverReviewPage_Loaded);
            this._viewModel = new POIDetailsOverviewViewModel();
            this.DataContext = this._viewModel;
            // Read once, so later changes to POIDetailSession do not change the labels this page
            // logs.
            _fromType = POIDetailSession.Current.FromType;
        }

        private void POIDetailsOverReviewPage_Loaded(object sender, RoutedEventArgs e)
        {
            // The header is set to the view model on load so the pivot's header template binds
            // against it.
            this.Header = this._viewModel;
        }
        
        private void OnAddressInfo_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {

            // Navigation starts before the event is logged; for example, opened from Favorites,
            // the event is "Drive_Clicked" with "Favorites" and a count of 1.
            _viewModel.EnterIntoNavPage();
            if (_fromType == POIDetailFromType.Recent) {
                Kontagent.CustomEvent("Drive_Clicked", "Recents", 1);
            } else if (_fromType == POIDetailFromType.Favorite) {
                Kontagent.CustomEvent("Drive_Clicked", "Favorites", 1);
            } else if (_fromType == POIDetailFromType.POIList || _fromType ==POIDetailFromType.OneBoxSearch) {
                Kontagent.CustomEvent("Drive_Clicked", "POIInfo", 1);
            }

        }

        private void OnPhoneInfo_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // Same origin-to-label mapping as the address tap, under the "Call_Clicked" event.
            _viewModel.MakeCall();
            if (_fromType == POIDetailFromType.Recent) {
                Kontagent.CustomEvent("Call_Clicked", "Recents", 1);
            } else if (_fromType == POIDetailFromType.Favorite) {
                Kontagent.CustomEvent("Call_Clicked", "Favorites", 1);
            } else if (_fromType == POIDetailFromType.POIList || _fromType == POIDetailFromType.OneBoxSearch) {
                Kontagent.CustomEvent("Call_Clicked", "POIInfo", 1);
            }
        }

        public void UpdatePOIInfo() {
            _viewModel.UpdatePOIInfo();
        }

        public void UpdateDistance() {
            _viewModel.UpdateDistance();
        }

        private void OnListItem_Tap(object sender, System.Windows.Input.GestureEventArgs e) {
            // The action is chosen by the Name of the selected StackPanel; a selection that is not
            // a StackPanel, or an unknown name, does nothing.
            ListBox lb = sender as ListBox;
            if (lb != null) {
                StackPanel item = (lb.SelectedItem as StackPanel);
                if (item != null) {
                    switch (item.Name) {
                        case "EditFavorite":
                            _viewModel.HandleEditFav();
                            break;
                        case "AddOrRemoveFavorite":
                            _viewModel.HandleAddorRemoveFav();
                            break;
                        case "RemoveRecent":
                            _viewModel.HandleRemoveRecent();
                            break;
                        case "SearchNearby":
                            // When nearby search is disabled the tap is ignored, though the
                            // selection is still cleared below.
                            if (_viewModel.IsNearbyEnable) {
                                _viewModel.EnterIntoSearchAlongPage();
                                Kontagent.CustomEvent("Nearby_Clicked", "POIInfo", 1);
                            }
                            break;
                    
                    }


                }

                // Cleared after every tap, handled or not, so a selection left from one tap is
                // never acted on by a later one.
                lb.SelectedItem = null;

            }
            
        }

        /// <summary>
        /// Network availability is read at call time; the panel is fully opaque when available and
        /// half transparent (0.5) otherwise.
        /// </summary>
        public void UpdateNearbBtnStatus() {
            this._viewModel.IsNearbyEnable = NetworkInformation.IsNetworkAvailable;
            this._viewModel.NearbyPanelOpacity = this._viewModel.IsNearbyEnable ? 1f : 0.5f;
            
        }
    }
}
