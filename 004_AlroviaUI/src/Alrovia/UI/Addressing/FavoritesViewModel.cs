/*
 * Backs a favorites page: it finds the user's category named "My Favorites", builds filtered
 * display rows from it, and acts on the chosen favorite by deleting, routing to, calling, sharing,
 * pinning or opening it. FavoriteList starts as an empty category, so InitializeData has to run
 * before the rows show anything. UpdateFavoriteList rebuilds Items from FavoriteList using
 * OldUserInputText as the filter, and the delete, edit and delete-all paths each end by rebuilding
 * the rows. Every method here uses SelectedIndex, like each row's Id, as an index into
 * FavoriteList.Items, not into Items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Microsoft.Phone.Tasks;

using KontagentLib;
using Alrovia.Foundation.Primitives;
using Alrovia.Service;
using Alrovia.Service.User;
using Alrovia.UI.Application;

namespace Alrovia.UI.Addressing
{
    public class FavoritesViewModel : ViewModel
    {
        private const string FAVORITE_CATEGORY_NAME = "My Favorites";

        /// <summary>
        /// One row of the favorites list
        /// </summary>
        public class FavoriteItem
        {
            public string Name { get; set; }
            public string Detail { get; set; }

            /// <summary>
            /// Index of the favorite in FavoriteList.Items
            /// </summary>
            public int Id { get; set; }
        }

        /// <summary>
        /// the old user input text
        /// </summary>
        public string OldUserInputText { get; set; }

        public ObservableCollection<FavoriteItem> Items { get; set; }

        public int SelectedIndex { get; set; }

        /// <summary>
        /// The user's favorites category
        /// </summary>
        public FavoriteCategory FavoriteList { get; set; }

        public FavoritesViewModel()
        {
            Items = new ObservableCollection<FavoriteItem>();
            FavoriteList = new FavoriteCategory();
            // -1 means no selection; GetCurrentItem returns null for it, so FocusOnFav is false
            // until an index is set.
            SelectedIndex = -1;
            OldUserInputText = string.Empty;
        }

        /// <summary>
        /// Load the favorites of the user and show them
        /// </summary>
        public void InitializeData()
        {
            FavoriteList = new FavoriteCategory();
            // Compares category names case-insensitively and stops at the first match; if no
            // category matches, FavoriteList stays the fresh empty category and no rows are shown.
            foreach (var category in User.Current.Favorites)
            {
                if (string.Compare(category.Name, FAVORITE_CATEGORY_NAME, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    FavoriteList = category;
                    break;
                }
            }

            UpdateFavoriteList(OldUserInputText);
        }

        public void UpdateFavoriteList(string filter)
        {
            Items.Clear();

            for (int i = 0; i < FavoriteList.Items.Count; i++)
            {
                var item = FavoriteList.Items[i];
                var poi = item.Content as POI;
                // Entries that are not POIs, or are marked for deletion, get no row, but the loop
                // index still advances. The row Id therefore stays the favorite's position in
                // FavoriteList.Items: for items A, deleted B, C, the rows are A with Id 0 and C
                // with Id 2.
                if (poi == null || item.Status == SyncableStatus.Delete)
                {
                    continue;
                }

                var name = poi.Name;
                // An unnamed favorite shows a name extracted from its address instead.
                if (name.Length == 0)
                {
                    name = poi.Address.ExtractName();
                }

                var text = poi.Address.FormatAddress(true);
                // When the address formats to nothing, the row shows the GPS line of that address.
                if (text.Length == 0)
                {
                    text = UIHelper.FormatGPSLine(poi.Address);
                }

                // An empty filter keeps every row; otherwise the filter must occur in the name or
                // the detail text after ToUpper on both sides, so "main" matches "12 Main St".
                // filter must be non-null, which is why OldUserInputText starts as the empty
                // string.
                if ((filter.Length == 0) || (name.ToUpper().Contains(filter.ToUpper())) || (text.ToUpper().Contains(filter.ToUpper())))
                {
                    Items.Add(new FavoriteItem() { Name = name, Detail = text, Id = i });
                }
            }
        }

        /// <summary>
        /// Get the favorite at the index
        /// </summary>
        public POI GetCurrentItem(int index)
        {
            // Out-of-range indexes, including -1, give null instead of throwing, and a favorite
            // whose Content is not a POI also gives null.
            if (index >= 0 && index < FavoriteList.Items.Count)
            {
                return FavoriteList.Items[index].Content as POI;
            }

            return null;
        }

        /// <summary>
        /// Whether the selected row is a favorite
        /// </summary>
        public bool FocusOnFav()
        {
            return GetCurrentItem(SelectedIndex) != null;
        }

        public string ExtractPhoneNumber(int index)
        {
            StringBuilder number = new StringBuilder();
            POI poi = GetCurrentItem(index);
            if (poi != null && poi.Phone != null)
            {
                foreach (char c in poi.Phone)
                {
                    // Keeps only digits, so "(555) 123-4567" becomes "5551234567". No favorite, no
                    // phone or no digits all give the empty string, which MakeCall treats as
                    // nothing to dial.
                    if (char.IsDigit(c))
                    {
                        number.Append(c);
                    }
                }
            }

            return number.ToString();
        }

        public bool CheckFavoriteExist(POI poi)
        {
            return User.Current.Favorites.IsFavorite(poi);
        }

        /// <summary>
        /// Make the favorite to add from a selected address
        /// </summary>
        public SyncableItem ConstructFavoriteByAddress(SyncableItem item)
        {
            // Builds a new POI from the given one and sets the name on that new POI, not on
            // item.Content, then wraps it in a new SyncableItem with no Id set.
            POI poi = new POI(item.Content as POI);
            if (poi.Name.Length == 0)
            {
                poi.Name = poi.Address.ExtractName();
            }

            return new SyncableItem() { Content = poi };
        }

        public void EditFavoriteUpdate(string name)
        {
            // Rebuilds the rows from FavoriteList with the stored filter.
            UpdateFavoriteList(OldUserInputText);
        }

        public void DeleteAllFavorites()
        {
            User.Current.Favorites.RemoveAllFavorites();
            // Reloads both the category and the rows from User.Current.Favorites after the
            // removal.
            InitializeData();
        }

        public void DeleteFavoriteItem(AlroviaPhonePage page)
        {
            // Only opens a confirmation popup; the favorite is removed in
            // HandleDeleteFavoriteItem, once the popup raises Notifier.
            if (SelectedIndex >= 0 && SelectedIndex < FavoriteList.Items.Count)
            {
                var messageBox = new ACItemDelConfirmationMessageBox(FavoriteList.Items[SelectedIndex], ACItemDelConfirmationMessageBox.Mode.deleteFavorite);
                messageBox.Notifier += HandleDeleteFavoriteItem;
                page.ShowInactivePopup(messageBox);
            }
        }

        private void HandleDeleteFavoriteItem(object sender, EventArgs e)
        {
            // The popup passes the favorite as sender, and any other sender is ignored. After
            // removal the rows are rebuilt from the current FavoriteList.
            SyncableItem item = sender as SyncableItem;
            if (item != null)
            {
                UIHelper.RemoveFavorite(item.Content as POI);
                Kontagent.CustomEvent("Delete_Clicked", "Favorites", 1);
                UpdateFavoriteList(OldUserInputText);
            }
        }

        public void DriveTo()
        {
            var navigationSession = new Navigation.NavigationSession();
            navigationSession.Destination = GetCurrentItem(SelectedIndex);
            navigationSession.AddressSource = "11";
            navigationSession.AddressType = "5";
            navigationSession.AddressInput = "3";
            navigationSession.StartRoutePlanning();
        }

        public void MakeCall()
        {
            string number = ExtractPhoneNumber(SelectedIndex);
            if (number.Length > 0)
            {
                PhoneCallTask task = new PhoneCallTask();
                task.PhoneNumber = number;
                task.Show();
            }
        }

        public void ShareAddress()
        {
            var session = new Share.ShareSession();
            session.SharingPOI = GetCurrentItem(SelectedIndex);
            session.StartShare();
        }

        public void PinToStart()
        {
            TilesHelper.PinToStart(GetCurrentItem(SelectedIndex), "FavoriteDetail", true, FavoriteList.Items[SelectedIndex].Id);
        }

        /// <summary>
        /// judge is favorite page's pinned to start button enable or not.
        /// </summary>
        public bool JudgePintoStartEnable()
        {
            var poi = GetCurrentItem(SelectedIndex);
            long poiId = 0;
            // TryParse leaves poiId at 0 when Identity is not a whole number. An Identity of
            // "abc", "" or "0" therefore uses a key built from the address, while "123" uses "123"
            // itself. The button is enabled only when no tile exists for that key.
            long.TryParse(poi.Identity, out poiId);

            string tileKey = poiId == 0 ? TilesHelper.MakeTileKeyForAddress(poi.Address) : poi.Identity;

            return !TilesHelper.IsTileExist(TilesHelper.MakeTileUri("FavoriteDetail", tileKey));
        }

        public async System.Threading.Tasks.Task<AsyncOperationResult> LoadFavoriteAsync(bool forceSyncup)
        {
            // forceSyncup is passed straight to the user's favorites sync; the rows are not
            // rebuilt in this method.
            return await User.Current.SyncupFavoritesAsync(forceSyncup);
        }

        /// <summary>
        /// navigation to detail page
        /// </summary>
        public void NavigationToDetailPage(int index)
        {
            POI poi = GetCurrentItem(index);
            if (poi == null)
            {
                return;
            }

            long poiId = 0;
            long.TryParse(poi.Identity, out poiId);
            // A favorite whose Identity parses to a nonzero long opens the POI detail page; every
            // other favorite opens the address detail page. Both pages receive the SyncableItem
            // Id, not the list index.
            if (poiId == 0)
            {
                AddrDetailSession.Current = new AddrDetailSession();
                AddrDetailSession.Current.DetailAddress = poi;
                AddrDetailSession.Current.FromType = AddrDetailPageType.Favorite;
                AddrDetailSession.Current.SyncableItemId = FavoriteList.Items[index].Id;
                AddrDetailSession.Current.ShowAddrDetailPage();
            }
            else
            {
                var session = Search.POIDetailSession.Current = new Search.POIDetailSession();
                session.FromType = Search.POIDetailFromType.Favorite;
                session.POI = poi;
                session.SyncableItemId = FavoriteList.Items[index].Id;
                session.GoToPOIDetailPage();
            }
        }
    }
}
