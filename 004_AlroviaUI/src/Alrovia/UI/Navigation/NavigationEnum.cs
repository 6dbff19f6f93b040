using System;
using System.Linq;

namespace Alrovia.UI.Navigation
{
    /// <summary>
    /// Enum represent the navigation operatation, which is from;  
    /// These operations can be used to start navigation.
    /// </summary>
    public enum navigationOperation
    {
        /// <summary>
        /// Regular Routeplanning for navigation,  show route summary rather than drive view;
        /// </summary>
        RoutePlanning = 1,
        
        /// <summary>
        /// Directly go to drive session to navigate to the destination. 
        /// </summary>
        Dynamicnavigation,

        /// <summary>
        /// Routeplanning for offline static directions.
        /// </summary>
        StaticDirections,

    }

    /// <summary>
    /// No member has value 0 or 4, so default(NavigationRouteStyle) and a cast from 4 give unnamed
    /// values; Enum.IsDefined tells them apart.
    /// </summary>
    public enum NavigationRouteStyle
    {
        Fastest = 1,
        Shortest = 2,
        AvoidHighWay = 3,
        Pedestrian = 5
    }
}
