/*
 * Numbers POI kinds from 1 to 6, with two aliases that share the Sponsored and Normal values.
 */
namespace Alrovia.Service.Logging
{
    public enum POIType
    {
        Sponsored = 1,
        Normal = 2,
        NormalWithAds = 3,
        Upsell = 4,
        VBB = 5,
        Other = 6,

        // "1" - AD POI, "2" - regular POI
        POI_AdType = Sponsored,
        POI_nonAdType = Normal,
    };
}
