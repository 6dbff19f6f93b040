/*
 * Holds one shared map coordinate in the static Default, which the suggestion list reads to place
 * nearby searches.
 */
using System.Device.Location;

namespace Alrovia.UI.Search
{
    public class MapCenter
    {
        public static MapCenter Default { get; set; }
        public GeoCoordinate MapCenterLocation { get; set; }

        static MapCenter()
        {
            Default = new MapCenter();
        }

        public MapCenter()
        {
            MapCenterLocation = new GeoCoordinate();
        }
    }
}
