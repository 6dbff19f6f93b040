/*
 * Runs the route-planning screen. It asks the view model for candidate routes and draws up to
 * three tappable cells showing each route's time and distance. It keeps the map's route
 * highlighting and origin/destination markers in step with the selected cell, and starts dynamic
 * navigation or static directions for the chosen route. OnEntryApplicationCompleted decides
 * whether to plan afresh; when the origin is the current location, it first checks location
 * permission and waits for a GPS fix in OnPrivateLocationUpdatedHandler before StartRoutePlanning
 * runs. _lastSelectedIndex is the shared selection: the tap handlers, the cell builders,
 * DisplayRoutePlan and every place that sets _viewModel.CurrentRoute read it. OnServiceSucceed and
 * OnServiceErrorOccurred handle finished operations by branching on the NavigationResult's
 * NavOperation.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using Coding4Fun.Phone.Controls;
using KontagentLib;
using Alrovia.UI.Addressing;
using Alrovia.UI.Application;
using Alrovia.UI.Controls;
using Microsoft.Xna.Framework.Media;
using Alrovia.Foundation.Network;
using Alrovia.Foundation.Locationing;
using Alrovia.Foundation.Primitives;
using Alrovia.Service;
using Alrovia.Service.Map;
using Alrovia.Service.Navigation;
using Alrovia.Service.Search;
using Alrovia.Service.User;
using Microsoft.Phone.Shell;
using Alrovia.UI.Purchase;
using Alrovia.UI.Settings;
using System.Device.Location;


namespace Alrovia.UI.Navigation
{
    using Application = System.Windows.Application;

    // RoutePlanning UI class definition
    public partial class RoutePlanningPage : AlroviaPhoneEntryPage
    {
        #region Fields
        /// <summary>
        /// Suffixes appended to each route's Id in DisplayRoutePlan; the map gets ids ending in
        /// Selected for the chosen route and Unselected for the others.
        /// </summary>
        private const string RoutePara_Selected = "Selected";
        private const string RoutePara_Unselected = "Unselected";

        private RoutePlanningViewModel _viewModel;
        private Grid _firstRouteGrid;
        private Grid _secondRouteGrid;
        private Grid _thirdRouteGrid;
        private TextBlock _firstRouteDistance;
        private TextBlock _firstRouteTime;
        private TextBlock _secondRouteDistance;
        private TextBlock _secondRouteTime;
        private TextBlock _thirdRouteDistance;
        private TextBlock _thirdRouteTime;
        private Button _dynamicNavigationBtn;
        private Button _staticDirectionBtn;
        /// <summary>
        /// Index of the highlighted route cell, from 0 to 2. It is reset to 0 before a fresh
        /// planning run and updated only after the tap handlers have used the old value.
        /// </summary>
        private int _lastSelectedIndex;
        /// <summary>
        /// Holds the suffixed route ids passed to MainMapControl; DisplayRoutePlan rebuilds it from
        /// RouteList every time it draws.
        /// </summary>
        private List<Route> _routeNameList;
        private MapAnnotation _origrinAno;
        private MapAnnotation _destinationAno;
        /// <summary>
        /// Set by OnBackKeyPress and never cleared afterwards, so a planning run still awaiting its
        /// result after Back does not deliver that result.
        /// </summary>
        private bool _isCancelAsyncOperation;
        /// <summary>
        /// _isRoutePlanning blocks a second run while one is awaiting; _isRoutePlanned stops
        /// planning again during the same visit until OnNavigatedFrom clears it.
        /// </summary>
        private bool _isRoutePlanned;
        private bool _isRoutePlanning;
        /// <summary>
        /// True once the destination marker is on the map; it prevents duplicate markers on
        /// repeated location updates and is cleared when leaving the page.
        /// </summary>
        private bool _isOriginAndDestinationAnnotationAdded;
        #endregion Fields

        #region Constructor
        /// <summary>
        /// The view model is both DataContext and the source of every route, time and distance
        /// string this page builds in code.
        /// </summary>
        public RoutePlanningPage()
        {
            InitializeComponent();
            _viewModel = new RoutePlanningViewModel();
            DataContext = _viewModel;
            _routeNameList = new List<Route>();
            _isCancelAsyncOperation = false;

            Loaded += RoutePlanningPageLoaded;

            //init map copyright
            tblMapProvider.Text = AlroviaService.ProductInfo.CopyRight;

            // In the IsScout variant, route settings are reached from a minimized application-bar
            // menu item instead of the RouteSettingImg image, which ShowRouteSettings then keeps
            // collapsed.
            if (AlroviaApplication.Current.IsScout)
            {
                ApplicationBar = new ApplicationBar();
                ApplicationBar.Mode = Microsoft.Phone.Shell.ApplicationBarMode.Minimized;

                ApplicationBarMenuItem menu = new ApplicationBarMenuItem();
                menu.Click += new EventHandler(OnRouteSettingsMenuClicked);
                menu.Text = StringResource.GetString("IDS_ROUTE_SETTING").ToLower();
                ApplicationBar.MenuItems.Add(menu);
            }
            MainMapPanel = MapGrid;
        }

        void OnRouteSettingsMenuClicked(object sender, EventArgs e)
        {
            NavigateToRouteSettings();
        }

        /// <summary>
        /// For the two entry-path invokers that also copy the route style in OnNavigatedTo, a
        /// loading popup with no text is shown as soon as the page loads, if a navigation session
        /// exists.
        /// </summary>
        private void RoutePlanningPageLoaded(object sender, RoutedEventArgs e)
        {
            
            if (NavigationSession.Current != null)
            {
                if (AppEntryPath.AppInvoker.BingMaps.Equals(AlroviaApplication.Current.EntryPath.Invoker) || AppEntryPath.AppInvoker.S4A.Equals(AlroviaApplication.Current.EntryPath.Invoker))
                {
                    // show loading
                    ShowLoadingPopup("");
                }
            }

            // Re-enables the route-settings entry point that OnNavigatedTo disables in the IsScout
            // variant.
            ShowRouteSettings(true);
        }

        /// <summary>
        /// Rebuilds the suggested-route cells and the action buttons from the view model, then
        /// redraws the routes on the map with the current selection highlighted.
        /// </summary>
        private void InitializeSuggestedRoutes(int routeNumber)
        {
            // Returns when the page is not active, so results arriving after the page is left do
            // not touch its visual tree.
            if (!IsActive)
            {
                return;
            }

            ClearGridContent(ref SuggestedRouteGrid);

            // Cell width depends on the route count: one route gets 432; two get 240 each (480 in
            // total); three get 160 each (480 in total). Any count other than 1 to 3 builds no
            // cells, but the buttons are still added.
            if (1 == routeNumber)
            {
                CreateFirstSuggestedRoute(432);
            }
            else if (2 == routeNumber)
            {
                CreateFirstSuggestedRoute(240);
                CreateSecondSuggestedRoute(240);
            }
            else if (3 == routeNumber)
            {
                CreateFirstSuggestedRoute(160);
                CreateSecondSuggestedRoute(160);
                CreateThirdSuggestedRoute(160);
            }

            // Buttons are recreated on every rebuild, so their old column definitions are cleared
            // too; otherwise the new Add*Button calls would pile extra columns on the old ones.
            if (NavigationBtnGrid.Children.Count > 0)
            {
                NavigationBtnGrid.Children.Clear();
                NavigationBtnGrid.ColumnDefinitions.Clear();
            }


            // The origin text is compared with the localized current-location label. Only a trip
            // from the current position offers the Drive choice; any other origin gets only the
            // Directions button.
            if (StringResource.GetString("IDS_CURRENT_LOCATION") == _viewModel.Origin)
            {
                AddNavigationButtons();
            }
            else
            {
                AddStaticDirectionButton();
            }

            // This copy of RouteList is replaced at once by DisplayRoutePlan, which clears
            // _routeNameList and refills it with suffixed ids.
            if (_routeNameList.Count > 0)
            {
                _routeNameList.Clear();
            }
            for (int i = 0; i < _viewModel.RouteList.Count; i++)
            {
                _routeNameList.Add(_viewModel.RouteList[i]);
            }
            // lastIndex keeps its default of -1 here, so the index check in DisplayRoutePlan never
            // skips and the map is always redrawn after a rebuild.
            DisplayRoutePlan(_lastSelectedIndex);
        }
        #endregion Constructor

        #region Event Handler
        private void OnRouteSettingImage_Tap(object sender, GestureEventArgs e)
        {
            NavigateToRouteSettings();
        }

        /// <summary>
        /// Both branches open the same settings page; they differ only in whether CurrentRoute
        /// holds the selected route or null when no routes exist yet.
        /// </summary>
        private void NavigateToRouteSettings()
        {
            // Gives the origin coordinates before leaving, so a session whose origin location is
            // unknown gets the last known device position when one exists.
            AddOriginInfo();

            // navigate to Route Setting page
            if (_viewModel.RouteList != null && _viewModel.RouteList.Count > 0)
            {
                _viewModel.CurrentRoute = _viewModel.RouteList[_lastSelectedIndex];
                NavigationService.Navigate(new Uri(PageUri.RouteSettingPage, UriKind.Relative));
            }
            else
            {
                _viewModel.CurrentRoute = null;
                NavigationService.Navigate(new Uri(PageUri.RouteSettingPage, UriKind.Relative));
            }
            Kontagent.CustomEvent("Route_Settings_Clicked", "RoutePlan", 1);
        }

        /// <summary>
        /// Relies on the child order set by InitializeOwnGrid: child 0 is the time panel and child
        /// 1 is the distance panel. Any other order would recolor the wrong band or fail the cast.
        /// </summary>
        private void SetFocusBackground(Grid routeGrid)
        {
            StackPanel timeBorder = routeGrid.Children[0] as StackPanel;
            ((StackPanel)timeBorder).Background = Application.Current.Resources["locSuggestRouteFocusedTimeBackgroundColorBrush"] as SolidColorBrush;
            StackPanel distanceBorder = routeGrid.Children[1] as StackPanel;
            ((StackPanel)distanceBorder).Background = Application.Current.Resources["locSuggestRouteFocusedDistanceBackgroundColorBrush"] as SolidColorBrush;
        }

        /// <summary>
        /// The order matters. ResetBackgroundColor and DisplayRoutePlan need the previous
        /// _lastSelectedIndex, so the index is updated only after both have run.
        /// </summary>
        private void OnFirstSuggestedRoute_Tap(object sender, GestureEventArgs e)
        {
            ResetBackgroundColor();
            _firstRouteDistance.Foreground = new SolidColorBrush(Colors.White);
            _firstRouteTime.Foreground = new SolidColorBrush(Colors.White);
            SetFocusBackground(_firstRouteGrid);
            // Passing the old index lets DisplayRoutePlan skip the map redraw when the cell tapped
            // is already selected.
            DisplayRoutePlan(0, _lastSelectedIndex);
            _lastSelectedIndex = 0;
            Kontagent.CustomEvent("Route_Clicked", "RoutePlan", 1);
        }

        private void OnSecondSuggestedRoute_Tap(object sender, GestureEventArgs e)
        {
            ResetBackgroundColor();
            _secondRouteDistance.Foreground = new SolidColorBrush(Colors.White);
            _secondRouteTime.Foreground = new SolidColorBrush(Colors.White);
            SetFocusBackground(_secondRouteGrid);
            DisplayRoutePlan(1, _lastSelectedIndex);
            _lastSelectedIndex = 1;
            Kontagent.CustomEvent("Route_Clicked", "RoutePlan", 2);
        }

        private void OnThirdSuggestedRoute_Tap(object sender, GestureEventArgs e)
        {
            ResetBackgroundColor();
            _thirdRouteDistance.Foreground = new SolidColorBrush(Colors.White);
            _thirdRouteTime.Foreground = new SolidColorBrush(Colors.White);
            SetFocusBackground(_thirdRouteGrid);
            DisplayRoutePlan(2, _lastSelectedIndex);
            _lastSelectedIndex = 2;
            Kontagent.CustomEvent("Route_Clicked", "RoutePlan", 3);
        }

        // handler of start navigation.
        private void OnDynamicNavigationBtn_Click(object sender, RoutedEventArgs e)
        {
            Kontagent.CustomEvent("Navigate_Clicked", "RoutePlan", 1);

            // With location disabled, only an error message is shown. With location enabled but
            // the dynamic-navigation feature not held, the upsell flow starts; otherwise
            // navigation starts at once.
            if (AlroviaApplication.Current.Settings.IsLocationEnabled)
            {
                // Check feature available or not
                if (!User.Current.IsFeatureAvailable(PremiumFeature.DynamicNavigation))
                {
                    // The session records the purchase type and this page's NavigationService.
                    // OnEntryApplicationCompleted later checks that type and PurchaseSuccess to
                    // resume DoDynamicNavigation after a successful purchase.
                    PurchaseSession.Current = new PurchaseSession();
                    PurchaseSession.Current.Type = PurchaseType.NAVIGATION_PURCHASE;
                    PurchaseSession.Current.NavigationService = this.NavigationService;
                    PurchaseSession.Current.ShowUpsellPage();
                }
                else
                {
                    DoDynamicNavigation();
                }
            }
            else
            {
                MessageBox.Show(StringResource.GetString("IDS_ERROR_LOCATION_OFF"), StringResource.GetString("IDS_ERROR"), MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Records the destination as a recent, then asks the view model to start dynamic
        /// navigation for the selected route while a loading popup is shown.
        /// </summary>
        private async void DoDynamicNavigation()
        {
            ShowLoadingPopup(StringResource.GetString("IDS_LOADING"));

            Alrovia.Service.User.RecentsExtension.AddRecent(Alrovia.Service.User.User.Current.Recents, NavigationSession.Current.Destination);

            // CurrentRoute must be set before the async call, because the view model works on the
            // route selected by _lastSelectedIndex.
            _viewModel.CurrentRoute = _viewModel.RouteList[_lastSelectedIndex];
            NavigationResult navResult = await _viewModel.DynamicNavigationAsync();

            HideLoadingPopup();
            // On success, OnServiceSucceed's Dynamicnavigation branch fills in origin and
            // destination and moves to the dynamic navigation page.
            AsyncOperationCompleted(navResult);
        }

        // handler of route planning.
        private async void OnStaticDirectionBtn_Click(object sender, RoutedEventArgs e)
        {
            // Same flow as DoDynamicNavigation but without a feature or location check; a
            // successful result leads to the static direction page.
            Kontagent.CustomEvent("Directions_Clicked", "RoutePlan", 1);
            Alrovia.Service.User.RecentsExtension.AddRecent(Alrovia.Service.User.User.Current.Recents, NavigationSession.Current.Destination);

            ShowLoadingPopup(StringResource.GetString("IDS_LOADING"));
            _viewModel.CurrentRoute = _viewModel.RouteList[_lastSelectedIndex];
            NavigationResult navResult = await _viewModel.StaticDirectionAsync();

            HideLoadingPopup();
            AsyncOperationCompleted(navResult);
        }

        #endregion Event Handler

        #region Private Method Implementations

        /// <summary>
        /// Returns the previously selected cell (_lastSelectedIndex) to black text and the
        /// unfocused background brushes. An index outside 0 to 2 leaves everything unchanged.
        /// </summary>
        private void ResetBackgroundColor()
        {
            TextBlock distance = null;
            TextBlock time = null;
            Grid routeGrid = null;
            switch (_lastSelectedIndex)
            {
                case 0:
                    distance = _firstRouteDistance;
                    time = _firstRouteTime;
                    routeGrid = _firstRouteGrid;
                    break;
                case 1:
                    distance = _secondRouteDistance;
                    time = _secondRouteTime;
                    routeGrid = _secondRouteGrid;
                    break;
                case 2:
                    distance = _thirdRouteDistance;
                    time = _thirdRouteTime;
                    routeGrid = _thirdRouteGrid;
                    break;
                // Handles any index other than 0, 1 or 2 by returning before the null locals would
                // be used.
                default:
                    return;
            }

            distance.Foreground = new SolidColorBrush(Colors.Black);
            time.Foreground = new SolidColorBrush(Colors.Black);
            ((StackPanel)(routeGrid.Children[0] as StackPanel)).Background = Application.Current.Resources["locSuggestRouteUnfocusedTimeBackgroundColorBrush"] as SolidColorBrush;
            ((StackPanel)(routeGrid.Children[1] as StackPanel)).Background = Application.Current.Resources["locSuggestRouteUnfocusedDistanceBackgroundColorBrush"] as SolidColorBrush;
        }

        /// <summary>
        /// Builds cell 0 in column 0: a two-band grid, an outline border in the same column, and
        /// the distance and time text blocks. The cell is tappable through
        /// OnFirstSuggestedRoute_Tap.
        /// </summary>
        private void CreateFirstSuggestedRoute(double gridWidth)
        {
            // create unfocus route grad by default
            SolidColorBrush timeBgBrush = Application.Current.Resources["locSuggestRouteUnfocusedTimeBackgroundColorBrush"] as SolidColorBrush;
            SolidColorBrush distanceBgBrush = Application.Current.Resources["locSuggestRouteUnfocusedDistanceBackgroundColorBrush"] as SolidColorBrush;
            Color txtColor = Colors.Black;
            // The cell is drawn in its focused colors when it is the current selection, so a
            // rebuild keeps the highlight where it was.
            if (_lastSelectedIndex == 0)
            {// create selected route grad
                timeBgBrush = Application.Current.Resources["locSuggestRouteFocusedTimeBackgroundColorBrush"] as SolidColorBrush;
                distanceBgBrush = Application.Current.Resources["locSuggestRouteFocusedDistanceBackgroundColorBrush"] as SolidColorBrush;
                txtColor = Colors.White;
            }

            // Each Create*SuggestedRoute adds one column, so SuggestedRouteGrid ends with as many
            // columns as route cells.
            SuggestedRouteGrid.ColumnDefinitions.Add(new ColumnDefinition());
            InitializeOwnGrid(out _firstRouteGrid, gridWidth, timeBgBrush, distanceBgBrush, 0);
            _firstRouteGrid.Tap += OnFirstSuggestedRoute_Tap;

            #region border
            Border borderGrid = new Border();
            // The border is a sibling of the cell grid in the same column, drawn over it. The
            // first cell has a 1-pixel edge on all four sides.
            InitializeOwnBorder(out borderGrid, gridWidth, new Thickness(1, 1, 1, 1), 0);
            #endregion end of border
            InitializeOwnDistance(out _firstRouteDistance, _firstRouteGrid, _viewModel.FirstRouteDistance, new SolidColorBrush(txtColor));
            InitializeOwnTime(out _firstRouteTime, _firstRouteGrid, _viewModel.FirstRouteTime, new SolidColorBrush(txtColor));
        }

        private void CreateSecondSuggestedRoute(double gridWidth)
        {
            // create unfocus route grad by default
            SolidColorBrush timeBgBrush = Application.Current.Resources["locSuggestRouteUnfocusedTimeBackgroundColorBrush"] as SolidColorBrush;
            SolidColorBrush distanceBgBrush = Application.Current.Resources["locSuggestRouteUnfocusedDistanceBackgroundColorBrush"] as SolidColorBrush;
            Color txtColor = Colors.Black;
            if (_lastSelectedIndex == 1)
            { // create selected route grad
                timeBgBrush = Application.Current.Resources["locSuggestRouteFocusedTimeBackgroundColorBrush"] as SolidColorBrush;
                distanceBgBrush = Application.Current.Resources["locSuggestRouteFocusedDistanceBackgroundColorBrush"] as SolidColorBrush;
                txtColor = Colors.White;
            }

            SuggestedRouteGrid.ColumnDefinitions.Add(new ColumnDefinition());
            InitializeOwnGrid(out _secondRouteGrid, gridWidth, timeBgBrush, distanceBgBrush, 1);
            _secondRouteGrid.Tap += OnSecondSuggestedRoute_Tap;

            #region border
            Border borderGrid = new Border();
            // The left edge is 0, so the dividing line between cells comes only from the previous
            // cell's right edge, and each line stays 1 pixel wide.
            InitializeOwnBorder(out borderGrid, gridWidth, new Thickness(0, 1, 1, 1), 1);
            #endregion end of border

            InitializeOwnDistance(out _secondRouteDistance, _secondRouteGrid, _viewModel.SecondRouteDistance, new SolidColorBrush(txtColor));
            InitializeOwnTime(out _secondRouteTime, _secondRouteGrid, _viewModel.SecondRouteTime, new SolidColorBrush(txtColor));
        }

        private void CreateThirdSuggestedRoute(double gridWidth)
        {
            // create unfocus route grad by default
            SolidColorBrush timeBgBrush = Application.Current.Resources["locSuggestRouteUnfocusedTimeBackgroundColorBrush"] as SolidColorBrush;
            SolidColorBrush distanceBgBrush = Application.Current.Resources["locSuggestRouteUnfocusedDistanceBackgroundColorBrush"] as SolidColorBrush;
            Color txtColor = Colors.Black;
            if (_lastSelectedIndex == 2)
            {
                // create selected route grad
                timeBgBrush = Application.Current.Resources["locSuggestRouteFocusedTimeBackgroundColorBrush"] as SolidColorBrush;
                distanceBgBrush = Application.Current.Resources["locSuggestRouteFocusedDistanceBackgroundColorBrush"] as SolidColorBrush;
                txtColor = Colors.White;
            }

            SuggestedRouteGrid.ColumnDefinitions.Add(new ColumnDefinition());
            InitializeOwnGrid(out _thirdRouteGrid, gridWidth, timeBgBrush, distanceBgBrush, 2);
            _thirdRouteGrid.Tap += OnThirdSuggestedRoute_Tap;

            #region border
            Border borderGrid = new Border();
            InitializeOwnBorder(out borderGrid, gridWidth, new Thickness(0, 1, 1, 1), 2);
            #endregion end of border

            InitializeOwnDistance(out _thirdRouteDistance, _thirdRouteGrid, _viewModel.ThirdRouteDistance, new SolidColorBrush(txtColor));
            InitializeOwnTime(out _thirdRouteTime, _thirdRouteGrid, _viewModel.ThirdRouteTime, new SolidColorBrush(txtColor));
        }

        /// <summary>
        /// Creates a cell of the given width with a 65-high time row above a 35-high distance row
        /// (100 in total), adds it to SuggestedRouteGrid and places it in the given column.
        /// </summary>
        private void InitializeOwnGrid(out Grid grid, double gridWidth, SolidColorBrush timeBgColor, SolidColorBrush distanceBgColor, int gridColumnIndex)
        {
            grid = new Grid();
            grid.Width = gridWidth;
            // Cell height is 65 + 35 = 100; ShowRoutePlanResult sets the container height to 101.
            grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(65) });
            grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(35) });

            // The time panel is added first and the distance panel second. Other code finds them
            // by these child indexes 0 and 1, so the order must not change.
            StackPanel stackPanelTime = new StackPanel();
            stackPanelTime.Background = timeBgColor;
            Grid.SetRow(stackPanelTime, 0);
            grid.Children.Add(stackPanelTime);
            
            StackPanel stackPanelDistance = new StackPanel();
            stackPanelDistance.Background = distanceBgColor;
            Grid.SetRow(stackPanelDistance, 1);
            grid.Children.Add(stackPanelDistance);

            // The grid is added as a child before its Grid.Column is set; SetValue works whether
            // or not the element is in the tree.
            SuggestedRouteGrid.Children.Add(grid);
            grid.SetValue(Grid.ColumnProperty, gridColumnIndex);
        }

        private void InitializeOwnBorder(out Border border, double gridWidth, Thickness thickness, int gridColumnIndex)
        {
            border = new Border();
            border.BorderThickness = thickness;
            border.BorderBrush = Application.Current.Resources["locSuggestRouteBorderColorBrush"] as SolidColorBrush;
            border.Width = gridWidth;
            border.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            SuggestedRouteGrid.Children.Add(border);
            border.SetValue(Grid.ColumnProperty, gridColumnIndex);
        }

        /// <summary>
        /// Adds the distance text (size 20) to the lower band, child 1. If that child is not a
        /// StackPanel, the block is created and returned but never shown.
        /// </summary>
        private void InitializeOwnDistance(out TextBlock textBlock, Grid grid, string text, SolidColorBrush foregroundColor)
        {
            textBlock = new TextBlock();
            textBlock.Text = text;
            textBlock.Foreground = foregroundColor;
            textBlock.FontSize = 20;
            textBlock.FontWeight = FontWeights.SemiBold;
            textBlock.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            textBlock.VerticalAlignment = VerticalAlignment.Center;
            StackPanel distanceBorder = grid.Children[1] as StackPanel;
            if (null != distanceBorder)
            {
                distanceBorder.Children.Add(textBlock);
            }
        }

        /// <summary>
        /// Adds the time text (size 42.667) to the upper band, child 0, with the same null check as
        /// InitializeOwnDistance.
        /// </summary>
        private void InitializeOwnTime(out TextBlock timeTextBlock, Grid grid, string text, SolidColorBrush foregroundColor)
        {
            timeTextBlock = new TextBlock();
            timeTextBlock.Text = text;
            timeTextBlock.Foreground = foregroundColor;
            timeTextBlock.FontSize = 42.667;
            timeTextBlock.FontWeight = FontWeights.SemiBold;
            timeTextBlock.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            timeTextBlock.VerticalAlignment = VerticalAlignment.Center;
            timeTextBlock.Margin = new Thickness(0);
            StackPanel timeBorder = grid.Children[0] as StackPanel;
            if (null != timeBorder)
            {
                timeBorder.Children.Add(timeTextBlock);
            }
        }

        /// <summary>
        /// With the dynamic-navigation feature: Share ETA in column 0 and Drive in column 1.
        /// Without it: Drive in column 0 and Directions in column 1. Each Add* call adds one column
        /// definition, so either layout has two columns.
        /// </summary>
        private void AddNavigationButtons()
        {
            if (User.Current.IsFeatureAvailable(PremiumFeature.DynamicNavigation))
            {
                AddShareETAButton();
                AddDynamicNavigationButton(1);
            }
            else
            {
                // if not like as feature , should use the default one.
                AddDynamicNavigationButton(0);
                AddStaticDirectionButton();
            }
        }

        /// <summary>
        /// Shared button style: 226 by 68, bottom-aligned, margin 12,3,4,30 and font size 25.333.
        /// </summary>
        private Button CreateNavButton()
        {
            Button button = new Button();
            button.VerticalAlignment = VerticalAlignment.Bottom;
            button.VerticalContentAlignment = VerticalAlignment.Center;
            button.Background = Application.Current.Resources["locPhoneBackgroundBrush"] as SolidColorBrush;
            button.BorderThickness = new Thickness(2);
            button.Margin = new Thickness(12, 3, 4, 30);
            button.Height = 68;
            button.Width = 226;
            button.FontSize = 25.333;
            button.Padding = new Thickness(0, 0, 0, 7);

            return button;
        }
        // dynamic navigation button
        private void AddDynamicNavigationButton(int column = 0)
        {
            // Adds its own column definition; the caller's column argument must match the number
            // of columns defined so far.
            NavigationBtnGrid.ColumnDefinitions.Add(new ColumnDefinition());

            _dynamicNavigationBtn = CreateNavButton();
            _dynamicNavigationBtn.Content = StringResource.GetString("IDS_DRIVE");
            _dynamicNavigationBtn.Click += OnDynamicNavigationBtn_Click;

            NavigationBtnGrid.Children.Add(_dynamicNavigationBtn);
            _dynamicNavigationBtn.SetValue(Grid.ColumnProperty, column);
        }

        // share eta
        private void AddShareETAButton()
        {
            NavigationBtnGrid.ColumnDefinitions.Add(new ColumnDefinition());

            Button shareETABtn = CreateNavButton();
            shareETABtn.Content = StringResource.GetString("IDS_SHARE_ETA");
            // The handler reads _lastSelectedIndex when clicked, not when the button is built, so
            // it shares whichever route is selected at that moment.
            shareETABtn.Click += (s, e) =>
            {
                _viewModel.CurrentRoute = _viewModel.RouteList[_lastSelectedIndex];
                _viewModel.ShareETA();
                Kontagent.CustomEvent("ShareETA_Enabled", "RoutePlan", 1);
            };
            // Network availability is checked only once, when the button is created; it is checked
            // again only when the buttons are rebuilt.
            shareETABtn.IsEnabled = NetworkInformation.IsNetworkAvailable;
            NavigationBtnGrid.Children.Add(shareETABtn);
            shareETABtn.SetValue(Grid.ColumnProperty, 0);
        }

        // route planning button
        private void AddStaticDirectionButton()
        {
            NavigationBtnGrid.ColumnDefinitions.Add(new ColumnDefinition());

            _staticDirectionBtn = CreateNavButton();
            _staticDirectionBtn.Content = StringResource.GetString("IDS_DIRECTIONS");
            _staticDirectionBtn.Click += OnStaticDirectionBtn_Click;

            NavigationBtnGrid.Children.Add(_staticDirectionBtn);
            // Always column 1. When this is the only button, just one column definition exists,
            // and the grid places it in that last column.
            _staticDirectionBtn.SetValue(Grid.ColumnProperty, 1);
        }

        /// <summary>
        /// Clears children and column definitions together, but only when there are children. A
        /// grid with columns and no children keeps its columns.
        /// </summary>
        private void ClearGridContent(ref Grid grid)
        {
            if (grid.Children.Count > 0)
            {
                grid.Children.Clear();
                grid.ColumnDefinitions.Clear();
            }
        }

        /// <summary>
        /// Redraws every route on the map with a suffix marking the selected route. It returns
        /// early when the tapped index equals lastIndex.
        /// </summary>
        private void DisplayRoutePlan(int tappedIndex, int lastIndex = -1)
        {
            // Example: when cell 1 is tapped while 1 is already selected, tappedIndex and
            // lastIndex are both 1 and nothing is redrawn.
            if (tappedIndex == lastIndex)
            {
                return;
            }
            _routeNameList.Clear();
            Route route = new Route();
            for (int i = 0; i < _viewModel.RouteList.Count; i++)
            {
                if (tappedIndex == i)
                {
                    route.Id = _viewModel.RouteList[i].Id + RoutePara_Selected;
                }
                else
                {
                    Route tmpRoute = new Route();
                    tmpRoute.Id = _viewModel.RouteList[i].Id + RoutePara_Unselected;
                    _routeNameList.Add(tmpRoute);
                }
            }
            // The selected route is appended last. For ids A, B and C with index 1 tapped, the
            // list is A+Unselected, C+Unselected, B+Selected. If the index is outside RouteList,
            // an empty-Id Route is still appended.
            _routeNameList.Add(route);

            MainMapControl.AddRoutes(_routeNameList);

            // The camera frames every route in the list, not only the selected one.
            MainMapControl.LookAtRoutes(_routeNameList, 0.05f);
        }

        /// <summary>
        /// Makes sure NavigationSession.Current.Origin exists and, where it can, has coordinates
        /// before other pages use it.
        /// </summary>
        private void AddOriginInfo()
        {
            if (null == NavigationSession.Current.Origin)
            {
                NavigationSession.Current.Origin = new POI();
            }
            // Only an origin with an unknown location is replaced; an origin that already has
            // coordinates is kept as it is.
            if (NavigationSession.Current.Origin.Address.Location.IsUnknown)
            {
                POI poi = new POI();
                GeoPosition<GeoCoordinate> geoPosition = GetLastknownLocation();
                // When no last known position exists, the origin keeps its unknown location.
                if (null != geoPosition)
                {
                    poi.Address.Location.Altitude = geoPosition.Location.Altitude;
                    poi.Address.Location.Latitude = geoPosition.Location.Latitude;
                    poi.Address.Location.Longitude = geoPosition.Location.Longitude;
                    NavigationSession.Current.Origin = poi;
                }
                
            }
           
        }

        /// <summary>
        /// Requests routes from the view model once per page visit. A success leads through
        /// OnServiceSucceed to ShowRoutePlanResult, and an error shows a message and sets
        /// IsRoutePlanningFailed.
        /// </summary>
        private async void StartRoutePlanning()
        {
            // Guards against overlapping runs and against planning again before OnNavigatedFrom
            // clears _isRoutePlanned.
            if (_isRoutePlanning || _isRoutePlanned)
            {
                return;
            }

            ShowLoadingPopup(StringResource.GetString("IDS_GETTING_ROUTE"));
            _isRoutePlanning = true;

            NavigationResult navResult = await _viewModel.GetRoutePlanningAsync();

            HideLoadingPopup();

            // After Back has been pressed, the result is dropped and the popup is hidden, but no
            // route cells or messages appear.
            if (!_isCancelAsyncOperation)
            {
                AsyncOperationCompleted(navResult);
            }
            // The run counts as planned whether its result was delivered or dropped.
            _isRoutePlanning = false;
            _isRoutePlanned = true;

        }

        /// <summary>
        /// One-shot handler passed to StartToGetCurrentLocation. It unsubscribes first, so each
        /// update is handled at most once.
        /// </summary>
        void OnPrivateLocationUpdatedHandler(object sender, LocationProviderArgs e)
        {
            // do revert first, because we don't care of all any more
            LocationProvider.Default.LocationUpdated -= OnPrivateLocationUpdatedHandler;

            // When the page is no longer active, the handler stays unsubscribed and planning does
            // not start.
            if (IsActive)
            {
                // Planning needs both a known fix and a destination. Otherwise the handler
                // subscribes again and waits for the next update.
                if (!e.GpsPosition.Location.IsUnknown && null != NavigationSession.Current.Destination)
                {
                    StartRoutePlanning();
                }
                else
                {
                    // if your are still here, it means you missed, please revert it back to reedit it.
                    LocationProvider.Default.LocationUpdated += OnPrivateLocationUpdatedHandler;
                }
            }
        }

        /// <summary>
        /// Handles only the voice-command entry path with a DriveCommand: it resolves a Home or
        /// Work destination from the user profile, updates the map markers and the displayed
        /// addresses.
        /// </summary>
        private async void SetOriginAndDestination()
        {
            if (AppEntryPath.AppInvoker.VoiceCommand.Equals(AlroviaApplication.Current.EntryPath.Invoker))
            {
                DriveCommand driveCommand = AlroviaApplication.Current.EntryPath.Command as DriveCommand;
                if (driveCommand != null)
                {
                    if (driveCommand.DestType == DestinationType.Home)
                    {
                        // The profile's home is refreshed before use. A null result sends the user
                        // to the address-entry flow in EnterSettingPage.
                        await User.Current.UpdateHomeAsync();
                        if (User.Current.Home == null)
                        {
                            // Returning here leaves EntryPath.Command in place; the command is
                            // cleared only after a destination has been set.
                            EnterSettingPage(true);
                            return;
                        }
                        User.Current.Home.Name = StringResource.GetString("IDS_HOME");
                        NavigationSession.Current.Destination = User.Current.Home;
                        TryToAddOriginAndDestinationAnnotation(null);
                        _viewModel.UpdateDisplayOrigin();
                        _viewModel.UpdateDisplayDestination();
                    }
                    else if (driveCommand.DestType == DestinationType.Work)
                    {
                        await User.Current.UpdateWorkAsync();
                        if (User.Current.Work == null)
                        {
                            EnterSettingPage(false);
                            return;
                        }
                        User.Current.Work.Name = StringResource.GetString("IDS_WORK");
                        NavigationSession.Current.Destination = User.Current.Work;
                        TryToAddOriginAndDestinationAnnotation(null);
                        _viewModel.UpdateDisplayOrigin();
                        _viewModel.UpdateDisplayDestination();
                    }

                    // Clearing the command stops a later map initialization on this entry path
                    // from handling the same drive command again.
                    AlroviaApplication.Current.EntryPath.Command = null;
                }
            }
        }

        /// <summary>
        /// Swaps the trademark image between its day and night versions; any other color mode
        /// leaves the current image.
        /// </summary>
        private void OnColorModeChanged(object sender, MapColorMode e)
        {
            BitmapImage bmLogo;
            switch (e)
            {
                case MapColorMode.DAY_COLOR:
                    bmLogo = new BitmapImage(new Uri("/Assets/Images/mapicons/trademark.png", UriKind.RelativeOrAbsolute));
                    imgTrademark.Source = bmLogo;
                    break;
                case MapColorMode.NIGHT_COLOR:
                    bmLogo = new BitmapImage(new Uri("/Assets/Images/mapicons/trademark_NightColor.png", UriKind.RelativeOrAbsolute));
                    imgTrademark.Source = bmLogo;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Runs the navigation preparation steps only when the feature was bought or is free:
        /// records a recent, shows loading and sets CurrentRoute from the selected index.
        /// </summary>
        protected void OnUpsellCheckingCompleted(bool isPurchasedOrFree)
        {
            if (isPurchasedOrFree)
            {
                Alrovia.Service.User.RecentsExtension.AddRecent(Alrovia.Service.User.User.Current.Recents, NavigationSession.Current.Destination);
                ShowLoadingPopup(StringResource.GetString("IDS_LOADING"));
                _viewModel.CurrentRoute = _viewModel.RouteList[_lastSelectedIndex];
            }
        }

        /// <summary>
        /// In the IsScout variant, the flag enables or disables the application-bar menu and the
        /// image stays collapsed; in other variants it shows or hides RouteSettingImg.
        /// </summary>
        private void ShowRouteSettings(bool isVisible)
        {
            if (AlroviaApplication.Current.IsScout)
            {
                ApplicationBar.IsMenuEnabled = isVisible;
                RouteSettingImg.Visibility = Visibility.Collapsed;
                return;
            }
            RouteSettingImg.Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Runs once the map engine is ready. It sets 3D rendering without aerial view, listens for
        /// the preference sync, resolves voice-command destinations, refreshes the displayed
        /// addresses and places the markers.
        /// </summary>
        protected override void OnMapEngineInitializationCompleted(object sender, EventArgs e)
        {
            MainMapControl.RenderingMode = MapRenderingMode.Mode3D;
            MainMapControl.IsAerialViewEnabled = false;
            User.Current.SyncupPreferenceCompleted += OnSyncupPreferenceCompleted;
            // SetOriginAndDestination is async void. It runs up to its first await and then
            // returns, so the lines below can run before a voice-command destination has been set.
            SetOriginAndDestination();

            _viewModel.UpdateOriginIcon();
            _viewModel.UpdateDisplayOrigin();
            _viewModel.UpdateDisplayDestination();

            // The map is shifted by 115 units relative to the rest of the screen height. With a
            // root height of 800, the offset is -(115 / 685), about -0.168.
            MainMapVerticalOffset = -(float)(115d / (Application.Current.RootVisual.RenderSize.Height - 115d));
            MainMapControl.VerticalOffset = MainMapVerticalOffset;
                       
            // This first attempt may add nothing if no GPS fix exists yet; OnLocationUpdated calls
            // it again with each known position.
            TryToAddOriginAndDestinationAnnotation(null);
        }

        /// <summary>
        /// Places the destination marker and, for an origin other than the current location, an
        /// origin marker, then frames them. It runs only once per visit, and only after the map has
        /// been initialized.
        /// </summary>
        private void TryToAddOriginAndDestinationAnnotation(GeoPosition<GeoCoordinate> currentGeoPosition)
        {
            // Any call before map initialization or after the markers were added does nothing, so
            // repeated location updates add no duplicates.
            if (!_isOriginAndDestinationAnnotationAdded && null != MainMapControl && MainMapControl.IsInitializationCompleted)
            {
                IList<MapAnnotation> listOrderAno = new List<MapAnnotation>();

                GeoCoordinate geoOrgin = new GeoCoordinate();
                // Origin order: an explicit session origin, then the position passed in, then the
                // last known position when location status is NoFix, OutOfService or FixTimeOut.
                // In any other status, the call waits for a fix.
                if (!_viewModel.IsOriginOnCurrentLocation())
                {
                    geoOrgin = NavigationSession.Current.Origin.Address.Location;
                }
                else if (currentGeoPosition != null)
                {
                    geoOrgin = currentGeoPosition.Location;
                }
                else if (LocationProvider.Default.Status == LocationingStatus.NoFix || LocationProvider.Default.Status == LocationingStatus.OutOfService || LocationProvider.Default.Status == LocationingStatus.FixTimeOut)
                {
                    // With no last known position either, the call returns without markers and the
                    // flag stays false, so a later call may try again.
                    GeoPosition<GeoCoordinate> lastGeoPosition = GetLastknownLocation();
                    if (null != lastGeoPosition)
                    {
                        geoOrgin = lastGeoPosition.Location;
                    }
                    else
                    {
                        _isOriginAndDestinationAnnotationAdded = false;
                        return;
                    }
                }
                else
                {
                    // wait until GPS fixed
                    _isOriginAndDestinationAnnotationAdded = false;
                    return;
                }


                // Without a destination, nothing is added and the flag stays false. An origin
                // chosen above is not placed.
                if (null != NavigationSession.Current.Destination)
                {
                    GeoCoordinate geoDestination = new GeoCoordinate();
                    geoDestination = NavigationSession.Current.Destination.Address.Location;

                    // add destination annotation
                    _destinationAno = MapAnnotaionHelper.CreateDestinationAnnotation();
                    _destinationAno.Location = geoDestination;
                    _destinationAno.ZOrder = MapAnnotationDisplayOrder.NavgationAnoZOrder;
                    MainMapControl.AddAnnotation(_destinationAno);
                    listOrderAno.Add(_destinationAno);

                    // The flag is set once the destination marker exists, before the origin
                    // marker. This still counts as added when the origin is the current location
                    // and gets no marker.
                    _isOriginAndDestinationAnnotationAdded = true;
                }
                else
                {
                    _isOriginAndDestinationAnnotationAdded = false;
                    return;
                }

                // A current-location origin gets no origin marker here; only the destination is
                // framed then.
                if (!_viewModel.IsOriginOnCurrentLocation())
                {
                    // add origin annotation
                    _origrinAno = MapAnnotaionHelper.CreateOriginationAnnotation();
                    _origrinAno.Location = geoOrgin;
                    _origrinAno.ZOrder = MapAnnotationDisplayOrder.NavgationAnoZOrder;
                    MainMapControl.AddAnnotation(_origrinAno);
                    listOrderAno.Add(_origrinAno);
                }

                // zoom to destination & origin
                MainMapControl.LookAtAnnotations(listOrderAno, 0.05f);
            }
        }

        void OnSyncupPreferenceCompleted(object sender, EventArgs e)
        {
            // handle color mode .
            User.Current.SyncupPreferenceCompleted -= OnSyncupPreferenceCompleted;
            if (null != MainMapControl && MainMapControl.IsInitializationCompleted)
            {
                // The handler is subscribed before ColorMode is assigned, so a change event raised
                // by that assignment reaches OnColorModeChanged and the trademark image matches.
                MainMapControl.ColorModeChanged += OnColorModeChanged;
                MainMapControl.ColorMode = User.Current.Preferences.MapColorMode;
            }

            //update map copyright
            tblMapProvider.Text = AlroviaService.ProductInfo.CopyRight;

            MainMapControl.IsTrafficCameraEnabled = User.Current.Preferences.IsTrafficCameraEnabled;
            // Speed traps are shown only when neither of the two variant flags is set and the user
            // preference enables them.
            MainMapControl.IsSpeedTrapEnabled = !AlroviaApplication.Current.IsATTNav && !AlroviaApplication.Current.IsYND && User.Current.Preferences.IsSpeedTrapEnabled;
            MainMapControl.IsTrafficIncidentsEnabled = User.Current.Preferences.IsTrafficIncidentEnabled;
            // General traffic follows the traffic-incident preference, not a separate setting.
            MainMapControl.IsTrafficEnabled = User.Current.Preferences.IsTrafficIncidentEnabled;
        }

        #region EnterSettingPage
        /// <summary>
        /// Starts the address-selection flow for the home address (or the work address when isHome
        /// is false). The chosen address becomes the profile entry, and the markers and displayed
        /// addresses are then refreshed.
        /// </summary>
        private void EnterSettingPage(bool isHome = true)
        {
            AddressSelectMediator.Current = new AddressSelectMediator();

            Addressing.PageInfo pageInfo = new Addressing.PageInfo
            {
                PageUri = PageUri.TwoBoxPage,
                Title = StringResource.GetString("IDS_SETTINGS"),
                SecondTitle = StringResource.GetString("IDS_HOME_ADDRESS")
            };
            if (!isHome)
            {
                pageInfo.SecondTitle = StringResource.GetString("IDS_WORK_ADDRESS");
            }
            AddressSelectMediator.Current.AppendPage(pageInfo);

            // The handler captures isHome. It rejects an address already used for the other slot
            // and applies the selection otherwise.
            AddressSelectMediator.Current.POISelectCompleted += (sender, e) =>
            {

                // For a duplicate address, a message is shown and IsClean is set to false on
                // POISelectedArgs, and nothing is stored.
                if (UIHelper.CheckAddressUsed(AddressSelectMediator.Current.AddressSelected, isHome))
                {
                    ShowMessagePopup(StringResource.GetString("IDS_MESSAGE_AC_EXIST_ADDRESS"));

                    if (e is POISelectedArgs)
                    {
                        (e as POISelectedArgs).IsClean = false;
                    }
                    return;
                }

                // The selected POI goes to Home or Work with its localized name, and the mediator
                // is rolled back.
                if (isHome)
                {
                    HandleSettingHomePage();
                }
                else
                {
                    HandleSettingWorkPage();
                }

                // The marker and display refresh runs after the profile has been updated, for both
                // home and work.
                TryToAddOriginAndDestinationAnnotation(null);
                _viewModel.UpdateDisplayOrigin();
                _viewModel.UpdateDisplayDestination();
            };

            // Nothing happens until Next is called, after the page info and the completion handler
            // are both in place.
            AddressSelectMediator.Next();
        }

        // handle setting add work page
        private void HandleSettingWorkPage()
        {
            // The selection is read before RollbackToCurrent is called, and then stored as the
            // profile's work address.
            POI address = AddressSelectMediator.Current.AddressSelected;

            AddressSelectMediator.Current.RollbackToCurrent();

            if (address != null)
            {
                User.Current.Work = address;
                User.Current.Work.Name = StringResource.GetString("IDS_WORK");
                // UpdateWorkAsync is started but not awaited, so the method returns before the
                // update finishes.
                User.Current.UpdateWorkAsync();
            }
        }

        // handle setting home page
        private void HandleSettingHomePage()
        {
            // Same order as the work version: capture the selection, roll back, then store it as
            // home and start UpdateHomeAsync without awaiting it.
            POI address = AddressSelectMediator.Current.AddressSelected;
            AddressSelectMediator.Current.RollbackToCurrent();
            if (address != null)
            {
                User.Current.Home = address;
                User.Current.Home.Name = StringResource.GetString("IDS_HOME");
                User.Current.UpdateHomeAsync();
            }

        }
        #endregion  end of EnterSettingPage
        /// <summary>
        /// Builds the route cells only when the view model has at least one route, and sets the
        /// container height to 101 to make them visible.
        /// </summary>
        private void ShowRoutePlanResult()
        {
            if (_viewModel.RouteNumber > 0)
            {
                InitializeSuggestedRoutes(_viewModel.RouteNumber);
                SuggestedRouteGrid.Height = 101;
            }
        }

        /// <summary>
        /// Entry point after the application has loaded the page. It first resumes navigation after
        /// a successful purchase, then either restarts planning or redraws existing results.
        /// </summary>
        protected override void OnEntryApplicationCompleted(NavigationEventArgs e)
        {
            // The purchase session is cleared before DoDynamicNavigation runs, so the same
            // successful purchase cannot start navigation twice.
            if (PurchaseSession.Current != null && PurchaseType.NAVIGATION_PURCHASE.Equals(PurchaseSession.Current.Type) && PurchaseSession.Current.PurchaseSuccess)
            {
                PurchaseSession.Current = null;
                DoDynamicNavigation();
            }

            // Planning restarts on a New or Reset navigation, or on Back when the view model asks
            // for it. Other returns keep the previous results.
            if (System.Windows.Navigation.NavigationMode.New == e.NavigationMode || (System.Windows.Navigation.NavigationMode.Back == e.NavigationMode && _viewModel.IsNeedRoutePlanning) || System.Windows.Navigation.NavigationMode.Reset == e.NavigationMode)
            {
                ClearGridContent(ref SuggestedRouteGrid);
                ClearGridContent(ref NavigationBtnGrid);
                SuggestedRouteGrid.Height = 0;
                _lastSelectedIndex = 0;
                // A current-location origin needs a location permission check and a fix first; any
                // other origin is planned at once.
                if (_viewModel.IsOriginOnCurrentLocation())
                {
                    CheckUserLocationPermission();
                }
                else
                {
                    StartRoutePlanning();
                }
            }
            else
            {
                // On a return without re-planning, the cells and buttons are rebuilt from the
                // routes already held by the view model, keeping _lastSelectedIndex.
                ShowRoutePlanResult();
            }

            CheckPushNotificationService();

            base.OnEntryApplicationCompleted(e);
        }

        /// <summary>
        /// Returns false after showing the allow-to-use popup when location is disabled. Otherwise
        /// it calls OnCheckUserLocationPermissionCompleted(true) at once and returns true.
        /// </summary>
        protected bool CheckUserLocationPermission()
        {
            if (!AlroviaApplication.Current.Settings.IsLocationEnabled)
            {
                ShowAllowToUsePopup();
                return false;
            }
            else
            {
                OnCheckUserLocationPermissionCompleted(true);
            }

            return true;
        }

        #endregion Method Implementations

        #region Override method
        /// <summary>
        /// Only a known fix is used; each one retries marker placement, which does nothing once the
        /// markers are in place.
        /// </summary>
        public override void OnLocationUpdated(object sender, LocationProviderArgs e)
        {
            // Only one thing needs to do.
            if (!e.GpsPosition.Location.IsUnknown)
            {
                TryToAddOriginAndDestinationAnnotation(e.GpsPosition);
            }
        }

        /// <summary>
        /// A refusal leaves the page. A location status of FixTimeOut shows a weak-GPS popup whose
        /// dismissal also leaves. Otherwise location tracking starts, with
        /// OnPrivateLocationUpdatedHandler leading to planning.
        /// </summary>
        protected override void OnCheckUserLocationPermissionCompleted(bool allowToUser)
        {
            if (allowToUser)
            {
                if (LocationProvider.Default.Status == LocationingStatus.FixTimeOut)
                {
                    CustomMessagePopupParams popupParams = new CustomMessagePopupParams();
                    popupParams.IsLeftButtonEnabled = true;
                    popupParams.LeftButtonContent = StringResource.GetString("IDS_OK");
                    popupParams.DismissedAction = (actionObject, action) =>
                    {
                        TerminateApplicationOrGoBack();
                    };
                    ShowMessagePopup(StringResource.GetString("IDS_GPS_WEAK_TRY_LATER"), "", popupParams);
                }
                else
                {
                    StartToGetCurrentLocation(OnPrivateLocationUpdatedHandler);
                }
            }
            else
            {
                TerminateApplicationOrGoBack();
            }
        }      

        /// <summary>
        /// Acts only on successful NavigationResult values: route planning shows results, dynamic
        /// navigation opens the dynamic navigation page, and static directions opens the static
        /// direction page.
        /// </summary>
        public override void OnServiceSucceed(object sender, AsyncOperationResult e)
        {
            if (null != e)
            {
                if (e.IsSuccessful)
                {
                    NavigationResult res = e as NavigationResult;
                    if (null != res)
                    {
                        // NavOperation: 0-routePlanning, 1-dynamicNavigation, 2-static directions
                        if (res.NavOperation == navigationOperation.RoutePlanning)
                        {
                            ShowRouteSettings(true);

                            if (_viewModel.RouteNumber > 0)
                            {
                                // The result display is queued on the UI dispatcher, so it runs on
                                // the UI thread and touches the visual tree there.
                                Deployment.Current.Dispatcher.BeginInvoke(() =>
                                {
                                    ShowRoutePlanResult();
                                    _viewModel.IsRoutePlanningFailed = false;
                                });
                            }
                        }
                        else if (res.NavOperation == navigationOperation.Dynamicnavigation)
                        {
                            // The dynamic and static branches copy the same origin, destination
                            // and selected route into the view model. They differ in IsNavigating
                            // and in the target page.
                            AddOriginInfo();
                            NavigationSession.Current.IsNavigating = true;
                            _viewModel.CurrentRoute = _viewModel.RouteList[_lastSelectedIndex];
                            _viewModel.OriginAddress = NavigationSession.Current.Origin;
                            _viewModel.DestinationAddress = NavigationSession.Current.Destination;
                            NavigationService.Navigate(new Uri(PageUri.DynamicNavigationPage, UriKind.Relative));
                        }
                        else if (res.NavOperation == navigationOperation.StaticDirections)
                        {
                            AddOriginInfo();
                            // IsNavigating is false for static directions, so the session is not
                            // marked as actively navigating.
                            NavigationSession.Current.IsNavigating = false;
                            _viewModel.CurrentRoute = _viewModel.RouteList[_lastSelectedIndex];
                            _viewModel.OriginAddress = NavigationSession.Current.Origin;
                            _viewModel.DestinationAddress = NavigationSession.Current.Destination;
                            NavigationService.Navigate(new Uri(PageUri.StaticDirectionPage, UriKind.RelativeOrAbsolute));
                            Kontagent.CustomEvent("Turnlist_Displayed", "RoutePlan", 1);
                        }                       
                    }
                }
            }
        }
        /// <summary>
        /// Planning errors show the error message without a title and mark planning as failed.
        /// Navigation and direction errors show it under the localized error title.
        /// </summary>
        public override void OnServiceErrorOccurred(object sender, AsyncOperationResult e)
        {
            if (null != e)
            {
                NavigationResult res = e as NavigationResult;
                if (null != res)
                {
                    // NavOperation: 0-routePlanning, 1-dynamicNavigation, 2-static directions
                    if (res.NavOperation == navigationOperation.RoutePlanning)
                    {
                        // The route-settings entry point is re-enabled so the user can change
                        // settings and try again.
                        ShowMessagePopup(e.Error.Message);
                        ShowRouteSettings(true);
                        _viewModel.IsRoutePlanningFailed = true;
                    }
                    else if (res.NavOperation == navigationOperation.Dynamicnavigation)
                    {
                        ShowMessagePopup(e.Error.Message, StringResource.GetString("IDS_ERROR"));
                    }
                    else if (res.NavOperation == navigationOperation.StaticDirections)
                    {
                        ShowMessagePopup(e.Error.Message, StringResource.GetString("IDS_ERROR"));
                    }                    
                }
            }
        }

        /// <summary>
        /// Clearing these flags lets the next visit place the markers and plan routes again.
        /// </summary>
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            _isOriginAndDestinationAnnotationAdded = false;
            _isRoutePlanned = false;
            base.OnNavigatedFrom(e);
        }

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // The flag is set before the base handler runs, so a planning run that completes after
            // Back skips AsyncOperationCompleted.
            _isCancelAsyncOperation = true;
            base.OnBackKeyPress(e);

            Kontagent.CustomEvent("Back_Clicked", "RoutePlan", 1);

            // if there is no outStanding HardWare backAction(Popup still displayed)
            _viewModel.OnMyWayLink = string.Empty;
            
            // When no route has been planned yet and base handling has set Cancel, the page leaves
            // at once instead of staying on an empty result.
            if (!_isRoutePlanned && e.Cancel)
            {
                TerminateApplicationOrGoBack();
            }
        }

        /// <summary>
        /// Prepares the page before the base class runs its own navigation handling.
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // The menu stays disabled until ShowRouteSettings(true) runs on load or when planning
            // succeeds or fails.
            if (AlroviaApplication.Current.IsScout)
            {
                ApplicationBar.IsMenuEnabled = false;
            }

            // the launch's route style, before a position can start the route planning
            if (NavigationSession.Current != null)
            {
                // For these two entry-path invokers, the session's route style is copied into the
                // view model before any planning starts.
                if (AppEntryPath.AppInvoker.BingMaps.Equals(AlroviaApplication.Current.EntryPath.Invoker) || AppEntryPath.AppInvoker.S4A.Equals(AlroviaApplication.Current.EntryPath.Invoker))
                {
                    _viewModel.NavRouteStyle = NavigationSession.Current.RouteStyle;
                }
            }

            base.OnNavigatedTo(e);
        }
        #endregion Override method
    }
}
