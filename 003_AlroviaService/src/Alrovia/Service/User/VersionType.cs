/*
 * Numbers thirteen versioned data kinds from 0 to 12 without gaps, starting with server-driven
 * parameters.
 */
namespace Alrovia.Service.User
{
    public enum VersionType
    {
        ServerDrivenParameter = 0,
        ServiceLocator = 1,
        ResourceFormat = 2,
        PoiCategoryTree = 3,
        Airport = 4,
        HotPoiCategory = 5,
        HotBrand = 6,
        MapDataUpgrade = 7,
        Audio = 8,
        AudioRule = 9,
        Dsr = 10,
        CarModel = 11,
        ClientSetting = 12,
    }
}
