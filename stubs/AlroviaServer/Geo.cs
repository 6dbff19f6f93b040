// Stands in for the back end's geometry: great-circle distances and the servers' coordinates (degrees x 100000).
using System;

namespace AlroviaServer
{
    internal static class Geo
    {
        private const double EarthRadius = 6371000.0;

        public static double Meters(double lat1, double lon1, double lat2, double lon2)
        {
            double dLat = Radians(lat2 - lat1);
            double dLon = Radians(lon2 - lon1);
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
                + Math.Cos(Radians(lat1)) * Math.Cos(Radians(lat2)) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 2 * EarthRadius * Math.Asin(Math.Min(1.0, Math.Sqrt(a)));
        }

        /// <summary>
        /// Distance from a point to the straight line a-b, on a local flat projection (fine over a few dozen km).
        /// </summary>
        public static double MetersToLine(double lat, double lon, double aLat, double aLon, double bLat, double bLon)
        {
            double scale = Math.Cos(Radians((aLat + bLat) / 2));
            double px = (lon - aLon) * scale, py = lat - aLat;
            double bx = (bLon - aLon) * scale, by = bLat - aLat;
            double length = bx * bx + by * by;
            double t = length == 0 ? 0 : Math.Max(0, Math.Min(1, (px * bx + py * by) / length));
            return Meters(lat, lon, aLat + t * by, aLon + t * (bLon - aLon));
        }

        public static double Degrees(long coordinate)
        {
            return coordinate / 100000.0;
        }

        public static int Coordinate(double degrees)
        {
            return (int)Math.Round(degrees * 100000.0);
        }

        private static double Radians(double degrees)
        {
            return degrees * Math.PI / 180.0;
        }
    }
}
