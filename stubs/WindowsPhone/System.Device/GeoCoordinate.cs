// Stand-in for System.Device.Location.GeoCoordinate, the phone's geographic coordinate.
using System;

namespace System.Device.Location
{
    public class GeoCoordinate : IEquatable<GeoCoordinate>
    {
        private const double EarthRadiusInMeters = 6371000.0;

        public static readonly GeoCoordinate Unknown = new GeoCoordinate();

        public GeoCoordinate() : this(double.NaN, double.NaN) { }
        public GeoCoordinate(double latitude, double longitude) : this(latitude, longitude, double.NaN) { }
        public GeoCoordinate(double latitude, double longitude, double altitude)
            : this(latitude, longitude, altitude, double.NaN, double.NaN, double.NaN, double.NaN) { }

        /// <summary>
        /// This constructor and the property setters below take any value, unlike .NET's
        /// GeoCoordinate, which throws ArgumentOutOfRangeException for a latitude outside -90 to 90
        /// or a longitude outside -180 to 180.
        /// </summary>
        public GeoCoordinate(double latitude, double longitude, double altitude, double horizontalAccuracy,
            double verticalAccuracy, double speed, double course)
        {
            Latitude = latitude;
            Longitude = longitude;
            Altitude = altitude;
            HorizontalAccuracy = horizontalAccuracy;
            VerticalAccuracy = verticalAccuracy;
            Speed = speed;
            Course = course;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Altitude { get; set; }
        public double HorizontalAccuracy { get; set; }
        public double VerticalAccuracy { get; set; }
        public double Speed { get; set; }
        public double Course { get; set; }

        public bool IsUnknown { get { return double.IsNaN(Latitude) || double.IsNaN(Longitude); } }

        /// <summary>Great-circle (haversine) distance in metres.</summary>
        public double GetDistanceTo(GeoCoordinate other)
        {
            if (other == null || IsUnknown || other.IsUnknown)
                throw new ArgumentException("The coordinate's latitude or longitude is not a number.");

            double lat1 = Latitude * Math.PI / 180, lat2 = other.Latitude * Math.PI / 180;
            double dLat = lat2 - lat1, dLon = (other.Longitude - Longitude) * Math.PI / 180;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 2 * EarthRadiusInMeters * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }

        public bool Equals(GeoCoordinate other)
        {
            return other != null && Latitude.Equals(other.Latitude) && Longitude.Equals(other.Longitude);
        }

        public override bool Equals(object obj) { return Equals(obj as GeoCoordinate); }
        public override int GetHashCode() { return Latitude.GetHashCode() ^ Longitude.GetHashCode(); }
        public override string ToString() { return IsUnknown ? "Unknown" : Latitude + ", " + Longitude; }
    }
}
