/*
 * Gives each ETA call its own ETAHelper, so every request fills a fresh ETAResult instead of
 * sharing one.
 */
using System.Threading.Tasks;
using Alrovia.Foundation.Primitives;
using Alrovia.Service.Addressing;

namespace Alrovia.Service.Misc
{
    public class ETAService
    {
        public Task<ETAResult> GetETAAsync(POI address, string avoidSetting, string routeStyle, double lat, double lon)
        {
            ETAHelper helper = new ETAHelper();

            return helper.GetETAAsync(address, avoidSetting, routeStyle, lat, lon);
        }
    }
}
