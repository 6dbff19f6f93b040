/*
 * Draws the on-map controls of a navigation screen over a MapControl: zoom in and out buttons, a
 * 2D/3D switch, a share-ETA button, a center-on-location button, the map provider text and a
 * trademark image. The constructor subscribes to the map's color mode changes, which swap the
 * trademark image between its day and night files. Zoom button state is recomputed from the map's
 * ZoomLevel by a one-shot timer, and the result is stored as a string in each button's Tag, which
 * the tap and press handlers read before acting. The switch and share-ETA buttons keep their state
 * in two bool fields instead, which callers set through UpdateSwitchMapModeStatus and
 * UpdateShareETAStatus, and the press handlers pick their images from those fields.
 */
using Microsoft.Phone.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Alrovia.Service;
using Alrovia.Service.Map;
using Alrovia.Service.User;
using System.Windows.Resources;
using Microsoft.Phone.Shell;
using Alrovia.UI.Application;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Microsoft.Devices;

namespace Alrovia.UI.Map
{
    public partial class DynamicNavMapOverlap : MapOverlap
    {
        /// <summary>
        /// Relative resource paths for the button images. Zoom and location images are built from
        /// these on each state change, while the mode and share-ETA images are loaded once in the
        /// constructor.
        /// </summary>
        private const string Traffic_Unselected = "/Assets/Images/mapicons/map_traffic_unselected.png";
        private const string Traffic_Selected = "/Assets/Images/mapicons/map_traffic_selected.png";
        private const string ZoomIn_Enabled = "/Assets/Images/mapicons/map_zoomin.png";
        private const string ZoomIn_Disabled = "/Assets/Images/mapicons/map_zoomin_disabled.png";
        private const string ZoomIn_Focused = "/Assets/Images/mapicons/map_zoomin_focused.png";

        private const string ZoomOut_Enabled = "/Assets/Images/mapicons/map_zoomout.png";
        private const string ZoomOut_Disabled = "/Assets/Images/mapicons/map_zoomout_disabled.png";
        private const string ZoomOut_Focused = "/Assets/Images/mapicons/map_zoomout_focused.png";

        private const string CurrentLocation_Focused = "/Assets/Images/navIcons/nav_center_location_focused.png";
        private const string CurrentLocation_Enabled = "/Assets/Images/navIcons/nav_center_location_unfocused.png";

        private const string Nav2DMode_Unfocused = "/Assets/Images/navIcons/nav_2d_mode_unfocused.png";
        private const string Nav2DMode_Focused = "/Assets/Images/navIcons/nav_2d_mode_focused.png";
        private const string Nav3DMode_Unfocused = "/Assets/Images/navIcons/nav_3d_mode_unfocused.png";
        private const string Nav3DMode_Focused = "/Assets/Images/navIcons/nav_3d_mode_focused.png";

        private const string Share_ETA_Unfocused = "/Assets/Images/navIcons/share-eta_unfocused.png";
        private const string Share_ETA_Focused = "/Assets/Images/navIcons/share-eta_focused.png";
        private const string Share_ETA_Disabled = "/Assets/Images/navIcons/share-eta_disabled.png";

        /// <summary>
        /// Zoom range used by UpdateZoomButtonStatus, with a 0.5 margin at each end: zoom-in is
        /// enabled above 0.5 and zoom-out below 15.5.
        /// </summary>
        private const float MapZoomLowerBound = 0f;
        private const float MapZoomUpperBound = 16f;
        /// <summary>
        /// Bitmaps are built once in the constructor and reused, so switching the mode or share-ETA
        /// icon only reassigns an Image.Source.
        /// </summary>
        BitmapImage Image_2D_Unfocused;
        BitmapImage Image_2D_Focused;
        BitmapImage Image_3D_Unfocused;
        BitmapImage Image_3D_Focused;

        BitmapImage Image_ShareETA_Unfocused;
        BitmapImage Image_ShareETA_Focused;
        BitmapImage Image_ShareETA_Disabled;
        /// <summary>
        /// Map this overlay sits on. Its ZoomLevel drives the zoom buttons, and its ZoomIn and
        /// ZoomOut are called from the tap handlers.
        /// </summary>
        MapControl _mapControl;
        /// <summary>
        /// Last values passed to UpdateSwitchMapModeStatus and UpdateShareETAStatus. Both are false
        /// until those are called, and the press handlers read them to choose which image to show.
        /// </summary>
        bool _is3DMode;
        bool _isShareETADisabled;

