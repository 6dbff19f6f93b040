/*
 * Keeps recent locations as SyncableItems and edits them through extension methods on the item
 * list. Additions and removals mark items New, Update or Delete with a time stamp, and only items
 * whose Id is still "-1" are taken out of the list. After each change SaveAllRecent writes
 * User.Current.Recents through FavoriteRecentHelper.SaveRecents, which is the list saved whichever
 * list the method was called on.
 */
using System;
using System.Windows;
using System.Xml.Linq;
using System.Collections.Generic;
using oModule = Alrovia.Data;
using Alrovia.Service.User;
using Alrovia.Service.ProtoGens;
using oProtBuf = ProtoBuf;
using Alrovia.Data;
using Alrovia.Data.Serializer;
using Alrovia.Foundation.Primitives;
using Alrovia.Foundation;

namespace Alrovia.Service.User
{
    #region RecentsResult
    /// <summary>
    /// Carries recent items back from an asynchronous operation; the list starts empty.
    /// </summary>
    public class RecentsResult : AsyncOperationResult
    {
        public IList<SyncableItem> Recents { get; set; }

        public RecentsResult()
        {
            Recents = new List<SyncableItem>();
        }
    }
    #endregion

    #region RecentsExtension
    public static class RecentsExtension
    {
        #region AddRecent

        /// <summary>
        /// Add location to recent list
        /// </summary>
        /// <param name="recents"></param>
        /// <param name="poi"></param>
        /// <returns></returns>
        public static bool AddRecent(this IList<SyncableItem> recents, POI poi)
        {
            bool ret = false;
            // A null list or POI returns false without saving.
            if (recents == null || poi == null)
            {
                return ret;
            }
            // As with favorites, a nameless POI takes a name from its address, which changes the
            // caller's POI, and is rejected if it is still nameless.
            if (string.IsNullOrEmpty(poi.Name) &&
               poi.Address != null)
            {
                poi.Name = poi.Address.ExtractName();
            }
            if (string.IsNullOrEmpty(poi.Name))
            {
                return ret;
            }

            // An existing match keeps its stored content and only gets Update and a fresh time, so
            // details of the newer POI are not kept.
            SyncableItem syncableItem = FindRecent(recents, poi);
            if (syncableItem != null)
            {
                syncableItem.Status = SyncableStatus.Update;
                syncableItem.Modified = DateTime.Now;
            }
            else
            {
                // A new entry stores a copy tagged Recent, already marked read, with Id "-1" and
                // equal Created and Modified stamps.
                POI tempPOI = new POI(poi);
                tempPOI.AppendCategory("Recent");

                SyncableItem item = new SyncableItem() { Content = tempPOI, Status = SyncableStatus.New, Id = "-1", HasRead = true };
                item.Created = DateTime.Now;
                item.Modified = item.Created;

                recents.Add(item);
            }

            SaveAllRecent();

            ret = true;

            return ret;
        }
        #endregion

        #region RemoveRecent
        /// <summary>
        /// Remove recent loaction from list.
        /// </summary>
        /// <param name="recents"></param>
        /// <param name="poi"></param>
        /// <returns></returns>
        public static bool RemoveRecent(this IList<SyncableItem> recents, POI poi)
        {
            bool ret = false;

            // A null list or POI gives no match; the list is still saved and false returned.
            SyncableItem syncableItem = FindRecent(recents, poi);
            if (syncableItem != null)
            {
                syncableItem.Status = SyncableStatus.Delete;
                syncableItem.Modified = DateTime.Now;
                ret = true;

                // An item whose Id is still "-1" is dropped outright; any other stays in the list,
                // marked Delete.
                if ("-1" == syncableItem.Id)
                {
                    recents.Remove(syncableItem);
                }
            }

            SaveAllRecent();

            return ret;
        }
        #endregion

        #region RemoveAllRecents
        /// <summary>
        /// Remove all recent location in the list.
        /// </summary>
        /// <param name="recents"></param>
        public static void RemoveAllRecents(this IList<SyncableItem> recents)
        {
            if (recents != null)
            {
                // Marks every item Delete, then collects the "-1" items in a separate list before
                // removing them, since a List enumerator throws when its list changes during the
                // loop. For example, ids "-1", "5", "-1" leave only "5", marked Delete, in the
                // same list object.
                foreach (SyncableItem item in recents)
                {
                    item.Status = SyncableStatus.Delete;
                    item.Modified = DateTime.Now;
                }
                List<SyncableItem> tempList = new List<SyncableItem>();
                foreach (SyncableItem item in recents)
                {
                    if ("-1" == item.Id)
                    {
                        tempList.Add(item);
                    }
                }
                foreach (SyncableItem item in tempList)
                {
                    recents.Remove(item);
                }

                SaveAllRecent();
            }
        }
        #endregion

        #region Private methods

        private static SyncableItem FindRecent(IList<SyncableItem> recents, POI poi)
        {
            SyncableItem ret = null;
            if (recents != null &&
               recents.Count > 0 && poi != null)
            {
                POI tempPoi = null;
                foreach (SyncableItem item in recents)
                {
                    tempPoi = item.Content as POI;
                    // A match needs the same Address under its type's == operator and names equal
                    // under the case-sensitive string.Compare; items marked Delete can still
                    // match, so AddRecent turns them back into Update.
                    if (tempPoi != null && poi.Address == tempPoi.Address && string.Compare(tempPoi.Name, poi.Name) == 0)
                    {
                        ret = item;
                        break;
                    }
                }
            }

            return ret;
        }
        #endregion

        #region Save to store
        public static void SaveAllRecent()
        {
            // Does nothing without a current user or recents list; otherwise a shallow copy of
            // that list is saved, sharing the same item objects.
            if (User.Current != null && User.Current.Recents != null)
            {
                FavoriteRecentHelper favRecentHelper = new FavoriteRecentHelper();
                List<SyncableItem> userRecent = new List<SyncableItem>();
                foreach (SyncableItem temp in User.Current.Recents)
                {
                    userRecent.Add(temp);
                }
                favRecentHelper.SaveRecents(userRecent);
            }
        }
        #endregion
    }
    #endregion
}
