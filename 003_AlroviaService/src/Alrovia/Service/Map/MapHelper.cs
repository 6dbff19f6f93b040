/*
 * The map state lives in one shared instance, reached through GetInstance: the configurations, the
 * viewport, the annotation and route lists, the vehicle flags, and the touch state of a gesture in
 * progress. The viewpoint is moved by the LookAt methods, by vehicle updates while following, and
 * by pans. Every zoom change goes through SetZoomLevel, which clamps the level to 0..16. The
 * screen conversions use the view size stored by OpenMapView or ResizeMap, so one of these should
 * come before gestures. InitializationCompleted fires once both the handler is set and Initialize
 * has run.
 */
using System;
using System.Collections.Generic;
using System.Device.Location;
using System.Threading.Tasks;
using Alrovia.Service.Navigation;
using Alrovia.Service.User;

namespace Alrovia.Service.Map
{
    /// <summary>
    /// The map engine behind every MapControl: one map view, its viewport (center, zoom level, size),
    /// the annotations, routes and vehicle shown on it, and the gestures made on it.
    /// Nothing is drawn here: the view is kept as state, and screen points are turned into
    /// locations through it (zoom level z = 2^z meters a pixel, y from the bottom of the view).
    /// </summary>
    public class MapHelper
    {
        #region Fields

        /// <summary>
        /// The zoom range: level 0 is 1 meter a pixel and level 16 is 65536 meters a pixel.
        /// </summary>
        private const float MinZoomLevel = 0f;
        private const float MaxZoomLevel = 16f;
        /// <summary>
        /// Fixed meters per degree, used for all the degree-to-meter conversions. The longitude
        /// figure is further scaled by the cosine of the latitude.
        /// </summary>
        private const double MetersPerDegreeLatitude = 110540;
        private const double MetersPerDegreeLongitude = 111320;

        private static MapHelper _instance;

        private IList<MapConfig> _configs = new List<MapConfig>();
        private int _maxCacheSize;
        private bool _isEngineInitialized;
        private EventHandler _initializationCompleted;

        private MapColorMode _colorMode = MapColorMode.Daytime;
        /// <summary>
        /// The start level is 4, which is 16 meters a pixel.
        /// </summary>
        private float _zoomLevel = 4f;
        private GeoCoordinate _viewpoint = new GeoCoordinate();
        private double _heading;
        private int _viewWidth;
        private int _viewHeight;

        private List<MapAnnotation> _annotations = new List<MapAnnotation>();
        private List<Route> _routes = new List<Route>();
        /// <summary>
        /// Maps a route to the index of its one shown turn. -1 means every turn is shown; a route
        /// with no entry has its turns hidden.
        /// </summary>
        private Dictionary<Route, int> _shownTurns = new Dictionary<Route, int>();

        private bool _isVehicleShowing;
        private bool _isVehicleModFile;
        private bool _isVehicleGrey;
        private bool _isFollowingVehicle;

        /// <summary>
        /// The last touch point. Pan measures each move from it and then moves it forward.
        /// </summary>
        private float _touchX;
        private float _touchY;
        private float _pinchDistance;
        /// <summary>
        /// The zoom level when the pinch began. Each pinch move is relative to it, not to the
        /// previous move.
        /// </summary>
        private float _pinchZoomLevel;

        #endregion

        #region Constructor

        private MapHelper()
        {
            // 0.5 puts the viewpoint at the vertical middle of the view.
            VerticalOffset = 0.5f;
            RenderingMode = MapRenderingMode.R2DNorthUp;
            DrawingSurfaceContentProvider = this;
        }

        public static MapHelper GetInstance()
        {
            if (_instance == null)
            {
                _instance = new MapHelper();
            }
            return _instance;
        }

        #endregion

        #region Properties

        /// <summary>
        /// True once a map view is open
        /// </summary>
        public static bool IsMapReady { get; private set; }

        /// <summary>
        /// What the drawing surface of a MapControl renders from
        /// </summary>
        public object DrawingSurfaceContentProvider { get; private set; }

        public bool IsInitializationCompleted { get; set; }

