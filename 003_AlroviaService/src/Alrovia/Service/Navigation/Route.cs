using System.Collections.Generic;

namespace Alrovia.Service.Navigation
{
    /// <summary>
    /// A route of the navigation engine: its name, length, time, turns and traffic
    /// </summary>
    public class Route
    {
        public Route()
        {
            RouteSegments = new List<RouteSegment>();
            CombinedRouteSegments = new List<RouteSegment>();
            CombinedIndexMap = new Dictionary<int, int>();
            TrafficSegments = new List<TrafficSegment>();
            Clear();
        }

        /// <summary>
        /// The route name the engine knows the route by
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Length in meters
        /// </summary>
        public double TotalDistance { get; set; }

        /// <summary>
        /// Time in seconds
        /// </summary>
        public long TotalTime { get; set; }

        public IList<RouteSegment> RouteSegments { get; private set; }

        /// <summary>
        /// Turns on the same street merged into one
        /// </summary>
        public IList<RouteSegment> CombinedRouteSegments { get; private set; }

        /// <summary>
        /// Index of a turn in RouteSegments -> index of its combined turn
        /// </summary>
        public Dictionary<int, int> CombinedIndexMap { get; private set; }

        public IList<TrafficSegment> TrafficSegments { get; private set; }

        public void Clear()
        {
            Id = string.Empty;
            TotalDistance = 0;
            TotalTime = 0;
            RouteSegments.Clear();
            CombinedRouteSegments.Clear();
            CombinedIndexMap.Clear();
            TrafficSegments.Clear();
        }
    }
}
