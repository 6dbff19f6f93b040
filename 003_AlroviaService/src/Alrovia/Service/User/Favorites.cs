/*
 * Models synced favorite and shared-address lists and edits them in place through extension
 * methods on a list of categories. Each edit marks the affected SyncableItem with a status and a
 * modification time instead of deleting it outright; only items whose Id is still "-1" are taken
 * out of a list. The category lookup seeds two default categories, "My Favorites" and "Received
 * Addresses", whenever the list is empty, so every public method that looks up a category can add
 * them. Methods that change items finish by handing a copy of the category list to
 * FavoriteRecentHelper.SaveFavorites.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Windows;
using System.Xml.Serialization;
using System.Collections.Generic;
using Alrovia.Service.ProtoGens;
using Alrovia.Foundation.Primitives;
using oModule = Alrovia.Data;
using Alrovia.Service.User;
using oProtBuf = ProtoBuf;
using Alrovia.Data;
using Alrovia.Data.Serializer;
using Alrovia.Foundation;

namespace Alrovia.Service.User
{
    #region SyncableItem
    /// <summary>
    /// XmlInclude lets XmlSerializer write and read a POI held in the object-typed Content
    /// property.
    /// </summary>
    [XmlInclude(typeof(POI))]
    public class SyncableItem
    {
        public string Id { get; set; }
        public SyncableStatus Status { get; set; }
        public object Content { get; set; }
        public bool HasRead { get; set; }   //used for share address information

        public DateTime Created { get; set; }
        public DateTime Modified { get; set; }

        /// <summary>
        /// Defaults are status Synced, no content, unread and Id "-1"; "-1" is the marker the
        /// removal methods check to drop an item from its list instead of only marking it Delete.
        /// </summary>
        public SyncableItem()
        {
            Status = SyncableStatus.Synced;
            Content = null;
            HasRead = false;
            Id = "-1";
        }

        /// <summary>
        /// Copies every field; Content is rebuilt through the POI copy constructor, which assumes
        /// the content is a POI, since any other content type reaches that constructor as null.
        /// </summary>
        public SyncableItem(SyncableItem syncableItem)
            : this()
        {
            if (syncableItem != null)
            {
                Id = syncableItem.Id;
                Status = syncableItem.Status;
                if (syncableItem.Content != null)
                {
                    Content = new POI(syncableItem.Content as POI);
                }
                Created = syncableItem.Created;
                Modified = syncableItem.Modified;
                HasRead = syncableItem.HasRead;
            }
        }
    }

    #endregion

    #region FavoriteCategory

    public class FavoriteCategory
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public List<SyncableItem> Items { get; set; }

        /// <summary>
        /// Items starts as an empty list so callers can add to it without a null check.
        /// </summary>
        public FavoriteCategory()
        {
            Id = string.Empty;
            Name = string.Empty;
            Items = new List<SyncableItem>();
        }
    }
    #endregion

    #region FavoritesResult

    /// <summary>
    /// Carries the category list back from an asynchronous operation; the list starts empty.
    /// </summary>
    public class FavoritesResult : AsyncOperationResult
    {
        public IList<FavoriteCategory> FavoriteCategories { get; set; }

        public FavoritesResult()
        {
            FavoriteCategories = new List<FavoriteCategory>();
        }
    }
    #endregion

    #region FavoritesExtension
    public static class FavoritesExtension
    {
        /// <summary>
        /// Both names are matched case-insensitively by FindFavoriteCategory and are also the names
        /// given to the two categories seeded into an empty list.
        /// </summary>
        private const string FAVIRATE_CATEGORY_NAME = "My Favorites";
        private const string SHARED_CATEGORY_NAME = "Received Addresses";

        #region AddFavorite
        /// <summary>
        /// Add poi to Favorite
        /// </summary>
        /// <param name="favoriteCategories"></param>
        /// <param name="poi"></param>
        /// <returns></returns>
        public static bool AddFavorite(this IList<FavoriteCategory> favoriteCategories, POI poi)
        {
            bool ret = false;
            // A null list or POI returns false without saving anything.
            if (favoriteCategories != null &&
               poi != null)
            {
                // A nameless POI takes a name extracted from its address; this changes the
                // caller's POI, and a POI still without a name is rejected before anything is
                // saved.
                if (string.IsNullOrEmpty(poi.Name) &&
                   poi.Address != null)
                {
                    poi.Name = poi.Address.ExtractName();
                }
                if (string.IsNullOrEmpty(poi.Name))
                {
                    return ret;
                }

                // Work on a copy so that stripping the Shared, Home, Work and Recent tags leaves
                // the caller's POI as it was, apart from the name filled in above.
                POI workingPOI = new POI(poi);
                RemoveSomeCategories(workingPOI);

                // If no My Favorites category is found, nothing is added, yet the list is still
                // saved and true is returned.
                FavoriteCategory favoriteCategory = FindFavoriteCategory(favoriteCategories, FAVIRATE_CATEGORY_NAME);
                if (favoriteCategory != null)
                {
                    // A match by address and name gets the new copy as its content and is flagged
                    // Update, so adding the same place twice never creates a second item.
                    SyncableItem syncableItem = FindFavorite(favoriteCategories, workingPOI);
                    if (syncableItem != null)
                    {
                        syncableItem.Content = workingPOI;
                        syncableItem.Modified = DateTime.Now;
                        syncableItem.Status = SyncableStatus.Update;
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(workingPOI.Name) && workingPOI.Address != null)
                        {
                            workingPOI.Name = poi.Address.ExtractName();
                        }
                        workingPOI.AppendCategory("Favorite");
                        // A new item gets Id "-1", equal Created and Modified stamps, status New
                        // and the Favorite tag on its content.
                        SyncableItem item = new SyncableItem() { Content = workingPOI };
                        item.Id = "-1";
                        item.Created = DateTime.Now;
                        item.Modified = item.Created;
                        item.Status = SyncableStatus.New;
                        favoriteCategory.Items.Add(item);
                    }
                }

                favoriteCategories.SaveFavorites();
                ret = true;
            }

            return ret;
        }
        #endregion

        #region RemoveFavorite
        /// <summary>
        /// Remove favorite poi from list.
        /// </summary>
        /// <param name="favoriteCategories"></param>
        /// <param name="poi"></param>
        /// <returns></returns>
        public static bool RemoveFavorite(this IList<FavoriteCategory> favoriteCategories, POI poi)
        {
            bool ret = false;

            // FindFavorite returns null for a null POI or an empty My Favorites, in which case the
            // list is only saved and false returned.
            SyncableItem syncableItem = FindFavorite(favoriteCategories, poi);
            if (syncableItem != null)
            {
                // The match is marked Delete and left in the list; only when its Id is still "-1"
                // is it also taken out of My Favorites.
                syncableItem.Status = SyncableStatus.Delete;
                syncableItem.Modified = DateTime.Now;
                ret = true;

                if ("-1" == syncableItem.Id)
                {
                    // The match was found inside My Favorites, so this lookup returns that same
                    // category.
                    FavoriteCategory category = FindFavoriteCategory(favoriteCategories, FAVIRATE_CATEGORY_NAME);
                    category.Items.Remove(syncableItem);
                }
            }

            favoriteCategories.SaveFavorites();

            return ret;
        }
        #endregion

        #region IsFavroite
        /// <summary>
        /// Determine whether specified POI is stored with My Favorites.
        /// </summary>
        /// <param name="favoriteCategories"></param>
        /// <param name="poi"></param>
        /// <returns></returns>
        public static bool IsFavorite(this IList<FavoriteCategory> favoriteCategories, POI poi)
        {
            bool ret = false;

            // An item marked Delete but still held in the list does not count as a favorite; the
            // lookup can also seed the default categories into an empty list.
            SyncableItem syncableItem = FindFavorite(favoriteCategories, poi);
            if (syncableItem != null && syncableItem.Status != SyncableStatus.Delete)
            {
                ret = true;
            }

            return ret;
        }
        #endregion

        #region RemoveAllFavorites
        /// <summary>
        /// Remove all favorite in list.
        /// </summary>
        /// <param name="favoriteCategories"></param>
        public static void RemoveAllFavorites(this IList<FavoriteCategory> favoriteCategories)
        {
            FavoriteCategory myFavoriteCategory = FindFavoriteCategory(favoriteCategories, FAVIRATE_CATEGORY_NAME);
            if (myFavoriteCategory != null)
            {
                // Two passes: every item is first marked Delete with a fresh time, then the list
                // is rebuilt keeping only items whose Id is not "-1". For example, ids "-1" and
                // "12" leave just "12", marked Delete.
                foreach (SyncableItem item in myFavoriteCategory.Items)
                {
                    item.Status = SyncableStatus.Delete;
                    item.Modified = DateTime.Now;
                }
                List<SyncableItem> tempList = new List<SyncableItem>();
                foreach (SyncableItem item in myFavoriteCategory.Items)
                {
                    if ("-1" != item.Id)
                    {
                        tempList.Add(item);
                    }
                }
                // Replaces the Items list object instead of editing it, so any reference to the
                // old list still sees every item.
                myFavoriteCategory.Items = tempList;
            }

            favoriteCategories.SaveFavorites();
        }
        #endregion

        #region UnreadSharedAddressCount

        public static int UnreadSharedAddressCount(this IList<FavoriteCategory> favoriteCategories)
        {
            int ret = 0;
            FavoriteCategory sharedCategory = FindFavoriteCategory(favoriteCategories, SHARED_CATEGORY_NAME);
            if (sharedCategory != null)
            {
                // Counts Received Addresses items that are unread and not marked Delete; for
                // example, items (unread, New), (read, New) and (unread, Delete) give 1.
                foreach (SyncableItem item in sharedCategory.Items)
                {
                    if (!item.HasRead && item.Status != SyncableStatus.Delete)
                    {
                        ret++;
                    }
                }
            }

            return ret;
        }
        #endregion

        #region RemoveSharedAddress
        public static void RemoveSharedAddress(this IList<FavoriteCategory> favoriteCategories, string shareID)
        {
            FavoriteCategory sharedCategory = FindFavoriteCategory(favoriteCategories, SHARED_CATEGORY_NAME);
            if (sharedCategory != null && shareID != null && shareID.Length > 0)
            {
                // Both ids are compared as parsed longs, and TryParse leaves 0 on failure, so a
                // non-numeric shareID matches the first item whose Id is "0" or also fails to
                // parse.
                long lShareID = 0;
                long.TryParse(shareID, out lShareID);

                foreach (SyncableItem item in sharedCategory.Items)
                {
                    long id = 0;
                    long.TryParse(item.Id, out id);

                    if (lShareID == id)
                    {
                        item.Modified = DateTime.Now;
                        item.Status = SyncableStatus.Delete;
                        // Only the first matching item is marked Delete; later items with the same
                        // id are left alone.
                        break;
                    }
                }
            }

            // The list is saved even when nothing matched or shareID was null or empty.
            favoriteCategories.SaveFavorites();
        }

        public static void RemoveAllSharedAddress(this IList<FavoriteCategory> favoriteCategories)
        {
            FavoriteCategory sharedCategory = FindFavoriteCategory(favoriteCategories, SHARED_CATEGORY_NAME);
            if (sharedCategory != null)
            {
                POI poi;
                foreach (SyncableItem item in sharedCategory.Items)
                {
                    // Only items whose content is a POI are marked Delete; none are removed from
                    // the list, whatever their Id.
                    poi = item.Content as POI;
                    if (poi != null)
                    {
                        item.Status = SyncableStatus.Delete;
                        item.Modified = DateTime.Now;
                    }
                }
            }

            favoriteCategories.SaveFavorites();
        }
        #endregion
        
        #region IsEmpty
        public static bool IsEmpty(this IList<FavoriteCategory> favoriteCategories)
        {
            bool ret = true;

            // True when there are no categories or every category has no items; items marked
            // Delete still count, so a list holding only deleted items is not empty. This check
            // does not seed the default categories.
            if (favoriteCategories.Count > 0)
            {
                foreach (FavoriteCategory item in favoriteCategories)
                {
                    if (item.Items.Count > 0)
                    {
                        ret = false;
                        break;
                    }
                }
            }

            return ret;
        }

        #endregion

        #region EditFavorite

        /// <summary>
        /// The caller changes the item's content itself; this only stamps it Update with the
        /// current time and saves. The item is not checked for membership in the list, and nothing
        /// happens when either argument is null.
        /// </summary>
        public static void EditFavorite(this IList<FavoriteCategory> favoriteCategories, SyncableItem item)
        {
            if (item != null && favoriteCategories != null)
            {
                item.Modified = DateTime.Now;
                item.Status = SyncableStatus.Update;

                favoriteCategories.SaveFavorites();
            }
        }

        #endregion

        #region Private methods

        private static SyncableItem FindFavorite(IList<FavoriteCategory> favoriteCategories, POI poi)
        {
            SyncableItem ret = null;

            // Searches only My Favorites, so items in Received Addresses are never returned here.
            FavoriteCategory myFavoriteCategory = FindFavoriteCategory(favoriteCategories, FAVIRATE_CATEGORY_NAME);
            if (myFavoriteCategory == null || poi == null || myFavoriteCategory.Items.Count == 0)
            {
                return ret;
            }

            POI tempPoi = null;
            foreach (SyncableItem item in myFavoriteCategory.Items)
            {
                tempPoi = item.Content as POI;
                // A match needs the same Address under its type's == operator and names equal
                // under the case-sensitive, culture-sensitive string.Compare; items marked Delete
                // can still match, which lets AddFavorite turn them back into Update.
                if (tempPoi != null && poi.Address == tempPoi.Address && string.Compare(tempPoi.Name, poi.Name) == 0)
                {
                    ret = item;
                    break;
                }
            }

            return ret;
        }

        private static FavoriteCategory FindFavoriteCategory(IList<FavoriteCategory> favoriteCategories, string categoryName)
        {
            // An empty list is seeded with My Favorites and Received Addresses, both with Id "-1";
            // a non-empty list is never seeded, so a category missing from it yields null.
            if (favoriteCategories.Count == 0)
            {
                favoriteCategories.Add(new FavoriteCategory() { Id = "-1", Name = FAVIRATE_CATEGORY_NAME });
                favoriteCategories.Add(new FavoriteCategory() { Id = "-1", Name = SHARED_CATEGORY_NAME });
            }

            FavoriteCategory ret = null;

            foreach (FavoriteCategory category in favoriteCategories)
            {
                // Names match ordinally ignoring case, and the first match wins.
                if (string.Compare(categoryName, category.Name, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    ret = category;
                    break;
                }
            }
            return ret;
        }

        //remove some category name, ignore the RECENT etc.
        private static void RemoveSomeCategories(POI poi)
        {
            // The favorite copy loses these four category tags before it is stored.
            string[] removedCategories = { "Shared", "Home", "Work", "Recent" };

            foreach (string name in removedCategories)
            {
                poi.RemoveCategory(name);
            }
        }
        #endregion

        #region SavetoStore

        public static void SaveFavorites(this IList<FavoriteCategory> favoriteCategories)
        {
            if (favoriteCategories != null)
            {
                FavoriteRecentHelper favRecentHelper = new FavoriteRecentHelper();
                // Copies the category references into a new List for FavoriteRecentHelper; the
                // categories and items themselves are shared, not cloned, and a null list saves
                // nothing.
                List<FavoriteCategory> userFavoriteCategory = new List<FavoriteCategory>();
                foreach (FavoriteCategory temp in favoriteCategories)
                {
                    userFavoriteCategory.Add(temp);
                }
                favRecentHelper.SaveFavorites(userFavoriteCategory);
            }
        }
        #endregion
    }
    #endregion
}
