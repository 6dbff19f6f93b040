/*
 * Builds the AppEntryPath, an invoker plus a command, that decides what the app does at launch,
 * from the query string of the first navigation. Create stores the context and service in static
 * fields, then runs each Try parser in a fixed order. Every parser that matches replaces
 * entryPath, so the last match wins and the lock-screen check, which runs last, overrides the
 * rest. When nothing matches, the result is a rate-me command if FriendlyRateMe asks for one,
 * otherwise the default home command.
 */
using System;
using System.Linq;
using System.Globalization;
using System.Windows.Navigation;
using System.Windows;
using Alrovia.UI.Search;
using Alrovia.UI.Navigation;
using Alrovia.Foundation.Primitives;
using Alrovia.UI.Application;
using Alrovia.Service.Logging;
using KontagentLib;


namespace Alrovia.UI.Application
{
    public class AppEntryPathCreator
    {
        /// <summary>
        /// Query keys and values carried by a voice-command launch. The voiceCommandName value
        /// selects drive, search or open, and the other keys carry that command's argument.
        /// </summary>
        const string KeyVoiceCommandName = "voiceCommandName";
        const string KeyVoiceCommandSearch = "search";
        const string KeyVoiceCommandCategory = "category";
        const string KeyVoiceCommandDrive = "drive";
        const string KeyVoiceCommandDestination = "destination";
        const string KeyVoiceCommandHome = "home";
        const string KeyVoiceCommandWork = "work";
        const string KeyVoiceCommandOpen  = "open";
        const string KeyVoiceCommandOpenFeature = "feature";
        const string KeyVoiceCommandFeatureFaves = "faves";
        const string KeyVoiceCommandFeatureFavorites = "favorites";
        const string KeyVoiceCommandFeatureRecents = "recents";

        /// <summary>
        /// The parsers wire commands from these fields rather than from their own parameters, so
        /// the fields hold the right values only after Create has set them.
        /// </summary>
        private static NavigationContext _navigationContext;
        private static NavigationService _navigationService;

        /// <summary>
        /// Create EntryPath from the NavigationContext, EntryPath = AppInvoker + AppCommand.
        /// </summary>
        public static AppEntryPath Create(NavigationContext context, NavigationService navigationService)
        {
            AppEntryPath appEntry = null;
            _navigationContext = context;
            _navigationService = navigationService;
            // Order matters here. For example, a query with entry=HotCategory, a key and a
            // WallpaperSettings key first gets a HotCategory path and then ends with the
            // lock-screen path.
            TryCreateVoiceCommandPath(context, ref appEntry);
            TryCreateBingMapsEntryPath(context, ref appEntry);
            TryCreateBrowserEntryPath(context, ref appEntry);
            TryCreateSecondaryTileEntryPath(context, ref appEntry);
            TryCreateTnConnectEntryPath(context, ref appEntry);
            TryCreateToastNotificationPath(context,ref appEntry);
            TryCreateLockScreenCommandPath(context, ref appEntry);
            if (appEntry == null)
            {
                // This fallback runs only when no parser produced a path.
                if( FriendlyRateMe.Default.IsNeedShowRateMe() )
                {
                    RateMeCommand parameter = new RateMeCommand();
                    parameter.NavigationContext = context;
                    parameter.NavigationService = navigationService;

                    appEntry = new AppEntryPath();
                    // The rate-me path is tagged with the Lockscreen invoker value.
                    appEntry.Invoker = AppEntryPath.AppInvoker.Lockscreen;
                    appEntry.Command = parameter;
                }
                else
                {
                    appEntry = AppEntryPath.CreateDefault();
                    // CreateDefault is relied on to carry a HomeCommand so the navigation objects
                    // can be attached to it.
                    HomeCommand homeCommand = (appEntry.Command) as HomeCommand;
                    homeCommand.NavigationContext = context;
                    homeCommand.NavigationService = navigationService;
                }
            }
            return appEntry;
        }

