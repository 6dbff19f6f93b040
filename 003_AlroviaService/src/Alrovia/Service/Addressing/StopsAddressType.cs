/*
 * Enumerates the kinds of stop address; Generic is value 0, the default.
 */
namespace Alrovia.Service.Addressing
{
    public enum StopsAddressType
    {
        Generic,
        Favorite,
        Recent,
        Waypoint,
        Airport,
        City,
        Current,
        Sponsor,
        MapArea
    }
}
