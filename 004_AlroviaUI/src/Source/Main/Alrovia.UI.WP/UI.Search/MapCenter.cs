using System.Device.Location;

namespace Alrovia.UI.Search
{
    public class MapCenter
    {
        public static MapCenter Default { get; set; }
        public GeoCoordinate MapCenterLocation { get; set; }

        public MapCenter()
        {
            MapCenterLocation = new GeoCoordinate();
        }
    }
}
