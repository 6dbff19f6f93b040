/*
 * Central table of image asset paths, held as compile-time string constants and grouped by
 * feature: turn and navigation icons, traffic alerts, app bar buttons and search-result images.
 * Some entries are complete paths from the application root. Others are only a folder, a file-name
 * prefix or a name fragment without an extension, and these form a usable path only when joined
 * with their folder, a stem and ImageSuffix. For example, NavIconPath + LaneAssistIconPrefix +
 * LaneAssistIconLeft + LaneAssistFocused + ImageSuffix gives
 * /Assets/Images/navIcons/nav_lane_assist_left_turn_focused.png.
 */
namespace Alrovia.UI
{
	/// <summary>
	/// Every member is const, so its value is copied into each assembly that references it at
	/// compile time; after changing a path, rebuild those assemblies or they keep the old string.
	/// </summary>
	public class AssetUri
	{
        /// <summary>
        /// Folder only; TurnIconPrefix begins with a slash, so joining the two needs no extra
        /// separator, but the turn-specific part of the name and ImageSuffix must still be
        /// appended.
        /// </summary>
        public const string TurnIconPath = @"/Assets/Images/turnIcons";
        public const string TurnIconPrefix = @"/alrovia_icon_";

        public const string NavIconPath = @"/Assets/Images/navIcons";
		/// <summary>
		/// Stem for lane-guidance images; one of the five direction fragments below follows it,
		/// then one of the focus fragments, then ImageSuffix.
		/// </summary>
		public const string LaneAssistIconPrefix = @"/nav_lane_assist_";
		public const string LaneAssistIconAhead = "ahead";
		public const string LaneAssistIconLeft = "left_turn";
		public const string LaneAssistIconHardLeft = "u_turn_left";
		public const string LaneAssistIconRight = "right_turn";
		public const string LaneAssistIconHardRight = "u_turn_right";
		/// <summary>
		/// Focus fragments carry no slash and no extension; they go between the direction fragment
		/// and ImageSuffix.
		/// </summary>
		public const string LaneAssistFocused = "_focused";
		public const string LaneAssistUnfocused = "_unfocused";
		/// <summary>
		/// Vehicle-marker stem; with VehiclePosition2D and ImageSuffix it gives
		/// /nav_compass_2D.png, which still needs a folder in front.
		/// </summary>
		public const string VehiclePositionPrefix = @"/nav_compass_";
		public const string VehiclePosition2D = "2D";

		/// <summary>
		/// Small traffic-alert markers in three severities, each as an Empty and a filled variant;
		/// like the other entries down to TrafficTypeIncident, they lack the .png extension.
		/// </summary>
		public const string TrafficAlertEmptyMinor = @"/traffic_alert_small_yellow_empty_icon_unfocused";
		public const string TrafficAlertEmptyMedium = @"/traffic_alert_small_orange_empty_icon_unfocused";
		public const string TrafficAlertEmptyMajor = @"/traffic_alert_small_red_empty_icon_unfocused";
		public const string TrafficAlertMinor = @"/traffic_alert_small_yellow_icon_unfocused";
		public const string TrafficAlertMedium = @"/traffic_alert_small_orange_icon_unfocused";
		public const string TrafficAlertMajor = @"/traffic_alert_small_red_icon_unfocused";
		
		/// <summary>
		/// Large counterparts of the six entries above, differing only by the missing small_
		/// segment in the file name.
		/// </summary>
		public const string TrafficAlertEmptyMinor_Large = @"/traffic_alert_yellow_empty_icon_unfocused";
		public const string TrafficAlertEmptyMedium_Large = @"/traffic_alert_orange_empty_icon_unfocused";
		public const string TrafficAlertEmptyMajor_Large = @"/traffic_alert_red_empty_icon_unfocused";
		public const string TrafficAlertMinor_Large = @"/traffic_alert_yellow_icon_unfocused";
		public const string TrafficAlertMedium_Large = @"/traffic_alert_orange_icon_unfocused";
        public const string TrafficAlertMajor_Large = @"/traffic_alert_red_icon_unfocused";
        public const string TrafficTypeSpeedCamera = @"/speed_camera_icon_unfocused";
        public const string TrafficTypeSpeedTrap = @"/speed_trap_icon_unfocused";
        public const string TrafficTypeAccident = @"/traffic_accident_unfocused";
        public const string TrafficTypeCongestion = @"/traffic_congestion_unfocused";
        public const string TrafficTypeConstruction = @"/traffic_construction_unfocused";
        public const string TrafficTypeIncident = @"/traffic_warning_unfocused";
        /// <summary>
        /// These names already include .png, so appending ImageSuffix would double the extension;
        /// they still need a folder in front.
        /// </summary>
        public const string NavAddToFavorite = @"/nav_favorites_add_icon_unfocused.png";
        public const string NavDeleteFromFavorite = @"/nav_favorites_remove_icon_focused.png";
        public const string TrafficAlertUnfocused = @"/nav_traffic_alert_unfocused.png";
        public const string TrafficSummaryUnfocused = @"/nav_traffic_unfocused.png";
        public const string TrafficSpeedBar = @"/traffic_color_bar.png";
        public const string IncidentSpeaker = @"/traffic_summary_sound_icon_unfocused.png";
	    public const string TrafficSlider =@"/traffic_slider.png";