        /// <summary>
        /// Handles launches that AppUriMapper rewrote from ms-drive-to and ms-walk-to, which add
        /// entry=BingMaps and a routestyle. The destination.latitude, destination.longitude,
        /// destination.name and routestyle keys are read with the indexer, which throws if one is
        /// absent, so the mapped URI is expected to carry all four. The coordinates are parsed with
        /// the invariant culture, so "47.6" reads the same on any device locale.
        /// </summary>
        private static void  TryCreateBingMapsEntryPath(NavigationContext context, ref AppEntryPath entryPath)
         {
             string entryType = string.Empty;
             if (context.QueryString.TryGetValue("entry", out entryType) && entryType == "BingMaps")
             {
                 entryPath = new AppEntryPath();
                 Foundation.Primitives.Address dest = new Foundation.Primitives.Address();
                 dest.Location.Latitude = double.Parse(context.QueryString["destination.latitude"], CultureInfo.InvariantCulture);
                 dest.Location.Longitude = double.Parse(context.QueryString["destination.longitude"], CultureInfo.InvariantCulture);
                 dest.Street = context.QueryString["destination.name"];
                 DriveCommand driveToParameter = new DriveCommand();
                 driveToParameter.NavigationContext = _navigationContext;
                 driveToParameter.NavigationService = _navigationService;
                 driveToParameter.Destination = dest;

                 entryPath.Invoker = AppEntryPath.AppInvoker.BingMaps;
                 entryPath.Command = driveToParameter;
                 // Any routestyle other than drive or walk keeps the DriveCommand default,
                 // Fastest.
                 if (context.QueryString["routestyle"] == "drive")
                 {
                     driveToParameter.RouteStyle = NavigationRouteStyle.Fastest;
                 }
                 else if (context.QueryString["routestyle"] == "walk")
                 {
                     driveToParameter.RouteStyle = NavigationRouteStyle.Pedestrian;
                 }
             }
        }

         /// <summary>
         /// Handles entry=S4A, which AppUriMapper adds for scout:navTo launches. Unlike the
         /// BingMaps path, dest and addr are optional. dest is used only when it splits into
         /// exactly two parts: "34.05,-118.24" gives latitude 34.05 and longitude -118.24, while
         /// "34.05" or "1,2,3" leaves the location unchanged.
         /// </summary>
         private static void TryCreateBrowserEntryPath(NavigationContext context, ref AppEntryPath entryPath)
         {
             string entryType = string.Empty;
             if (context.QueryString.TryGetValue("entry", out entryType) && entryType == "S4A")
             {
                 entryPath = new AppEntryPath();
                 Foundation.Primitives.Address dest = new Foundation.Primitives.Address();
                 string destString = context.QueryString.ContainsKey("dest") ? context.QueryString["dest"] : null;
                 if (destString != null && destString.Length > 0)
                 {
                     string[] destArray = destString.Split(',');
                     if (destArray.Length == 2)
                     {
                         dest.Location.Latitude = double.Parse(destArray[0], CultureInfo.InvariantCulture);
                         dest.Location.Longitude = double.Parse(destArray[1], CultureInfo.InvariantCulture);
                     }
                 }
                 // A missing addr leaves Street null.
                 dest.Street = context.QueryString.ContainsKey("addr") ? context.QueryString["addr"] : null;
                 DriveCommand driveToParameter = new DriveCommand();
                 driveToParameter.NavigationContext = _navigationContext;
                 driveToParameter.NavigationService = _navigationService;
                 driveToParameter.Destination = dest;

                 entryPath.Invoker = AppEntryPath.AppInvoker.S4A;
                 entryPath.Command = driveToParameter;
                 // routestyle is read with the indexer, so this key is required even though dest
                 // and addr are not. Any value other than drive keeps Fastest.
                 if (context.QueryString["routestyle"] == "drive")
                 {
                     driveToParameter.RouteStyle = NavigationRouteStyle.Fastest;
                 }
             }
        }

         /// <summary>
         /// Secondary tile launches. Each of the three parsers checks for its own distinct entry
         /// values, so at most one of them builds a path.
         /// </summary>
         private static void TryCreateSecondaryTileEntryPath(NavigationContext context, ref AppEntryPath entryPath)
         {
             string entryKey = string.Empty;
             if (context.QueryString.TryGetValue("entry", out entryKey))
             {
                 ParseHotCategoryCommand(context, entryKey, ref entryPath);
                 ParseDetailCommand(context, entryKey, ref entryPath);
                 ParseShortCutsCommand(context, entryKey, ref entryPath);
             }
         }

