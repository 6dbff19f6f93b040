/*
 * Static helpers for the settings screens. They split "language|locale" strings, convert the
 * route-avoid preference between one bit-flag integer string and a list of per-flag strings, build
 * summary text for route and voice settings, and read route planning parameters from
 * SettingsViewModel.Current. They also create message popups and localize map region names. The
 * route and voice helpers read the current view model's items, so a view model must be installed
 * before they are called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Alrovia.Service.User;
using Alrovia.UI.Controls;
using Alrovia.Service.Navigation;
using Alrovia.Service.MapDownload;

namespace Alrovia.UI.Settings
{
    static  class SettingsUtil
    {
        /// <summary>
        /// For "en|US" this returns "en"; without a '|' the whole string comes back.
        /// </summary>
        public static string GetLanguageString(string langAndLocal)
        {
            int index = langAndLocal.IndexOf('|');

            if (index != -1)
            {
                return langAndLocal.Substring(0, index);
            }
            else
            {
                return langAndLocal;
            }            
        }
        /// <summary>
        /// For "en|US" this returns "US"; without a '|' the whole string is returned, the same as
        /// GetLanguageString.
        /// </summary>
        public static string GetLocalString(string langAndLocal)
        {
            int index = langAndLocal.IndexOf('|');

            if (index != -1)
            {
                return langAndLocal.Substring(index + 1, langAndLocal.Length - index - 1);
            }
            else
            {
                return langAndLocal;
            }            
        }

        /// <summary>
        /// Splits the stored integer into one string per set flag, in the order toll, carpool
        /// lanes, traffic. Traffic is special: when its bits are not all set, the NONE value is
        /// added in its place, so the list always ends with either TRAFFIC or NONE. A null or empty
        /// string gives an empty list, and non-numeric text makes Convert.ToInt32 throw.
        /// </summary>
        public static List<string> FromMergedValue(this string mergedValue)
        {
            List<string> list = new List<string>();
            if (string.IsNullOrEmpty(mergedValue))
            {
                return list;
            }

            int value = Convert.ToInt32(mergedValue);
            int pivot = Convert.ToInt32(RouteAvoid.TOLL);
            if ((pivot & value) == pivot)
            {
                list.Add(pivot.ToString());
            }
            pivot = Convert.ToInt32(RouteAvoid.CARPOOLLANES); 
            if ((pivot & value) == pivot)
            {
                list.Add(pivot.ToString());
            }
            pivot = Convert.ToInt32(RouteAvoid.TRAFFIC);
            if ((pivot & value) == pivot)
            {
                list.Add(pivot.ToString());
            }
            else
            {
                list.Add(Convert.ToInt32(RouteAvoid.NONE).ToString());
            }
            return list;
        }

        /// <summary>
        /// The inverse of FromMergedValue: it ORs together every value except NONE, and any NONE
        /// entry clears the TRAFFIC bits even if TRAFFIC is also listed. So [TOLL, NONE] gives the
        /// TOLL value, and [TOLL, TRAFFIC] gives both bits combined.
        /// </summary>
        public static string ToMergedValue(this IList<string> valueList)
        {
            int result = 0;
            int value = 0;

            bool hasNone = false;
            foreach (string temp in valueList)
            {
                value = Convert.ToInt32(temp);
                if (value == Convert.ToInt32(RouteAvoid.NONE))
                {
                    hasNone = true;
                    continue;
                }

                result |= value;
            }
            if (hasNone)
            {
                result &= ~Convert.ToInt32(RouteAvoid.TRAFFIC);
            } 

            return result.ToString();
        }
        
        /// <summary>
        /// Starts from the route style display name of child 0. Child 15 holds the avoid flags:
        /// matching avoid entries mark that there are avoid choices, and with isFullAvoidString
        /// their names replace the "+" suffix. The suffix is appended only when there are avoid
        /// choices and the style is not BALANCED. With style "Fastest" and avoid names "Tolls" and
        /// "Traffic", the result is "Fastest, Tolls &amp; Traffic", or "Fastest+" without the full
        /// string.
        /// </summary>
        public static string GetRouteSettingsString(bool isFullAvoidString = false)
        {
            string mergerStr = "+";

            SettingsItem item = SettingsViewModel.Current.RouteSettingsItem;

            bool hasTwoChoices = false;
            bool hasAvoidChoices = false;

            string routeStyleDisplayName = string.Empty;
            foreach (SettingsItem child in item.Children)
            {
                if (child.Id == 0)
                {
                    routeStyleDisplayName = child.Preference.CurrentDisplayName;

                    if (child.Preference.CurrentValue.Equals(Convert.ToInt32(RouteStyle.BALANCED).ToString()))
                    {
                        hasTwoChoices = true;
                    }
                }
                else if (15 == child.Id)
                {
                    List<string> selectedValue = FromMergedValue(child.Preference.CurrentValue);
                    // An entry counts when its Value string appears in the decoded flag list.
                    var avoids = from valueItem in child.Preference.Values where selectedValue.Contains(valueItem.Value) select valueItem;
                    if (avoids.Count() > 0)
                    {
                        hasAvoidChoices = true;
                        if (isFullAvoidString)
                        {
                            IEnumerable<string> avoidNames = from valueItem in avoids select valueItem.Name;
                            mergerStr = ", " + String.Join(" & ", avoidNames);
                        }
                    }
                }
            }
            
            if (hasAvoidChoices && !hasTwoChoices)
            {
                routeStyleDisplayName += mergerStr;
            }

            return routeStyleDisplayName;
        }

        public static void UpdateRoutePlanningSettings()
        {
            SettingsViewModel.Current.UpdateSettingNodes();
        }

        public static RoutePlanParams GetRoutePlanningParams()
        {
            RoutePlanParams routePlanParams = new RoutePlanParams();
            SettingsItem item = SettingsViewModel.Current.RouteSettingsItem;            

            foreach (SettingsItem child in item.Children)
            {
                if (child.Id == 0)
                {
                    int value;
                    // Text that doesn't parse leaves 0, so the route style becomes the enum value
                    // 0.
                    int.TryParse(child.Preference.CurrentValue, out value);
                    routePlanParams.RouteStyleType = (RouteStyle)value;
                }
                else if (15 == child.Id)
                {
                    int value;
                    // The same fallback applies here: unparsable text yields 0, which
                    // ParseRoutePlanOptions then splits into the three booleans.
                    int.TryParse(child.Preference.CurrentValue, out value);

                    bool isUseCarpoolLanesEnabled, isAvoidTollsEnabled, isAvoidTrafficEnabled;
                    User.Current.ParseRoutePlanOptions(value, out isUseCarpoolLanesEnabled,
                        out isAvoidTollsEnabled, out isAvoidTrafficEnabled);

                    routePlanParams.IsUseCarpoolLanesEnabled = isUseCarpoolLanesEnabled;
                    routePlanParams.IsAvoidTollsEnabled = isAvoidTollsEnabled;
                    routePlanParams.IsAvoidTrafficEnabled = isAvoidTrafficEnabled;
                }
            }

            return routePlanParams;
        }

        public static string GetVoiceSettingsString()
        {
            SettingsItem item = SettingsViewModel.Current.AudioSettingsItem;
            // Children hidden by SettingsItem.IsHidden are left out. The shown display names are
            // joined with " & ", and when there are none the result is an empty string.
            IEnumerable<string> selectedNames = from child in item.Children where !(child.IsHidden)  select child.Preference.CurrentDisplayName;
            if (selectedNames.Count() <= 0)
            {
                return string.Empty;
            }

            string joinedValue = string.Join(" & ", selectedNames.ToArray());
            return joinedValue;
        }

        /// <summary>
        /// Without params the popup gets ID 3 and a single enabled OK button on the left. With
        /// params, the ID, every button setting, full-screen mode and title all come from them.
        /// </summary>
        public static CustomMessageBoxEx CreateMessageBox(string popupText = "", string popupCaption = "", CustomMessagePopupParams popupParams = null)
        {
            CustomMessageBoxEx _msgPopup = new CustomMessageBoxEx();
            _msgPopup.Message = popupText;
            _msgPopup.Caption = popupCaption;

            if (popupParams != null)
            {
                _msgPopup.ID = popupParams.ID;
                _msgPopup.LeftButtonContent = popupParams.LeftButtonContent;
                _msgPopup.RightButtonContent = popupParams.RightButtonContent;
                _msgPopup.IsLeftButtonEnabled = popupParams.IsLeftButtonEnabled;
                _msgPopup.IsRightButtonEnabled = popupParams.IsRightButtonEnabled;
                _msgPopup.IsFullScreen = popupParams.IsFullScreen;
                _msgPopup.Title = popupParams.Title;
            }
            else
            {
                _msgPopup.ID = 3;
                _msgPopup.LeftButtonContent = StringResource.GetString("IDS_OK");
                _msgPopup.IsLeftButtonEnabled = true;
            }
            return _msgPopup;
        }

        /// <summary>
        /// A null region gives null. Otherwise the RegionId is shown, except under French, where
        /// the three US region IDs are replaced by resource strings.
        /// </summary>
        public static string GetMapRegion(DownloadableMapRegion region)
        {
            string displayName = null;
            if (region != null)
            {
                displayName = region.RegionId;
                if (User.Current.Preferences.Language == Language.FRENCH)
                {
                    switch (region.RegionId)
                    {
                        case "Central US":
                            displayName = StringResource.GetString("IDS_CENTRAL_US");
                            break;
                        case "Western US":
                            displayName = StringResource.GetString("IDS_WEASTERN_US");
                            break;
                        case "Eastern US":
                            displayName = StringResource.GetString("IDS_EASTERN_US");
                            break;
                        default:
                            break;
                    }
                }
            }

            return displayName;
        }
    }
}
