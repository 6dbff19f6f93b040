// Stand-in for System.Device.Location's position source (GeoCoordinateWatcher and its event and
// position types). This machine has no GPS: the position is the one in the environment setting
// ALROVIA_GPS ("lat,lon"); without it there is no position and the status is NoData. Each reading
// carries the receiver's horizontal accuracy (10 m) and the speed and course from the reading before.
using System.Globalization;
using System.Threading;

namespace System.Device.Location
{
    public enum GeoPositionStatus { Ready, Initializing, NoData, Disabled }
    public enum GeoPositionAccuracy { Default, High }

    public class GeoPosition<T>
    {
        public GeoPosition() : this(DateTimeOffset.MinValue, default(T)) { }

        public GeoPosition(DateTimeOffset timestamp, T position)
        {
            Timestamp = timestamp;
            Location = position;
        }

        public T Location { get; set; }
        public DateTimeOffset Timestamp { get; set; }
    }

    public class GeoPositionChangedEventArgs<T> : EventArgs
    {
        public GeoPositionChangedEventArgs(GeoPosition<T> position) { Position = position; }

        public GeoPosition<T> Position { get; private set; }
    }

    public class GeoPositionStatusChangedEventArgs : EventArgs
    {
        public GeoPositionStatusChangedEventArgs(GeoPositionStatus status) { Status = status; }

        public GeoPositionStatus Status { get; private set; }
    }

    /// <summary>
    /// Reports ALROVIA_GPS when started, and again every second while started (as the phone's GPS
    /// keeps reporting its readings); after the shell's `gps` (Move), the new position at the next reading. Events are raised through the synchronization context the
    /// watcher was made on (the UI thread's, as on the phone), or at once where there is none.
    /// </summary>
    public class GeoCoordinateWatcher : IDisposable
    {
        private const string EnvironmentSetting = "ALROVIA_GPS";
        private const double HorizontalAccuracy = 10; // metres, the receiver's in open sky

        private static GeoCoordinate s_fix = ReadFix();

        private readonly SynchronizationContext _context = SynchronizationContext.Current;
        private Timer _readings;

        public GeoCoordinateWatcher() : this(GeoPositionAccuracy.Default) { }

        public GeoCoordinateWatcher(GeoPositionAccuracy desiredAccuracy)
        {
            DesiredAccuracy = desiredAccuracy;
            Status = GeoPositionStatus.Disabled;
            Position = new GeoPosition<GeoCoordinate>(DateTimeOffset.MinValue, new GeoCoordinate());
        }

        public event EventHandler<GeoPositionChangedEventArgs<GeoCoordinate>> PositionChanged;
        public event EventHandler<GeoPositionStatusChangedEventArgs> StatusChanged;

        public GeoPositionAccuracy DesiredAccuracy { get; private set; }
        public double MovementThreshold { get; set; }
        public GeoPosition<GeoCoordinate> Position { get; private set; }
        public GeoPositionStatus Status { get; private set; }

        public void Start() { Start(false); }

        public void Start(bool suppressPermissionPrompt)
        {
            GeoCoordinate fix = s_fix;
            if (fix == null)
            {
                SetStatus(GeoPositionStatus.NoData);
                return;
            }
            SetStatus(GeoPositionStatus.Ready);
            Report(fix);
            if (_readings == null) _readings = new Timer(_ => Report(s_fix), null, 1000, 1000);
        }

        /// <summary>The phone moves: the readings from now on are at the position. Stand-in's own: the shell's `gps`.</summary>
        public static void Move(GeoCoordinate position)
        {
            s_fix = position;
        }

        public void Stop()
        {
            StopReadings();
            SetStatus(GeoPositionStatus.Disabled);
        }

        public void Dispose()
        {
            StopReadings();
            Status = GeoPositionStatus.Disabled;
            PositionChanged = null;
            StatusChanged = null;
        }

        /// <summary>ALROVIA_GPS as a coordinate, or null when it is unset or not "lat,lon".</summary>
        private static GeoCoordinate ReadFix()
        {
            string text = Environment.GetEnvironmentVariable(EnvironmentSetting);
            if (string.IsNullOrWhiteSpace(text)) return null;
            string[] parts = text.Split(',');
            double latitude, longitude;
            if (parts.Length != 2
                || !double.TryParse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out latitude)
                || !double.TryParse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out longitude))
                return null;
            return new GeoCoordinate(latitude, longitude);
        }

        private void SetStatus(GeoPositionStatus status)
        {
            Status = status;
            Raise(() =>
            {
                var handler = StatusChanged;
                if (handler != null) handler(this, new GeoPositionStatusChangedEventArgs(status));
            });
        }

        /// <summary>A reading: the fix with the receiver's accuracy, and the speed (m/s) and course (degrees from north)
        /// from the reading before to it (not a number at the first).</summary>
        private void Report(GeoCoordinate fix)
        {
            GeoPosition<GeoCoordinate> last = Position;
            DateTimeOffset now = DateTimeOffset.Now;
            double speed = double.NaN, course = double.NaN;
            if (!last.Location.IsUnknown)
            {
                speed = last.Location.GetDistanceTo(fix) / (now - last.Timestamp).TotalSeconds;
                double lat1 = last.Location.Latitude * Math.PI / 180, lat2 = fix.Latitude * Math.PI / 180;
                double dLon = (fix.Longitude - last.Location.Longitude) * Math.PI / 180;
                course = (Math.Atan2(Math.Sin(dLon) * Math.Cos(lat2),
                    Math.Cos(lat1) * Math.Sin(lat2) - Math.Sin(lat1) * Math.Cos(lat2) * Math.Cos(dLon)) * 180 / Math.PI + 360) % 360;
            }
            Position = new GeoPosition<GeoCoordinate>(now,
                new GeoCoordinate(fix.Latitude, fix.Longitude, double.NaN, HorizontalAccuracy, double.NaN, speed, course));
            var position = Position;
            Raise(() =>
            {
                var handler = PositionChanged;
                if (handler != null) handler(this, new GeoPositionChangedEventArgs<GeoCoordinate>(position));
            });
        }

        private void StopReadings()
        {
            if (_readings != null) _readings.Dispose();
            _readings = null;
        }

        private void Raise(Action raise)
        {
            if (_context != null) _context.Post(_ => raise(), null);
            else raise();
        }
    }
}
