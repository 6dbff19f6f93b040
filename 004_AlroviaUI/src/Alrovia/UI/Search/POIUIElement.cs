/*
 * Holds fixed layout sizes for the search pages and the item types bound by the POI result list.
 * POIListItem defaults to a content row 114 pixels high and as wide as the screen, so blank filler
 * rows must clear IsContentItem themselves.
 */
using System;
using Microsoft.Phone.Controls;
using Microsoft.Phone;
using System.Windows;

namespace Alrovia.UI.Search
{
    /// <summary>
    /// Pixel sizes; POIMainInfoViewModel subtracts four of them from the screen height to size its
    /// content.
    /// </summary>
    public class SearchUIElement
    {
        public const int GAP = 50;
        public const int MAPHEIGHT = 108;
        public const int ADDRESSINFOHEIGHT = 75;
        public const int PIVOTHEADERHEIGHT = 130;
        public const int APPLICATIONBARHEIGHT = 70;
        public const int BUTTONGRIDHEIGHT = 120;
        public const int POILISTITEMHEIGHT = 114;
        public const int YELPICONWIDTH = 80;

    }

    public class POIPinInfo
    {
        public string PinImgSource { get; set; }

        public string Index { get; set; }
    }

    public class POIListItem
    {
        public Alrovia.Foundation.Primitives.POI POI { get; set; }

        public string Name { get; set; }

        public double ItemHeight { get; set; }

        public bool IsSponsor { get; set; }

        public string OpenImageSource { get; set; }

        public string Address { get; set; }

        public double ItemWidth { get; set; }

        public string SponsoredIocn { get; set; }

        public string SubInfo { get; set; }

        public string Number { get; set; }

        public string ItemBackground { get; set; }

        public string RightArrowImg { get; set; }

        public string ShortMessage { get; set; }

        public bool IsContentItem { get; set; }

        /// <summary>
        /// IsContentItem defaults to true, and RemoveBlankItems treats items where it is false as
        /// removable filler.
        /// </summary>
        public POIListItem()
        {
            IsContentItem = true;
            ItemHeight = SearchUIElement.POILISTITEMHEIGHT;
            ItemWidth = System.Windows.Application.Current.Host.Content.ActualWidth;
        }
    }
}
