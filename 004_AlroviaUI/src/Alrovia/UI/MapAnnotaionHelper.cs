/*
 * Builds map annotations for route origin, destination and POI pins. Origin and destination use
 * PNG assets whose fixed dimensions are scaled by the device's logical DPI ratio. The POI pin
 * takes its data and size from a shared POIPins instance that is created on first use. All three
 * share z-order 1, the global type and the same pivot.
 */
namespace Alrovia.UI
{
    using Alrovia.Foundation.Device;
    using Alrovia.Service.Map;
    using Alrovia.UI.Application;
    using Alrovia.UI.Controls;

    /// <summary>
    /// MapAnnotaionHelper
    /// </summary>
    public class MapAnnotaionHelper
    {
        /// <summary>
        /// pin with arrow - origin
        /// </summary>
        public const string NAME_ORIGIN = "origin";

        /// <summary>
        /// pin with arrow -  destination
        /// </summary>
        public const string NAME_DESTINATION = "destination";

        /// <summary>
        /// pin with icon - poi
        /// </summary>
        public const string NAME_POI_UNFOCUSED = "poi.unfocused";

        /// <summary>
        /// create origination    -  result => origin.png
        /// </summary>
        /// <returns>create origination    -  result => origin.png</returns>
        public static MapAnnotation CreateOriginationAnnotation()
        {
            // Size is 38 by 52 scaled and then truncated by the int cast: at ratio 1.5 it is 57 by
            // 78, and at 1.25 it is 47 by 65.
            MapAnnotation origination = new MapAnnotation()
            {
                Asset = "origin.png",
                Name = MapAnnotaionHelper.NAME_ORIGIN,
                ZOrder = 1,
                Type = MapAnnotationType.Global,
                PivotX = 0.5f,
                PivotY = 0f,
                Width = (int)(38 * DeviceInformation.LogicDpiRatio),
                Height = (int)(52 * DeviceInformation.LogicDpiRatio)
            };

            return origination;
        }

        /// <summary>
        /// create destination     -  result => destination.png
        /// </summary>
        /// <returns>create destination     -  result => destination.png</returns>
        public static MapAnnotation CreateDestinationAnnotation()
        {
            // Same geometry as the origin pin; only the asset and name differ.
            MapAnnotation destination = new MapAnnotation()
            {
                Asset = "destination.png",
                Name = MapAnnotaionHelper.NAME_DESTINATION,
                ZOrder = 1,
                Type = MapAnnotationType.Global,
                PivotX = 0.5f,
                PivotY = 0f,
                Width = (int)(38 * DeviceInformation.LogicDpiRatio),
                Height = (int)(52 * DeviceInformation.LogicDpiRatio)
            };

            return destination;
        }

        /// <summary>
        /// create poi annotation.
        /// </summary>
        /// <param name="isFocused">indicate whether poi is focused <seealso cref="POIPins"/></param>
        /// <returns>poi annotation</returns>
        public static MapAnnotation CreatePOIAnnotation(bool isFocused)
        {
            // The shared POIPins is created on first use so its pin and actual size can be read
            // below.
            if (POIPins.Default == null)
            {
                POIPins.Default = new POIPins();
            }

            // Width and height come from the POIPins actual size rather than a DPI-scaled
            // constant.
            MapAnnotation poiPin = new MapAnnotation()
            {
                Data = POIPins.Default.GetPin(string.Empty, isFocused),
                Name = MapAnnotaionHelper.NAME_POI_UNFOCUSED,
                ZOrder = 1,
                PivotX = 0.5f,
                PivotY = 0f,
                Type = MapAnnotationType.Global,
                Width = POIPins.Default.ActualWidth,
                Height = POIPins.Default.ActualHeight
            };

            return poiPin;
        }
    }
}
