/*
 * Turns raw navigation values into display text, colors and asset paths for the navigation UI.
 * Every method is static and keeps no state, reading only its arguments, localized strings from
 * StringResource and, for the arrival time, the local clock. Distances arrive in meters and are
 * shown in feet or miles, or in meters or kilometers. Durations arrive as seconds and become
 * hours-and-minutes text or a 12-hour clock time. Speeds are rescaled by fixed-point
 * multiplication, and turn types map to icon file names and destination labels, with the nested
 * constant classes supplying the thresholds and ratios these conversions share.
 */
using System;
using System.Windows.Media;
using Alrovia.Service.Navigation;

namespace Alrovia.UI.Navigation
{
    /// <summary>
    /// Holds no instance state; callers use its static members and constants directly.
    /// </summary>
    public class NavigationDisplayHelper
    {
        #region metric convert

        /// <summary>
        /// boundary value setting
        /// </summary>
        private class BoundaryValue
        {
            /// <summary>
            /// BoundaryValue when convert 'meter' to 'mile'.
            /// </summary>
            public const double MileToFeet = 0.1;

            /// <summary>
            /// BoundaryValue when convert 'meter' to 'kilometer'.
            /// </summary>
            public const double KilometerToMeter = 0.5;
        }

        /// <summary>
        /// ratio of metric conversion
        /// </summary>
        private class DistanceUnitExchange
        {
            /// <summary>
            /// Miles per meter, so multiplying a meter count by it gives miles, e.g. 1609.344 m
            /// gives about 1.0.
            /// </summary>
            public const double RatioMeterToMile = 0.000621371192;
            public const double RatioMeterToKiloMeter = 0.001;

            /// <summary>
            /// Feet per mile, applied only after the mile value has fallen under the 0.1 mile
            /// boundary.
            /// </summary>
            public const double RatioMileToFeet = 5280;
        }

        /// <summary>
        /// Convert meter to displayed distance.
        /// </summary>
        /// <param name="isUnitFeet">unit: IsUnitFeet or IsUnitKM</param>
        /// <param name="meters">meter.</param>
        /// <param name="displayDistance">output displayed distance</param>
        /// <param name="displayUnit">output displayed unit</param>
        public static void ConvertMeterToDisplayDistance(bool isUnitFeet, double meters, out string displayDistance, out string displayUnit)
        {
            // Holds the distance in the larger unit (miles or kilometers); each branch returns as
            // soon as both outputs are set.
            double distanceIn;
            if (isUnitFeet)
            {
                distanceIn = meters * DistanceUnitExchange.RatioMeterToMile;
                // Below 0.1 miles the value is shown in whole feet instead, e.g. 100 m gives
                // 0.0621 mi, then 328 after F0 rounding, labeled with IDS_FEET.
                if (distanceIn < BoundaryValue.MileToFeet)
                {
                    double distanceInFeet = distanceIn * DistanceUnitExchange.RatioMileToFeet;
                    displayDistance = string.Format("{0:F0}", distanceInFeet);
                    displayUnit = StringResource.GetString("IDS_FEET");
                    return;
                }

                // Under 20 the value keeps one rounded decimal; from 20 up it is floored to a
                // whole number, so 19.96 shows "20.0" while 20.7 shows "20".
                if (distanceIn < 20)
                {
                    displayDistance = string.Format("{0:F1}", distanceIn);
                }
                else
                {
                    distanceIn = Math.Floor(distanceIn);
                    displayDistance = string.Format("{0:F0}", distanceIn);
                }

                displayUnit = StringResource.GetString("IDS_MI");
                return;
            }

            distanceIn = meters * DistanceUnitExchange.RatioMeterToKiloMeter;
            // Under 0.5 km the original meters are shown as a whole number, e.g. 499 m shows "499"
            // with the meter label, while 1234 m falls through and shows "1.2" with the kilometer
            // label.
            if (distanceIn < BoundaryValue.KilometerToMeter)
            {
                displayDistance = string.Format("{0:F0}", meters);
                displayUnit = StringResource.GetString("IDS_M");
                return;
            }

            if (distanceIn < 20)
            {
                displayDistance = string.Format("{0:F1}", distanceIn);
            }
            else
            {
                // Same floor as the mile branch: 25600 m gives 25.6 km, shown as "25".
                distanceIn = Math.Floor(distanceIn);
                displayDistance = string.Format("{0:F0}", distanceIn);
            }

            displayUnit = StringResource.GetString("IDS_KM");
        }

        #endregion

        #region On My Way convert

        public class MetersToDestination { public const int MinDistance = 20; }

        #endregion