        /// <summary>
        /// Called once the engine has read its configurations (at once when it already has)
        /// </summary>
        public EventHandler InitializationCompleted
        {
            get
            {
                return _initializationCompleted;
            }
            set
            {
                _initializationCompleted = value;
                // A handler set after Initialize has already run is notified at once. Otherwise
                // Initialize notifies it.
                if (_isEngineInitialized)
                {
                    NotifyInitializationCompleted();
                }
            }
        }

        public EventHandler<MapColorMode> ColorModeChanged { get; set; }
        public EventHandler<MapIncident> IncidentTapped { get; set; }
        public EventHandler<GeoCoordinate> Holding { get; set; }

        /// <summary>
        /// Where the viewpoint stands on the view: 0 - bottom; 1 - top
        /// </summary>
        public float VerticalOffset { get; set; }

        public MapColorMode ColorMode
        {
            get
            {
                return _colorMode;
            }
            set
            {
                // Listeners are told only when the mode actually changes.
                if (_colorMode != value)
                {
                    _colorMode = value;
                    if (ColorModeChanged != null)
                    {
                        ColorModeChanged(this, value);
                    }
                }
            }
        }

        public MapRenderingMode RenderingMode { get; set; }

        public bool IsTrafficEnabled { get; set; }
        public bool IsTrafficCameraEnabled { get; set; }
        public bool IsTrafficIncidentsEnabled { get; set; }
        public bool IsSpeedTrapEnabled { get; set; }
        public bool IsAerialViewEnabled { get; set; }
        public bool Is3DBuildingEnabled { get; set; }
        public bool IsADILineEnabled { get; set; }

        #endregion

        #region Engine and view

        public void Initialize(IList<MapConfig> configs)
        {
            _configs = new List<MapConfig>(configs);
            _isEngineInitialized = true;
            if (_initializationCompleted != null)
            {
                NotifyInitializationCompleted();
            }
        }

        public void SetMaxCacheSize(int size)
        {
            _maxCacheSize = size;
        }

        private void NotifyInitializationCompleted()
        {
            EventHandler handler = _initializationCompleted;
            // The handler is captured first and then run on a thread pool thread, so the caller
            // does not wait for it and the handler must not assume the UI thread.
            Task.Run(() => handler(this, EventArgs.Empty));
        }

        public void OpenMapView(int x, int y, int width, int height)
        {
            // Only the width and height are kept. They drive the screen conversions and the region
            // fitting.
            ResizeMap(x, y, width, height);
            IsMapReady = true;
        }

        public void ResizeMap(int x, int y, int width, int height)
        {
            _viewWidth = width;
            _viewHeight = height;
        }

        public void Boost(int cooldown, int maxFPS)
        {
            // Nothing is drawn, so there is no frame rate to raise.
        }

        #endregion

        #region Zoom and viewpoint

        public void GetZoomLevel(Action<float> callback)
        {
            callback(_zoomLevel);
        }

        public void SetZoomLevel(float zoomLevel)
        {
            // Out-of-range levels are clamped, not rejected, so ZoomIn at level 0 and ZoomOut at
            // level 16 do nothing.
            _zoomLevel = Math.Max(MinZoomLevel, Math.Min(MaxZoomLevel, zoomLevel));
        }

        public void ZoomIn()
        {
            // A lower level means fewer meters a pixel, so zooming in subtracts one level.
            SetZoomLevel(_zoomLevel - 1);
        }

        public void ZoomOut()
        {
            SetZoomLevel(_zoomLevel + 1);
        }

        /// <summary>
        /// The location at the middle of a view of the given size
        /// </summary>
        public void GetCenterLocation(double width, double height, float verticalOffset, Action<GeoCoordinate> callback)
        {
            double metersPerPixel = Math.Pow(2, _zoomLevel);
            // This is the vertical distance from the viewpoint to the middle of the view. For
            // example, at level 4 with height 800 and offset 0.25, dy = (400 - 200) * 16 = 3200 m,
            // about 0.029 degrees north.
            double dy = (height / 2 - height * verticalOffset) * metersPerPixel;
            callback(new GeoCoordinate(_viewpoint.Latitude + dy / MetersPerDegreeLatitude, _viewpoint.Longitude));
        }

