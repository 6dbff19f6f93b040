// Stands in for the back end's resource service: CombinationSyncResource (the service locator, server-driven
// parameters, resource format, hot categories, the category tree, the address and feedback templates) and
// CacheCities (the cities around a point).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using com.alrovia.framework.protocol;

namespace AlroviaServer
{
    internal static class ResourceActions
    {
        private const int POPULAR_FLAG = 8;
        private const double CITY_RADIUS_KM = 100;

        public static void Register(BackEnd server)
        {
            server.Add<ProtoCombinationSyncResourceReq>("CombinationSyncResource", CombinationSyncResource);
            server.Add<ProtoCacheCitiesReq>("CacheCities", CacheCities);
        }

        /// <summary>
        /// Each resource asked for comes back when the client's version is not the current one; an up-to-date
        /// resource comes back as its version alone, or is left out (the address and feedback templates).
        /// </summary>
        private static object CombinationSyncResource(Call call, ProtoCombinationSyncResourceReq req)
        {
            ProtoSyncResourceResp resp = new ProtoSyncResourceResp();
            List<string> unknown = new List<string>();
            // the locator and the parameters hold URLs on this server's address: their version names it
            string urlVersion = call.Data.Resources.Version + "@" + new Uri(call.Server.BaseUrl).Port;
            foreach (ProtoSyncResourceInfo info in req.syncResourceInfo)
            {
                string version = info.version.Count > 0 ? info.version[0] : "0";
                switch (info.type)
                {
                    case "SERVICE_LOCATOR":
                        resp.serviceMapping = version == urlVersion ? null : ServiceMapping(call, urlVersion);
                        break;
                    case "SERVER_DRIVEN_PARAMETER":
                        resp.sdp = version == urlVersion ? null : Sdp(call, urlVersion);
                        break;
                    case "RESOURCE_FORMAT":
                        ResourceFormat format = call.Data.Resources.Format;
                        resp.paramsVersion = format.Version;
                        if (version != format.Version)
                        {
                            // the audio format the phone asks for when it is one served, else the first one served
                            resp.audioFormat = format.AudioFormats.Contains(call.Profile.audioFormat) ? call.Profile.audioFormat : format.AudioFormats[0];
                            resp.imageType = format.ImageType;
                        }
                        break;
                    case "HOT_POI_CATEGORY":
                        resp.hotCategory = HotCategories(call.Data, version);
                        break;
                    case "POI_CATEGORY_TREE":
                        resp.bizCategoryVersion = call.Data.Categories.Version;
                        resp.bizCategory = version == call.Data.Categories.Version ? null : BizCategory(call.Data.Categories.Tree);
                        break;
                    case "ACE40_TEMPLATE":
                        resp.ace40Template = version == call.Data.Resources.Ace40Template.version ? null : call.Data.Resources.Ace40Template;
                        break;
                    case "FEEDBACK":
                        resp.feedback = version == call.Data.Resources.Feedback.version ? null : call.Data.Resources.Feedback;
                        break;
                    case "AUDIO":
                    case "AUDIO_RULE":
                    case "AIRPORT":
                    case "HOT_BRAND":
                    case "MAP_DATA_UPGRADE":
                    case "DSR":
                    case "CAR_MODEL":
                    case "CLIENT_SETTING":
                        // known; the answer has no part for them and the data set holds none (airports are searched
                        // through the engine): the client's inventory stands
                        break;
                    default:
                        unknown.Add(info.type);
                        break;
                }
            }
            if (unknown.Count > 0 && unknown.Count == req.syncResourceInfo.Count)
            {
                resp.status = 1;
                resp.errorMessage = "Unknown resource type: " + string.Join(", ", unknown);
            }
            return resp;
        }

