/*
 * Holds purchase type names as localized display text, read from string resources when the class
 * is first used, so they match only text in the same language.
 */
using System.Text;
using Alrovia.UI.Application;

namespace Alrovia.UI.Purchase
{
    public class PurchaseType
    {
        public static string NAVIGATION_PURCHASE = StringResource.GetString("IDS_NAVIGATION");
        public static string TRAFFIC_PURCHASE = StringResource.GetString("IDS_PURCHASE_REAL_TIME_TRAFFIC");
        public static string TRAFFIC_CAMERAS_PURCHASE = StringResource.GetString("IDS_PURCHASE_TRAFFIC_CAMERAS");
        public static string VOICECOMMAND_PURCHASE = StringResource.GetString("IDS_PURCHASE_COMMAND_AND_CONTROL");
        public static string HOUSEADS_PURCHASE = StringResource.GetString("IDS_HOUSE_ADS");
        public static string HYBRIDMAP_PURCHASE = StringResource.GetString("IDS_HYBRID_MAP"); }

}
