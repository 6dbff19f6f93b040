/*
 * Draws the on-map controls of a static navigation view over a MapControl: zoom in and out
 * buttons, a button whose images come from the CurrentLocation constants, a top line, the map
 * provider text and a trademark image. Zoom handling works as in DynamicNavMapOverlap. A one-shot
 * 700 ms timer reads the map's ZoomLevel and writes the enabled or disabled strings into each
 * button's Tag, and the tap and press handlers check that Tag before zooming or swapping images.
 * The trademark follows the map's day/night color mode through a subscription made in the
 * constructor, and the top line's visibility is chosen there from the application's IsScout flag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Controls;
using Alrovia.Service.Map;
using Alrovia.Service.User;
using Alrovia.UI.Application;
using System.Windows.Threading;


namespace Alrovia.UI.Map
{
    public partial class StaticNavMapOverlap : MapOverlap
    {
        /// <summary>
        /// Zoom images are built anew from these paths on each state change. The CurrentLocation
        /// pair here points at the nav_fit files.
        /// </summary>
        private const string ZoomIn_Enabled = "/Assets/Images/mapicons/map_zoomin.png";
        private const string ZoomIn_Disabled = "/Assets/Images/mapicons/map_zoomin_disabled.png";
        private const string ZoomIn_Focused = "/Assets/Images/mapicons/map_zoomin_focused.png";

        private const string ZoomOut_Enabled = "/Assets/Images/mapicons/map_zoomout.png";
        private const string ZoomOut_Disabled = "/Assets/Images/mapicons/map_zoomout_disabled.png";
        private const string ZoomOut_Focused = "/Assets/Images/mapicons/map_zoomout_focused.png";

        private const string CurrentLocation_Focused = "/Assets/Images/navIcons/nav_fit_focused.png";
        private const string CurrentLocation_Enabled = "/Assets/Images/navIcons/nav_fit_unfocused.png";

        /// <summary>
        /// Zoom-in is enabled above 0.5 and zoom-out below 15.5, which is half a level inside this
        /// range.
        /// </summary>
        private const float MapZoomLowerBound = 0f;
        private const float MapZoomUpperBound = 16f;

        private MapControl _mapControl;

        /// <summary>
        /// Backed directly by rcTopLine's visibility, so the getter reports true only when the line
        /// is Visible. Setting false collapses the line, which frees its layout space.
        /// </summary>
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

        /// <summary>
        /// The getter returns the relative path the current BitmapImage was created from. The
        /// setter replaces the image with one loaded from the given relative path.
        /// </summary>
        public string Trademark
        {
            get
            {
                BitmapImage bitmap = this.imgTrademark.Source as BitmapImage;
                return bitmap.UriSource.OriginalString;
            }
            set
            {
                this.imgTrademark.Source = new BitmapImage(new Uri(value, UriKind.Relative));
            }
        }

        /// <summary>
        /// appBarHeight sizes rcAppBarRect and is 0 by default.
        /// </summary>
        public StaticNavMapOverlap(MapControl control, int appBarHeight = 0)
        {
            InitializeComponent();
            _mapControl = control;
            _mapControl.ColorModeChanged += new EventHandler<MapColorMode>(OnColorModeChanged);
            this.rcAppBarRect.Height = appBarHeight;

            // The top line is shown only when the application reports IsScout.
            IsTopLineEnabled = AlroviaApplication.Current.IsScout ? true : false;
        }

        /// <summary>
        /// Called through MapOverlap; it refreshes the zoom buttons after the timer delay.
        /// </summary>
        public override void UpdateUI()
        {
            this.UpdateZoomButtonStatus();
        }

        /// <summary>
        /// Only DayColor and NightColor change the trademark; any other value leaves it as it is.
        /// </summary>
        private void OnColorModeChanged(object sender, MapColorMode e)
        {
            switch (e)
            {
                case MapColorMode.DayColor:
                    BitmapImage bitMap = new BitmapImage(new Uri("/Assets/Images/mapicons/trademark.png", UriKind.Relative));
                    this.imgTrademark.Source = bitMap;
                    break;
                case MapColorMode.NightColor:
                    BitmapImage bitMap2 = new BitmapImage(new Uri("/Assets/Images/mapicons/trademark_NightColor.png", UriKind.Relative));
                    this.imgTrademark.Source = bitMap2;
                    break;
            }
        }

        /// <summary>
        /// Update Zoom In And Zoom Out Button Status
        /// </summary>
        public void UpdateZoomButtonStatus()
        {
            //use dispatcher timer to make sure zoom button status updated
            DispatcherTimer _dispatcherTimer = new DispatcherTimer();
            // A fresh timer per call fires once after 700 ms, stops itself and then reads
            // ZoomLevel, which gives the map time to apply a preceding ZoomIn or ZoomOut.
            _dispatcherTimer.Interval = TimeSpan.FromMilliseconds(700);
            _dispatcherTimer.Tick += (sender, e) =>
            {
                _dispatcherTimer.Stop();

                float zoom = _mapControl.ZoomLevel;
                // Example: zoom 0.5 disables zoom-in, zoom 10 enables both, and zoom 15.5 disables
                // zoom-out, since both comparisons are strict.
                if (zoom > MapZoomLowerBound + 0.5)
                {
                    // Tag holds the enabled flag read by the tap and press handlers, so these
                    // literal strings must match theirs.
                    this.imgZoomIn.Tag = "ZoomIn_Enabled";
                    this.imgZoomIn.Source = new BitmapImage(new Uri(ZoomIn_Enabled, UriKind.Relative));
                }
                else
                {
                    this.imgZoomIn.Tag = "ZoomIn_Disabled";
                    this.imgZoomIn.Source = new BitmapImage(new Uri(ZoomIn_Disabled, UriKind.Relative));
                }

                if (zoom < MapZoomUpperBound - 0.5)
                {
                    this.imgZoomOut.Tag = "ZoomOut_Enabled";
                    this.imgZoomOut.Source = new BitmapImage(new Uri(ZoomOut_Enabled, UriKind.Relative));
                }
                else
                {
                    this.imgZoomOut.Tag = "ZoomOut_Disabled";
                    this.imgZoomOut.Source = new BitmapImage(new Uri(ZoomOut_Disabled, UriKind.Relative));
                }
            };
            _dispatcherTimer.Start();
        }

        /// <summary>
        /// OnImageZoomInTap
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnImageZoomInTap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // Zooms only if the Tag says enabled, then re-checks the limits. Marking the tap
            // handled stops elements further up from handling it again as their own tap.
            if (((string)this.imgZoomIn.Tag).Equals("ZoomIn_Enabled"))
            {
                this._mapControl.ZoomIn();
                this.UpdateZoomButtonStatus();
            }

            e.Handled = true;
        }

        /// <summary>
        /// OnImageZoomOutTap
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnImageZoomOutTap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // Same guard and re-check, applied to zoom-out.
            if (((string)this.imgZoomOut.Tag).Equals("ZoomOut_Enabled"))
            {
                this._mapControl.ZoomOut();
                this.UpdateZoomButtonStatus();
            }

            e.Handled = true;
        }

        /// <summary>
        /// OnImageZoomInMouseLeftButtonDown
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnImageZoomInMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The focused image appears only on an enabled button, so a disabled button keeps its
            // disabled look.
            if (((string)this.imgZoomIn.Tag).Equals("ZoomIn_Enabled"))
            {
                this.imgZoomIn.Source = new BitmapImage(new Uri(ZoomIn_Focused, UriKind.Relative));
            }
        }

        /// <summary>
        /// OnImageZoomInMouseLeftButtonUp
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnImageZoomInMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Release and leave both restore the enabled image; the leave handler covers a finger
            // that slides off before lifting.
            if (((string)this.imgZoomIn.Tag).Equals("ZoomIn_Enabled"))
            {
                this.imgZoomIn.Source = new BitmapImage(new Uri(ZoomIn_Enabled, UriKind.Relative));
            }
        }

        /// <summary>
        /// OnImageZoomInMouseLeave
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnImageZoomInMouseLeave(object sender, MouseEventArgs e)
        {
            if (((string)this.imgZoomIn.Tag).Equals("ZoomIn_Enabled"))
            {
                this.imgZoomIn.Source = new BitmapImage(new Uri(ZoomIn_Enabled, UriKind.Relative));
            }
        }

        /// <summary>
        /// OnImageZoomOutMouseLeftButtonDown
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnImageZoomOutMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Mirrors the zoom-in press handling against the zoom-out Tag.
            if (((string)this.imgZoomOut.Tag).Equals("ZoomOut_Enabled"))
            {
                this.imgZoomOut.Source = new BitmapImage(new Uri(ZoomOut_Focused, UriKind.Relative));
            }
        }

        /// <summary>
        /// OnImageZoomOutMouseLeftButtonUp
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnImageZoomOutMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (((string)this.imgZoomOut.Tag).Equals("ZoomOut_Enabled"))
            {
                this.imgZoomOut.Source = new BitmapImage(new Uri(ZoomOut_Enabled, UriKind.Relative));
            }
        }

        /// <summary>
        /// OnImageZoomOutMouseLeave
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnImageZoomOutMouseLeave(object sender, MouseEventArgs e)
        {
            if (((string)this.imgZoomOut.Tag).Equals("ZoomOut_Enabled"))
            {
                this.imgZoomOut.Source = new BitmapImage(new Uri(ZoomOut_Enabled, UriKind.Relative));
            }
        }

        /// <summary>
        /// OnImageCurrentLocationMouseLeftButtonDown
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnImageCurrentLocationMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Treats the sender as the Image, so the handler serves whichever Image it is wired
            // to. There is no enabled check here.
            Image imageSender = sender as Image;
            imageSender.Source = new BitmapImage(new Uri(CurrentLocation_Focused, UriKind.Relative));
        }

        /// <summary>
        /// OnImageCurrentLocationMouseLeftButtonUp
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnImageCurrentLocationMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Release and leave both return the button to the unfocused image.
            Image imageSender = sender as Image;
            imageSender.Source = new BitmapImage(new Uri(CurrentLocation_Enabled, UriKind.Relative));
        }

        /// <summary>
        /// OnImageCurrentLocationMouseLeave
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnImageCurrentLocationMouseLeave(object sender, MouseEventArgs e)
        {
            Image imageSender = sender as Image;
            imageSender.Source = new BitmapImage(new Uri(CurrentLocation_Enabled, UriKind.Relative));
        }
    }
}