        /// <summary>
        /// One item per service group, its URL on this server's own address; its actions (and its entries, keyed
        /// by name) map to that URL in the app's locator.
        /// </summary>
        private static ProtoServiceMapping ServiceMapping(Call call, string version)
        {
            ProtoServiceMapping mapping = new ProtoServiceMapping();
            mapping.serviceVersion = version;
            foreach (ServiceGroup group in call.Data.Resources.Services)
            {
                ProtoServiceItem item = new ProtoServiceItem();
                item.serviceItemType = group.Path;
                item.serviceDomainName = group.Path;
                item.actions.AddRange(group.Actions);
                item.urlEntry.AddRange(group.Entries);
                for (int i = 0; i < Math.Max(1, group.Entries.Count); i++)
                {
                    item.urlItem.Add(call.Server.BaseUrl);
                }
                mapping.serviceItems.Add(item);
            }
            return mapping;
        }

        private static ProtoSdpMessage Sdp(Call call, string version)
        {
            ProtoSdpMessage sdp = new ProtoSdpMessage();
            sdp.version = version;
            foreach (KeyValuePair<string, string> pair in call.Data.Resources.Sdp)
            {
                sdp.commonKeyValue.Add(pair.Key + "=" + pair.Value.Replace("{base}", call.Server.BaseUrl));
            }
            return sdp;
        }

        private static ProtoHotPoiCategoryCollection HotCategories(DataSet data, string version)
        {
            ProtoHotPoiCategoryCollection collection = new ProtoHotPoiCategoryCollection();
            collection.version = data.Categories.HotVersion;
            if (version == data.Categories.HotVersion)
            {
                return collection;
            }
            foreach (HotCategory hot in data.Categories.Hot)
            {
                ProtoHotPoiCategory item = new ProtoHotPoiCategory();
                item.id = hot.Id;
                item.name = data.FindCategory(hot.Id).Name;
                item.imageId = hot.Image;
                foreach (long id in hot.Sub ?? new List<long>())
                {
                    item.subHotCategories.Add(new ProtoHotPoiCategory { id = id, name = data.FindCategory(id).Name });
                }
                collection.hotCategories.Add(item);
            }
            return collection;
        }

        private static ProtoBizCategory BizCategory(Category category)
        {
            ProtoBizCategory biz = new ProtoBizCategory();
            biz.id = category.Id;
            biz.name = category.Name;
            biz.flags = category.Popular ? POPULAR_FLAG : 0;
            foreach (Category child in category.Children ?? new List<Category>())
            {
                biz.category.Add(BizCategory(child));
            }
            return biz;
        }

        /// <summary>
        /// The cities within 100 km of the point, nearest first, in the app's city cache layout: per city
        /// [len]country [len]state [len]zip [int]lat [int]lon [len]city.
        /// </summary>
        private static object CacheCities(Call call, ProtoCacheCitiesReq req)
        {
            ProtoCacheCitiesResp resp = new ProtoCacheCitiesResp();
            long lat, lon;
            if (!long.TryParse(req.lat, out lat) || !long.TryParse(req.lon, out lon))
            {
                resp.status = 1;
                resp.errorMessage = "lat and lon must be whole numbers (degrees x 100000)";
                return resp;
            }
            double latitude = Geo.Degrees(lat), longitude = Geo.Degrees(lon);
            List<byte> data = new List<byte>();
            foreach (Place city in call.Data.Cities.Where(c => c.MetersTo(latitude, longitude) <= CITY_RADIUS_KM * 1000).OrderBy(c => c.MetersTo(latitude, longitude)))
            {
                AddText(data, city.Country);
                AddText(data, city.State);
                AddText(data, city.Zip);
                AddInt(data, Geo.Coordinate(city.Lat));
                AddInt(data, Geo.Coordinate(city.Lon));
                AddText(data, city.City);
            }
            resp.lat = req.lat;
            resp.lon = req.lon;
            resp.radius = CITY_RADIUS_KM.ToString();
            resp.cityData = data.ToArray();
            return resp;
        }

        private static void AddText(List<byte> data, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
            data.Add((byte)bytes.Length);
            data.AddRange(bytes);
        }

        private static void AddInt(List<byte> data, int value)
        {
            byte[] bytes = new byte[4];
            Frames.WriteInt(bytes, 0, value);
            data.AddRange(bytes);
        }
    }
}