        public void LookAtViewpoint(GeoCoordinate location, double heading)
        {
            // Looking at a fixed point ends vehicle following.
            _isFollowingVehicle = false;
            _viewpoint = new GeoCoordinate(location.Latitude, location.Longitude);
            _heading = heading;
        }

        /// <summary>
        /// Centers the view on the location, zoomed so that the region around it fits
        /// </summary>
        public void LookAtRegion(GeoCoordinate location, double latDelta, double lonDelta)
        {
            LookAtViewpoint(location, 0.0);

            // When no view has been opened yet, a 480 by 800 view is assumed.
            double width = _viewWidth > 0 ? _viewWidth : 480;
            double height = _viewHeight > 0 ? _viewHeight : 800;
            // The meters a pixel needed so that both spans fit. For example, a 0.1 degree latitude
            // span over 800 pixels needs 11054 / 800 = 13.8 m a pixel.
            double meters = Math.Max(Math.Abs(latDelta) * MetersPerDegreeLatitude / height,
                Math.Abs(lonDelta) * MetersPerDegreeLongitude * Math.Cos(location.Latitude * Math.PI / 180) / width);
            // Rounding the level up makes the region fit: log2(13.8) = 3.79, which becomes level 4
            // at 16 m a pixel. Spans under one meter a pixel give a negative level, which is
            // clamped to 0. A zero span also gives level 0.
            SetZoomLevel(meters > 0 ? (float)Math.Ceiling(Math.Log(meters, 2)) : MinZoomLevel);
        }

        private void LookAtLocations(IList<GeoCoordinate> locations, float margin)
        {
            if (locations.Count == 0)
            {
                // With no locations, the view is left unchanged.
                return;
            }

            double minLat = double.MaxValue, maxLat = double.MinValue, minLon = double.MaxValue, maxLon = double.MinValue;
            foreach (GeoCoordinate location in locations)
            {
                minLat = Math.Min(minLat, location.Latitude);
                maxLat = Math.Max(maxLat, location.Latitude);
                minLon = Math.Min(minLon, location.Longitude);
                maxLon = Math.Max(maxLon, location.Longitude);
            }

            // The margin widens each side. For example, 0.1 makes the bounding box 1.2 times as
            // wide and tall around its center.
            double scale = 1 + 2 * margin;
            LookAtRegion(new GeoCoordinate((minLat + maxLat) / 2, (minLon + maxLon) / 2), (maxLat - minLat) * scale, (maxLon - minLon) * scale);
        }

        public void LookAtAnnotation(MapAnnotation annotation, float margin)
        {
            LookAtAnnotations(new List<MapAnnotation> { annotation }, margin);
        }

        public void LookAtAnnotations(IList<MapAnnotation> annotations, float margin)
        {
            List<GeoCoordinate> locations = new List<GeoCoordinate>();
            foreach (MapAnnotation annotation in annotations)
            {
                // Annotations that are null or have no known location are left out of the fit.
                if (annotation != null && annotation.Location != null && !annotation.Location.IsUnknown)
                {
                    locations.Add(annotation.Location);
                }
            }
            LookAtLocations(locations, margin);
        }

        public void LookAtRoute(Route route, float margin)
        {
            LookAtRoutes(new List<Route> { route }, margin);
        }

        public void LookAtRoutes(IList<Route> routes, float margin)
        {
            List<GeoCoordinate> locations = new List<GeoCoordinate>();
            foreach (Route route in routes)
            {
                foreach (RouteSegment segment in route.RouteSegments)
                {
                    // Only the segments' turn locations are fitted; the points between turns are
                    // not.
                    if (segment.TurnLocation != null && !segment.TurnLocation.IsUnknown)
                    {
                        locations.Add(segment.TurnLocation);
                    }
                }
            }
            LookAtLocations(locations, margin);
        }

        #endregion

        #region Annotations