        /// <summary>
        /// appBarHeight sets the height of rcAppBarRect, so the default of 0 reserves no space for
        /// an application bar.
        /// </summary>
        public DynamicNavMapOverlap(MapControl control, int appBarHeight = 0)
        {
            InitializeComponent();
            _mapControl = control;
            // The trademark follows the map's day/night mode only from the first change after this
            // subscription; until a change arrives, imgTrademark keeps its initial Source.
            _mapControl.ColorModeChanged += new EventHandler<MapColorMode>(OnColorModeChanged);
            this.rcAppBarRect.Height = appBarHeight;

            Image_2D_Unfocused = new BitmapImage(new Uri(Nav2DMode_Unfocused, UriKind.Relative));
            Image_2D_Focused = new BitmapImage(new Uri(Nav2DMode_Focused, UriKind.Relative));
            Image_3D_Unfocused = new BitmapImage(new Uri(Nav3DMode_Unfocused, UriKind.Relative));
            Image_3D_Focused = new BitmapImage(new Uri(Nav3DMode_Focused, UriKind.Relative));

            Image_ShareETA_Unfocused = new BitmapImage(new Uri(Share_ETA_Unfocused, UriKind.Relative));
            Image_ShareETA_Focused = new BitmapImage(new Uri(Share_ETA_Focused, UriKind.Relative));
            Image_ShareETA_Disabled = new BitmapImage(new Uri(Share_ETA_Disabled, UriKind.Relative));

            // Starts with the portrait margins; the landscape margins appear only after a call to
            // UpdateZoomButtonLayout(true).
            UpdateZoomButtonLayout(false);
        }

