/*
 * Holds one traffic incident as plain settable properties. TrafficSegment keeps a list of them in
 * Incidents.
 */
using System;

namespace Alrovia.Service.Navigation
{
    /// <summary>
    /// A traffic incident on a segment or ahead on the route.
    /// </summary>
    public class TrafficIncident
    {
        public UInt64 IncidentID
        {
            get;
            set;
        }

        public String Description
        {
            get;
            set;
        }

        public IncidentSeverity Severity
        {
            get;
            set;
        }

        public IncidentType Type
        {
            get;
            set;
        }

        public Double DistanceToIncident
        {
            get;
            set;
        }

        /// <summary>
        /// The defaults give a fresh incident id 0, an empty (non-null) Description, Minor
        /// severity, the Accident type and zero distance.
        /// </summary>
        public TrafficIncident()
        {
            IncidentID = 0;
            Description = String.Empty;
            Severity = IncidentSeverity.Minor;
            Type = IncidentType.Accident;
            DistanceToIncident = 0;
        }
    }
}
