/*
 * Panorama item that shows a list of hot place categories. When it loads it listens for network
 * availability changes and, the first time only, loads the categories, refreshes the secondary
 * tile and enables or disables the list to match connectivity. Tapping a category starts a
 * SearchSession centred on the map centre and logs an analytics event keyed by the category id.
 * Pressing and holding an item arms a one-second timer, which then plays a tap-and-hold animation
 * and opens a pin-to-start menu placed below or above the item. Moving the finger, or releasing it
 * before the animation ends, cancels the whole sequence.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Alrovia.UI.Application;
using Alrovia.Service.Search;
using Alrovia.Foundation.Primitives;
using System.Windows.Threading;
using Alrovia.Service;
using KontagentLib;
using System.Device.Location;
using Alrovia.Foundation.Network;
using Microsoft.Phone.Net.NetworkInformation;

namespace Alrovia.UI.Search
{
    public partial class PlacesHomePage : PanoramaItem
    {
        /// <summary>
        /// mTapAndHoldTimer delays the hold animation by one second, and
        /// mTapAndHoldAnimationCompleted records whether that animation finished, which decides
        /// whether a release keeps the menu.
        /// </summary>
        PlacesHomeViewModel _viewModel;
        private DispatcherTimer mTapAndHoldTimer;
        private bool mTapAndHoldAnimationCompleted;

        /// <summary>
        /// The header template is bound to the view model itself. SetupContextMenu creates the
        /// timer, so it must run before any manipulation handler uses mTapAndHoldTimer.
        /// </summary>
        public PlacesHomePage()
        {
            InitializeComponent();
            pinToStartButton.Text = StringResource.GetString("IDS_PIN_TO_START");

            _viewModel = new PlacesHomeViewModel();
            this.DataContext = _viewModel;

            this.Loaded += PlacesHomePage_Loaded;
            this.Unloaded += PlacesHomePage_Unloaded;
            HeaderTemplate = this.Resources["locHeaderTemplate"] as DataTemplate;
            
            Header = _viewModel;
            SetupContextMenu();
        }

        /// <summary>
        /// NetworkAvailabilityChanged is a static event, so the handler is removed here to stop
        /// callbacks while the page is unloaded.
        /// </summary>
        private void PlacesHomePage_Unloaded(object sender, RoutedEventArgs e)
        {
            NetworkInformation.NetworkAvailabilityChanged -= OnNetworkAvailabilityChanged;
        }

        private void PlacesHomePage_Loaded(object sender, RoutedEventArgs e)
        {
            NetworkInformation.NetworkAvailabilityChanged -= OnNetworkAvailabilityChanged; //ensure only add once
            NetworkInformation.NetworkAvailabilityChanged += OnNetworkAvailabilityChanged;

            // Setup runs only while the view model has no items, so reloading the page does not
            // reload the categories. LoadHotCategoriesAsync is not awaited, so the first item is
            // selected only if items are already present when the call returns.
            if (_viewModel.Items.Count == 0)
            {
                _viewModel.LoadHotCategoriesAsync();
                if (lbxCategory.Items.Count > 0)
                {
                    lbxCategory.SelectedIndex = 0;
                }

                // The secondary tile is not updated in Scout mode.
                if (!AlroviaApplication.Current.IsScout)
				{
					_viewModel.UpdateSecondaryTile();
				}

                CheckItemsEnableOrDisable();
            }
        }

        private void OnNetworkAvailabilityChanged(object sender, NetworkNotificationEventArgs e)
        {
            CheckItemsEnableOrDisable(); 
        }

        /// <summary>
        /// Uses the list's selected item as the category. The search origin is a bare POI holding
        /// only the map-centre location, which is set only when that location is known.
        /// </summary>
        private void OnListBox_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            HotCategoryItem item = lbxCategory.SelectedItem as HotCategoryItem;
            if (item == null)
                return;
            POI poi = new POI();
            poi.Address = new Address();
            if (MapCenter.Default != null && MapCenter.Default.MapCenterLocation != null)
            {
                poi.Address.Location = MapCenter.Default.MapCenterLocation;
            }
            SearchSession s = new SearchSession()
            {
                LinkedPageName = item.LinkedPageName,
                SearchSvr = new SearchService(),
                HasResult = false,
                Category = item.Category,
                SearchingPop = new SearchingPopup(),
                NearbyPOI = poi
            };
            s.Start();

            // Marks in analytics which mode the tap came from.
            string source = AlroviaApplication.Current.IsScout ? "Nearby" : "Places";

            // These ids are the same strings as the HotCategoryId constants. An id that is not
            // listed logs no event, but its search still starts.
            switch (item.Category.Id)
            {
                case "374":
                    Kontagent.CustomEvent("ATM_Clicked", source, 1);
                    break;
                case "2041":   
                    Kontagent.CustomEvent("Food_Clicked", source, 1);
                    break;
                case "241":   
                    Kontagent.CustomEvent("Coffee_Clicked", source, 1);
                    break;
                case "50500":   
                    Kontagent.CustomEvent("Gas_Clicked", source, 1);
                    break;
                case "221":   
                    Kontagent.CustomEvent("Grocery_Clicked", source, 1);
                    break;
                case "595":   
                    Kontagent.CustomEvent("Lodging_Clicked", source, 1);
                    break;
                case "181":   
                    Kontagent.CustomEvent("Movies_Clicked", source, 1);
                    break;
                case "900163":   
                    Kontagent.CustomEvent("Nightlife_Clicked", source, 1);
                    break;
                case "600":   
                    Kontagent.CustomEvent("Parking_Clicked", source, 1);
                    break;
                case "904090":   
                    Kontagent.CustomEvent("Shopping_Clicked", source, 1);
                    break;
                case "601":   
                    Kontagent.CustomEvent("Transport_Clicked", source, 1);
                    break;
                case "730":   
                    Kontagent.CustomEvent("WiFi_Clicked", source, 1);
                    break;
                case "0":
                    Kontagent.CustomEvent("SeeAll_Clicked", source, 1);
                    break;
            }
        }

        /// <summary>
        /// Pins only when a press has recorded an item in selectedItem through
        /// DataItem_ManipulationStarted.
        /// </summary>
        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_viewModel.selectedItem != null)
            {
                _viewModel.PintoStart();
            }            
        }

        /// <summary>
        /// Records the pressed item and positions the menu. When the view model says the pin menu
        /// should not show, it returns before the timer starts, so no hold sequence follows.
        /// </summary>
        private void DataItem_ManipulationStarted(object sender, ManipulationStartedEventArgs e)
        {
            Grid item = sender as Grid;
            this._viewModel.selectedItem = item.DataContext as HotCategoryItem;

            if(!this._viewModel.JudgePinMenuVisible())
            {
                return;
            }

            this.pinToStartButton.Visibility = Visibility.Visible;
            this.pinToStartButton.Text = this._viewModel.GetPinToStartMenuText();

            this.mTapAndHoldAnimationCompleted = false;

            // Calculate context menu height.
            double menuHeight = 15.0; // 15 = padding for buttom and up
            // Only visible TextBlocks add their height, so hidden menu entries do not enlarge the
            // menu.
            foreach (var child in menuPanel.Children)
            {
                if (child is TextBlock)
                {
                    if (child.Visibility == Visibility.Visible)
                    {
                        menuHeight += (child as TextBlock).Height;
                    }
                }
            }

            // Worked example: an item 300 from the page top and 100 high gives top = 300 + 100 -
            // 12 - 112 = 276. The hold grid goes at 276 and the menu goes just under it at 276
            // plus the hold grid's height.
            double top = item.TransformToVisual(this).Transform(new Point(0, 0)).Y;
            top += item.RenderSize.Height;
            top -= 12; // overlap height
            top -= 112; // Skip statusbar and secondary list header height

            Thickness margin = TapAndHoldGrid.Margin;
            margin.Top = top;
            TapAndHoldGrid.Margin = margin;

            margin = ContextMenuPanelGrid.Margin;
            margin.Top = top + TapAndHoldGrid.ActualHeight;
            ContextMenuPanelGrid.Margin = margin;

            // In Portait mode, we need handle with the bottom part of screen.
            double bottomLimit = IsLandscape() ? 12 : 72;
            // When the menu would pass 560 together with the bottom limit, it is flipped above the
            // item. For example, a menu top of 500, a menu height of 75 and the limit of 72 give
            // 647, which is over 560. The hold grid then moves up by one item height and the show
            // animation's keyframe lifts the menu by its own height.
            if (margin.Top + menuHeight + bottomLimit > 560)
            {
                TranslateDialogAnimationKF2.Value = -menuHeight;

                margin = TapAndHoldGrid.Margin;
                margin.Top = top - item.RenderSize.Height;
                TapAndHoldGrid.Margin = margin;

                margin = ContextMenuPanelGrid.Margin;
                margin.Top = top - item.RenderSize.Height + TapAndHoldGrid.ActualHeight;
                ContextMenuPanelGrid.Margin = margin;

                // In case the menu beyond the top of the screen, we need move the menu down a littile bit
                const double threshold = 340;
                if (margin.Top < threshold)
                {
                    // Example: a flipped menu top of 250 is raised to 340.
                    margin.Top = threshold;

                    ContextMenuPanelGrid.Margin = margin;
                }
            }
            else
            {
                TranslateDialogAnimationKF2.Value = 0;
            }

            mTapAndHoldTimer.Start();
        }

        /// <summary>
        /// Always returns false, so the portrait bottom limit of 72 is the one used.
        /// </summary>
        private bool IsLandscape()
        {
            return false;
        }

        /// <summary>
        /// Any non-zero movement, such as scrolling the list, cancels a pending or running hold.
        /// </summary>
        private void DataItem_ManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            if (Math.Abs(e.DeltaManipulation.Translation.X) != 0 || Math.Abs(e.DeltaManipulation.Translation.Y) != 0)
            {
                CancelShowDialog();
            }
        }

        /// <summary>
        /// Releasing before the hold animation completes cancels it. After that the menu stays open
        /// until the overlay or an item is touched.
        /// </summary>
        private void DataItem_ManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            mTapAndHoldTimer.Stop();

            if (!this.mTapAndHoldAnimationCompleted)
            {
                CancelShowDialog();
            }            
        }

        /// <summary>
        /// Stops the animation and the timer and hides both the menu and the overlay. It does the
        /// same whatever state it is called in, so several handlers can share it.
        /// </summary>
        private void CancelShowDialog()
        {
            TapAndHoldAnimation.Stop();
            ContextMenuPanelGrid.Visibility = Visibility.Collapsed;
            ContextMenuOverlayGrid.Visibility = Visibility.Collapsed;

            mTapAndHoldTimer.Stop();
        }

        private void ContextMenuOverlayGrid_ManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            CancelShowDialog();
        }
        
        private void SetupContextMenu()
        {
            this.pinToStartButton.Visibility = Visibility.Visible;

            ContextMenuPanelGrid.Visibility = Visibility.Collapsed;
            ContextMenuOverlayGrid.Visibility = Visibility.Collapsed;

            // Sizes the overlay to 480 by 800 so that touches outside the menu land on it and
            // close the menu through ContextMenuOverlayGrid_ManipulationCompleted.
            ContextMenuOverlayGrid.Height = 800;
            ContextMenuOverlayGrid.Width = 480;

            mTapAndHoldTimer = new DispatcherTimer();
            mTapAndHoldTimer.Interval = new TimeSpan(0, 0, 1);
            mTapAndHoldTimer.Tick += new EventHandler(mTapAndHoldTimer_Tick);

            // Only after the hold animation completes does the dialog animation start and the
            // completed flag get set.
            TapAndHoldAnimation.Completed += new EventHandler(TapAndHoldAnimation_Completed);
        }

        void TapAndHoldAnimation_Completed(object sender, EventArgs e)
        {
            this.mTapAndHoldAnimationCompleted = true;

            ShowDialogAnimation.Begin();
        }

        void mTapAndHoldTimer_Tick(object sender, EventArgs e)
        {
            // Stopping in the first tick makes the timer fire once per press rather than every
            // second.
            mTapAndHoldTimer.Stop();

            TapAndHoldGrid.Visibility = Visibility.Visible;
            TapAndHoldAnimation.Begin();
        }

        private void OnPlaceHomeItem_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            CancelShowDialog();
        }

        /// <summary>
        /// Acts only when the state changes: the list is enabled with the normal foreground header
        /// brush when the network is up, and disabled with the disabled brush when it is down.
        /// </summary>
        public void CheckItemsEnableOrDisable()
        {
            if (NetworkInformation.IsNetworkAvailable)
            {
                if (!lbxCategory.IsEnabled)
                {
                    lbxCategory.IsEnabled = true;
                    _viewModel.HeaderTextBrush = System.Windows.Application.Current.Resources["PhoneForegroundBrush"] as SolidColorBrush;
                }
            }
            else
            {
                if (lbxCategory.IsEnabled)
                {
                    lbxCategory.IsEnabled = false;
                    _viewModel.HeaderTextBrush = System.Windows.Application.Current.Resources["PhoneDisabledBrush"] as SolidColorBrush;
                }
            }
        }
    }

    /// <summary>
    /// One entry in the category list. Category.Id drives the analytics switch, and LinkedPageName
    /// is passed on to the SearchSession.
    /// </summary>
    public class HotCategoryItem
    {
        public string Notification { get; set; }
        public string Title { get; set; }
        
        public string ImageSource { get; set; }
        public POICategory Category { get; set; }
        public string LinkedPageName { get; set; }
    }

    /// <summary>
    /// These category ids are the string literals matched in the tap handler's switch; "0" is the
    /// see-all entry.
    /// </summary>
    public class HotCategoryId
    {
        public const string ID_ATM = "374";
        public const string ID_Food = "2041";
        public const string ID_Coffee = "241";
        public const string ID_Gas = "50500";
        public const string ID_Grocery = "221";
        public const string ID_Lodging = "595";
        public const string ID_Movies = "181";
        public const string ID_NightLife = "900163";
        public const string ID_Parking = "600";
        public const string ID_Shopping = "904090";
        public const string ID_WiFi = "730";
        public const string ID_Transport = "601";
        public const string ID_More = "0";
    }
}
