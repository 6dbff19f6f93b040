using System.Device.Location;

namespace Alrovia.Service.Navigation
{
    /// <summary>
    /// One turn of a route and the leg leading to it
    /// </summary>
    public class RouteSegment
    {
        public RouteSegment()
        {
            StreetName = string.Empty;
            TurnType = TurnType.Unsupported;
            TurnLocation = new GeoCoordinate();
        }

        public int SegmentIndex { get; set; }

        /// <summary>
        /// Length of the leg in meters
        /// </summary>
        public int Distance { get; set; }

        public string StreetName { get; set; }
        public TurnType TurnType { get; set; }
        public bool IsCurrent { get; set; }
        public GeoCoordinate TurnLocation { get; set; }
        public string ExitName { get; set; }
        public int ExitNumber { get; set; }
        public bool IsTightTurn { get; set; }
    }
}