         /// <summary>
         /// Builds a DetailCommand for the four detail tile kinds. The key is resolved to a POI
         /// through TilesHelper.GetData. When the key is missing or resolves to null, entryPath is
         /// left as it was.
         /// </summary>
         private static void ParseDetailCommand(NavigationContext context, string entryKey, ref AppEntryPath entryPath)
         {
             if ("POIDetails" == entryKey || "RecentDetail" == entryKey || "FavoriteDetail" == entryKey || "AddressDetail" == entryKey)
             {
                 DetailCommand detailCommand = new DetailCommand();
                 detailCommand.NavigationContext = _navigationContext;
                 detailCommand.NavigationService = _navigationService;
                 detailCommand.isPoiInFav = false;
                 string parama = string.Empty;
                 string isFavStr = string.Empty;
                 string syncableId = string.Empty;
                 if (context.QueryString.TryGetValue("key", out parama))
                 {
                     POI poi = TilesHelper.GetData(parama);
                     if (poi == null)
                         return;
                     // Parameters gets the POI's string form. DetailCommand.Execute runs only when
                     // this string and Type are non-empty.
                     detailCommand.Parameters = poi.ToString();
                     detailCommand.Type = entryKey;
                     detailCommand.Poi = poi;
                     if (context.QueryString.TryGetValue("isFav", out isFavStr))
                     {
                         // The comparison ignores case, so "True" and "TRUE" both count. Any other
                         // value, or a missing isFav key, leaves the flag false.
                         detailCommand.isPoiInFav = (isFavStr.Equals("true", System.StringComparison.OrdinalIgnoreCase));
                     }
                     if (context.QueryString.TryGetValue("syncableId", out syncableId))
                     {
                         // SyncableId keeps its empty-string default when the key is absent.
                         detailCommand.SyncableId = syncableId;
                     }
                     entryPath = new AppEntryPath();
                     entryPath.Invoker = AppEntryPath.AppInvoker.SecondaryTile;
                     entryPath.Command = detailCommand;
                 }
             }
         }

         /// <summary>
         /// Parse HotCategory Tiles
         /// </summary>
         private static void ParseHotCategoryCommand(NavigationContext context, string entryKey, ref AppEntryPath entryPath)
         {
             // Builds a HotCategoryCommand whose Parameters is the raw key value. Without a key,
             // no path is set.
             if ("HotCategory" == entryKey)
             {
                 HotCategoryCommand searchCommand = new HotCategoryCommand();
                 searchCommand.NavigationContext = _navigationContext;
                 searchCommand.NavigationService = _navigationService;
                 string parama = string.Empty;
                 if (context.QueryString.TryGetValue("key", out parama))
                 {
                     searchCommand.Parameters = parama;
                     searchCommand.Type = entryKey;
                     entryPath = new AppEntryPath();
                     entryPath.Invoker = AppEntryPath.AppInvoker.SecondaryTile;
                     entryPath.Command = searchCommand;
                 }
             }
         }

        private static void ParseShortCutsCommand(NavigationContext context, string entryKey, ref AppEntryPath entryPath)
        {
            if ("shortcuts" == entryKey)
            {
                string parama = string.Empty;
                if (context.QueryString.TryGetValue("key", out parama))
                {
                    ShortcutsCommand shortcutsCommand = new ShortcutsCommand();
                    shortcutsCommand.NavigationContext = _navigationContext;
                    shortcutsCommand.NavigationService = _navigationService;
                    // The key is prefixed with "name=", so key=gas gives "name=gas".
                    shortcutsCommand.Parameters = "name="+parama;
                    shortcutsCommand.Type = entryKey;
                    entryPath = new AppEntryPath ();
                    entryPath.Invoker = AppEntryPath.AppInvoker.SecondaryTile;
                    entryPath.Command = shortcutsCommand;
                }
            }
        }

         private static void TryCreateTnConnectEntryPath(NavigationContext context, ref AppEntryPath entryPath)
         {
         }

         /// <summary>
         /// Handles toast launches whose type is CommuteAlert. Any other type, or a query without a
         /// type key, leaves entryPath unchanged.
         /// </summary>
         private static void TryCreateToastNotificationPath(NavigationContext context, ref AppEntryPath entryPath)
         {
             string type = string.Empty;
             string subType = string.Empty;
             string id = string.Empty;
             if (context.QueryString.Count > 0)
             {
                 if (context.QueryString.TryGetValue("type", out type))
                 {
                     if (type == "CommuteAlert")
                     {
                         entryPath = new AppEntryPath();
                         AlertCommand alertCommand = new AlertCommand();
                         alertCommand.NavigationContext = _navigationContext;
                         alertCommand.NavigationService = _navigationService;
                         type = context.QueryString["type"];
                         if (type == "CommuteAlert")
                         {
                             entryPath.Invoker = AppEntryPath.AppInvoker.ToastNotification;
                             entryPath.Command = alertCommand;
                             alertCommand.AlertType = type;
                         }
                         // subtype and id are read with the indexer, so a CommuteAlert toast needs
                         // both keys.
                         subType = context.QueryString["subtype"];
                         alertCommand.SubAlertType = subType;
                         id = context.QueryString["id"];
                         alertCommand.AlertID = id;
                     }
                 }
             }
         }

