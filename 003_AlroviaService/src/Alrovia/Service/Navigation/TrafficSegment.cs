/*
 * Holds one traffic leg: its index, street, length, speeds and the incidents on it.
 * NavigationService.AvoidSegment passes SegmentIndex on, and sends -1 in place of a null segment.
 */
using System;
using System.Collections.Generic;

namespace Alrovia.Service.Navigation
{
    /// <summary>
    /// One leg of a route or a commute with its traffic: speeds in km/h, length in meters.
    /// </summary>
    public class TrafficSegment
    {
        public Int32 SegmentIndex
        {
            get;
            set;
        }

        public String StreetName
        {
            get;
            set;
        }

        public Double Distance
        {
            get;
            set;
        }

        public Double AverageSpeed
        {
            get;
            set;
        }

        public Double SlowestSpeed
        {
            get;
            set;
        }

        public Double FreeFlowSpeed
        {
            get;
            set;
        }

        public Boolean IsCurrent
        {
            get;
            set;
        }

        /// <summary>
        /// A list of TrafficIncident objects; it is settable, so a caller may replace the whole
        /// list.
        /// </summary>
        public IList<TrafficIncident> Incidents
        {
            get;
            set;
        }

        /// <summary>
        /// Every string and list starts non-null, so StreetName can be read and Incidents added to
        /// without a check. The speeds and the length start at 0.
        /// </summary>
        public TrafficSegment()
        {
            SegmentIndex = 0;
            StreetName = String.Empty;
            Distance = 0;
            AverageSpeed = 0;
            SlowestSpeed = 0;
            FreeFlowSpeed = 0;
            IsCurrent = false;
            Incidents = new List<TrafficIncident>();
        }
    }
}
