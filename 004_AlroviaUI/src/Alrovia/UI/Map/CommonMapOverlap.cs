/*
 * Builds in code the controls laid over a map: zoom buttons, a traffic button, a traffic legend, a
 * map provider text and a top line. The zoom buttons zoom the given MapControl and then re-check
 * whether they stay enabled. The traffic button toggles the map's traffic layer and remembers the
 * choice in the isolated cache. The MapControl passed in is the shared state: UpdateUI reads its
 * zoom level, and the traffic methods read and set IsTrafficEnabled. LoadMapOptionsFromCache
 * restores the cached traffic choice but does not refresh the legend;
 * UpdateTrafficLayerPanelStatus does that.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Alrovia.Foundation.Network;
using Alrovia.Service.Map;
using Alrovia.Service.User;

namespace Alrovia.UI.Map
{
    /// <summary>
    /// The controls laid over the map of the home, list and detail pages: zoom buttons on the left,
    /// the map options (traffic layer) on the right, the traffic layer legend, the map provider
    /// and a top line
    /// </summary>
    public class CommonMapOverlap : MapOverlap
    {
        /// <summary>
        /// Key under which the traffic button stores its last on/off state, which
        /// LoadMapOptionsFromCache reads back.
        /// </summary>
        private const string TrafficLayerCacheKey = "KEY_MAP_OPTION_TRAFFIC_LAYER";
        /// <summary>
        /// The zoom range that UpdateUI checks, with half a level of margin at each end.
        /// </summary>
        private const float MapZoomLowerBound = 0f;
        private const float MapZoomUpperBound = 16f;

        private MapControl _mapControl;
        private Rectangle _topLine;
        private Button _zoomInBtn;
        private Button _zoomOutBtn;
        private TextBlock _mapProviderTxb;

        #region Properties

        public StackPanel LeftControlPanel { get; private set; }

        public StackPanel RightControlPanel { get; private set; }

        public StackPanel TrafficLayerPanel { get; private set; }

        public bool IsTopLineEnabled
        {
            get { return (_topLine.Visibility == Visibility.Visible); }
            set { _topLine.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public bool IsOptionButtonsEnabled
        {
            get { return (RightControlPanel.Visibility == Visibility.Visible); }
            set { RightControlPanel.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public string MapProvider
        {
            get { return _mapProviderTxb.Text; }
            set { _mapProviderTxb.Text = value; }
        }

        #endregion

        public CommonMapOverlap(MapControl control, CommonMapOverlapMode mode = CommonMapOverlapMode.Default)
        {
            _mapControl = control;

            // Children of a Grid with no rows or columns share one cell. Each panel's alignment
            // therefore places it at an edge or corner of the map.
            Grid root = new Grid();

            _topLine = new Rectangle() { Height = 2, VerticalAlignment = VerticalAlignment.Top, Fill = new SolidColorBrush(Colors.White) };
            root.Children.Add(_topLine);

            LeftControlPanel = new StackPanel() { HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Center };
            _zoomInBtn = new Button() { Content = "+" };
            // After each zoom step the buttons are re-checked, so the one that has reached the end
            // of the range turns off.
            _zoomInBtn.Click += (sender, e) => { _mapControl.ZoomIn(); UpdateUI(); };
            _zoomOutBtn = new Button() { Content = "-" };
            _zoomOutBtn.Click += (sender, e) => { _mapControl.ZoomOut(); UpdateUI(); };
            LeftControlPanel.Children.Add(_zoomInBtn);
            LeftControlPanel.Children.Add(_zoomOutBtn);
            root.Children.Add(LeftControlPanel);

            RightControlPanel = new StackPanel() { HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Center };
            Button trafficBtn = new Button() { Content = StringResource.GetString("IDS_TRAFFIC") };
            trafficBtn.Click += OnTrafficButton_Click;
            RightControlPanel.Children.Add(trafficBtn);
            root.Children.Add(RightControlPanel);

            TrafficLayerPanel = new StackPanel() { VerticalAlignment = VerticalAlignment.Bottom, HorizontalAlignment = HorizontalAlignment.Left };
            TrafficLayerPanel.Children.Add(new TextBlock() { Text = StringResource.GetString("IDS_TRAFFIC") });
            root.Children.Add(TrafficLayerPanel);

            _mapProviderTxb = new TextBlock() { VerticalAlignment = VerticalAlignment.Bottom, HorizontalAlignment = HorizontalAlignment.Right };
            root.Children.Add(_mapProviderTxb);

            this.Content = root;

            // The top line starts hidden and the option buttons start shown. The legend starts
            // from the map's current traffic state and the network.
            IsTopLineEnabled = false;
            IsOptionButtonsEnabled = true;
            UpdateTrafficLayerPanelStatus();
        }

        /// <summary>
        /// The zoom buttons are enabled while the map can zoom further
        /// </summary>
        public override void UpdateUI()
        {
            float zoom = _mapControl.ZoomLevel;
            // With bounds 0 and 16, zoom-in is enabled above 0.5 and zoom-out below 15.5. A zoom
            // of 0.4 disables zoom-in, and a zoom of 15.6 disables zoom-out.
            _zoomInBtn.IsEnabled = zoom > MapZoomLowerBound + 0.5;
            _zoomOutBtn.IsEnabled = zoom < MapZoomUpperBound - 0.5;
        }

        /// <summary>
        /// The map options the user chose last: the traffic layer, when the traffic feature is available
        /// </summary>
        public void LoadMapOptionsFromCache()
        {
            // The cached flag turns the layer on only while the user has the traffic feature. If
            // the feature is not available, the layer stays off even when the cache says on.
            bool isTrafficLayerOn = UIHelper.ReadObjectFromIsolatedCache<bool>(TrafficLayerCacheKey);
            _mapControl.IsTrafficEnabled = isTrafficLayerOn && User.Current.IsFeatureAvailable(PremiumFeature.Traffic);
        }

        /// <summary>
        /// The traffic layer legend shows while the traffic layer is on and the network is there
        /// </summary>
        public void UpdateTrafficLayerPanelStatus()
        {
            // The legend needs both the layer on and a network; if either is missing, it is
            // hidden.
            bool isShown = _mapControl.IsTrafficEnabled && NetworkInformation.IsNetworkAvailable;
            TrafficLayerPanel.Visibility = isShown ? Visibility.Visible : Visibility.Collapsed;
        }

        private void OnTrafficButton_Click(object sender, RoutedEventArgs e)
        {
            // The new state is the opposite of the current one, but it can become true only with
            // the traffic feature. Without the feature, every tap sets false.
            bool isTrafficLayerOn = !_mapControl.IsTrafficEnabled && User.Current.IsFeatureAvailable(PremiumFeature.Traffic);
            _mapControl.IsTrafficEnabled = isTrafficLayerOn;
            // The value cached is the one just applied, so a user without the feature gets false
            // stored and false restored.
            UIHelper.AddObjectToIsolatedCache<bool>(TrafficLayerCacheKey, isTrafficLayerOn);
            UpdateTrafficLayerPanelStatus();
        }
    }
}