        #region summary time convert
        public class TimeUnitExchange
        {
            /// <summary>
            /// TimeSpan counts 100-nanosecond ticks, so ten million ticks make one second; both
            /// time methods treat their input as seconds through this factor.
            /// </summary>
            public const int RatioSecondsToTicks = 10000000;

        }

        /// <summary>
        /// Formats a duration in seconds as total hours, with days folded in, followed by minutes;
        /// seconds are dropped. For 90061 seconds (1 day 1 h 1 min 1 s) it returns "25" + IDS_HOURS
        /// + " " + "1" + IDS_MIN.
        /// </summary>
        public static string CalculateSummaryTime(long summaryTime)
        {
            int daysCopy = 0;
            int minutesCopy = 0;
            string summaryTimeString = string.Empty;

            TimeSpan sumTimeSpan = new TimeSpan((long) (summaryTime * (long) TimeUnitExchange.RatioSecondsToTicks));
            // Despite its name, daysCopy collects total hours: the TimeSpan hour field plus 24 for
            // each whole day.
            daysCopy = sumTimeSpan.Hours;
            if (sumTimeSpan.Days > 0)
            {
                daysCopy = daysCopy + sumTimeSpan.Days*24;
            }

            // Zero hours adds no hour part, so durations under an hour show minutes only.
            if (daysCopy == 1)
            {
                summaryTimeString = string.Format("{0:F0}", daysCopy) + StringResource.GetString("IDS_HOUR");
            }
            else if (daysCopy > 1)
            {
                summaryTimeString = string.Format("{0:F0}", daysCopy) + StringResource.GetString("IDS_HOURS");
            }

            // The separating space is added only when an hour part exists.
            if (summaryTimeString.Length > 0)
            {
                summaryTimeString = summaryTimeString + " ";
            }

            minutesCopy = sumTimeSpan.Minutes;
            // Only exactly 1 minute uses the singular label; 0 minutes uses the plural, so a
            // duration under a minute returns "0" + IDS_MINS.
            if (sumTimeSpan.Minutes == 1)
            {
                summaryTimeString = summaryTimeString + string.Format("{0:F0}", minutesCopy) +
                                    StringResource.GetString("IDS_MIN");
            }
            else
            {
                summaryTimeString = summaryTimeString + string.Format("{0:F0}", minutesCopy) +
                                    StringResource.GetString("IDS_MINS");
            }

            return summaryTimeString;
        }

        #endregion

        #region Summary color convert

        /// <summary>
        /// Get the color used by nav summary time & distance text via the ratio of legalspeed to legalspeedfree.
        /// Return gray if cannot judge the color. 
        /// </summary>
        /// <param name="legalSpeed">legal speed.</param>
        /// <param name="legalFreeSpeed">free legal speed.</param>
        public static SolidColorBrush GetBackgroundColorViaSpeed(float legalSpeed, float legalFreeSpeed)
        {
            SolidColorBrush colorBrush;
            // A non-positive legal speed returns gray before any division is attempted.
            if (legalSpeed <= 0)
            {
                colorBrush = new SolidColorBrush(Color.FromArgb(255,187,185,184)); //gray
                return colorBrush;
            }

            // The free speed is split into quarters with integer truncation, and the legal speed
            // is divided by one quarter to pick a band. With a free speed of 60 the quarter is 15:
            // legal 10 gives 0 (red), 20 gives 1 (orange), 35 gives 2 (yellow) and 45 or more
            // gives 3 or above (green).
            int ratio = (int)(legalFreeSpeed / 4);
            int colorIndex = -1;
            // A free speed under 4 truncates the quarter to 0; the division is skipped and the
            // index stays -1, which lands in the green default.
            if (ratio != 0)
            {
                colorIndex = (int)(legalSpeed / ratio);
            }

            switch (colorIndex)
            {
                case 0: //red
                    colorBrush = new SolidColorBrush(Color.FromArgb(255,205,37,50)); 
                    break;
                case 1: //orange
                    colorBrush = new SolidColorBrush(Color.FromArgb(255,253,115,0));
                    break;
                case 2: //yellow
                    colorBrush = new SolidColorBrush(Color.FromArgb(255,230,204,2));
                    break;
                default: //green
                    colorBrush = new SolidColorBrush(Color.FromArgb(255,0,153,0));
                    break;
            }

            return colorBrush;
        }

