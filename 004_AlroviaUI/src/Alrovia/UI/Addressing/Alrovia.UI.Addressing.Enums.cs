using System;

namespace Alrovia.UI.Addressing
{
    /// <summary>
    /// Enum for the page region
    /// </summary>
    public enum AddrDetailPageType
    {
        /// <summary>
        /// Favorite is pinned to 0, so Recent is 1 and Address is 2.
        /// </summary>
        Favorite = 0,
        Recent,
        /// <summary>
        /// refer to Alrovia.UI.Addressing.AddressDetailedPage
        /// </summary>
        Address
    }

    /// <summary>
    /// Type of from page when launch the add address page
    /// </summary>
    public enum FromPageType
    {
        /// <summary>
        /// Origin is pinned to 0 and each later member counts up by one. Inserting a member shifts
        /// the value of every member after it.
        /// </summary>
        Origin = 0,
        Destination,
        Weather,
        OneboxSearch,
        Favorites,
        MainPage,
        Settings,
        Places,
        /// <summary>
        /// Launched from the drive to page.
        /// </summary>
        DriveTo,
        /// <summary>
        /// Launched from a common page: the picker offers the current location.
        /// </summary>
        FromCommon
    }

}
