/*
 * Each call creates a fresh HouseAdsHelper and awaits its house-ads fetch.
 */
using System.Threading.Tasks;

namespace Alrovia.Service.Misc
{
    public class HouseAdsServices
    {
        public async Task<HouseAdsResult> GetHouseAdsAsync()
        {
            var houseAdsHelper = new HouseAdsHelper();
            return await houseAdsHelper.FetchHouseAds();
        }
    }
}