        #endregion
        #region convert dm6 speed to display speed
        /// <summary>
        /// dm6 speed convert to miles per hour or kilometers per hour
        /// </summary>
        /// <param name="speed">the speed sent by dm6</param>
        /// <param name="isMPH">the unit of the dm6 speed</param>
        /// <param name="needShowUnit">whether units need show</param>
        public static string ConvertDM6SpeedToDisplaySpeed(int speed, bool isMPH, bool needShowUnit = false)
        {
            // Speed is scaled in fixed point: multiplied by the ratio for the unit, then shifted
            // right 15 bits, which divides by 32768 and drops the fraction. For speed 100 in
            // kilometers, 100 × 12976 = 1297600, shifted gives 39; in miles, 100 × 8064 = 806400
            // gives 24.
            int[] conversionRatios = { 12976, 8064 };
            string[] speedUnits = { StringResource.GetString("IDS_KPH"), StringResource.GetString("IDS_MPH") };
            // The unit flag indexes both arrays, so index 0 pairs the first ratio with IDS_KPH and
            // index 1 pairs the second with IDS_MPH.
            int type = isMPH ? 1 : 0;
            speed = speed * conversionRatios[type];
            speed = speed >> 15;
            if (!needShowUnit)
            {
                return speed.ToString();
            }
            return speed + " " + speedUnits[type];
        }
        #endregion

        # region date convert
        /// <summary>
        /// Calculate the time for ETA.
        /// </summary>
        /// <param name="etaTime">summary time.</param>
        /// <param name="displayTime">output displayed time.</param>
        /// <param name="displayUnit">output displayed unit. AM/PM</param>
        public static void CalculateETA(double etaTime, ref string displayTime, ref string displayUnit)
        {
            // The double is truncated to whole seconds before scaling; only the hour and minute
            // fields are used afterwards, so whole days and leftover seconds in the remaining time
            // are ignored.
            TimeSpan ts = new TimeSpan((long)etaTime * TimeUnitExchange.RatioSecondsToTicks);
            int result = ts.Hours;
            int minutesCopy = ts.Minutes;
            // The current local hour and minute are added to the remaining time to form the
            // arrival clock time.
            int hourSystem = DateTime.Now.Hour;
            int minutesSystem = DateTime.Now.Minute;
            bool isPM;

            //add minutes, when there is remainder, add the remainder to hours.
            minutesCopy += minutesSystem;
            result += hourSystem;
            // Both minute values are below 60, so their sum is below 120 and one carry is enough;
            // the hour sum stays below 48 and the modulo wraps it into 0 to 23.
            if(minutesCopy >= 60)
            {
                minutesCopy -= 60;
                result++;
            }
            if (result >= 24)
            {
                result %= 24;
            }

            //convert 24-hour clock to 12-hour clock
            isPM = result >= 12 ? true : false;
            // Converts to 12-hour form: 13 to 23 become 1 to 11, 12 stays 12 with PM, and 0
            // becomes 12 with AM. For example, 23:50 plus 1500 seconds gives minutes 75, reduced
            // to 15 with a carry, and hour 24, wrapped to 0, shown as "12:15" AM.
            result = result > 12 ? result - 12 : result;
            result = result == 0 ? 12 : result;

            //2 numbers
            displayTime = result + ":" + string.Format("{0:00}", minutesCopy);
            // displayTime above pads minutes to two digits but not the hour, e.g. "9:05"; the
            // AM/PM label comes from the flag set before the 12-hour conversion.
            if (isPM)
            {
                displayUnit = StringResource.GetString("IDS_PM");
            }
            else
            {
                displayUnit = StringResource.GetString("IDS_AM");
            }
        }
        #endregion

        /// <summary>
        /// Returns the localized arrival label for the three destination turn types and an empty
        /// string for every other turn type.
        /// </summary>
        public static string GetDestinationLocateLabel(TurnType turnType)
        {
            string destinationLable = "";
            switch (turnType)
            {
                case TurnType.TURN_TYPE_DESTINATION_AHEAD:
                    destinationLable = StringResource.GetString("ID_DESTINATION_HAEAD");
                    break;
                case TurnType.TURN_TYPE_DESTINATION_LEFT:
                    destinationLable = StringResource.GetString("ID_DESTINATION_LEFT");
                    break;
                case TurnType.TURN_TYPE_DESTINATION_RIGHT:
                    destinationLable = StringResource.GetString("ID_DESTINATION_RIGHT");
                    break;
                default:
                    destinationLable = "";
                    break;
            }

            return destinationLable;
        }

        /// <summary>
        /// Offsets added to the numeric turn type when building an icon file name, so the same turn
        /// gives a different file number for each icon kind.
        /// </summary>
        public const int TURN_ICON_TYPE_NEXT_TURN = 0;
        public const int TURN_ICON_TYPE_NEXT_NEXT_TURN = 400;
        public const int TURN_ICON_TYPE_SUMMARY_NEXT_TURN = 200;