        /// <summary>
        /// Called through the MapOverlap base. It only refreshes the zoom buttons, and that refresh
        /// lands about 700 ms later.
        /// </summary>
        public override void UpdateUI()
        {
            this.UpdateZoomButtonStatus();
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
        /// The getter reports the relative path the current image was built from, through
        /// UriSource.OriginalString. The setter builds a new relative BitmapImage from the given
        /// path.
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
        /// DayColor and NightColor each load their own trademark file. Any other MapColorMode value
        /// leaves the image as it is, since the switch has no default.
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
            // Each call creates its own timer, which fires once, stops itself and then reads
            // ZoomLevel. This gives the map 700 ms to apply a ZoomIn or ZoomOut before the buttons
            // are re-evaluated. Several quick calls create several timers, each of which
            // re-evaluates once.
            _dispatcherTimer.Interval = TimeSpan.FromMilliseconds(700);
            _dispatcherTimer.Tick += (sender, e) =>
            {
                _dispatcherTimer.Stop();

                // Example: zoom 0.3 disables zoom-in and enables zoom-out, zoom 8 enables both,
                // and zoom 15.7 enables zoom-in and disables zoom-out. Both comparisons are
                // strict, so exactly 0.5 or exactly 15.5 counts as disabled for the matching
                // button.
                float zoom = _mapControl.ZoomLevel;

                if (zoom > MapZoomLowerBound + 0.5)
                {
                    // The Tag string is the enabled flag that the tap and press handlers compare
                    // against, so it must match their literal strings exactly.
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
            // Acts only when the last timer tick left the button enabled, then schedules a
            // re-check so the button can turn disabled at the end of the range. The tap is marked
            // handled either way, so elements further up do not handle it again as their own tap.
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
            // Same guard and re-check as the zoom-in tap, keyed on the zoom-out Tag.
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
            // Press feedback shows the focused image only on an enabled button, so a disabled
            // button keeps its disabled image while pressed.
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
            // Restores the enabled image on release. The MouseLeave handler does the same, because
            // a finger that slides off the button may never raise the button-up event on it.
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
            // Mirrors the zoom-in press handling, keyed on the zoom-out Tag.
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
            // Uses the sender instead of a named field, so the handler works for whichever Image
            // it is attached to. It carries no enabled state and always shows the focused image on
            // press.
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
            // Release and leave both restore the unfocused image.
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

        /// <summary>
        /// Update map options
        /// </summary>
        public void UpdateMapOptions(bool isShow)
        {
            // Shows or hides the five interactive buttons together; the provider text and
            // trademark are not affected.
            if (isShow)
            {
                imgZoomIn.Visibility = Visibility.Visible;
                imgZoomOut.Visibility = Visibility.Visible;
                ImgSwitchMapMode.Visibility = Visibility.Visible;
                BackToCurrentImg.Visibility = Visibility.Visible;
                ShareETAImg.Visibility = Visibility.Visible;
            }
            else
            {
                imgZoomIn.Visibility = Visibility.Collapsed;
                imgZoomOut.Visibility = Visibility.Collapsed;
                ImgSwitchMapMode.Visibility = Visibility.Collapsed;
                BackToCurrentImg.Visibility = Visibility.Collapsed;
                ShareETAImg.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Update map mode status
        /// </summary>
        /// <param name="is3DMode"></param>
        public void UpdateSwitchMapModeStatus(bool is3DMode)
        {
            // The button shows the other mode's image: in 3D it shows the 2D icon, and in 2D the
            // 3D icon. Storing the flag lets the press handlers pick the matching focused image.
            _is3DMode = is3DMode;
            if (_is3DMode)
            {
                this.ImgSwitchMapMode.Source = Image_2D_Unfocused;
            }
            else
            {
                this.ImgSwitchMapMode.Source = Image_3D_Unfocused;
            }
        }
        public void UpdateShareETAStatus(bool isShareETADisabled)
        {
            // While disabled, the press handlers skip their image swaps, so the disabled image
            // stays in place through press and release.
            _isShareETADisabled = isShareETADisabled;
            if (_isShareETADisabled)
            {
                this.ShareETAImg.Source = Image_ShareETA_Disabled;
            }
            else
            {
                this.ShareETAImg.Source = Image_ShareETA_Unfocused;
            }
        }

        /// <summary>
        /// Update zoom button layout
        /// </summary>
        /// <param name="isLandscape"></param>
        public void UpdateZoomButtonLayout(bool isLandscape)
        {
            // Bottom margins in pixels: landscape uses 13 for both buttons, while portrait uses 24
            // for zoom-in and 40 for zoom-out.
            if (isLandscape)
            {
                this.imgZoomIn.Margin = new Thickness(0, 0, 0, 13);
                this.imgZoomOut.Margin = new Thickness(0, 0, 0, 13);
            }
            else
            {
                this.imgZoomIn.Margin = new Thickness(0, 0, 0, 24);
                this.imgZoomOut.Margin = new Thickness(0, 0, 0, 40);
            }
        }
        /// <summary>
        /// Press, release and leave for the mode switch all key on _is3DMode, so they stay
        /// consistent with the last UpdateSwitchMapModeStatus call. Release and leave set the same
        /// unfocused image.
        /// </summary>
        private void OnSwitchMapModeMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_is3DMode)
            {
                this.ImgSwitchMapMode.Source = Image_2D_Focused;
            }
            else
            {
                this.ImgSwitchMapMode.Source = Image_3D_Focused;
            }
        }

        private void OnSwitchMapModeMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_is3DMode)
            {
                this.ImgSwitchMapMode.Source = Image_2D_Unfocused;
            }
            else
            {
                this.ImgSwitchMapMode.Source = Image_3D_Unfocused;
            }
        }

        private void OnSwitchMapModeMouseLeave(object sender, MouseEventArgs e)
        {
            if (_is3DMode)
            {
                this.ImgSwitchMapMode.Source = Image_2D_Unfocused;
            }
            else
            {
                this.ImgSwitchMapMode.Source = Image_3D_Unfocused;
            }
        }

        /// <summary>
        /// Press feedback applies only while share ETA is enabled. Release and leave return the
        /// button to the unfocused image under the same condition.
        /// </summary>
        private void OnShareETAImgMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!_isShareETADisabled)
            {
                this.ShareETAImg.Source = Image_ShareETA_Focused;
            }
        }

        private void OnShareETAImgMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!_isShareETADisabled)
            {
                this.ShareETAImg.Source = Image_ShareETA_Unfocused;
            }
        }

        private void OnShareETAImgMouseLeave(object sender, MouseEventArgs e)
        {
            if (!_isShareETADisabled)
            {
                this.ShareETAImg.Source = Image_ShareETA_Unfocused;
            }
        }
    }
}
