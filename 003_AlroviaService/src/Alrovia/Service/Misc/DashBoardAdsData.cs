/*
 * Holds one dashboard ad entry as two strings: its type and its value.
 */
namespace Alrovia.Service.Misc
{
    public class DashBoardAdsData
    {
        public string AdsType { get; set; }
        public string Value { get; set; }
    }
}
