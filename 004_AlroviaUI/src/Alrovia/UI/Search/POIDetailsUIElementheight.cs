namespace Alrovia.UI.Search
{
    /// <summary>
    /// Class POIDetailsUIElementheight.
    /// </summary>
    public class POIDetailsUIElementheight
    {
        /// <summary>
        /// The gap.
        /// </summary>
        public const int GAP = 50;

        /// <summary>
        /// The map height.
        /// </summary>
        public const int MAPHEIGHT = 108;

        /// <summary>
        /// The address info height.
        /// </summary>
        public const int ADDRESSINFOHEIGHT = 75;

        /// <summary>
        /// The pivot header height.
        /// </summary>
        public const int PIVOTHEADERHEIGHT = 130;

        /// <summary>
        /// The application bar height.
        /// </summary>
        public const int APPLICATIONBARHEIGHT = 70;

        /// <summary>
        /// The button grid height.
        /// </summary>
        public const int BUTTONGRIDHEIGHT = 120;

        /// <summary>
        /// The poi list item height.
        /// </summary>
        public const int POILISTITEMHEIGHT = 114;

        /// <summary>
        /// The YELPICONWIDTH
        /// </summary>
        public const int YELPICONWIDTH = 80;

        /// <summary>
        /// The advisor icon width.
        /// </summary>
        public const int ADVISORICONWIDTH = 150;
    }
}
