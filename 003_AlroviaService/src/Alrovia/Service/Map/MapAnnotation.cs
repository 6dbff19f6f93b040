using System;
using System.Device.Location;

namespace Alrovia.Service.Map
{
    /// <summary>
    /// A pin or image shown on the map at a location
    /// </summary>
    public class MapAnnotation
    {
        public MapAnnotation()
        {
            Name = string.Empty;
            Location = new GeoCoordinate();
        }

        public string Name { get; set; }
        public GeoCoordinate Location { get; set; }

        /// <summary>
        /// Image file of the pin
        /// </summary>
        public string Asset { get; set; }

        /// <summary>
        /// Image bytes of the pin, in place of Asset
        /// </summary>
        public byte[] Data { get; set; }

        public MapAnnotationType Type { get; set; }
        public int ZOrder { get; set; }

        /// <summary>
        /// Size in pixels
        /// </summary>
        public int Width { get; set; }
        public int Height { get; set; }

        /// <summary>
        /// The point of the image that stands on the location (0..1 of its width and height, from the bottom left)
        /// </summary>
        public float PivotX { get; set; }
        public float PivotY { get; set; }

        public bool IsClickable { get; set; }

        /// <summary>
        /// Raised with the annotation's name when it is tapped
        /// </summary>
        public EventHandler<string> Click { get; set; }
    }
}
