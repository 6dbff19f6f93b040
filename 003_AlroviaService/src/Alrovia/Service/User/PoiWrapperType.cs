/*
 * Numbers favorite and recent POIs and stops from 0 to 3.
 */
namespace Alrovia.Service.User
{
    internal enum PoiWrapperType
    {
        FavoritePoi = 0,
        FavoriteStop = 1,
        RecentPoi = 2,
        RecentStop = 3,
    };
}
