/*
 * Static helpers that pin and unpin a start tile for POIModel's current place. Both derive the
 * tile entry type from POIDetailSession's origin and pass whether the place is in the current
 * user's favorites; pinning also passes the session's SyncableItemId.
 */
using Alrovia.Foundation.Primitives;
using Alrovia.Service.User;

namespace Alrovia.UI.Search
{
    public class POITileHelper
    {
        
        public static void PinToStart() {
            POI poi = POIModel.Current.CurrentPOI.POI;
            TilesHelper.PinToStart(poi, GetTileEntryType(),
                    Alrovia.Service.User.FavoritesExtension.IsFavorite(Alrovia.Service.User.User.Current.Favorites,poi ),
                    POIDetailSession.Current.SyncableItemId);
        }

        public static string GetTileEntryType() {
            // Default for any origin other than Favorite or Recent, such as POIList or
            // OneBoxSearch.
            string denid = "POIDetails";
            switch (POIDetailSession.Current.FromType) {
                case POIDetailFromType.Favorite:
                    denid = "FavoriteDetail";
                    break;
                case POIDetailFromType.Recent:
                    denid = "RecentDetail";
                    break;
            
            }

            return denid;
        }

        public static void DelTile() {
            POI poi = POIModel.Current.CurrentPOI.POI;
            // Uses the same entry type as pinning so the tile is matched by the same origin.
            TilesHelper.DelPinFromStart(poi, POITileHelper.GetTileEntryType(),
                    Alrovia.Service.User.FavoritesExtension.IsFavorite(Alrovia.Service.User.User.Current.Favorites, poi), "");
        }
    }
}