        public void AddAnnotation(MapAnnotation annotation)
        {
            // Null and already added annotations are ignored. MapAnnotation does not override
            // Equals, so "already added" means the same object.
            if (annotation != null && !_annotations.Contains(annotation))
            {
                _annotations.Add(annotation);
            }
        }

        public void RemoveAnnotation(MapAnnotation annotation)
        {
            _annotations.Remove(annotation);
        }

        public void RemoveAnnotations(IList<MapAnnotation> annotations)
        {
            foreach (MapAnnotation annotation in annotations)
            {
                _annotations.Remove(annotation);
            }
        }

        /// <summary>
        /// Removes the annotations of one z-order
        /// </summary>
        public void RemoveAllAnnotations(int zOrder)
        {
            _annotations.RemoveAll(annotation => annotation.ZOrder == zOrder);
        }

        public void RemoveAllAnnotations()
        {
            _annotations.Clear();
        }

        #endregion

        #region Routes

        public void DisplayRoute(Route route)
        {
            if (route != null && !_routes.Contains(route))
            {
                _routes.Add(route);
            }
        }

        public void DisplayRoutes(IList<Route> routes)
        {
            foreach (Route route in routes)
            {
                DisplayRoute(route);
            }
        }

        public void RemoveAllRoutes()
        {
            _routes.Clear();
            // Turn display state is dropped together with the routes.
            _shownTurns.Clear();
        }

        /// <summary>
        /// Shows one turn of the route and looks at it
        /// </summary>
        public void ShowRouteTurn(Route route, int index)
        {
            // The index is recorded even when it is out of range, but the view moves only for a
            // valid segment. The current heading is kept.
            _shownTurns[route] = index;
            if (index >= 0 && index < route.RouteSegments.Count)
            {
                LookAtViewpoint(route.RouteSegments[index].TurnLocation, _heading);
            }
        }

        /// <summary>
        /// Shows every turn of the route
        /// </summary>
        public void ShowRouteTurns(Route route)
        {
            _shownTurns[route] = -1;
        }

        public void HideRouteTurns(Route route)
        {
            _shownTurns.Remove(route);
        }

        #endregion

        #region Vehicle

        public void FollowVehicle(float margin)
        {
            // The margin is not used. Following only lets UpdateVehicleLocation move the
            // viewpoint.
            _isFollowingVehicle = true;
        }

        /// <summary>
        /// Each position the app hands the engine: the view moves to it while it follows the vehicle
        /// </summary>
        public void UpdateVehicleLocation(GeoCoordinate location)
        {
            if (_isFollowingVehicle)
            {
                // The viewpoint jumps to the vehicle position; heading and zoom are left as they
                // are.
                _viewpoint = new GeoCoordinate(location.Latitude, location.Longitude);
            }
        }

        public void ShowVehicle(bool isModFile, bool isGrey)
        {
            _isVehicleShowing = true;
            _isVehicleModFile = isModFile;
            _isVehicleGrey = isGrey;
        }

        public bool IsVehicleShowing(bool isModFile)
        {
            // This is true only for the same image kind the vehicle was shown with.
            return _isVehicleShowing && _isVehicleModFile == isModFile;
        }

        public void HideVehicle()
        {
            _isVehicleShowing = false;
            // A hidden vehicle is no longer followed either.
            _isFollowingVehicle = false;
        }

        #endregion

        #region Gestures (x, y in view pixels from the bottom left)

        private GeoCoordinate ScreenToLocation(float x, float y)
        {
            double metersPerPixel = Math.Pow(2, _zoomLevel);
            // Offsets are measured from the viewpoint's screen spot: the horizontal center, and
            // VerticalOffset of the height from the bottom.
            double dx = (x - _viewWidth / 2.0) * metersPerPixel;
            double dy = (y - _viewHeight * VerticalOffset) * metersPerPixel;
            // The cosine is kept at 0.01 or more, so longitude division never reaches zero near
            // the poles. For example, at level 4, the equator and a 480-wide view, x = 290 gives
            // 800 m, which is 0.0072 degrees east.
            double cos = Math.Max(0.01, Math.Cos(_viewpoint.Latitude * Math.PI / 180));
            return new GeoCoordinate(_viewpoint.Latitude + dy / MetersPerDegreeLatitude,
                _viewpoint.Longitude + dx / (MetersPerDegreeLongitude * cos));
        }