        public const string SpeedLimitImage = "/limit-button.png";
        public const string OverSpeedImage = "/limit-button-red.png";
		
		/// <summary>
		/// Folder for the next five entries, which are file names that already carry their
		/// extension.
		/// </summary>
		public const string AppBarIconsPath = @"/Assets/Images/appbarIcons";
		public const string MicrophoneIcon = @"/microphone.rest.png";
		public const string DynamicNavigationIcon = @"/driveto_car.png";
		public const string StaticDirectionIcon = @"/navigation.png";
		public const string SearchAlongIcon = @"/search_along.png";
		public const string ExitIcon = @"/close.rest.png";
        /// <summary>
        /// Extension for the extension-less fragments above.
        /// </summary>
        public const string ImageSuffix = ".png";
        public const string ImageTurnIconOrigin = @"/small_icon_origin.png";
        public const string ImageNavIconCurrentSeg = "/nav_current_segment_icon_unfocused.png";


        /// <summary>
        /// Unlike the entries above, these are complete paths from the application root and need no
        /// prefix or suffix.
        /// </summary>
        public const string OPEN_IMAGE = @"/Assets/Images/searchIcons/open.png";
        public const string CLOSE_IMAGE = @"/Assets/Images/searchIcons/closed.png";
        public const string RED_STAR = @"/Assets/Images/SearchIcons/yelp_star_red.png";
        public const string GRAY_STAR = @"/Assets/Images/SearchIcons/yelp_star_grey.png";
        public const string YELP_ICON = @"/Assets/Images/SearchIcons/yelp_icon.png";
        public const string TRIP_ADVISOR_ICON = @"/Assets/Images/SearchIcons/trip_advisor_icon.png";
        public const string TRIP_ADVISOR_FOCUS_ICON = @"/Assets/Images/SearchIcons/trip_advisor_star_focused.png";
        public const string TRIP_ADVISOR_UNFOCUS_ICON = @"/Assets/Images/SearchIcons/trip_advisor_star_unfocused.png";
        public const string RECENT_ICON = @"/Assets/Images/searchIcons/list_recent.png";
        public const string FAV_ICON = @"/Assets/Images/searchIcons/list_favorite.png";
        public const string POI_ICON =@"/Assets/Images/searchIcons/list_pin.png";
        public const string HOME_ICON = @"/Assets/Images/acicons/ac_home.png";
        public const string WORK_ICON = @"/Assets/Images/acicons/ac_work.png";
        public const string AIRPORT_ICON = @"/Assets/Images/acicons/ac_fav_airports.png";
        public const string CONTACTS_ICON = @"/Assets/Images/acicons/ac_fav_contacts.png";
        public const string SOLID_SMALL_STAR = @"/Assets/Images/searchIcons/small_star_grey.png";
        public const string REDROUNDICON = @"/Assets/Images/searchIcons/search_results_number_icon.png";
        public const string RIGHTARROWICON = @"/Assets/Images/right-arrow.png";

        public const string NEXT_ARROW_UNABLE_IMG = @"/Assets/Images/SearchIcons/next_arrow_unable.png";
        public const string NEXT_ARROW_EBANLE_IMAGE = @"/Assets/Images/SearchIcons/next_arrow_unfocused.png";
        public const string PRE_ARROW_UNABLE_IMAGE = @"/Assets/Images/SearchIcons/previous_arrow_unfocused.png";
        public const string PRE_ARROW_ENABLE_IMAGE = @"/Assets/Images/SearchIcons/previous_arrow_unable.png";

        public const string ADD_FAV = @"/Assets/Images/searchIcons/favorites_add.png";
        public const string REMOVE_FAV = @"/Assets/Images/searchIcons/favorites_remove.png";

        /// <summary>
        /// Full paths to logo images for search result sources.
        /// </summary>
        public const string AD_YELP = @"/Assets/Images/searchIcons/yelp.png";
        public const string AD_ALROVIA = "/Assets/Images/searchIcons/alrovia.png";
        public const string AD_SCOUT = @"/Assets/Images/searchIcons/scout.png";
        public const string AD_GROUPON = @"/Assets/Images/searchIcons/groupon.png";
	}
}
