/*
 * Builds and filters the list of recent places that the view binds to. LoadData merges the user's
 * recents with the first favorites category whose name contains "Received Addresses", sorts the
 * merged list newest first, and then fills Items from it. Items can be filtered by a text match.
 * Each shown item keeps its position in RecentPlacesList as Id. SelectedIndex is read as a
 * position in RecentPlacesList by the share, favorite, pin, drive and delete actions. Deleting
 * works in two steps: a confirmation popup is shown first, and its Notifier callback performs the
 * removal and rebuilds Items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Device.Location;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using KontagentLib;
using Alrovia.Foundation.Primitives;
using Alrovia.Service;
using Alrovia.Service.User;
using Alrovia.UI.Application;

namespace Alrovia.UI.Addressing
{
    public class RecentsViewModel : ViewModel
    {
        /// <summary>
        /// Matched with a case-sensitive substring test against favorites category names, so a
        /// category named "My Received Addresses" would also match.
        /// </summary>
        private const string SHARED_CATEGORY_NAME = "Received Addresses";

        /// <summary>
        /// Orders items by descending Modified time. If first is newer than second, it returns -1,
        /// so first comes before second and the newest item ends up at index 0.
        /// </summary>
        private static int Comparison(SyncableItem first, SyncableItem second) {
            if (first.Modified > second.Modified) {
                return -1;
            }
            else if (first.Modified < second.Modified) {
                return 1;
            }
            else {
                return 0;
            }
        }

        /// <summary>
        /// the old user input text
        /// </summary>
        public string OldUserInputText { get; set; }

        /// <summary>
        /// The filtered rows the view binds to. It is rebuilt from RecentPlacesList on every
        /// UpdateRecentPlaces call.
        /// </summary>
        public ObservableCollection<RecentPlaceItem> Items { get; set; }

        /// <summary>
        /// A position in RecentPlacesList, not in Items. The value -1 means nothing is selected.
        /// </summary>
        public int SelectedIndex { get; set; }

        private string _promptMessage;

        private Visibility _recentListVisible;
        private Visibility _promptMessageVisible;

        public Visibility RecentListVisible
        {
            get
            {
                return _recentListVisible;
            }
            set
            {
                _recentListVisible = value;
                OnPropertyChanged("RecentListVisible");
            }
        }

        public Visibility PromptMessageVisible
        {
            get
            {
                return _promptMessageVisible;
            }
            set
            {
                _promptMessageVisible = value;
                OnPropertyChanged("PromptMessageVisible");
            }
        }

        public string PromptMessage
        {
            get
            {
                return _promptMessage;
            }

            set
            {
                _promptMessage = value;
                OnPropertyChanged("PromptMessage");
            }
        }

        /// <summary>
        /// Holds the merged and sorted recents and received addresses. Row Ids and SelectedIndex
        /// both index into this list.
        /// </summary>
        public List<SyncableItem> RecentPlacesList { get; set; }

        public RecentsViewModel()
        {
            Items = new ObservableCollection<RecentPlaceItem>();
            RecentPlacesList = new List<SyncableItem>();
            SelectedIndex = -1;

            _promptMessage = string.Empty;
            // The list starts visible and the prompt hidden, until CheckFilterResult decides again
            // after a fill.
            _recentListVisible = Visibility.Visible;
            _promptMessageVisible = Visibility.Collapsed;
            OldUserInputText = string.Empty;
        }

        /// <summary>
        /// Load data
        /// </summary>
        public void LoadData()
        {
            // The order matters. Sorting must follow the merge, and the fill must come last,
            // because each row's Id is its position in the sorted list.
            MergeList();
            RecentListSort();
            UpdateRecentPlaces(OldUserInputText);
        }

        /// <summary>
        /// Merge recents and shared list
        /// </summary>
        private void MergeList()
        {
            // Cleared first, so repeated loads do not duplicate entries.
            RecentPlacesList.Clear();

            //get recents list
            foreach (var item in User.Current.Recents) {
                RecentPlacesList.Add(item);
            }

            //get shared list
            foreach (var category in User.Current.Favorites) {
                // Only the first matching category is added, because of the break. Items that are
                // in both recents and that category appear twice.
                if (category.Name.Contains(SHARED_CATEGORY_NAME)) {
                    for (var i = 0; i < category.Items.Count; i++) {
                        RecentPlacesList.Add(category.Items[i]);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Sort recent list by modified time, newest first
        /// </summary>
        private void RecentListSort()
        {
            // List.Sort is not stable, so items with equal Modified times may end up in any order.
            if (RecentPlacesList.Count != 0) {
                RecentPlacesList.Sort(Comparison);
            }
        }

        /// <summary>
        /// Rebuilds Items from RecentPlacesList, keeping rows whose name or address text contains
        /// the filter, ignoring case. For example, "main" matches "Main St" because both are
        /// upper-cased. An empty filter keeps every row, and a null filter throws at filter.Length.
        /// </summary>
        public void UpdateRecentPlaces(string filter)
        {
            Items.Clear();

            for (int i = 0; i < RecentPlacesList.Count; i++) {

                var item = RecentPlacesList[i];

                // Entries marked for deletion stay in RecentPlacesList but are never shown.
                if (item.Status == SyncableStatus.PendingDeletion) {
                    continue;
                }
                
                var recentPOI = item.Content as POI;

                var text = recentPOI.Address.FormatAddress(true);

                var name = recentPOI.Name;

                name = ExtractName(recentPOI, name);
                     
                if (text.Length == 0) {
                   
                    // Addresses that format to empty text are shown by their GPS line instead.
                    text = UIHelper.FormatGPSLine(recentPOI.Address);

                }

                
                if (recentPOI != null&&item!=null) {
                    if ((filter.Length == 0) || (name.ToUpper().Contains(filter.ToUpper())) || (text.ToUpper().Contains(filter.ToUpper()))) {
                        var placeItem = new RecentPlaceItem();
                        placeItem.Name = name;
                        placeItem.Detail = text;
                        // Uses the position in RecentPlacesList, not in Items, so a filtered row
                        // still points at its source entry.
                        placeItem.Id = i;

                        placeItem.MarkViewedBrush = MakeMarkeBrush(item.HasRead);

                        Items.Add(placeItem);
                    }
                }
            }
            // Switches to the "no recent found" prompt when the filter leaves no rows.
            CheckFilterResult();
        }

        /// <summary>
        /// Extract all name
        /// </summary>
        /// <param name="recentPOI"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        private string ExtractName(POI recentPOI, string name)
        {
            // Falls back in two steps: first to a name extracted from the address, then to the
            // localized unknown-location text. A POI with no name and no extractable address name
            // therefore still gets a label.
            if (name.Length == 0) {
                name = recentPOI.Address.ExtractName();
                if (name.Length == 0) {
                    name = StringResource.GetString("IDS_AC_UNKNOWN_LOCATION");
                }
            }
            return name;
        }

        /// <summary>
        /// Get current item
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public SyncableItem GetCurrentRecentItem(int index)
        {
            // Returns null for any index outside RecentPlacesList, including the -1 that means no
            // selection.
            if (index >= 0 && index < RecentPlacesList.Count) {                
                SyncableItem detailPOI = RecentPlacesList.ElementAt(index);
                return detailPOI;
            }

            return null;
        }

        /// <summary>
        /// sharing address
        /// </summary>
        public void ShareAddress()
        {
            var session = new Share.ShareSession();
            session.SharingPOI = GetCurrentRecentItem(this.SelectedIndex).Content as POI;
            session.StartShare();
        }

        /// <summary>
        /// Get favorite text
        /// </summary>
        /// <returns></returns>
        public string GetFavoriteText()
        {
            // Returns the remove label when the selected POI is already a favorite, and the save
            // label otherwise.
            var text = StringResource.GetString("IDS_SAVE_AS_FAVORITE");
            var poi = GetCurrentRecentItem(this.SelectedIndex).Content as POI;
            if (User.Current.Favorites.IsFavorite(poi)) {
                text = StringResource.GetString("IDS_REMOVE_FAVORITES");
            }

            return text;
        }

        /// <summary>
        /// Maps true to locListOneLineFontBrush and false to locSelectedTextBlueBrush.
        /// UpdateRecentPlaces passes the item's HasRead value here.
        /// </summary>
        internal Brush MakeMarkeBrush(bool isUnviewed)
        {
            Brush markBrush = (Brush)System.Windows.Application.Current.Resources["locSelectedTextBlueBrush"] as SolidColorBrush;
            if (isUnviewed) {
                markBrush = (Brush)System.Windows.Application.Current.Resources["locListOneLineFontBrush"] as SolidColorBrush;
            }

            return markBrush;
        }

        internal void CheckFilterResult()
        {
            if (Items.Count == 0) {
                PromptMessage = StringResource.GetString("IDS_ERROR_AC_NO_RECENT_FOUND");
                RecentListVisible = Visibility.Collapsed;
                PromptMessageVisible = Visibility.Visible;
            }
            else {
                PromptMessageVisible = Visibility.Collapsed;
                RecentListVisible = Visibility.Visible;
            }
        }

        internal void DeleteAllRecentsItems()
        {
            // Clears the stored recents and the shared addresses. The rebuild below reuses the
            // cached RecentPlacesList without merging again.
            User.Current.Recents.RemoveAllRecents();
            User.Current.Favorites.RemoveAllSharedAddress();
            UpdateRecentPlaces(string.Empty); 
        }

        internal void PinToStart() 
        {
            var poi = GetCurrentRecentItem(this.SelectedIndex).Content as POI;
            // The tile is tagged "RecentDetail", along with whether the POI is a favorite and the
            // selected item's Id.
            TilesHelper.PinToStart(poi, "RecentDetail",User.Current.Favorites.IsFavorite(poi),GetCurrentRecentItem(this.SelectedIndex).Id);

        }

        /// <summary>
        /// judge is recent page's pinned to start button enable or not.
        /// </summary>
        /// <returns></returns>
        internal bool JudgePintoStartEnable()
        {
            var poi = GetCurrentRecentItem(this.SelectedIndex).Content as POI;
            long poiId = 0;
            // TryParse leaves poiId at 0 when Identity is empty or not numeric. For example,
            // "12345" gives 12345, while "abc" gives 0.
            if (poi != null && poi.Address != null)
            {
                long.TryParse(poi.Identity, out poiId);
            }

            string tileKey = string.Empty;

            // A zero id means the tile key is built from the address. A numeric id uses Identity
            // itself as the key.
            if (poiId == 0)
            {
                tileKey = TilesHelper.MakeTileKeyForAddress(poi.Address);
            }
            else
            {
                tileKey = poi.Identity;
            }

            bool isExistTile = TilesHelper.IsTileExist(TilesHelper.MakeTileUri("RecentDetail", tileKey));
            
            // The pin button is enabled only when no "RecentDetail" tile exists yet for that key.
            return !isExistTile;
        }

        /// <summary>
        /// Load Recent
        /// </summary>
        /// <param name="forceSyncup"></param>
        /// <returns></returns>
        internal async System.Threading.Tasks.Task<AsyncOperationResult> LoadRecentAsync(bool forceSyncup = false)
        {
            //syncup recent only
            var result = await User.Current.SyncupRecentsAsync(forceSyncup);
            // Syncs only the recents. The caller's forceSyncup flag is passed through unchanged.
            return result;
        }

        internal void DriveTo()
        {
            var navigationSession = new Navigation.NavigationSession();
            navigationSession.Destination = GetCurrentRecentItem(SelectedIndex).Content as POI;
            // These fixed string codes are passed unchanged to the route planning session.
            navigationSession.AddressSource = "1";
            navigationSession.AddressType = "5";
            navigationSession.AddressInput = "3";
            navigationSession.StartRoutePlanning();
        }

        internal void DeleteRecentItem(AlroviaPhonePage page)
        {
            // Only shows the confirmation popup. The actual removal happens in
            // HandleDeleteRecentItem when the popup raises Notifier.
            if (SelectedIndex >= 0 && SelectedIndex < RecentPlacesList.Count) {
                SyncableItem detailPOI = RecentPlacesList.ElementAt(SelectedIndex);

                var messageBox = new ACItemDelConfirmationMessageBox(detailPOI, ACItemDelConfirmationMessageBox.Mode.deleteAddress);
                messageBox.Notifier += HandleDeleteRecentItem;
                page.ShowInactivePopup(messageBox);
            }
        }       

        /// <summary>
        /// Handle delete recent item 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HandleDeleteRecentItem(object sender, EventArgs e)
        {
            // The index is checked again because SelectedIndex or the list may have changed while
            // the popup was open.
            if (SelectedIndex >= 0 && SelectedIndex < RecentPlacesList.Count) {

                SyncableItem detailPOI = RecentPlacesList.ElementAt(SelectedIndex);

                if (detailPOI != null) {
                    
                    // A shared item is removed from the shared favorites by its Id, and then from
                    // recents by POI and Id. Any other item is removed from recents by POI only.
                    if ((detailPOI.Content as POI).HasCategory("Shared")) {
                        User.Current.Favorites.RemoveSharedAddress(detailPOI.Id);
                        //remove recent if it's shared address
                        UIHelper.RemoveRecent(detailPOI.Content as POI, detailPOI.Id);
                    }
                    else  {
                        UIHelper.RemoveRecent(detailPOI.Content as POI);
                    }

                    Kontagent.CustomEvent("Delete_Clicked", "Recents", 1);

                    // Rebuilds Items with no filter, so any search text the user had typed is no
                    // longer applied.
                    UpdateRecentPlaces(string.Empty);
                }
            }
        }

        /// <summary>
        /// navigation to detail page
        /// </summary>
        /// <param name="selectIndex"></param>
        internal void NavigationDetailPage(int selectIndex)
        {
            if (selectIndex >= 0 && selectIndex < RecentPlacesList.Count) {
                POI detailPOI = GetCurrentRecentItem(selectIndex).Content as POI;
                long poiId = 0;
                long.TryParse(detailPOI.Identity, out poiId);

                // A POI whose Identity does not parse to a non-zero number opens the address
                // detail page. Otherwise the POI detail page opens. Each branch installs a new
                // session as Current.
                if (poiId == 0) {
                    AddrDetailSession.Current = new AddrDetailSession();
                    AddrDetailSession.Current.DetailAddress = detailPOI;
                    AddrDetailSession.Current.FromType = AddrDetailPageType.Recent;
                    AddrDetailSession.Current.SyncableItemId = this.RecentPlacesList.ElementAt(selectIndex).Id;
                    AddrDetailSession.Current.ShowAddrDetailPage();
                }
                else {
                    var session = Search.POIDetailSession.Current = new Search.POIDetailSession();
                    session.FromType = Search.POIDetailFromType.Recent;
                    session.POI = detailPOI;
                    session.SyncableItemId = this.RecentPlacesList.ElementAt(selectIndex).Id;
                    session.GoToPOIDetailPage();
                }
               
            }
        }

        internal bool CheckFavoriteExist(POI poi)
        {
            // Passes straight through to the favorites check for the given POI.
            return User.Current.Favorites.IsFavorite(poi);
        }
    }
}
