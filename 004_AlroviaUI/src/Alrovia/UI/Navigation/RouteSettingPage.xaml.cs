/*
 * Drives the route planning screen: it lists origin, destination, route options and voice options,
 * opens an address picker or an option page for each row, and starts route calculation.
 * OnLoadContent rebuilds the rows through the view model and, on a fresh visit only, snapshots
 * each row's second line. IsSettingsChanged compares the rows against that snapshot when the
 * button is pressed or the page is left, and sets the shared IsNeedRoutePlanning flag. When
 * nothing changed and a route exists, the button requests static directions or dynamic navigation,
 * and OnServiceSucceed opens the matching result page.
 */
using Microsoft.Phone.Controls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Windows.Media;
using System.Windows.Input;
using Alrovia.Foundation.Primitives;
using Alrovia.Service.Navigation;
using Alrovia.Service.User;
using Alrovia.UI.Addressing;
using Alrovia.UI.Application;

namespace Alrovia.UI.Navigation
{
    public partial class RouteSettingPage : AlroviaPhonePage
    {
        /// <summary>
        /// View model over the shared navigation model; the rows and the planning flags are read
        /// and written through it.
        /// </summary>
        private RouteSettingViewModel _viewModel;
        /// <summary>
        /// Row positions in SettingBox; they must match the order in which
        /// RouteSettingViewModel.UpdateContentForSecondLine adds its four items.
        /// </summary>
        private const int ItemOrigin = 0;
        private const int ItemDestination = 1;
        private const int ItemRouteSetting = 2;
        private const int ItemVoiceSetting = 3;
        private const int MinimumItemIndex = 0;
        private const int MaximumItemIndex = 3;
        private int _lastSelectedItemIndex;
        /// <summary>
        /// Second-line text of each row captured by SaveOriginalSettings, indexed like
        /// RouteSettingItems, and used as the baseline for IsSettingsChanged.
        /// </summary>
        private List<string> _settingsList;

        public RouteSettingPage()
        {
            InitializeComponent();
            SettingTitle.Text = StringResource.GetString("IDS_ROUTE_PLANNING_UPPER");
            PageTitle.Text = StringResource.GetString("IDS_ROUTE_SETTING");
            GetRouteBtn.Content = StringResource.GetString("IDS_GET_ROUTE_UPPER");
            this._viewModel = new RouteSettingViewModel();
            this.DataContext = this._viewModel;
            this.SettingBox.DataContext = _viewModel.RouteSettingItems;
            _lastSelectedItemIndex = -1;
            // Planning is requested from the start when the model holds no route with a non-empty
            // Id.
            _viewModel.IsNeedRoutePlanning = !_viewModel.HasRouted();
            _settingsList = new List<string>();
        }
        
        /// <summary>
        /// Clears the rows before rebuilding them, because UpdateContentForSecondLine only appends;
        /// without the clear, each load would add four more rows.
        /// </summary>
        private void InitializeRouteSettingInfo()
        {
            if (this._viewModel.RouteSettingItems.Count > 0)
            {
                this._viewModel.RouteSettingItems.Clear();
            }

            //to update second line
            UpdateSettingContent();
        }

        /// <summary>
        /// Appends rather than replaces, and runs only on a New navigation, so the baseline stays
        /// the values seen on the first visit while the user returns from the address picker or the
        /// option pages.
        /// </summary>
        private void SaveOriginalSettings()
        {
            for (int i = 0; i < this._viewModel.RouteSettingItems.Count; i++)
            {
                _settingsList.Add(this._viewModel.RouteSettingItems[i].SecondLineData);
            }
        }

        /// <summary>
        /// Compares each current second line with the snapshot at the same index and stops at the
        /// first difference; for example, picking a new destination changes item 1's text and
        /// returns true. This is ordinary string equality, so re-selecting the same address yields
        /// false.
        /// </summary>
        private bool IsSettingsChanged()
        {
            bool ret = false;

            if (this._viewModel.RouteSettingItems != null)
            {
                for (int i = 0; i < this._viewModel.RouteSettingItems.Count; i++)
                {
                    if (_settingsList[i] != this._viewModel.RouteSettingItems[i].SecondLineData)
                    {
                        ret = true;
                        break;
                    }
                }
            }
   
            return ret;
        }

