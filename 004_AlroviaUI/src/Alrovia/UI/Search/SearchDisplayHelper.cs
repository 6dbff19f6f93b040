/*
 * Collects helpers for search screens: XML serialization of a value to and from a string,
 * formatting of gas prices and distances for labels, great-circle distance and bearing between
 * coordinates, and enabling or disabling a page's application bar. BackupAppbarButtonStatus and
 * RestoreAppbarButtonStatus share the two static status lists and are called as a pair. The first
 * records each item's IsEnabled flag in bar order and disables the item, and the second puts the
 * flags back by index. Because the lists are static, only one snapshot exists at a time across all
 * pages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Alrovia.Service.User;

namespace Alrovia.UI.Search
{
    internal class SearchDisplayHelper
    {
        /// <summary>
        /// Feet per meter, used with MI_TO_FEET to turn meters into miles.
        /// </summary>
        private const double METER_TO_FEET = 3.2808398950131;
        private const double MI_TO_FEET = 5280d;
        /// <summary>
        /// Equatorial Earth radius in meters, the WGS84 value, so GetDistance returns meters.
        /// </summary>
        private const double EARTH_RADIUS = 6378137.0;
        public const int BLANKITEM = 4;
        public const string GasId = "50500,49,702,703,704,705";
        private static IList<bool> _buttonStatusList;
        private static IList<bool> _menuStatusList;

        /// <summary>
        /// Returns null for a null value and otherwise the XmlSerializer output for typeof(T),
        /// which requires T to be a public type with a parameterless constructor.
        /// </summary>
        public string Serialize<T>(T value)
        {
            if (value == null)
            {
                return null;
            }

            XmlSerializer serializer = new XmlSerializer(typeof(T));
            var settings = new XmlWriterSettings();
            settings.Indent = true;

            using (StringWriter textWriter = new StringWriter())
            {
                using (XmlWriter xmlWriter = XmlWriter.Create(textWriter, settings))
                {
                    serializer.Serialize(textWriter, value);
                }
                return textWriter.ToString();
            }
        }

        /// <summary>
        /// Null or empty input gives default(T) rather than an exception, while malformed XML makes
        /// XmlSerializer throw InvalidOperationException.
        /// </summary>
        public T Deserialize<T>(string xml)
        {
            if (string.IsNullOrEmpty(xml))
            {
                return default(T);
            }

            XmlSerializer serializer = new XmlSerializer(typeof(T));
            XmlReaderSettings settings = new XmlReaderSettings();
            using (StringReader textReader = new StringReader(xml))
            {
                using (XmlReader xmlReader = XmlReader.Create(textReader, settings))
                {
                    return (T)serializer.Deserialize(xmlReader);
                }
            }
        }

        /// <summary>
        /// Null or empty input is formatted as $0.00. Any other text is parsed by Double.Parse
        /// under the current culture, which throws on non-numeric text. N2 rounds to two places and
        /// adds group separators, so "1234.567" becomes "$1,234.57" under an en-US culture.
        /// </summary>
        public static string FormatGasprice(string gasprice)
        {
            StringBuilder sbPrice = new StringBuilder();
            double price = 0;
            if (gasprice != null
                && gasprice.Length > 0)
            {
                price = Double.Parse(gasprice);
            }

            sbPrice.AppendFormat("${0:N2}", price);
            return sbPrice.ToString();
        }

        /// <summary>
        /// Sets every button and every menu item to isEnable, so the default call disables the
        /// whole bar and passing true enables it. The earlier states are not kept, unlike in
        /// BackupAppbarButtonStatus.
        /// </summary>
        public static  void DisableBaseApplicationbar(PhoneApplicationPage basepage, bool isEnable = false)
        {
            if (null != basepage && null != basepage.ApplicationBar)
            {
                for (int i = 0; i < basepage.ApplicationBar.Buttons.Count; ++i)
                {
                    (basepage.ApplicationBar.Buttons[i] as ApplicationBarIconButton).IsEnabled = isEnable;
                }
                for (int i = 0; i < basepage.ApplicationBar.MenuItems.Count; i++)
                {
                    (basepage.ApplicationBar.MenuItems[i] as ApplicationBarMenuItem).IsEnabled = isEnable;
                }
            }
        }

        /// <summary>
        /// Starts a fresh snapshot on each call and discards any earlier one. Only items of the
        /// expected types are recorded, in bar order, and each recorded item is disabled right
        /// after its state is saved. The page must have a non-null ApplicationBar.
        /// </summary>
        public static void BackupAppbarButtonStatus(PhoneApplicationPage basepage)
        {
            _buttonStatusList = new List<bool>();
            _menuStatusList = new List<bool>();

            ApplicationBarIconButton button;
            foreach (var itembutton in basepage.ApplicationBar.Buttons)
            {
                button = itembutton as ApplicationBarIconButton;
                if (null != button)
                {
                    _buttonStatusList.Add(button.IsEnabled);
                    button.IsEnabled = false;
                }
            }

            ApplicationBarMenuItem menuItem;
            foreach(var itemitem in basepage.ApplicationBar.MenuItems)
            {
                menuItem = itemitem as ApplicationBarMenuItem;
                if (null != menuItem)
                {
                    _menuStatusList.Add(menuItem.IsEnabled);
                    menuItem.IsEnabled = false;
                }
            }
        }

        public static void RestoreAppbarButtonStatus(PhoneApplicationPage basepage)
        {
            // A value of -1 makes i < statusCount false for every index, so when no snapshot
            // exists every item is re-enabled.
            int statusCount = -1;
            if (null != _buttonStatusList)
            {
                statusCount = _buttonStatusList.Count;
            }

            int numberOfButtons = basepage.ApplicationBar.Buttons.Count;
            {
                for (int i = 0; i < numberOfButtons; ++i)
                {
                    bool isEnable = true;
                    // Saved states are matched to items by index. Items past the end of the
                    // snapshot, such as buttons added after the backup, default to enabled.
                    if (i < statusCount)
                    {
                        isEnable = _buttonStatusList[i];
                    }
                    (basepage.ApplicationBar.Buttons[i] as ApplicationBarIconButton).IsEnabled = isEnable;

                }
            }

            if (null != _menuStatusList)
            {
                statusCount = _menuStatusList.Count;
            }

            numberOfButtons = basepage.ApplicationBar.MenuItems.Count;
            {
                for (int i = 0; i < numberOfButtons; ++i)
                {
                    bool isEnable = true;
                    if (i < statusCount)
                    {
                        isEnable = _menuStatusList[i];
                    }
                    (basepage.ApplicationBar.MenuItems[i] as ApplicationBarMenuItem).IsEnabled = isEnable;
                }
            }
        }

        static double Rad(double d)
        {
            return d * Math.PI / 180.0;
        }

        static double Deg(double rad)
        {
            return rad * 180.0 / Math.PI;
        }
        
        /// <summary>
        /// Returns the initial great-circle bearing from the first point to the second in degrees,
        /// clockwise from north, in the -180 to 180 range that Atan2 gives. From (0, 0) to (0, 1),
        /// dLon is one degree in radians, y = sin(dLon) &gt; 0 and x = 0, so Atan2 gives 90, which
        /// is due east. Due west gives -90, not 270.
        /// </summary>
        public static double GetAngle(  double lat1,  double lon1,  double lat2,  double lon2)
        {		
            double dLon = Rad(lon2-lon1);
            double y = Math.Sin(dLon) * Math.Cos(Rad(lat2));
            double x = Math.Cos(Rad(lat1))*Math.Sin(Rad(lat2)) - 
                Math.Sin(Rad(lat1))*Math.Cos(Rad(lat2))*Math.Cos(dLon);
            
            return Deg( Math.Atan2(y, x) );
        }

        /**
              * compute the distance, in meters, between to points, each given as a
              * latitude/longitude pair in decimal format (e.g. -78.45 for X degrees,
              * Y minutes Z seconds W). This method calculates the great-circle distance
              * between two points, ignoring any hills they might walk over, any
              * tall buildings that are in their way.
              * 
              * @param sourceLat   the source point latitude
              * @param sourceLon   the source point longitude
              * @param destinationLat  the destination point latitude
              * @param destinationLon   the destination point longitude
              * @return the distance between two locations
              */
        public static double GetDistance(double sourceLat, double sourceLon, 
            double destinationLat, double destinationLon)
        {
            double lat1 = Rad(sourceLat);
            double lat2 = Rad(destinationLat);
            double lat = lat1 - lat2;
            double lon = Rad(sourceLon) - Rad(destinationLon);
            // Haversine formula: the central angle is 2·asin(√(sin²(Δlat/2) + cos lat1·cos
            // lat2·sin²(Δlon/2))). For two points on the equator one degree of longitude apart,
            // the angle is about 0.017453 rad, and multiplying by EARTH_RADIUS gives about
            // 111319.49 m.
            double distance = 2 * Math.Asin(Math.Sqrt(Math.Pow(
                Math.Sin(lat / 2), 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Pow(Math.Sin(lon / 2), 2)));
            distance *= EARTH_RADIUS;
            // Rounds the result to four decimal places of a meter.
            distance = Math.Round(distance * 10000) / 10000;
            return distance;
        }

        /// <summary>
        /// Expects a distance in meters and picks the unit from the current user's preference. In
        /// metric, anything under 1000 m is shown as truncated whole meters, so 850.7 gives 850
        /// followed by the IDS_M text, and larger distances are shown in kilometers to two places,
        /// so 2500 gives 2.50 with IDS_KM. Any other unit converts meters to feet and then to
        /// miles: 1609.344 m is 5280 ft, shown as 1.00 with IDS_MI.
        /// </summary>
        public static string FormatDistance(double distance)
        {
            StringBuilder sbDistance = new StringBuilder();
            MeasurementUnit unit = User.Current.Preferences.DistanceUnit;

            if (unit == MeasurementUnit.Metric)
            {
                double dis_km = distance / 1000;
                if (dis_km < 1)
                {
                    sbDistance.Append(((int)distance).ToString());
                    sbDistance.Append(StringResource.GetString("IDS_M"));
                }
                else
                {
                    sbDistance.AppendFormat("{0:N2}"+StringResource.GetString("IDS_KM"), dis_km);
                }
            }
            else
            {
                double dis_mi = distance * METER_TO_FEET;
                dis_mi /= MI_TO_FEET;
                sbDistance.AppendFormat("{0:N2}" + StringResource.GetString("IDS_MI"), dis_mi);
            }
            return sbDistance.ToString();
        }
    }
}
