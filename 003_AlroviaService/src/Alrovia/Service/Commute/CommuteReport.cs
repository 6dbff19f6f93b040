/*
 * Holds the data types for commute results: WeeklyFrequency records which days an alert runs, and
 * CommuteReport carries one traffic summary that CommuteHelper builds from a server response.
 */
using System;
using System.Collections.Generic;

using Alrovia.Foundation.Primitives;
using Alrovia.Service.Navigation;

namespace Alrovia.Service.Commute
{
    public class WeeklyFrequency
    {
        public Boolean Monday
        {
            get;
            set;
        }

        public Boolean Tuesday
        {
            get;
            set;
        }

        public Boolean Wednesday
        {
            get;
            set;
        }

        public Boolean Thursday
        {
            get;
            set;
        }

        public Boolean Friday
        {
            get;
            set;
        }

        public Boolean Saturday
        {
            get;
            set;
        }

        public Boolean Sunday
        {
            get;
            set;
        }

        /// <summary>
        /// IsDaily, IsWeekdays and IsWeekends are stored separately, not computed from the day
        /// flags. Only the alerts response parser sets them, from the exact day pattern, and
        /// changing a day flag later does not update them.
        /// </summary>
        public Boolean IsDaily
        {
            get;
            set;
        }

        public Boolean IsWeekdays
        {
            get;
            set;
        }

        public Boolean IsWeekends
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the default object string, which is the type name.
        /// </summary>
        public override string ToString()
        {
            return base.ToString();
        }
    }

    public class CommuteReport
    {
        public POI Origination
        {
            get;
            set;
        }

        public POI Destination
        {
            get;
            set;
        }

        public TimeSpan TrafficDelay
        {
            get;
            set;
        }

        public TimeSpan TravelTime
        {
            get;
            set;
        }

        public Int32 IncidentCount
        {
            get;
            set;
        }

        public IList<TrafficSegment> Traffics
        {
            get;
            set;
        }

        /// <summary>
        /// Starts with zero times, no stops and an empty Traffics list, so the response parser can
        /// add segments directly.
        /// </summary>
        public CommuteReport()
        {
            Origination = null;
            Destination = null;

            TrafficDelay = TimeSpan.Zero;
            TravelTime = TimeSpan.Zero;

            IncidentCount = 0;

            Traffics = new List<TrafficSegment>();
        }

    }
}
