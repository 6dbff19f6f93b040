// Stands in for the back end's user-data service: SyncPreference (preferences, user information, push channel,
// home and work; each setting the app reads, at its default until the app syncs it up), FetchAllStops and SyncNewStops (favourites, their categories and recents), kept per user;
// addresses shared with the user's phone number arrive in the "Received Addresses" category.
using System;
using System.Collections.Generic;
using System.Linq;
using com.alrovia.framework.protocol;

namespace AlroviaServer
{
    internal static class StopActions
    {
        public const string FAVORITES_CATEGORY = "My Favorites";
        public const string SHARED_CATEGORY = "Received Addresses";
        private const int MAX_RECENTS = 50;

        /// <summary>
        /// The setting data of an account: each preference id the settings screens read (item id, value), at the
        /// app's own defaults, until the app syncs up its value.
        /// </summary>
        private static readonly Dictionary<string, string> SETTING_DEFAULTS = new Dictionary<string, string>
        {
            { "0", "1" },       // route style: fastest
            { "1", "0" },       // distance units: kilometers
            { "2", "1" },       // map type: 2D
            { "3", "3" },       // voice guidance: directions and traffic
            { "7", "1" },       // traffic alerts: off
            { "9", "en_US" },   // language
            { "15", "0" },      // avoid: nothing
            { "23", "3" },      // map colour: auto
            { "100", "1" },     // traffic cameras: off
            { "104", "1" },     // speed limits: off
            { "133", "1" },     // push notifications: off
            { "136", "0" },     // favourites on the map: on
            { "137", "1" },     // lock screen: off
            { "138", "1" },     // audible speed warning: off
        };

        public static void Register(BackEnd server)
        {
            server.Add<ProtoSyncPreferenceReq>("SyncPreference", SyncPreference);
            server.Add<ProtoFetchAllStopsReq>("FetchAllStops", FetchAllStops);
            server.Add<ProtoSyncNewStopsReq>("SyncNewStops", SyncNewStops);
        }

        /// <summary>
        /// type 1 stores the properties sent (an empty value removes one) and the home or work address marked for
        /// update; either type answers the default of each setting not kept, then everything kept.
        /// </summary>
        private static object SyncPreference(Call call, ProtoSyncPreferenceReq req)
        {
            return call.Store.Change(() =>
            {
                UserData user = call.Store.User(call.UserKey);
                if (req.type == 1)
                {
                    foreach (ProtoProperty property in req.userInformation)
                    {
                        user.Properties.RemoveAll(p => p.key == property.key);
                        if (!string.IsNullOrEmpty(property.value))
                        {
                            user.Properties.Add(new ProtoProperty { key = property.key, value = property.value });
                        }
                    }
                    if (req.needUpdateHomeAddress)
                    {
                        user.Home = req.homeAddress;
                    }
                    if (req.needUpdateOfficeAddress)
                    {
                        user.Office = req.officeAddress;
                    }
                }

                ProtoSyncPreferenceResp resp = new ProtoSyncPreferenceResp();
                resp.syncPreference = new ProtoSyncPreference();
                resp.syncPreference.userInformation.AddRange(SETTING_DEFAULTS.Where(setting => !user.Properties.Any(p => p.key == setting.Key))
                    .Select(setting => new ProtoProperty { key = setting.Key, value = setting.Value }));
                resp.syncPreference.userInformation.AddRange(user.Properties);
                resp.syncPreference.homeAddress = user.Home;
                resp.syncPreference.officeAddress = user.Office;
                return resp;
            });
        }

        private static object FetchAllStops(Call call, ProtoFetchAllStopsReq req)
        {
            List<string> phones = call.PhoneNumbers();
            return call.Store.Change(() =>
            {
                UserData user = call.Store.User(call.UserKey);
                DeliverShares(call.Store, user, phones);
                ProtoFetchAllStopsResp resp = new ProtoFetchAllStopsResp();
                resp.homeStops = user.Home;
                resp.workStops = user.Office;
                resp.favoriteCategory.AddRange(Categories(call.Store, user));
                resp.favoriteStops.AddRange(user.Favorites);
                resp.recentStops.AddRange(user.Recents);
                return resp;
            });
        }