        private void UpdateSettingContent()
        {
            this._viewModel.UpdateContentForSecondLine();

            // Styles every row after the rebuild: a fixed height of 90 and the blue brush from the
            // application resources for the second line.
            foreach (SettingData item in SettingBox.Items)
            {
                if (item != null)
                {
                    item.ItemHeight = 90;
                    item.SecondLineColor = System.Windows.Application.Current.Resources["locSelectedTextBlueBrush"] as SolidColorBrush;
                }
            }
        }

        public async void OnGetRouteBtn_Click(object sender, RoutedEventArgs e)
        {
            // Recomputed here because an address or option may have changed since the page was
            // last left.
            this._viewModel.IsNeedRoutePlanning = IsSettingsChanged();

            // A failed plan or a missing selected route always sends the user back with planning
            // forced on, whether or not any setting changed.
            if (_viewModel.IsRoutePlanningFailed || _viewModel.CurrentRoute == null)
            {
                _viewModel.IsNeedRoutePlanning = true;
                this.NavigationService.GoBack();
            }
            else if (this._viewModel.IsNeedRoutePlanning)
            {
                // Changed settings: go back with IsNeedRoutePlanning left true.
                this.NavigationService.GoBack();
            }
            else
            {
                // With the StaticRoute premium feature, a known origin with a formatted address
                // gets static directions. An unknown location or an empty address, which the view
                // model shows as the current location, starts dynamic navigation instead. Without
                // the feature, static directions are always requested.
                if (User.Current.IsFeatureAvailable(PremiumFeature.StaticRoute))
                {
                    if (!NavigationSession.Current.Origin.Address.Location.IsUnknown && NavigationSession.Current.Origin.Address.FormatAddress().Length > 0)
                    {
                        // The loading popup covers the await and is hidden before the result is
                        // passed to AsyncOperationCompleted.
                        ShowLoadingPopup(StringResource.GetString("IDS_GETTING_ROUTE") + "...", true);
                        NavigationResult result = await _viewModel.StartStaticDirection();
                        HideLoadingPopup();
                        AsyncOperationCompleted(result);
                    }
                    else
                    {
                        ShowLoadingPopup(StringResource.GetString("IDS_GETTING_ROUTE") + "...", true);
                        NavigationResult result = await _viewModel.StartDynamicNavigation();
                        HideLoadingPopup();
                        AsyncOperationCompleted(result);
                    }
                }
                else
                {
                    ShowLoadingPopup(StringResource.GetString("IDS_GETTING_ROUTE") + "...", true);
                    NavigationResult result = await _viewModel.StartStaticDirection();
                    HideLoadingPopup();
                    AsyncOperationCompleted(result);
               }
            }
        }

        private void OnSelectSettingItemLbx_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected, so a tap that selects no row does
            // nothing.
            if (SettingBox.SelectedIndex >= MinimumItemIndex)
            {
                this.SelectItem(SettingBox.SelectedIndex);
            }

            _lastSelectedItemIndex = SettingBox.SelectedIndex;
        }

        private void SelectItem(int itemIndex)
        {
            // Indexes outside 0..3 are ignored.
            if (itemIndex >= MinimumItemIndex && itemIndex <= MaximumItemIndex)
            {
                switch (itemIndex)
                {
                    case ItemOrigin:
                        this.SelectOrigin();
                        break;
                    case ItemDestination:
                        this.SelectDestination();
                        break;
                    case ItemRouteSetting:
                        this._viewModel.GoToRouteSettingPage();
                        break;
                    case ItemVoiceSetting:
                        this._viewModel.GoToVoiceGuidancePage();
                        break;
                }
            }
        }

        private void SelectOrigin()
        {
            // A new mediator replaces the current one each time, so the completion handler is
            // attached only for this selection.
            AddressSelectMediator.Current = new AddressSelectMediator();
            PageInfo pageInfo = new PageInfo();
            pageInfo.PageUri = PageUri.AddrSelectPage;
            pageInfo.FromType = FromPageType.Origin;
            pageInfo.Title = StringResource.GetString("IDS_ROUTE_SETTING").ToUpper();
            pageInfo.SecondTitle = StringResource.GetString("IDS_ORIGIN").ToLower();
            AddressSelectMediator.Current.POISelectCompleted += OnSelectOriginCompleted;
            AddressSelectMediator.Current.AppendPage(pageInfo);
            AddressSelectMediator.Next();
        }

