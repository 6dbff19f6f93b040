using System.Collections.Generic;
using System.Linq;

namespace Alrovia.UI.Search
{
    /// <summary>
    /// All well known categories.
    /// </summary>
    public enum WellKnownCategory : int
    {
        /// <summary>
        /// The root category in each search category tree.
        /// </summary>
        WellKnownCategory_Root = -2000,

        /// <summary>
        /// Places category
        /// </summary>
        WellKnownCategory_Places = -1999,

        /// <summary>
        /// Favorites category
        /// </summary>
        WellKnownCategory_Favorites = -1998,

        /// <summary>
        /// Recents category
        /// </summary>
        WellKnownCategory_Recents = -1997,

        /// <summary>
        /// Contacts category
        /// </summary>
        WellKnownCategory_Contacts = -1996,

        /// <summary>
        /// "Home" category
        /// </summary>
        WellKnownCategory_Home = -1995,

        /// <summary>
        /// "Work" category
        /// </summary>
        WellKnownCategory_Work = -1994,

        /// <summary>
        /// "All Airports" category
        /// </summary>
        WellKnownCategory_Airports = -1993,

        /// <summary>
        /// Resume trip category
        /// </summary>
        WellKnownCategory_ResumeTrip = -1992
    }

    /// <summary>
    /// types of error can occur
    /// </summary>
    public enum ErrorType : int
    {
        /// <summary>
        /// Zero is this error, so a default or unset ErrorType reads as no results rather than as
        /// no error.
        /// </summary>
        SearchNoResultError = 0,

        SearchServerError = 1,

        CategoryListError = 2
    }

    /// <summary>
    /// POI detail from type
    /// </summary>
    public enum POIDetailFromType : int
    {
        /// <summary>
        /// Default
        /// </summary>
        Default = 0,
        
        /// <summary>
        /// POI from POI List
        /// </summary>
        POIList = 1,      
        
        /// <summary>
        /// Favorite                                      
        /// </summary>
        Favorite,

        /// <summary>
        /// Recent
        /// </summary>
        Recent,

        /// <summary>
        /// POI Tile
        /// </summary>
        POITile,

        /// <summary>
        /// One Box Search
        /// </summary>
        OneBoxSearch,

        /// <summary>
        /// VBB
        /// </summary>
        VBB,

        /// <summary>
        /// DSR
        /// </summary>
        DSR
    }

    /// <summary>
    /// No member is 0, so default(SearchAlongPageType) names no page type. The values are explicit,
    /// so reordering members keeps each number.
    /// </summary>
    public enum SearchAlongPageType : int
    {

        SearchAlong = 1,


        SearchNearby = 2,


        SearchPlaces = 3
    }
}
