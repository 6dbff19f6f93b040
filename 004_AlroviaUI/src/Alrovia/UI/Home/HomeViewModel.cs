/*
 * Pins and refreshes Windows Phone secondary flip tiles for three home shortcuts, and checks
 * whether such a tile is already pinned. Each Create method builds the tile URI from the fixed
 * "shortcuts" group and the caller's key. It then fills FlipTileData with a localized title and
 * small, medium and large images from local storage, leaving the remaining text fields empty.
 * Finally it hands the data, URI and shortcut type name to TilesHelper. IsTileExist builds its URI
 * the same way, so a key passed here finds the tile made with that key.
 */
using System.Text;
using Alrovia.UI.Application;
using Alrovia.Service;
using Alrovia.Service.Map;
using Microsoft.Phone.Shell;
using Alrovia.Service.Search;

namespace Alrovia.UI.Home
{
    class HomeViewModel : ViewModel
    {
       
        public void CreateOrUpdateMyNavTile(string key)
        {
            // The same key always yields the same URI, so calling this again for an existing key
            // updates that tile instead of adding a second one.
            string uri = TilesHelper.MakeTileUri("shortcuts", key);

            FlipTileData tileData = TilesHelper.MakeFlipTileData(
                CdnResourceManager.GetLocalImagePath("shortcut_my_nav_small.png"),
                CdnResourceManager.GetLocalImagePath("shortcut_my_nav_medium.png"),
                StringResource.GetString("IDS_MYNAV"),
                string.Empty,
                CdnResourceManager.GetLocalImagePath("shortcut_my_nav_large.png"),
                string.Empty,
                string.Empty);

            // The ShortcutType name travels with the tile so the shortcut kind is known apart from
            // the caller's key.
            TilesHelper.CreateOrUpdateSecondaryTile(tileData, uri, ShortcutType.MyNav.ToString());
        }
    
        public void CreateOrUpdateMyPlacesTile(string key)
        {
            string uri = TilesHelper.MakeTileUri("shortcuts", key);

            FlipTileData tileData = TilesHelper.MakeFlipTileData(
                CdnResourceManager.GetLocalImagePath("shortcut_my_places_small.png"),
                CdnResourceManager.GetLocalImagePath("shortcut_my_places_medium.png"),
                StringResource.GetString("IDS_MYPLACES"),
                string.Empty,
                CdnResourceManager.GetLocalImagePath("shortcut_my_places_large.png"),
                string.Empty,
                string.Empty);

            TilesHelper.CreateOrUpdateSecondaryTile(tileData, uri, ShortcutType.MyPlace.ToString());
        }

        public void CreateOrUpdateMyMapsTile(string key)
        {
            string uri = TilesHelper.MakeTileUri("shortcuts", key);

            FlipTileData tileData = TilesHelper.MakeFlipTileData(
                CdnResourceManager.GetLocalImagePath("shortcut_my_maps_small.png"),
                CdnResourceManager.GetLocalImagePath("shortcut_my_maps_medium.png"),
                StringResource.GetString("IDS_MYMAPS"),
                string.Empty,
                CdnResourceManager.GetLocalImagePath("shortcut_my_maps_large.png"),
                string.Empty,
                string.Empty);

            TilesHelper.CreateOrUpdateSecondaryTile(tileData, uri, ShortcutType.MyMaps.ToString());
        }

        public bool IsTileExist(string type)
        {
            // The parameter is used as the key in the URI, so it must equal the key given to the
            // Create methods.
            string uri = TilesHelper.MakeTileUri("shortcuts", type);
        
			return TilesHelper.IsTileExist(uri);
        }

    }
}