        /// <summary>
        /// Ignores a selection whose address has no location, which leaves the origin unchanged and
        /// skips the rollback. Choosing the current location stores a new POI instead of the
        /// selected entry.
        /// </summary>
        private void OnSelectOriginCompleted(object sender, EventArgs e)
        {
            if (AddressSelectMediator.Current.AddressSelected.Address.Location != null)
            {
                if (AddressSelectMediator.Current.IsCurrentLocationSelected)
                {
                    NavigationSession.Current.Origin = new POI();
                }
                else
                {
                    NavigationSession.Current.Origin = AddressSelectMediator.Current.AddressSelected;
                }

                AddressSelectMediator.Current.RollbackToCurrent();
            }
        }

        private void SelectDestination()
        {
            AddressSelectMediator.Current = new AddressSelectMediator();
            PageInfo pageInfo = new PageInfo();
            pageInfo.PageUri = PageUri.AddrSelectPage;
            pageInfo.FromType = FromPageType.Destination;
            pageInfo.Title = StringResource.GetString("IDS_ROUTE_SETTING").ToUpper();
            pageInfo.SecondTitle = StringResource.GetString("IDS_DESTINATION").ToLower();
            AddressSelectMediator.Current.POISelectCompleted += OnSelectDesCompleted;
            AddressSelectMediator.Current.AppendPage(pageInfo);
            AddressSelectMediator.Next();
        }

        /// <summary>
        /// Works like the origin handler, except the selected entry is always stored, with no
        /// special case for the current location.
        /// </summary>
        void OnSelectDesCompleted(object sender, EventArgs e)
        {
            if (AddressSelectMediator.Current.AddressSelected.Address.Location != null)
            {
                NavigationSession.Current.Destination = AddressSelectMediator.Current.AddressSelected;
                AddressSelectMediator.Current.RollbackToCurrent();
            }
        }

        /// <summary>
        /// Null or unsuccessful results are ignored here. Otherwise the operation type picks the
        /// page: dynamic navigation marks the session as navigating and static directions clears
        /// that flag. Both copy the session's origin and destination into the model before
        /// navigating.
        /// </summary>
        public override void OnServiceSucceed(object sender, Service.AsyncOperationResult e)
        {
            if (e == null || !e.IsSuccessful)
            {
            }
            else
            {
                NavigationResult result = e as NavigationResult;

                if (result != null)
                {
                    if (result.NavOperation == navigationOperation.Dynamicnavigation)
                    {
                        NavigationSession.Current.IsNavigating = true;
                        _viewModel.OriginAddress = NavigationSession.Current.Origin;
                        _viewModel.DestinationAddress = NavigationSession.Current.Destination;
                        this.NavigationService.Navigate(new Uri(PageUri.DynamicNavigationPage, UriKind.Relative));
                    }
                    if (result.NavOperation == navigationOperation.StaticDirections)
                    {
                        NavigationSession.Current.IsNavigating = false;
                        _viewModel.OriginAddress = NavigationSession.Current.Origin;
                        _viewModel.DestinationAddress = NavigationSession.Current.Destination;
                        this.NavigationService.Navigate(new Uri(PageUri.StaticDirectionPage, UriKind.RelativeOrAbsolute));
                    }
                }
            }
        }

        /// <summary>
        /// Runs on every arrival. Rows are rebuilt before the snapshot is taken, so the baseline
        /// matches what is shown.
        /// </summary>
        public override void OnLoadContent(NavigationEventArgs e)
        {
            base.OnLoadContent(e);
            
            UIHelper.SetRouteStyleDefaultValueInHybridMapMode();      
                           
            this.InitializeRouteSettingInfo();
            AlroviaApplication.Current.EntryPath.Invoker = AppEntryPath.AppInvoker.Default;

            if (e.NavigationMode == System.Windows.Navigation.NavigationMode.New)
            {
                SaveOriginalSettings();
            }
        }

        /// <summary>
        /// Records whether the rows differ from the baseline at the moment of leaving, including
        /// when the user leaves for the address picker or an option page.
        /// </summary>
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            _viewModel.IsNeedRoutePlanning = IsSettingsChanged();
        }
    }
}
