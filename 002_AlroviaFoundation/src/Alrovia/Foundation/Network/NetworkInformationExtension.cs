/*
 * Reads the mobile operator name from the device extended property "OriginalMobileOperatorName".
 * It returns an empty string when the property is missing and null when the value is not a string.
 */
using System.Windows;
using Microsoft.Phone.Info;
using Microsoft.Phone.Net.NetworkInformation;

namespace Alrovia.Foundation.Network
{    
    public static class NetworkInformationExtension
    {
        public static string CellularMobileOperator
        {
            get
            {
                object result = string.Empty;  
                if (DeviceExtendedProperties.TryGetValue("OriginalMobileOperatorName", out result))
                {
                    return result as string;
                }

                return "";
            }
        }
    }
}
