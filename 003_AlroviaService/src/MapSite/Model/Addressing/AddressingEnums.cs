namespace Alrovia.Service.Addressing
{
    enum StopsAddressType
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
