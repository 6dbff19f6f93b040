using System;

namespace Alrovia.Foundation.Locationing
{
    /// <summary>
    /// Coordinates as the servers carry them: degrees times 100000 in an int
    /// </summary>
    public static class BasicGeoMath
    {
        private const double COORDINATE_FACTOR = 100000.0;

        public static int ConvertCoordinate2Int(double degrees)
        {
            return (int)Math.Round(degrees * COORDINATE_FACTOR);
        }

        public static double ConvertCoordinate2Double(int coordinate)
        {
            return coordinate / COORDINATE_FACTOR;
        }
    }
}
