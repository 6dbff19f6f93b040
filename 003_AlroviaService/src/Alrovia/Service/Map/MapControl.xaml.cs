/*
 * Wraps a native map drawing surface in a Grid and forwards properties, commands and touch input
 * to the object from MapHelper.GetInstance(), which keeps the map state across controls. In
 * portrait, pinch and drag gesture handlers feed the helper; in landscape, manipulation handlers
 * do, and both flip y to a bottom-left origin. Startup runs from Surface_SizeChanged through
 * MapEngine_InitializationCompleted, which opens the map view, waits 500 ms, sets the helper's
 * completed flag and raises InitializationCompleted. Helper callbacks for taps, holds and color
 * mode are re-raised as this control's events, and an optional MapOverlap child is refreshed after
 * camera moves.
 */
using Microsoft.Phone.Controls;
using System;
using System.Collections.Generic;
using System.Device.Location;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Alrovia.Foundation.IO;
using Alrovia.Service.User;
using Alrovia.Service.Navigation;
using System.Threading.Tasks;
using System.Threading;

namespace Alrovia.Service.Map
{
    public partial class MapControl : Grid
    {
        /// <summary>
        /// Raised with this control as sender when the helper reports an incident after a tap;
        /// Surface_Tap installs the helper callback that leads here.
        /// </summary>
        public event EventHandler<MapIncident> IncidentTapped;
        /// <summary>
        /// Raised with the coordinate the helper reports after a hold; Surface_Hold installs the
        /// helper callback on each hold, not the constructor.
        /// </summary>
        public event EventHandler<GeoCoordinate> Holding;
        /// <summary>
        /// Re-raised from the helper's color mode callback, which the constructor points at this
        /// instance; because that is an assignment, only the most recently constructed MapControl
        /// receives it.
        /// </summary>
        public event EventHandler<MapColorMode> ColorModeChanged;

        /// <summary>
        /// Backing delegate for InitializationCompleted; only handlers added before initialization
        /// finishes are stored here, and it is invoked on the UI thread from
        /// MapEngine_InitializationCompleted.
        /// </summary>
        private EventHandler _initializationCompleted;

        /// <summary>
        /// Subscribing after initialization has already completed calls the handler at once with
        /// null EventArgs and does not store it, so a late subscriber is neither missed nor called
        /// a second time.
        /// </summary>
        public event EventHandler InitializationCompleted
        {
            add
            {
                if (value != null && IsInitializationCompleted)
                {
                    value(this, null);
                }
                else
                {
                    _initializationCompleted += value;
                }
            }
            remove
            {
                _initializationCompleted -= value;
            }
        }

        public EventHandler VehicleFollowed { get; set; }

        /// <summary>
        /// Set while a landscape manipulation is a pinch, so Surface_ManipulationCompleted skips
        /// the touch end for it; it holds whatever the last delta decided.
        /// </summary>
        private bool _pinchFlag;
        /// <summary>
        /// Chooses the input route: true sends input through the pinch and drag gesture handlers,
        /// false through the manipulation handlers. Starts as portrait and changes only through
        /// OnOrientationChanged.
        /// </summary>
        private bool _isPortrait = true;

        public MapControl()
        {

            this.InitializeComponent();
            // The helper's state outlives any one control, so a control built after an earlier
            // initialization clears the previous routes and annotations and resets the view to 2D
            // north-up.
            if (IsInitializationCompleted)
            {
                RemoveAllRoutes();
                RemoveAllAnnotations();
                RenderingMode = MapRenderingMode.R2DNorthUp; 
            }

            MapHelper.GetInstance().ColorModeChanged = OnColorModeChanged;
            IsFromHomePage = false;
        }

        /// <summary>
        /// Forwards the helper's color mode change, replacing the helper as sender with this
        /// control.
        /// </summary>
        private void OnColorModeChanged(object sender, MapColorMode e)
        {
            if (ColorModeChanged != null)
            {
                ColorModeChanged(this, e);
            }
        }

        private void MapControl_IncidentTapped(object sender, MapIncident e)
        {
            if (IncidentTapped != null)
            {
                IncidentTapped(this, e);
            }
        }

        private void MapControl_Holding(object sender, GeoCoordinate e)
        {
            if (Holding != null)
            {
                Holding(this, e);
            }
        }

        /// <summary>
        /// Static because it only configures the helper; it needs no MapControl instance.
        /// </summary>
        public static void InitializeMapConfigs(IList<MapConfig> configs)
        {
            MapHelper.GetInstance().Initialize(configs);
        }