        /// <summary>
        /// Maps a turn type to an icon number, adds the iconType offset and builds an asset path;
        /// turn types not listed keep -1 and yield an empty string. If the mapped value is n and
        /// iconType is TURN_ICON_TYPE_NEXT_NEXT_TURN, the path ends in the number n+400 followed by
        /// .png.
        /// </summary>
        public static string GetTurnIconImageFileName(TurnType turnType, int iconType)
        {
            int actualTurnType = -1;
            switch (turnType)
            {
                case TurnType.TURN_TYPE_SLIGHT_LEFT:
                case TurnType.TURN_TYPE_SLIGHT_LEFT_UNUSABLE:
                case TurnType.TURN_TYPE_LEFT:
                case TurnType.TURN_TYPE_LEFT_UNUSABLE:
                case TurnType.TURN_TYPE_SHARP_LEFT:
                case TurnType.TURN_TYPE_SHARP_LEFT_UNUSABLE:
                case TurnType.TURN_TYPE_EXIT_LEFT:
                case TurnType.TURN_TYPE_RAMP_LEFT:
                case TurnType.TURN_TYPE_OFFRAMP_LEFT:
                case TurnType.TURN_TYPE_ENTER_LEFT_ROUNDABOUT:

                case TurnType.TURN_TYPE_SLIGHT_RIGHT:
                case TurnType.TURN_TYPE_SLIGHT_RIGHT_UNUSABLE:
                case TurnType.TURN_TYPE_RIGHT:
                case TurnType.TURN_TYPE_RIGHT_UNUSABLE:
                case TurnType.TURN_TYPE_SHARP_RIGHT:
                case TurnType.TURN_TYPE_SHARP_RIGHT_UNUSABLE:
                case TurnType.TURN_TYPE_EXIT_RIGHT:
                case TurnType.TURN_TYPE_RAMP_RIGHT:
                case TurnType.TURN_TYPE_OFFRAMP_RIGHT:
                case TurnType.TURN_TYPE_ENTER_RIGHT_ROUNDABOUT:
                    // These left and right turns use their own enum value as the icon number.
                    actualTurnType = (int)turnType;
                    break;

                //below 3 types for destination reached
                case TurnType.TURN_TYPE_DESTINATION_LEFT:
                case TurnType.TURN_TYPE_DESTINATION_RIGHT:
                case TurnType.TURN_TYPE_DESTINATION_AHEAD:
                    // All three destination types share the left-destination icon number.
                    actualTurnType = (int)TurnType.TURN_TYPE_DESTINATION_LEFT;
                    break;
                // Each remaining case borrows the icon number of a related type, e.g. a plain
                // U-turn uses the right U-turn icon and a plain roundabout uses the right-entry
                // roundabout icon.
                case TurnType.TURN_TYPE_U_TURN:
                    actualTurnType = (int)TurnType.TURN_TYPE_U_TURN_RIGHT;
                    break;
                case TurnType.TURN_TYPE_ROUNDABOUT:
                    actualTurnType = (int)TurnType.TURN_TYPE_ENTER_RIGHT_ROUNDABOUT;
                    break;
                case TurnType.TURN_TYPE_ENTER_RAMP_RIGHT:
                    actualTurnType = (int)TurnType.TURN_TYPE_ENTER_RIGHT_RAMP;
                    break;
                case TurnType.TURN_TYPE_ENTER_RAMP_LEFT:
                    actualTurnType = (int)TurnType.TURN_TYPE_ENTER_LEFT_RAMP;
                    break;
                case TurnType.TURN_TYPE_PASSRAMP_RIGHT:
                    actualTurnType = (int)TurnType.TURN_TYPE_OFFRAMP_RIGHT;
                    break;
                case TurnType.TURN_TYPE_PASSRAMP_LEFT:
                    actualTurnType = (int)TurnType.TURN_TYPE_OFFRAMP_LEFT;
                    break;
            }

            string prefix = "/Assets/Images/turnIcons/alrovia_icon_";
            string subfix = ".png";
            if (actualTurnType == -1)
            {
                return string.Empty;
            }

            return prefix + (actualTurnType + iconType) + subfix;
        }
        #region on my way convert

        /// <summary>
        /// Returns the text after the last '/' of the link; a link without '/' is returned whole
        /// because the index is -1, a trailing '/' gives an empty string, and null or empty input
        /// gives an empty string.
        /// </summary>
        public static string GetOnMyWaySession(string onMyWayLink)
        {
            string onMyWaySession = string.Empty;
            if (!string.IsNullOrEmpty(onMyWayLink))
            {
                int pos = onMyWayLink.LastIndexOf('/');
                onMyWaySession = onMyWayLink.Substring(pos + 1);
            }

            return onMyWaySession;
        }
        #endregion
    }
}
