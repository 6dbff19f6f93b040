/*
 * Async operation result holding DashBoardAdsData entries; the constructor sets AdsList to an
 * empty list, not null.
 */
using System.Collections.Generic;

namespace Alrovia.Service.Misc
{

    public class HouseAdsResult : AsyncOperationResult
    {
        public IList<DashBoardAdsData> AdsList { get; set; }

        public HouseAdsResult()
        {
            AdsList = new List<DashBoardAdsData>();
        }
    }
}