        /// <summary>
        /// Applies the client's additions (given ids), deletions and updates, and answers them back as applied,
        /// with the addresses newly shared with the user added to its favourites.
        /// </summary>
        private static object SyncNewStops(Call call, ProtoSyncNewStopsReq req)
        {
            List<string> phones = call.PhoneNumbers();
            return call.Store.Change(() =>
            {
                Store store = call.Store;
                UserData user = store.User(call.UserKey);
                long now = Store.Now();
                ProtoSyncNewStops sync = new ProtoSyncNewStops();

                foreach (ProtoFavoriteCategory category in req.addedFavoriteCategories)
                {
                    if (!Categories(store, user).Any(c => string.Equals(c.name, category.name, StringComparison.OrdinalIgnoreCase)))
                    {
                        category.id = store.NewId();
                        category.createTime = category.updateTime = now;
                        user.Categories.Add(category);
                        sync.addedFavoriteCategories.Add(category);
                    }
                }
                foreach (ProtoFavoriteCategory category in req.deletedFavoriteCategories)
                {
                    if (user.Categories.RemoveAll(c => c.id == category.id) > 0)
                    {
                        sync.deletedFavoriteCategories.Add(category);
                    }
                }
                foreach (ProtoFavoriteCategory category in req.updatedFavoriteCategories)
                {
                    ProtoFavoriteCategory kept = user.Categories.FirstOrDefault(c => c.id == category.id);
                    if (kept != null)
                    {
                        kept.name = category.name;
                        kept.updateTime = now;
                        sync.updatedFavoriteCategories.Add(kept);
                    }
                }

                foreach (ProtoStopPoiWrapper item in req.addedFavorites)
                {
                    sync.addedFavorites.Add(Add(store, user.Favorites, item, now, false));
                }
                foreach (ProtoStopPoiWrapper item in req.deletedFavorites)
                {
                    if (user.Favorites.RemoveAll(f => f.id == item.id) > 0)
                    {
                        sync.deletedFavorites.Add(item);
                    }
                }
                foreach (ProtoStopPoiWrapper item in req.updatedFavorites)
                {
                    int index = user.Favorites.FindIndex(f => f.id == item.id);
                    if (index >= 0)
                    {
                        item.createTime = user.Favorites[index].createTime;
                        item.updateTime = now;
                        user.Favorites[index] = item;
                        sync.updatedFavorites.Add(item);
                    }
                }

                foreach (ProtoStopPoiWrapper item in req.addedRecentStops)
                {
                    // a place visited again moves to the top instead of standing twice
                    user.Recents.RemoveAll(r => SamePlace(r, item));
                    sync.addedRecentStops.Add(Add(store, user.Recents, item, now, true));
                }
                foreach (ProtoStopPoiWrapper item in req.deletedRecentStops)
                {
                    if (user.Recents.RemoveAll(r => r.id == item.id) > 0)
                    {
                        sync.deletedRecentStops.Add(item);
                    }
                }
                foreach (ProtoStopPoiWrapper item in req.updatedRecentStops)
                {
                    int index = user.Recents.FindIndex(r => r.id == item.id);
                    if (index >= 0)
                    {
                        item.updateTime = now;
                        user.Recents[index] = item;
                    }
                }
                if (user.Recents.Count > MAX_RECENTS)
                {
                    user.Recents.RemoveRange(MAX_RECENTS, user.Recents.Count - MAX_RECENTS);
                }

                List<ProtoStopPoiWrapper> shared = DeliverShares(store, user, phones);
                sync.addedFavorites.AddRange(shared);
                sync.iSharedAddressNumber = shared.Count;
                sync.lastFavoritesSyncTime = now;
                sync.lastFavCategoriesSynTime = now;

                ProtoSyncNewStopsResp resp = new ProtoSyncNewStopsResp();
                resp.syncNewStops = sync;
                return resp;
            });
        }

        private static ProtoStopPoiWrapper Add(Store store, List<ProtoStopPoiWrapper> list, ProtoStopPoiWrapper item, long now, bool first)
        {
            item.id = store.NewId();
            item.createTime = item.createTime > 0 ? item.createTime : now;
            item.updateTime = now;
            if (first)
            {
                list.Insert(0, item);
            }
            else
            {
                list.Add(item);
            }
            return item;
        }

        /// <summary>
        /// The default categories, then the user's own.
        /// </summary>
        private static List<ProtoFavoriteCategory> Categories(Store store, UserData user)
        {
            foreach (string name in new[] { SHARED_CATEGORY, FAVORITES_CATEGORY })
            {
                if (!user.Categories.Any(c => c.name == name))
                {
                    long now = Store.Now();
                    user.Categories.Insert(0, new ProtoFavoriteCategory { id = store.NewId(), name = name, createTime = now, updateTime = now });
                }
            }
            return user.Categories;
        }

        /// <summary>
        /// Moves the addresses shared with one of the user's numbers, not yet delivered, into its favourites.
        /// </summary>
        private static List<ProtoStopPoiWrapper> DeliverShares(Store store, UserData user, List<string> phones)
        {
            List<ProtoStopPoiWrapper> delivered = new List<ProtoStopPoiWrapper>();
            foreach (Share share in store.Shares.Where(s => !s.Delivered && phones.Contains(s.To)))
            {
                share.Delivered = true;
                delivered.Add(Add(store, user.Favorites, share.Item, Store.Now(), false));
            }
            return delivered;
        }

        public static ProtoStop StopOf(ProtoStopPoiWrapper item)
        {
            if (item.stop != null)
            {
                return item.stop;
            }
            return item.poi != null && item.poi.bizPoi != null ? item.poi.bizPoi.address : null;
        }

        private static bool SamePlace(ProtoStopPoiWrapper a, ProtoStopPoiWrapper b)
        {
            ProtoStop x = StopOf(a), y = StopOf(b);
            return x != null && y != null && x.lat == y.lat && x.lon == y.lon && a.label == b.label;
        }
    }
}
