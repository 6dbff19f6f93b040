namespace Alrovia.UI.Search
{
    /// <summary>
    /// Class ADProviderName.
    /// </summary>
    public class ADProviderName
    {
        /// <summary>
        /// The att provider tag.
        /// </summary>
        public const string ATT = "TN";

        /// <summary>
        /// The scout cs provider tag.
        /// </summary>
        public const string SCOUT_CS = "SCOUT CS";

        /// <summary>
        /// The atti provider tag.
        /// </summary>
        public const string ATTI = "ATTI";

        /// <summary>
        /// The groupon provider tag.
        /// </summary>
        public const string GROUPON = "GROUPON";
    }

    /// <summary>
    /// Class SearchImageSource.
    /// </summary>
    public class SearchImageSource
    {
        /// <summary>
        /// The open image source.
        /// </summary>
        public const string OPEN_IMAGE = "/Assets/Images/searchIcons/open.png";

        /// <summary>
        /// The close image source.
        /// </summary>
        public const string CLOSE_IMAGE = "/Assets/Images/searchIcons/closed.png";

        /// <summary>
        /// The red star image source.
        /// </summary>
        public const string RED_STAR = "/Assets/Images/SearchIcons/yelp_star_red.png";

        /// <summary>
        /// The half star image source.
        /// </summary>
        public const string HALF_STAR = "/Assets/Images/SearchIcons/yelp_star_half.png";

        /// <summary>
        /// The gray star image source.
        /// </summary>
        public const string GRAY_STAR = "/Assets/Images/SearchIcons/yelp_star_grey.png";

        /// <summary>
        /// The yelp icon image source.
        /// </summary>
        public const string YELP_ICON = "/Assets/Images/SearchIcons/yelp_icon.png";

        /// <summary>
        /// The trip advisor icon image source.
        /// </summary>
        public const string TRIP_ADVISOR_ICON = "/Assets/Images/SearchIcons/trip_advisor_icon.png";

        /// <summary>
        /// The trip advisor focused star image source.
        /// </summary>
        public const string TRIP_ADVISOR_FOCUS_ICON = "/Assets/Images/SearchIcons/trip_advisor_star_focused.png";

        /// <summary>
        /// The trip advisor unfocused star image source.
        /// </summary>
        public const string TRIP_ADVISOR_UNFOCUS_ICON = "/Assets/Images/SearchIcons/trip_advisor_star_unfocused.png";

        /// <summary>
        /// The trip advisor half star image source.
        /// </summary>
        public const string TRIP_ADVISOR_HALF_ICON = "/Assets/Images/SearchIcons/trip_advisor_star_half.png";

        /// <summary>
        /// The recent icon image source.
        /// </summary>
        public const string RECENT_ICON = "/Assets/Images/searchIcons/list_recent.png";

        /// <summary>
        /// The favorite icon image source.
        /// </summary>
        public const string FAV_ICON = "/Assets/Images/searchIcons/list_favorite.png";

        /// <summary>
        /// The poi icon image source.
        /// </summary>
        public const string POI_ICON = "/Assets/Images/searchIcons/list_pin.png";

        /// <summary>
        /// The home icon image source.
        /// </summary>
        public const string HOME_ICON = "/Assets/Images/acicons/ac_home.png";

        /// <summary>
        /// The work icon image source.
        /// </summary>
        public const string WORK_ICON = "/Assets/Images/acicons/ac_work.png";

        /// <summary>
        /// The airport icon image source.
        /// </summary>
        public const string AIRPORT_ICON = "/Assets/Images/acicons/ac_fav_airports.png";

        /// <summary>
        /// The contact icon image source.
        /// </summary>
        public const string CONTACTS_ICON = "/Assets/Images/acicons/ac_fav_contacts.png";

        /// <summary>
        /// The solid small star image path.
        /// </summary>
        public const string SOLID_SMALL_STAR = "/Assets/Images/searchIcons/small_star_grey.png";

        /// <summary>
        /// The red round result count icon.
        /// </summary>
        public const string REDROUNDICON = "/Assets/Images/searchIcons/search_results_number_icon.png";

        /// <summary>
        /// The right arrow path.
        /// </summary>
        public const string RIGHTARROWICON = "/Assets/Images/right-arrow.png";

        /// <summary>
        /// The next arrow unable image.
        /// </summary>
        public const string NEXT_ARROW_UNABLE_IMG = "/Assets/Images/SearchIcons/next_arrow_unable.png";

        /// <summary>
        /// The next arrow enable image.
        /// </summary>
        public const string NEXT_ARROW_EBANLE_IMAGE = "/Assets/Images/SearchIcons/next_arrow_unfocused.png";

        /// <summary>
        /// The previous arrow unable image.
        /// </summary>
        public const string PRE_ARROW_UNABLE_IMAGE = "/Assets/Images/SearchIcons/previous_arrow_unfocused.png";

        /// <summary>
        /// The previous arrow enable image.
        /// </summary>
        public const string PRE_ARROW_ENABLE_IMAGE = "/Assets/Images/SearchIcons/previous_arrow_unable.png";

        /// <summary>
        /// The add favorite path.
        /// </summary>
        public const string ADD_FAV = "/Assets/Images/searchIcons/favorites_add.png";

        /// <summary>
        /// The remove favorite path.
        /// </summary>
        public const string REMOVE_FAV = "/Assets/Images/searchIcons/favorites_remove.png";

        /// <summary>
        /// The edit favorite path.
        /// </summary>
        public const string EDIT_FAV = "/Assets/Images/searchIcons/favorite_edit.png";

        /// <summary>
        /// The remove recent image source.
        /// </summary>
        public const string REMOVE_RECENT = "/Assets/Images/acicons/ac_delete.png";

        /// <summary>
        /// The yelp ad image source.
        /// </summary>
        public const string AD_YELP = "/Assets/Images/searchIcons/yelp.png";

        /// <summary>
        /// The alrovia ad image source.
        /// </summary>
        public const string AD_ALROVIA = "/Assets/Images/searchIcons/alrovia.png";

        /// <summary>
        /// The scout ad image source.
        /// </summary>
        public const string AD_SCOUT = "/Assets/Images/searchIcons/scout.png";

        /// <summary>
        /// The groupon ad image source.
        /// </summary>
        public const string AD_GROUPON = "/Assets/Images/searchIcons/groupon.png";
    }
}