        public static void SetMaxCacheSize(int size)
        {
            MapHelper.GetInstance().SetMaxCacheSize(size);
        }

        /// <summary>
        /// Hands the helper's content provider to the drawing surface, which is what starts
        /// rendering.
        /// </summary>
        private void Surface_Loaded(object sender, RoutedEventArgs e)
        {
            //Activate the map rendering
            Surface.SetContentProvider(MapHelper.GetInstance().DrawingSurfaceContentProvider);
        }

        /// <summary>
        /// Size changes double as the start of initialization: before the engine is ready they only
        /// register the completion callback, afterwards they resize the map to the new surface
        /// size.
        /// </summary>
        private void Surface_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Casting truncates the fractional size, so a width of 480.6 becomes 480.
            int width = (int)e.NewSize.Width;
            int height = (int)e.NewSize.Height;

            if (MapHelper.GetInstance().IsInitializationCompleted)
            {
                MapHelper.GetInstance().ResizeMap(0, 0, width, height);
            }
            else
            {
                // An assignment rather than +=, so repeated size changes before completion leave
                // one callback, not several.
                MapHelper.GetInstance().InitializationCompleted = MapEngine_InitializationCompleted;
            }
        }

        /// <summary>
        /// Marshals to the UI thread, opens the map view at the surface's current size, waits 500
        /// ms on a pool thread, marks the helper completed, then raises InitializationCompleted
        /// back on the UI thread.
        /// </summary>
        private void MapEngine_InitializationCompleted(object sender, EventArgs e)
        {
            /*
             * Note:
             * 1. MapEngine_InitializationCompleted will be called in a background thread.
             */

            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
            // ActualWidth and ActualHeight are read on the UI thread here, once layout has sized
            // the surface, and truncated to whole pixels.
            MapHelper.GetInstance().OpenMapView(0, 0, (int)(Surface.ActualWidth), (int)(Surface.ActualHeight));

            // When the MapControl is created first time. It doesn't work to associate UserID with maps. The workaround is to wait for 500ms, make the MapEngine_InitializationCompleted on UI thread
            Task.Run(() =>
                {
                    //One time waiting
                    Thread.Sleep(500);

                    // Setting this flag makes later size changes resize the map directly and makes
                    // new InitializationCompleted subscribers run immediately.
                    MapHelper.GetInstance().IsInitializationCompleted = true;

                    // Handlers run on the UI thread, so they may touch UI elements and the map
                    // properties directly.
                    Deployment.Current.Dispatcher.BeginInvoke(() =>
                    {
                        //Notify user event
                        if (_initializationCompleted != null)
                        {
                            _initializationCompleted(this, null);
                        }
                    });
                });
            });

        }

        //0 - bottom; 1 - top
        public float VerticalOffset
        {
            get
            {
                return MapHelper.GetInstance().VerticalOffset;
            }
            set
            {
                MapHelper.GetInstance().VerticalOffset = value;
            }
        }

        /// <summary>
        /// Changes reach this control's ColorModeChanged event through the helper callback set in
        /// the constructor.
        /// </summary>
        public MapColorMode ColorMode
        {
            get
            {
                return MapHelper.GetInstance().ColorMode;
            }
            set
            {
                MapHelper.GetInstance().ColorMode = value;
            }
        }

        public MapRenderingMode RenderingMode
        {
            get
            {
                return MapHelper.GetInstance().RenderingMode;
            }
            set
            {
                // Writes to the helper only when the mode differs, so assigning the current mode
                // does nothing.
                if (MapHelper.GetInstance().RenderingMode != value)
                {
                    MapHelper.GetInstance().RenderingMode = value;
                }
            }
        }

        /*
         * Flags to control whether to enable the map features.
         */

        public bool IsTrafficEnabled
        {
            get
            {
                return MapHelper.GetInstance().IsTrafficEnabled;
            }
            set
            {
                MapHelper.GetInstance().IsTrafficEnabled = value;
            }
        }

        public bool IsTrafficCameraEnabled
        {
            get
            {
                return MapHelper.GetInstance().IsTrafficCameraEnabled;
            }
            set
            {
                MapHelper.GetInstance().IsTrafficCameraEnabled = value;
            }
        }

        public bool IsTrafficIncidentsEnabled
        {
            get
            {
                return MapHelper.GetInstance().IsTrafficIncidentsEnabled;
            }
            set
            {
                MapHelper.GetInstance().IsTrafficIncidentsEnabled = value;
            }
        }

        public bool IsSpeedTrapEnabled
        {
            get
            {
                return MapHelper.GetInstance().IsSpeedTrapEnabled;
            }
            set
            {
                MapHelper.GetInstance().IsSpeedTrapEnabled = value;
            }
        }

        public bool IsAerialViewEnabled
        {
            get
            {
                return MapHelper.GetInstance().IsAerialViewEnabled;
            }
            set
            {
                MapHelper.GetInstance().IsAerialViewEnabled = value;
            }
        }

        public bool Is3DBuildingEnabled
        {
            get
            {
                return MapHelper.GetInstance().Is3DBuildingEnabled;
            }
            set
            {
                MapHelper.GetInstance().Is3DBuildingEnabled = value;
            }
        }

        public bool IsADILineEnabled
        {
            get
            {
                return MapHelper.GetInstance().IsADILineEnabled;
            }
            set 
            {
                MapHelper.GetInstance().IsADILineEnabled = value;
            }
        }

        /// <summary>
        /// Reads the helper's flag, which is set 500 ms after the map view opens, not when this
        /// particular control was created.
        /// </summary>
        public bool IsInitializationCompleted
        {
            get
            {
                return MapHelper.GetInstance().IsInitializationCompleted;
            }
        }

        /// <summary>
        /// The getter turns the helper's callback-based read into a blocking call that waits at
        /// most 1000 ms and returns 0 if no callback arrives. The setter refreshes the overlay
        /// after applying the zoom.
        /// </summary>
        public float ZoomLevel
        {
            get
            {
                ManualResetEventSlim eventDone = new ManualResetEventSlim(false);
                float zoom = 0;
                eventDone.Reset();
                MapHelper.GetInstance().GetZoomLevel((val) =>
                {
                    zoom = val;
                    eventDone.Set();
                });
                // The timeout result of Wait is ignored, so on timeout zoom keeps its initial 0.
                eventDone.Wait(1000);
                return zoom;
            }
            set
            {
                MapHelper.GetInstance().SetZoomLevel(value);
                //Update overlap UI
                if (Overlap != null)
                {
                    Overlap.UpdateUI();
                }
            }
        }

        /// <summary>
        /// Blocks up to 1000 ms for the helper's callback; with no callback the result is the
        /// GeoCoordinate from the parameterless constructor. The center is computed from the
        /// control's size and VerticalOffset, so it follows the offset set on the helper.
        /// </summary>
        public GeoCoordinate CenterLocation
        {
            get
            {
                ManualResetEventSlim eventDone = new ManualResetEventSlim(false);
                GeoCoordinate location = new GeoCoordinate();
                MapHelper.GetInstance().GetCenterLocation(ActualWidth, ActualHeight, VerticalOffset, (val) =>
                {
                    location = val;
                    eventDone.Set();
                });
                eventDone.Wait(1000);
                return location;
            }
        }

        /// <summary>
        /// The overlay is the child at index 1; the getter returns null when there is no second
        /// child or it is not a MapOverlap.
        /// </summary>
        public MapOverlap Overlap
        {
            get
            {
                if (Children.Count > 1 && Children[1] is MapOverlap)
                {
                    return (MapOverlap)Children[1];
                }
                return null;
            }
            set
            {
                // Only child counts of 1 and 2 are handled: with one child a non-null value is
                // appended; with two the second child is replaced, or removed when value is null.
                // Any other count leaves the children unchanged, so with 3 children setting null
                // does nothing.
                switch (Children.Count)
                {
                    case 1:
                        if (value != null)
                            Children.Add(value);
                        break;
                    case 2:
                        Children.RemoveAt(1);
                        if (value != null)
                            Children.Add(value);
                        break;
                    default:
                        break;
                }
            }
        }

        public bool IsFromHomePage
        {
            get;
            set;
        }

        /// <summary>
        /// ZoomIn and ZoomOut refresh the overlay after the helper changes zoom, as the LookAt
        /// methods do; route and annotation changes do not refresh it.
        /// </summary>
        public void ZoomIn()
        {
            MapHelper.GetInstance().ZoomIn();
            //Update overlap UI
            if (Overlap != null)
            {
                Overlap.UpdateUI();
            }
        }

        public void ZoomOut()
        {
            MapHelper.GetInstance().ZoomOut();
            //Update overlap UI
            if (Overlap != null)
            {
                Overlap.UpdateUI();
            }
        }

        public void Boost(int cooldown = 5, int maxFPS = 25)
        {
            MapHelper.GetInstance().Boost(cooldown, maxFPS);
        }

        public void AddAnnotation(MapAnnotation annotation)
        {
            MapHelper.GetInstance().AddAnnotation(annotation);
        }

        public void RemoveAnnotation(MapAnnotation annotation)
        {
            MapHelper.GetInstance().RemoveAnnotation(annotation);
        }

        public void RemoveAnnotations(IList<MapAnnotation> annotations)
        {
            MapHelper.GetInstance().RemoveAnnotations(annotations);
        }

        public void RemoveAllAnnotations(int zOrder)
        {
            MapHelper.GetInstance().RemoveAllAnnotations(zOrder);
        }

        public void RemoveAllAnnotations()
        {
            MapHelper.GetInstance().RemoveAllAnnotations();
        }

        public void ShowRouteTurn(Navigation.Route route, int index)
        {
            MapHelper.GetInstance().ShowRouteTurn(route, index);
        }

        public void ShowRouteTurns(Navigation.Route route)
        {
            MapHelper.GetInstance().ShowRouteTurns(route);
        }

        public void HideRouteTurns(Navigation.Route route)
        {
            MapHelper.GetInstance().HideRouteTurns(route);
        }

        public void LookAtViewpoint(GeoCoordinate location, double heading = 0.0)
        {
            MapHelper.GetInstance().LookAtViewpoint(location, heading);
            //Update overlap UI
            if (Overlap != null)
            {
                Overlap.UpdateUI();
            }
        }

        public void LookAtRegion(GeoCoordinate location, double latDelta, double lonDelta)
        {
            MapHelper.GetInstance().LookAtRegion(location, latDelta, lonDelta);
            //Update overlap UI
            if (Overlap != null)
            {
                Overlap.UpdateUI();
            }
        }

        public void LookAtRoutes(IList<Navigation.Route> routes, float margin = 0f)
        {
            MapHelper.GetInstance().LookAtRoutes(routes, margin);
            //Update overlap UI
            if (Overlap != null)
            {
                Overlap.UpdateUI();
            }
        }

        public void LookAtRoute(Navigation.Route route, float margin = 0f)
        {
            MapHelper.GetInstance().LookAtRoute(route, margin);
            //Update overlap UI
            if (Overlap != null)
            {
                Overlap.UpdateUI();
            }
        }

        /// <summary>
        /// AddRoutes and AddRoute forward to the helper's Display methods and do not refresh the
        /// overlay.
        /// </summary>
        public void AddRoutes(IList<Navigation.Route> routes)
        {
            MapHelper.GetInstance().DisplayRoutes(routes);
        }

        public void AddRoute(Navigation.Route route)
        {
            MapHelper.GetInstance().DisplayRoute(route);
        }

        public void RemoveAllRoutes()
        {
            //Remove all the routes
            MapHelper.GetInstance().RemoveAllRoutes();
        }

        public void LookAtAnnotation(MapAnnotation annotation, float margin = 0f)
        {
            MapHelper.GetInstance().LookAtAnnotation(annotation, margin);
            //Update overlap UI
            if (Overlap != null)
            {
                Overlap.UpdateUI();
            }
        }

        public void LookAtAnnotations(IList<MapAnnotation> annotations, float margin = 0f)
        {
            MapHelper.GetInstance().LookAtAnnotations(annotations, margin);
            //Update overlap UI
            if (Overlap != null)
            {
                Overlap.UpdateUI();
            }
        }

        public void FollowVehicle(float margin = 0f)
        {
            MapHelper.GetInstance().FollowVehicle(margin);
        }

        public void ShowVehicle(bool isModFile = false, bool isGrey = false)
        {
            MapHelper.GetInstance().ShowVehicle(isModFile, isGrey);
        }

        public bool IsVehicleShowing(bool isModFile)
        {
            return MapHelper.GetInstance().IsVehicleShowing(isModFile);
        }

        public void HideVehicle()
        {
            MapHelper.GetInstance().HideVehicle();
        }

        /// <summary>
        /// Detaches first so the control is a child of one panel at most; a null parent just
        /// removes it from its current one.
        /// </summary>
        public void Attach(Panel parent)
        {
            Detach();
            if (parent != null)
            {
                parent.Children.Add(this);
            }
        }

        /// <summary>
        /// Does nothing when the control has no parent.
        /// </summary>
        public void Detach()
        {
            if (Parent != null)
            {
                Panel _parent = Parent as Panel;
                _parent.Children.Remove(this);
            }
        }

        /// <summary>
        /// Switches which set of touch handlers is active, starting with the next touch event.
        /// </summary>
        public void OnOrientationChanged(bool isPortrait)
        {
            _isPortrait = isPortrait;
        }

        /// <summary>
        /// Screen y grows downward while the helper takes y from the bottom, so y is flipped
        /// against the surface height: with height 800 a touch at y 200 is sent as 600. The start
        /// uses the gesture's own Distance.
        /// </summary>
        private void OnPinchStarted(object sender, PinchStartedGestureEventArgs e)
        {
            if (e.OriginalSource == Surface && _isPortrait)
            {
                //MapControl coordination
                double x = e.GetPosition(Surface, 0).X;
                double y = e.GetPosition(Surface, 0).Y;
                //MapHelper coordination
                MapHelper.GetInstance().HandlePinchBegin((float)x,
                                                        (float)(Surface.ActualHeight - y),
                                                        (float)(e.Distance));
            }
        }

        /// <summary>
        /// The distance between the two touch points is computed here: points (100, 100) and (130,
        /// 140) give sqrt(900 + 1600) = 50. Only the first point's position is passed with it.
        /// </summary>
        private void OnPinchDelta(object sender, PinchGestureEventArgs e)
        {
            if (e.OriginalSource == Surface && _isPortrait)
            {
                //MapControl coordination
                double x0 = e.GetPosition(Surface, 0).X;
                double y0 = e.GetPosition(Surface, 0).Y;
                double x1 = e.GetPosition(Surface, 1).X;
                double y1 = e.GetPosition(Surface, 1).Y;
                double distance = Math.Sqrt(Math.Pow(x0 - x1, 2) + Math.Pow(y0 - y1, 2));
                //MapHelper coordination
                MapHelper.GetInstance().HandlePinchMove((float)x0,
                                                        (float)(Surface.ActualHeight - y0),
                                                        (float)(distance));
            }
        }

        /// <summary>
        /// The overlay is refreshed only at the end of the pinch, not on each delta. The analytics
        /// event is sent for any pinch from the surface, in landscape too, even when no pinch end
        /// reaches the helper.
        /// </summary>
        private void OnPinchCompleted(object sender, PinchGestureEventArgs e)
        {
            if (e.OriginalSource == Surface && _isPortrait)
            {
                //MapControl coordination
                double x0 = e.GetPosition(Surface, 0).X;
                double y0 = e.GetPosition(Surface, 0).Y;
                double x1 = e.GetPosition(Surface, 1).X;
                double y1 = e.GetPosition(Surface, 1).Y;
                double distance = Math.Sqrt(Math.Pow(x0 - x1, 2) + Math.Pow(y0 - y1, 2));
                //MapHelper coordination
                MapHelper.GetInstance().HandlePinchEnd((float)x0,
                                                        (float)(Surface.ActualHeight - y0),
                                                        (float)(distance));
                //Update overlap UI
                if (Overlap != null)
                {
                    Overlap.UpdateUI();
                }
            }

            //Kontagent track.
            if (e.OriginalSource == Surface)
            {
                //Pinch_to_Zoom_Function
                KontagentLib.Kontagent.CustomEvent("Pinch_to_Zoom_Function", "Maps", 1);
            }
        }

        /// <summary>
        /// Drag handlers are the portrait pan route; they send touch begin, move and end with the
        /// same y flip as the pinch handlers.
        /// </summary>
        private void OnDragStarted(object sender, DragStartedGestureEventArgs e)
        {
            if (e.OriginalSource == Surface && _isPortrait)
            {
                //MapControl coordination
                float x = (float)e.GetPosition(Surface).X;
                float y = (float)(e.GetPosition(Surface).Y);
                //MapHelper coordination
                MapHelper.GetInstance().HandleTouchBegin(x, (float)(Surface.ActualHeight - y));
            }
        }

        private void OnDragDelta(object sender, DragDeltaGestureEventArgs e)
        {
            if (e.OriginalSource == Surface && _isPortrait)
            {
                //MapControl coordination
                float x = (float)e.GetPosition(Surface).X;
                float y = (float)(e.GetPosition(Surface).Y);
                //MapHelper coordination
                MapHelper.GetInstance().HandleTouchMove(x, (float)(Surface.ActualHeight - y));
            }
        }

        /// <summary>
        /// As with pinch, the pan analytics event is sent whenever the drag came from the surface,
        /// whatever the orientation.
        /// </summary>
        private void OnDragCompleted(object sender, DragCompletedGestureEventArgs e)
        {
            if (e.OriginalSource == Surface && _isPortrait)
            {
                //MapControl coordination
                float x = (float)e.GetPosition(Surface).X;
                float y = (float)(e.GetPosition(Surface).Y);
                //MapHelper coordination
                MapHelper.GetInstance().HandleTouchEnd(x, (float)(Surface.ActualHeight - y));
            }

            //Kontagent track.
            if (e.OriginalSource == Surface)
            {
                //Pan_Map
                KontagentLib.Kontagent.CustomEvent("Pan_Map", "Maps", 1);
            }
        }

        /// <summary>
        /// Taps are handled in both orientations.
        /// </summary>
        private void Surface_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            if (e.OriginalSource == Surface)
            {
                // Installs this instance as the target of the helper's incident callback just
                // before the tap is sent, so the control tapped last receives the result.
                MapHelper.GetInstance().IncidentTapped = MapControl_IncidentTapped;
				float x = (float)e.GetPosition(Surface).X;
				float y = (float)e.GetPosition(Surface).Y;
				// Logs the raw screen coordinates, before the y flip.
				ClientLog.GetInstance().AddLog("OnTap x = " + x + ", y = " + y);
                MapHelper.GetInstance().HandleTap(x, (float)(Surface.ActualHeight - y));
            }
        }

        /// <summary>
        /// Goes through ZoomIn, so the overlay is refreshed as well.
        /// </summary>
        private void Surface_DoubleTap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            if (e.OriginalSource == Surface)
            {
                ZoomIn();
                //Double_Tap_Function
                KontagentLib.Kontagent.CustomEvent("Double_Tap_Function", "Maps", 1);
            }
        }

        private void Surface_Hold(object sender, System.Windows.Input.GestureEventArgs e)
        {
            if (e.OriginalSource == Surface)
            {
                // As in Surface_Tap, the callback is set just before the hold is sent, so the
                // resulting coordinate is raised from this control.
                MapHelper.GetInstance().Holding = MapControl_Holding;
				float x = (float)e.GetPosition(Surface).X;
				float y = (float)e.GetPosition(Surface).Y;
				ClientLog.GetInstance().AddLog("OnHold x = " + x + ", y = " + y);
                MapHelper.GetInstance().HandleHold(x, (float)(Surface.ActualHeight - y));
            }
        }

        /// <summary>
        /// Manipulation handlers are the landscape route; they use ManipulationOrigin in place of
        /// gesture positions and send only touch calls, never pinch calls.
        /// </summary>
        private void Surface_ManipulationStarted(object sender, ManipulationStartedEventArgs e)
        {
            if (e.OriginalSource == Surface && !_isPortrait)
            {
                //MapControl coordination
                float x = (float)e.ManipulationOrigin.X;
                float y = (float)e.ManipulationOrigin.Y;
                //MapHelper coordination
                MapHelper.GetInstance().HandleTouchBegin(x, (float)(Surface.ActualHeight - y));
            }
        }

        private void Surface_ManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            if (e.OriginalSource == Surface && !_isPortrait)
            {
                // A delta with pinch data sends nothing to the helper and marks the manipulation
                // as a pinch; a delta without it clears the mark and sends a touch move.
                if (e.PinchManipulation != null)
                {
                    //only zoom
                    _pinchFlag = true;
                }
                else
                {
                    //MapControl coordination
                    _pinchFlag = false;
                    float x = (float)e.ManipulationOrigin.X;
                    float y = (float)e.ManipulationOrigin.Y;
                    //MapHelper coordination
                    MapHelper.GetInstance().HandleTouchMove(x, (float)(Surface.ActualHeight - y));
                }

            }
        }

        private void Surface_ManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            // No touch end is sent when the last delta carried pinch data, even though
            // Surface_ManipulationStarted already sent a touch begin.
            if (e.OriginalSource == Surface && !_pinchFlag && !_isPortrait)
            {
                //MapControl coordination
                float x = (float)e.ManipulationOrigin.X;
                float y = (float)e.ManipulationOrigin.Y;
                //MapHelper coordination
                MapHelper.GetInstance().HandleTouchEnd(x, (float)(Surface.ActualHeight - y));
            }
        }

    }
}
