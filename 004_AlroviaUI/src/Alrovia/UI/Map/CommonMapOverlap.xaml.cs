using System;
using System.Windows;
using System.Windows.Media.Imaging;
using Alrovia.Service.Map;
using Alrovia.Service.User;

namespace Alrovia.UI.Map
{
    /// <summary>
    /// The controls over the map of the home, list and detail pages: zoom buttons, the traffic layer button and the map provider
    /// </summary>
    public partial class CommonMapOverlap : MapOverlap
    {
        private const string Traffic_Unselected = "/Assets/Images/mapicons/map_traffic_unselected.png";
        private const string Traffic_Selected = "/Assets/Images/mapicons/map_traffic_selected.png";

        private const string KEY_MAP_TRAFFIC_LAYER = "KEY_MAP_TRAFFIC_LAYER";

        private const float MapZoomLowerBound = 0f;
        private const float MapZoomUpperBound = 16f;

        private MapControl _mapControl;
        private CommonMapOverlapMode _mode;

        public CommonMapOverlap(MapControl control, CommonMapOverlapMode mode = CommonMapOverlapMode.Default)
        {
            InitializeComponent();
            _mapControl = control;
            _mode = mode;
        }

        public bool IsTopLineEnabled
        {
            get
            {
                return (this.rcTopLine.Visibility == Visibility.Visible);
            }
            set
            {
                this.rcTopLine.Visibility = value == true ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public bool IsOptionButtonsEnabled
        {
            get
            {
                return (this.RightControlPanel.Visibility == Visibility.Visible);
            }
            set
            {
                this.RightControlPanel.Visibility = value == true ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public string MapProvider
        {
            get
            {
                return this.tblMapProvider.Text;
            }
            set
            {
                this.tblMapProvider.Text = value;
            }
        }

        public override void UpdateUI()
        {
            float zoom = _mapControl.ZoomLevel;
            this.imgZoomIn.IsHitTestVisible = zoom > MapZoomLowerBound + 0.5;
            this.imgZoomOut.IsHitTestVisible = zoom < MapZoomUpperBound - 0.5;
            this.imgTraffic.Source = new BitmapImage(new Uri(_mapControl.IsTrafficEnabled ? Traffic_Selected : Traffic_Unselected, UriKind.Relative));
        }

        /// <summary>
        /// Turn the traffic layer on as the user left it
        /// </summary>
        public void LoadMapOptionsFromCache()
        {
            _mapControl.IsTrafficEnabled = UIHelper.ReadObjectFromIsolatedCache<bool>(KEY_MAP_TRAFFIC_LAYER) && User.Current.IsFeatureAvailable(PremiumFeature.Traffic);
        }

        /// <summary>
        /// The traffic layer button shows only when the user has the traffic feature
        /// </summary>
        public void UpdateTrafficLayerPanelStatus()
        {
            bool isTrafficAvailable = User.Current.IsFeatureAvailable(PremiumFeature.Traffic);
            this.TrafficLayerPanel.Visibility = isTrafficAvailable ? Visibility.Visible : Visibility.Collapsed;
            if (!isTrafficAvailable)
            {
                _mapControl.IsTrafficEnabled = false;
            }
            UpdateUI();
        }

        private void OnImageZoomInTap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            _mapControl.ZoomIn();
            UpdateUI();
        }

        private void OnImageZoomOutTap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            _mapControl.ZoomOut();
            UpdateUI();
        }

        private void OnImageTrafficTap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            _mapControl.IsTrafficEnabled = !_mapControl.IsTrafficEnabled;
            UIHelper.AddObjectToIsolatedCache<bool>(KEY_MAP_TRAFFIC_LAYER, _mapControl.IsTrafficEnabled);
            UpdateUI();
        }
    }
}
