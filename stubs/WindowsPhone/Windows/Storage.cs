// Stand-in for Windows.Storage, the phone's application data and files. The local folder is the
// application's isolated store, as on the phone; "ms-appx:///" names the application's own files
// (beside its program) and "ms-appdata:///local/" the local folder.
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Reflection;
using System.Threading.Tasks;
using IOPath = System.IO.Path;

namespace Windows.Storage
{
    public sealed class ApplicationData
    {
        private static readonly ApplicationData _current = new ApplicationData();

        public static ApplicationData Current { get { return _current; } }

        private StorageFolder _localFolder;

        public StorageFolder LocalFolder
        {
            get
            {
                if (_localFolder == null)
                {
                    // .NET names the isolated store's directory only inside the store (RootDirectory).
                    using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        var root = typeof(IsolatedStorageFile).GetProperty("RootDirectory", BindingFlags.Instance | BindingFlags.NonPublic);
                        _localFolder = new StorageFolder((string)root.GetValue(store));
                    }
                }
                return _localFolder;
            }
        }
    }

    /// <summary>
    /// Unlike the library, where OpenStreamForReadAsync is an extension method in System.IO, here
    /// it is a member of the stub, and File.OpenRead runs before the task is made, so a missing or
    /// locked file throws from the call itself instead of faulting the returned task.
    /// </summary>
    public sealed class StorageFolder
    {
        internal StorageFolder(string path)
        {
            Path = IOPath.TrimEndingDirectorySeparator(path);
        }

        public string Path { get; private set; }
    }

    public sealed class StorageFile
    {
        private StorageFile(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }
        public string Name { get { return IOPath.GetFileName(Path); } }

        /// <summary>The file an "ms-appx:///" or "ms-appdata:///local/" address names; FileNotFoundException when it is not there.</summary>
        public static Task<StorageFile> GetFileFromApplicationUriAsync(Uri uri)
        {
            string root;
            string relative = Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/');
            if (string.Equals(uri.Scheme, "ms-appx", StringComparison.OrdinalIgnoreCase))
            {
                root = AppContext.BaseDirectory;
            }
            else if (string.Equals(uri.Scheme, "ms-appdata", StringComparison.OrdinalIgnoreCase)
                && relative.StartsWith("local/", StringComparison.OrdinalIgnoreCase))
            {
                root = ApplicationData.Current.LocalFolder.Path;
                relative = relative.Substring("local/".Length);
            }
            else
            {
                return Task.FromException<StorageFile>(new ArgumentException("Not an application file address: " + uri, "uri"));
            }

            string path = IOPath.Combine(root, relative.Replace('/', IOPath.DirectorySeparatorChar));
            if (!File.Exists(path))
                return Task.FromException<StorageFile>(new FileNotFoundException("The file is not there: " + uri, path));
            return Task.FromResult(new StorageFile(path));
        }

        public Task<Stream> OpenStreamForReadAsync()
        {
            return Task.FromResult<Stream>(File.OpenRead(Path));
        }
    }
}
