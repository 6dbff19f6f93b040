/*
 * Maps a numeric traffic incident type to the path of its list icon, using a fixed table with six
 * entries for types 1 through 6.
 */
using Alrovia.Foundation.Primitives;
using Alrovia.UI.Application;

namespace Alrovia.UI.Navigation
{
    public class TrafficIncidentImage
    {
        public class IncidentTypeInfo
        {
            public int IncidentDetailType
            {
                get;
                set;
            }

            public string IncidentTypeIcon
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Type n sits at index n - 1. GetIncidentTypeImage relies on that order and never reads
        /// IncidentDetailType, so any new entry must keep the sequence contiguous.
        /// </summary>
        IncidentTypeInfo[] severityInfos = new IncidentTypeInfo[]{
            new IncidentTypeInfo{IncidentDetailType= 1, IncidentTypeIcon="/Assets/Images/navIcons/traffic_accident_unfocused.png" },
            new IncidentTypeInfo{IncidentDetailType= 2, IncidentTypeIcon="/Assets/Images/navIcons/traffic_congestion_unfocused.png" },
            new IncidentTypeInfo{IncidentDetailType= 3, IncidentTypeIcon="/Assets/Images/navIcons/traffic_warning_unfocused.png" },
            new IncidentTypeInfo{IncidentDetailType= 4, IncidentTypeIcon="/Assets/Images/navIcons/traffic_construction_unfocused.png" },
            new IncidentTypeInfo{IncidentDetailType= 5, IncidentTypeIcon="/Assets/Images/navIcons/speed_trap_icon_unfocused.png" },
            new IncidentTypeInfo{IncidentDetailType= 6, IncidentTypeIcon="/Assets/Images/navIcons/speed_camera_icon_unfocused.png" }
        };

        public TrafficIncidentImage()
        {
        }

        public string GetIncidentTypeImage(int incidentType)
        {
            // Types outside 1..6, including 0 and negatives, get an empty path instead of an index
            // exception; type 4, for example, reads index 3, the construction icon.
            if (incidentType >= 1 && incidentType <= 6)
            {
                IncidentTypeInfo incidentTypeInfo = severityInfos[incidentType - 1];
                return incidentTypeInfo.IncidentTypeIcon;
            }

            return string.Empty;
        }
    }
}
