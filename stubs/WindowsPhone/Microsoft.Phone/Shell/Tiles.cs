// Stand-in for Microsoft.Phone.Shell.ShellTile, the tile data classes and ShellToast: the app's
// Start tile (always there) and the tiles it pins, which stay pinned between runs (their URIs kept
// in the phone's store); creating, updating or deleting a tile and showing a toast print one line on
// standard output saying what the phone would show.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;

namespace Microsoft.Phone.Shell
{
    public abstract class ShellTileData
    {
        public string Title { get; set; }

        internal virtual string Describe()
        {
            return "Title=" + Title;
        }
    }

    public class StandardTileData : ShellTileData
    {
        public Uri BackgroundImage { get; set; }
        public int? Count { get; set; }
        public string BackTitle { get; set; }
        public string BackContent { get; set; }
        public Uri BackBackgroundImage { get; set; }

        internal override string Describe()
        {
            return base.Describe() + ", Count=" + Count + ", BackTitle=" + BackTitle + ", BackContent=" + BackContent;
        }
    }

    public class FlipTileData : ShellTileData
    {
        public int? Count { get; set; }
        public string BackTitle { get; set; }
        public string BackContent { get; set; }
        public string WideBackContent { get; set; }
        public Uri SmallBackgroundImage { get; set; }
        public Uri BackgroundImage { get; set; }
        public Uri BackBackgroundImage { get; set; }
        public Uri WideBackgroundImage { get; set; }
        public Uri WideBackBackgroundImage { get; set; }

        internal override string Describe()
        {
            return base.Describe() + ", Count=" + Count + ", BackTitle=" + BackTitle + ", BackContent=" + BackContent;
        }
    }

    public class IconicTileData : ShellTileData
    {
        public int? Count { get; set; }
        public string WideContent1 { get; set; }
        public string WideContent2 { get; set; }
        public string WideContent3 { get; set; }
        public Uri SmallIconImage { get; set; }
        public Uri IconImage { get; set; }
    }

    public class CycleTileData : ShellTileData
    {
        public int? Count { get; set; }
        public Uri SmallBackgroundImage { get; set; }
        public IEnumerable<Uri> CycleImages { get; set; }
    }

    public sealed class ShellTile
    {
        private const string FileName = "__ShellTiles";

        private static readonly List<ShellTile> _tiles = Load();

        private ShellTile(Uri navigationUri)
        {
            NavigationUri = navigationUri;
        }

        /// <summary>The app's tiles on Start: its own tile first, then those it pinned.</summary>
        public static IEnumerable<ShellTile> ActiveTiles
        {
            get { lock (_tiles) return _tiles.ToList(); }
        }

        public Uri NavigationUri { get; private set; }

        public static void Create(Uri navigationUri, ShellTileData initialData)
        {
            Create(navigationUri, initialData, false);
        }

        /// <summary>Pins a secondary tile; a second tile with the same URI is refused, as on the phone.</summary>
        public static void Create(Uri navigationUri, ShellTileData initialData, bool supportsWideTile)
        {
            lock (_tiles)
            {
                if (_tiles.Any(t => t.NavigationUri.OriginalString == navigationUri.OriginalString))
                {
                    throw new InvalidOperationException("Tiles can only be created once: " + navigationUri.OriginalString);
                }
                // Only the URI is kept; the tile data is printed and then dropped, and the app
                // stays in the foreground, where the phone leaves the app for Start to show the
                // new tile.
                _tiles.Add(new ShellTile(navigationUri));
                Save();
            }
            Console.WriteLine("tile: pinned " + navigationUri.OriginalString + " (" + initialData.Describe() + ")");
        }

        public void Update(ShellTileData data)
        {
            Console.WriteLine("tile: updated " + NavigationUri.OriginalString + " (" + data.Describe() + ")");
        }

        public void Delete()
        {
            if (NavigationUri.OriginalString == "/") throw new InvalidOperationException("The application tile cannot be deleted.");
            lock (_tiles)
            {
                _tiles.Remove(this);
                Save();
            }
            Console.WriteLine("tile: removed " + NavigationUri.OriginalString);
        }

        /// <summary>The app's own tile, then those pinned in earlier runs (one URI a line in the phone's store).</summary>
        private static List<ShellTile> Load()
        {
            var tiles = new List<ShellTile> { new ShellTile(new Uri("/", UriKind.Relative)) };
            // Pinned URIs live in a file in the app's own isolated store, so clearing that store
            // unpins them, where the phone keeps pinned tiles itself.
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!store.FileExists(FileName)) return tiles;
                using (var reader = new StreamReader(store.OpenFile(FileName, FileMode.Open, FileAccess.Read)))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        if (line.Length > 0) tiles.Add(new ShellTile(new Uri(line, UriKind.RelativeOrAbsolute)));
                    }
                }
            }
            return tiles;
        }

        private static void Save()
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            using (var writer = new StreamWriter(store.CreateFile(FileName)))
            {
                foreach (var tile in _tiles.Skip(1)) writer.WriteLine(tile.NavigationUri.OriginalString);
            }
        }
    }

    public class ShellToast
    {
        public string Title { get; set; }
        public string Content { get; set; }
        public Uri NavigationUri { get; set; }
        public Uri Sound { get; set; }

        public void Show()
        {
            // Prints whenever called, where the phone shows a toast only when it is called from a
            // background agent, not from the app in the foreground.
            Console.WriteLine("toast: " + Title + ": " + Content + (NavigationUri != null ? " (" + NavigationUri.OriginalString + ")" : ""));
        }
    }
}
