/*
 * Creates, updates, finds and deletes Start tiles for the app and for pinned places, and keeps
 * pinned places in a local file so a tile key can be resolved back to its POI. A secondary tile is
 * identified by its navigation URI, built as /MainPage.xaml with entry, key, isFav and syncableId
 * values. Lookups match an active tile whose URI contains a given string, so pinning, checking and
 * deleting must build the same URI. PinToStart derives the key, saves the POI through SaveData and
 * creates the tile, and GetData reads the POI back. The primary tile is changed through
 * ShellTile.ActiveTiles.First().
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Shell;
using Alrovia.Foundation.Primitives;
using Alrovia.Service;
using Alrovia.Service.User;
using Microsoft.Phone.Info;
using Alrovia.UI.Application;
using System.Runtime.Serialization;
using System.Threading.Tasks;


using KontagentLib;

namespace Alrovia.UI
{
    public class TilesHelper
    {
        /// <summary>
        /// Shared default read only by CreateOrUpdateSecondaryTile; other creation paths take the
        /// wide flag as a parameter.
        /// </summary>
        private static bool _supportsWideTile = true;
        public const string ENTRY_TYPE_POIDETAILS = "POIDetails";
        public const string ENTRY_TYPE_HOTCATEGORY = "HotCategory";
        public const string ENTRY_TYPE_FAVORITE = "FavoriteDetail";
        public const string ENTRY_TYPE_RECENT = "RecentDetail";
        public const string ENTRY_TYPE_ADDRESS = "AddressDetail";
        /// <summary>
        /// File in the application storage folder holding the key-to-POI dictionary written by
        /// SaveData and read by GetData.
        /// </summary>
        public const string TITLE_SERIALIZE_FILE = "tiledata.bin";
        public const string ENTRY_TYPE_SHORTCUTS = "shortcuts";

        const string YND_TILE_TITLE = "Your Nav Deluxe";

        #region all method for Task
        #region CreateSecondaryLiveTile
        /// <summary>
        /// Only title, uri and supportWideTile affect the result. The uri is both the new tile's
        /// navigation URI and the search text, so nothing is created and false is returned when a
        /// tile whose URI contains it already exists.
        /// </summary>
        public static bool CreateSecondaryLiveTile(string title, string entryType, string key, string uri, bool supportWideTile = true)
        {
            FlipTileData tiledata = new FlipTileData()
            {
                Title = title,
                BackgroundImage = new Uri(MakePinToStartImage("m"), UriKind.Relative),
                SmallBackgroundImage = new Uri(MakePinToStartImage("s"), UriKind.Relative),
            };

            // The wide image is attached only when a wide tile is requested, matching the flag
            // later passed to ShellTile.Create.
            if (supportWideTile)
            {
                tiledata.WideBackgroundImage = new Uri(MakePinToStartImage("l"), UriKind.Relative);
            }
            return CreateLiveTile(tiledata, uri, uri, supportWideTile);
        }
        /// <summary>
        /// Reads the whole file on each call and indexes the dictionary directly, so the key should
        /// be one written by SaveData. Null is returned only when the read yields no data.
        /// </summary>
        public static POI GetData(string key)
        {
            TilesSerializeData data = StorageFolders.Application.ReadFile<TilesSerializeData>(TITLE_SERIALIZE_FILE) as TilesSerializeData;
            if (null != data)
                return data.Data[key];
            return null;
        }
        /// <summary>
        /// Read-modify-write: loads the stored dictionary or starts an empty one, sets the entry,
        /// where a repeated key replaces the older POI, and saves the whole file. The return value
        /// is the save result.
        /// </summary>
        static bool SaveData(string key, POI data)
        {
            bool result = false;
            TilesSerializeData existedData = StorageFolders.Application.ReadFile<TilesSerializeData>(TITLE_SERIALIZE_FILE) as TilesSerializeData ?? new TilesSerializeData();
            existedData.Data[key] = data;
            result = StorageFolders.Application.SaveFile<TilesSerializeData>(existedData, TITLE_SERIALIZE_FILE);

            return result;
        }

        /// <summary>
        /// Example: suffix "m" asks CdnResourceManager for the local path of "pintostart_m.png";
        /// "s" and "l" give the small and wide variants.
        /// </summary>
        static string MakePinToStartImage(string suffix)
        {
            return CdnResourceManager.GetLocalImagePath(string.Format("pintostart_{0}.png", suffix));
        }

        /// <summary>
        /// Example: entryType "FavoriteDetail" and key "123" give
        /// "/MainPage.xaml?entry=FavoriteDetail&amp;key=123". Values are appended as given, with no
        /// URL escaping.
        /// </summary>
        public static string MakeTileUri(string entryType, string key)
        {
            StringBuilder url = new StringBuilder("/MainPage.xaml");
            url.AppendFormat("?entry={0}&key={1}", entryType, key);
            return url.ToString();
        }

        /// <summary>
        /// Returns true only when a new tile was created. False comes back, with tiles unchanged,
        /// when a tile whose URI contains searchText exists or when ShellTile.Create throws.
        /// </summary>
        public static bool CreateLiveTile(ShellTileData tileData, string urlParameter, string searchText, bool supportWideTile)
        {
            ShellTile currentTile = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().Contains(searchText));
            if (null == currentTile)
            {
                try
                {
                    ShellTile.Create(new Uri(urlParameter, UriKind.Relative), tileData, supportWideTile);
                }
                catch (Exception exception)
                {
                    exception.ToString();
                    return false;
                }
            }
            else
                return false;
            return true;
        }

        public StandardTileData MakeStandardTileData(string backImage, string title, string backTitle)
        {
            StandardTileData tileData = new StandardTileData
            {
                BackTitle = backTitle,
                Title = title,
                BackgroundImage = new Uri(backImage, UriKind.Relative),
            };
            return tileData;

        }

        public static void ResetApplicationTile()
        {
            // The first active tile is the app's primary tile, which always exists, so this
            // updates the app tile and not a pinned place.
            ShellTile tile = ShellTile.ActiveTiles.First();
            string title = string.Empty;
            title = AlroviaApplication.Current.ApplicationName;
            if (AlroviaApplication.Current.IsYND)
            {
                title = YND_TILE_TITLE;
            }
            // Count 0 clears any number shown on the primary tile.
            FlipTileData tileData = new FlipTileData()
            {
                Title = title,
                BackgroundImage = new Uri("/Assets/Tiles/FlipCycleTileMedium.png", UriKind.Relative),
                SmallBackgroundImage = new Uri("/Assets/Tiles/FlipCycleTileSmall.png", UriKind.Relative),
                WideBackgroundImage = new Uri("/Assets/Tiles/FlipCycleTileLarge.png", UriKind.Relative),
                Count = 0
            };
            tile.Update(tileData);
        }

        public static bool IsTileExist(string tileKey)
        {
            // An empty key is refused because every URI contains the empty string and would match
            // any tile.
            if (tileKey.Length > 0)
            {
                ShellTile currentTile = ShellTile.ActiveTiles.FirstOrDefault(
                        x => x.NavigationUri.ToString().Contains(tileKey));
                return currentTile != null;
            }
            return false;
        }

        public static bool SupportsWideTile
        {
            get
            {
                return _supportsWideTile;
            }
            set
            {
                _supportsWideTile = value;
            }
        }


        public static FlipTileData MakeFlipTileData(string smallBackImage, string mediumBackImage, string title, string backTitle, string wideBackImage, string backBackImage, string wideBackBackImage)
        {
            FlipTileData tileData = new FlipTileData
             {
                 Title = title,
                 BackgroundImage = new Uri(mediumBackImage, UriKind.Relative),
                 BackTitle = backTitle,
                 SmallBackgroundImage = new Uri(smallBackImage, UriKind.Relative),
                 WideBackgroundImage = new Uri(wideBackImage, UriKind.Relative),
                 BackBackgroundImage = new Uri(backBackImage, UriKind.Relative),
                 WideBackBackgroundImage = new Uri(wideBackBackImage, UriKind.Relative),

             };
            return tileData;

        }

        /// <summary>
        /// Unlike CreateLiveTile, a matching tile is updated in place with tileData. That case
        /// still returns false, so true means a new tile was made.
        /// </summary>
        public static bool CreateOrUpdateSecondaryTile(FlipTileData tileData, string urlParameter, string searchText)
        {
            ShellTile currentTile = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().Contains(searchText));
            if (null == currentTile)
            {
                try
                {
                    // When wide tiles are off, the wide image is replaced by an empty relative URI
                    // and false is passed to Create.
                    if (!_supportsWideTile)
                    {
                         tileData.WideBackgroundImage = new Uri(string.Empty, UriKind.Relative);
                    }
                    ShellTile.Create(new Uri(urlParameter, UriKind.Relative), tileData, _supportsWideTile);
                }
                catch (Exception)
                {
                    return false;
                }
            }
            else
            {
                currentTile.Update(tileData);
                return false;
            }
            return true;

        }

        #region DeleteTile
        /// <summary>
        /// Deletes only the first tile whose URI contains tileKey. Returns true when one was found
        /// and deleted, false for an empty key or no match.
        /// </summary>
        public static bool DeleteTile(string tileKey)
        {
            bool result = false;
            if (tileKey.Length > 0)
            {
                ShellTile currentTile = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().Contains(tileKey));
                if (null != currentTile)
                {
                    currentTile.Delete();
                    result = true;
                }
            }
            return result;
        }
        #endregion

        #region MakePinToStartSmallImage
        public static string MakePinToStartSmallImage(string basePath)
        {
            return MakePinToStartImage(basePath, "s");
        }

        public static string MakePinToStartMediumImage(string basePath)
        {
            return MakePinToStartImage(basePath, "m");
        }

        public static string MakePinToStartLargeImage(string basePath)
        {
            return MakePinToStartImage(basePath, "l");
        }

        /// <summary>
        /// Example: basePath "hotel" with suffix "s" gives "hotel_pintostart_s.png". An empty
        /// basePath gives "pintostart_s.png", the same name the one-argument overload produces.
        /// </summary>
        static string MakePinToStartImage(string basePath, string suffix)
        {
            StringBuilder builder = new StringBuilder();
            if (basePath.Length > 0)
            {
                builder.Append(basePath);
                builder.Append("_");
            }
            builder.Append("pintostart_");
            builder.Append(suffix);
            builder.Append(".png");
            return CdnResourceManager.GetLocalImagePath(builder.ToString());
        }
        #endregion
        #endregion


        #region UpdateLiveTile
        /// <summary>
        /// Changes only the primary tile's titles and back side. The title comes from the first
        /// flag set, in the order Scout, IXNOTIANav, YND, and stays empty when none is set.
        /// </summary>
        public static void UpdateLiveTile(string mediumtileBackContent, string wideTileBackContent)
        {
            string title = string.Empty;
            if (AlroviaApplication.Current.IsScout)
            {
                title = StringResource.GetString("IDS_SCOUT_TITLE_NAME");
            }
            else if (AlroviaApplication.Current.IsIXNOTIANav)
            {
                title = StringResource.GetString("IDS_IXNOTIA_TITLE_NAME");
            }
            else if (AlroviaApplication.Current.IsYND)
            {
                title = StringResource.GetString("IDS_JALVARIA_TITLE_NAME");
            }
            FlipTileData tileData = new FlipTileData()
            {
                Title = title,
                BackTitle = title,
                BackContent = mediumtileBackContent,
                WideBackContent = wideTileBackContent,
                BackBackgroundImage = new Uri("/Assets/Tiles/Medium.png", UriKind.Relative),
                WideBackBackgroundImage = new Uri("/Assets/Tiles/Wide.png", UriKind.Relative)
            };
            ShellTile shellTile = ShellTile.ActiveTiles.First();
            shellTile.Update(tileData);
        }

        /// <summary>
        /// Example: with both POIs null the result is the set-home-and-work prompt. With only home
        /// valid, homeETA "12 min" and isNewLine false, it is the home label, then ": ", then "12
        /// min". A line is added only for a POI that has an address and a non-empty ETA and is not
        /// the current location. When neither POI qualifies, the result is empty.
        /// </summary>
        public static string MakeContentForLiveTiles(POI homeAddr, string homeETA, POI workAddr, string workETA,bool isNewLine=true)
        {
            string tileContent = string.Empty;
            string fENTER_LINE = "\r\n";
            string separator = isNewLine?fENTER_LINE:": ";
            if (null == homeAddr && null == workAddr)
            {
                tileContent = StringResource.GetString("IDS_SET_HOME_AND_WORK");
            }
            else
            {
                if (null != homeAddr && homeAddr.Address != null && !string.IsNullOrEmpty(homeETA) && !UIHelper.IsHereNow(homeAddr))
                {
                    tileContent = StringResource.GetString("IDS_ETA_HOME");
                    tileContent += separator;
                    tileContent += homeETA;
                }
                if (null != workAddr && workAddr.Address != null && !string.IsNullOrEmpty(workETA) && !UIHelper.IsHereNow(workAddr))
                {
                    // The break before the work line depends on homeAddr alone, not on whether the
                    // home line above was actually written.
                    if (null != homeAddr && !UIHelper.IsHereNow(homeAddr))
                    {
                        tileContent += fENTER_LINE;
                    }
                    tileContent += StringResource.GetString("IDS_ETA_WORK");
                    tileContent += separator;
                    tileContent += workETA;
                }
            }
            return tileContent;
        }
        #endregion
        #endregion


        #region Invalid method
        /// <summary>
        /// Every exception from removing the scheduled action is swallowed, so removing a name that
        /// isn't registered has no effect.
        /// </summary>
        private static void RemoveAgent(string name)
        {
            try
            {
                ScheduledActionService.Remove(name);
            }
            catch (Exception)
            {
            }
        }

        private const string periodicTaskName = "PeriodicAgent";
        static PeriodicTask periodicTask;
        /// <summary>
        /// Any task already under this name is removed, then a fresh one is added. Failures to add
        /// are swallowed, so callers aren't told whether registration took effect.
        /// </summary>
        public static void RegisterBackgroundAgent()
        {
            // Obtain a reference to the period task, if one exists
            periodicTask = ScheduledActionService.Find(periodicTaskName) as PeriodicTask;

            if (periodicTask != null)
            {
                RemoveAgent(periodicTaskName);
            }

            periodicTask = new PeriodicTask(periodicTaskName)
            {

                Description = "You have invoked a background agent of periodic task " + AlroviaApplication.Current.ApplicationName + " Live Tiles"

            };

            try
            {
                ScheduledActionService.Add(periodicTask);
            }
            catch (InvalidOperationException)
            {
            }
            catch (SchedulerServiceException)
            {
                // No user action required.
            }
        }



        #endregion

        #region DelPinFromStart
        /// <summary>
        /// The key is the POI's Identity when it parses as a long, otherwise the latitude,longitude
        /// key of its address; in that case an empty name falls back to a name taken from the
        /// address. The POI is saved under the key for every entry type except HotCategory, then
        /// the tile is created with the details URI. Scout builds get no wide tile.
        /// </summary>
        public static void PinToStart(POI poi, string entryType, bool isFav, string syncableId = "")
        {
            long identity = -1;
            string key = string.Empty;
            string title = poi.Name;
            if (long.TryParse(poi.Identity, out identity))
            {
                key = poi.Identity;
            }
            else
            {
                key = MakeTileKeyForAddress(poi.Address);
                if (title.Length == 0)
                {
                    title = poi.Address.ExtractName();
                }
            }
            if (ENTRY_TYPE_HOTCATEGORY != entryType && null != poi)
            {
                SaveData(key, poi);
            }
            string url = MakeTileUriForDetails(entryType, key, isFav, syncableId);
            TilesHelper.CreateSecondaryLiveTile(title, entryType, key, url, AlroviaApplication.Current.IsScout?false:true);

        }
        /// <summary>
        /// Example: a valid address at latitude 47.6 and longitude -122.3 gives "47.6,-122.3"; a
        /// null or invalid address gives an empty string.
        /// </summary>
        public static string MakeTileKeyForAddress(Address location)
        {
            StringBuilder key = new StringBuilder();
            if (location != null && location.IsAddressValid())
            {
                key.Append(location.Location.Latitude);
                key.Append(",");
                key.Append(location.Location.Longitude);
            }
            return key.ToString();
        }

        /// <summary>
        /// Example: ("FavoriteDetail", "123", true, "") gives
        /// "/MainPage.xaml?entry=FavoriteDetail&amp;key=123&amp;isFav=True&amp;syncableId=", since
        /// bool.ToString yields "True" or "False".
        /// </summary>
        public static string MakeTileUriForDetails(string entryType, string key, bool isFav, string syncableId = "")
        {
            StringBuilder builder = new StringBuilder(TilesHelper.MakeTileUri(entryType, key));
            builder.Append("&isFav=");
            builder.Append(isFav.ToString());
            builder.Append("&syncableId=");
            builder.Append(syncableId);
            return builder.ToString();
        }

        /// <summary>
        /// Derives the key the same way as PinToStart, so the URL matches the pinned tile when the
        /// same entry type, isFav and syncableId are passed. The saved POI data is left in the
        /// file.
        /// </summary>
        public static void DelPinFromStart(POI poi, string entryType, bool isFav, string syncableId = "")
        {

            long identity = -1;
            
            string key = long.TryParse(poi.Identity, out identity) ? poi.Identity
                : MakeTileKeyForAddress(poi.Address);
                

            string url = MakeTileUriForDetails(entryType, key, isFav, syncableId);
            // Matching is by substring, so with an empty syncableId the URL ends in "&syncableId="
            // and also matches a tile pinned with a non-empty id.
            TilesHelper.DeleteTile(url);
        }

        public static void DelFavPinFromStart(POI poi)
        {
            DelPinFromStart(poi, ENTRY_TYPE_FAVORITE, true, "");
        }
        /// <summary>
        /// Both isFav values are tried because the flag is part of the tile URI and a recent item
        /// may have been pinned with either.
        /// </summary>
        public static void DelRecentPinFromStart(POI poi, string syncableId = "")
        {
            DelPinFromStart(poi, ENTRY_TYPE_RECENT, true, syncableId);
            DelPinFromStart(poi, ENTRY_TYPE_RECENT, false, syncableId);

        }
        #endregion
    }


    #region class of TilesSerializeData
    /// <summary>
    /// Holds the tile-key-to-POI map and controls its XML form: each pair becomes an item element
    /// with key and value children, inside the wrapper element written by the calling serializer.
    /// </summary>
    [DataContract]
    public class TilesSerializeData : IXmlSerializable
    {
        public IDictionary<string, POI> Data
        {
            get;
            set;
        }

        public TilesSerializeData()
        {
            Data = new Dictionary<string, POI>();
        }

        /// <summary>
        /// Returning null is the usual IXmlSerializable convention when no schema is supplied.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Entries are merged into Data, and a repeated key keeps the last value. An empty wrapper
        /// is consumed by the first Read and returns at once. Otherwise items are read up to the
        /// wrapper's end tag, which is then consumed so the reader stops just past this element.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            if (null == Data)
            {
                Data = new Dictionary<string, POI>();
            }
            XmlSerializer serializerKey = new XmlSerializer(typeof(string));
            XmlSerializer serializerValue = new XmlSerializer(typeof(POI));

            bool isEmpty = reader.IsEmptyElement;

            //read to content node
            reader.Read();

            if (isEmpty)
            {
                return;
            }

            while (XmlNodeType.EndElement != reader.NodeType)
            {
                reader.ReadStartElement("item");

                reader.ReadStartElement("key");
                string key = (string)serializerKey.Deserialize(reader);
                reader.ReadEndElement();

                reader.ReadStartElement("value");
                POI value = (POI)serializerValue.Deserialize(reader);
                reader.ReadEndElement();

                Data[key] = value;

                reader.ReadEndElement();
                // Skips whitespace between items so the loop test sees either the next item or the
                // closing tag.
                reader.MoveToContent();
            }

            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes only the items; the wrapper's start and end tags come from the caller, matching
        /// what ReadXml expects.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            XmlSerializer serializerKey = new XmlSerializer(typeof(string));
            XmlSerializer serializerValue = new XmlSerializer(typeof(POI));

            foreach (var item in Data)
            {
                writer.WriteStartElement("item");
                writer.WriteStartElement("key");
                serializerKey.Serialize(writer, item.Key);
                writer.WriteEndElement();
                writer.WriteStartElement("value");
                serializerValue.Serialize(writer, item.Value);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }
    }
    #endregion
}