        private void LocationToScreen(GeoCoordinate location, out double x, out double y)
        {
            double metersPerPixel = Math.Pow(2, _zoomLevel);
            double cos = Math.Max(0.01, Math.Cos(_viewpoint.Latitude * Math.PI / 180));
            // This is the inverse of ScreenToLocation, with the same scale and the same cosine
            // floor.
            x = _viewWidth / 2.0 + (location.Longitude - _viewpoint.Longitude) * MetersPerDegreeLongitude * cos / metersPerPixel;
            y = _viewHeight * VerticalOffset + (location.Latitude - _viewpoint.Latitude) * MetersPerDegreeLatitude / metersPerPixel;
        }

        private void Pan(float x, float y)
        {
            GeoCoordinate from = ScreenToLocation(_touchX, _touchY);
            GeoCoordinate to = ScreenToLocation(x, y);
            _isFollowingVehicle = false;
            // The viewpoint shifts by the difference between the two locations, so the spot under
            // the finger stays under it. Panning ends vehicle following.
            _viewpoint = new GeoCoordinate(_viewpoint.Latitude + from.Latitude - to.Latitude,
                _viewpoint.Longitude + from.Longitude - to.Longitude);
            _touchX = x;
            _touchY = y;
        }

        public void HandleTouchBegin(float x, float y)
        {
            // This must come before the first move, or the first pan starts from the previous
            // gesture's point.
            _touchX = x;
            _touchY = y;
        }

        public void HandleTouchMove(float x, float y)
        {
            Pan(x, y);
        }

        public void HandleTouchEnd(float x, float y)
        {
            Pan(x, y);
        }

        public void HandlePinchBegin(float x, float y, float distance)
        {
            _pinchDistance = distance;
            _pinchZoomLevel = _zoomLevel;
        }

        public void HandlePinchMove(float x, float y, float distance)
        {
            // A zero begin or current distance would make the logarithm invalid, so such moves are
            // ignored.
            if (_pinchDistance > 0 && distance > 0)
            {
                // fingers apart zoom in (a lower level)
                SetZoomLevel(_pinchZoomLevel - (float)Math.Log(distance / _pinchDistance, 2));
            }
        }

        public void HandlePinchEnd(float x, float y, float distance)
        {
            HandlePinchMove(x, y, distance);
        }

        /// <summary>
        /// A tap clicks the top clickable annotation under it
        /// </summary>
        public void HandleTap(float x, float y)
        {
            MapAnnotation tapped = null;
            foreach (MapAnnotation annotation in _annotations)
            {
                if (!annotation.IsClickable || annotation.Location == null || annotation.Location.IsUnknown)
                {
                    continue;
                }

                double ax, ay;
                LocationToScreen(annotation.Location, out ax, out ay);
                // The pivot places the image's box around its screen point. For example, a 40 by
                // 60 pin with pivot (0.5, 0) spans 20 pixels left and right of the point and 60 up
                // from it.
                double left = ax - annotation.PivotX * annotation.Width;
                double bottom = ay - annotation.PivotY * annotation.Height;
                // Among overlapping hits the highest ZOrder wins. On equal ZOrder, the later one
                // in the list wins because of the >= comparison.
                if (x >= left && x <= left + annotation.Width && y >= bottom && y <= bottom + annotation.Height
                    && (tapped == null || annotation.ZOrder >= tapped.ZOrder))
                {
                    tapped = annotation;
                }
            }

            if (tapped != null && tapped.Click != null)
            {
                // The annotation is the sender and its name is the argument.
                tapped.Click(tapped, tapped.Name);
            }
        }

        public void HandleHold(float x, float y)
        {
            if (Holding != null)
            {
                // The held screen point is turned into a map location through the current
                // viewport.
                Holding(this, ScreenToLocation(x, y));
            }
        }

        #endregion
    }
}