         /// <summary>
         /// Voice launches: voiceCommandName selects drive, search or open. An unrecognised
         /// destination or feature throws inside the try block. The catch turns that, and any
         /// missing key, into a null entryPath, so Create falls back to its default unless a later
         /// parser matches. An unknown command name leaves entryPath as it was.
         /// </summary>
         private static void TryCreateVoiceCommandPath(NavigationContext context, ref AppEntryPath entryPath)
         {
             if (IsVoiceCommand(context))
             {
                 try
                 {
                     if (context.QueryString[KeyVoiceCommandName] == KeyVoiceCommandDrive)
                     {
                         entryPath = new AppEntryPath();
                         entryPath.Invoker = AppEntryPath.AppInvoker.VoiceCommand;
                         var driveCommand = new DriveCommand();
                         driveCommand.NavigationContext = _navigationContext;
                         driveCommand.NavigationService = _navigationService;
                         switch (context.QueryString[KeyVoiceCommandDestination])
                         {
                             case KeyVoiceCommandHome:
                                 driveCommand.DestType = DestinationType.Home;
                                 break;
                             case KeyVoiceCommandWork:
                                 driveCommand.DestType = DestinationType.Work;
                                 break;
                             default:
                                 // Only home and work are accepted. For example,
                                 // destination=office ends up here and the catch discards the
                                 // path.
                                 throw new Exception();
                         }
                         entryPath.Command = driveCommand;
                     }
                     else if (context.QueryString[KeyVoiceCommandName] == KeyVoiceCommandSearch)
                     {
                         entryPath = new AppEntryPath();
                         entryPath.Invoker = AppEntryPath.AppInvoker.VoiceCommand;
                         var searchCommand = new SearchCommand();
                         searchCommand.NavigationContext = _navigationContext;
                         searchCommand.NavigationService = _navigationService;
                         // The spoken category text is passed on as the search text, with
                         // CategoryID 0.
                         searchCommand.QueryString = context.QueryString[KeyVoiceCommandCategory];
                         searchCommand.CategoryID = 0;
                         entryPath.Command = searchCommand;
                     }
                     else if (context.QueryString[KeyVoiceCommandName] == KeyVoiceCommandOpen)
                     {
                         entryPath = new AppEntryPath();
                         entryPath.Invoker = AppEntryPath.AppInvoker.VoiceCommand;
                         var openCommand = new OpenCommand();
                         openCommand.NavigationContext = _navigationContext;
                         openCommand.NavigationService = _navigationService;
                         switch (context.QueryString[KeyVoiceCommandOpenFeature])
                         {
                             // faves and favorites both map to Favorites.
                             case KeyVoiceCommandFeatureFaves:
                             case KeyVoiceCommandFeatureFavorites:
                                 openCommand.DestFeature = OpenFeature.Favorites;
                                 break;
                             case KeyVoiceCommandFeatureRecents:
                                 openCommand.DestFeature = OpenFeature.Recents;
                                 break;
                             default:
                                 throw new Exception();
                         }
                         entryPath.Command = openCommand;
                     }
                 }
                 catch
                 {
                     entryPath = null;
                 }
             }
         }

         /// <summary>
         /// A launch counts as voice as soon as the key exists, whatever its value.
         /// </summary>
         public static bool IsVoiceCommand(NavigationContext navigationContext)
         {
             return navigationContext.QueryString.ContainsKey(KeyVoiceCommandName);
         }

         /// <summary>
         /// A WallpaperSettings key makes this a lock-screen launch whatever its value. Because it
         /// runs last in Create, it overrides any earlier match. The command gets no navigation
         /// context or service.
         /// </summary>
         private static void TryCreateLockScreenCommandPath(NavigationContext context, ref AppEntryPath entryPath)
         {
             if (context.QueryString.Count > 0)
             {
                 string wallpaperKey = "WallpaperSettings";
                 string wallpaperActionStr = "0";
                 bool isLockScreen = context.QueryString.TryGetValue(wallpaperKey, out wallpaperActionStr);
                 if (isLockScreen)
                 {
                     LockscreenCommand lockscreenCommand = new LockscreenCommand();
                     entryPath = new AppEntryPath();
                     entryPath.Invoker = AppEntryPath.AppInvoker.Lockscreen;
                     entryPath.Command = lockscreenCommand;
                 }
             }
         }
    }
}
