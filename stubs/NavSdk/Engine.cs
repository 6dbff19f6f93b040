// Stands in for the native navigation engine: its core, one ordered event thread and the state its services share.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Tn.NavSdk.Events.CX;

namespace Tn.NavSdk
{
    internal static class Engine
    {
        private const double EarthRadiusMeters = 6371000;

        private static readonly object _lock = new object();
        private static Task _tail = Task.CompletedTask;

        // Milliseconds between the engine's timed steps (NavigationSDK.StartBuildingAtInterval).
        public static int TickMilliseconds = 100;

        // The state below is read and written on the engine thread only (inside Post).
        public static Position CurrentPosition;
        public static Acceleration LastAcceleration;
        public static int LifecycleTransition;
        public static string Bssid = string.Empty;
        public static NetworkStatus Network = NetworkStatus.Enable;
        public static readonly Dictionary<string, string> UserProfile = new Dictionary<string, string>();

        // Service locator handed over by the app: service name -> URL. Replaced whole on each update.
        public static volatile Dictionary<string, string> ServiceUrls = new Dictionary<string, string>();

        // Runs work on the engine thread, after all work posted before it.
        public static void Post(Action work)
        {
            lock (_lock)
            {
                _tail = _tail.ContinueWith(t => Guard(work), TaskScheduler.Default);
            }
        }

        public static void PostAfter(int milliseconds, Action work)
        {
            Task.Delay(milliseconds).ContinueWith(t => Post(work));
        }

        // Slow work (calls to the back end) runs beside the engine thread; it posts its answers.
        public static void Background(Action work)
        {
            Task.Run(() => Guard(work));
        }

        public static void Guard(Action work)
        {
            try
            {
                work();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("NavSdk: " + e);
            }
        }

        // Great-circle distance in metres (haversine).
        public static double Distance(double lat1, double lon1, double lat2, double lon2)
        {
            double dLat = (lat2 - lat1) * Math.PI / 180;
            double dLon = (lon2 - lon1) * Math.PI / 180;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
                + Math.Cos(lat1 * Math.PI / 180) * Math.Cos(lat2 * Math.PI / 180) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 2 * EarthRadiusMeters * Math.Asin(Math.Min(1, Math.Sqrt(a)));
        }

        // Where on the line a-b a point is nearest: 0 at a, 1 at b (a flat frame, true enough over a few kilometres).
        public static double Along(Location a, Location b, double lat, double lon)
        {
            double scale = Math.Cos(a.Latitude * Math.PI / 180);
            double px = (lon - a.Longitude) * scale, py = lat - a.Latitude;
            double bx = (b.Longitude - a.Longitude) * scale, by = b.Latitude - a.Latitude;
            double length = bx * bx + by * by;
            return length == 0 ? 0 : Math.Max(0, Math.Min(1, (px * bx + py * by) / length));
        }

        public static Location Between(Location a, Location b, double t)
        {
            return new Location { Latitude = a.Latitude + t * (b.Latitude - a.Latitude), Longitude = a.Longitude + t * (b.Longitude - a.Longitude) };
        }

        // Metres from a point to the line a-b.
        public static double ToLine(Location a, Location b, double lat, double lon)
        {
            Location nearest = Between(a, b, Along(a, b, lat, lon));
            return Distance(lat, lon, nearest.Latitude, nearest.Longitude);
        }

        // The point the given metres to the side of the line a-b at t, on the side away from the point (lat, lon).
        public static Location Aside(Location a, Location b, double t, double lat, double lon, double meters)
        {
            double scale = Math.Cos(a.Latitude * Math.PI / 180);
            double px = (lon - a.Longitude) * scale, py = lat - a.Latitude;
            double bx = (b.Longitude - a.Longitude) * scale, by = b.Latitude - a.Latitude;
            double step = (bx * py - by * px > 0 ? -1 : 1) * meters / (EarthRadiusMeters * Math.PI / 180) / Math.Sqrt(bx * bx + by * by);
            Location foot = Between(a, b, t);
            return new Location { Latitude = foot.Latitude + step * bx, Longitude = foot.Longitude - step * by / scale };
        }
    }

    // The listeners registered with one service; callbacks are delivered on the engine thread.
    internal class Listeners<T> where T : class
    {
        private readonly List<T> _items = new List<T>();

        public void Add(T listener)
        {
            lock (_items)
            {
                if (listener != null && !_items.Contains(listener))
                {
                    _items.Add(listener);
                }
            }
        }

        public void Remove(T listener)
        {
            lock (_items)
            {
                _items.Remove(listener);
            }
        }

        public void Raise(Action<T> call)
        {
            Engine.Post(() =>
            {
                T[] copy;
                lock (_items)
                {
                    copy = _items.ToArray();
                }
                foreach (T listener in copy)
                {
                    Engine.Guard(() => call(listener));
                }
            });
        }
    }
}
