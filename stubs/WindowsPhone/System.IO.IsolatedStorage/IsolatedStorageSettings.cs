// Stand-in for System.IO.IsolatedStorage.IsolatedStorageSettings, the phone's application settings:
// a dictionary kept in a file in the application's isolated store, so it outlives a restart. As on the
// phone, it is read at first use and written by Save() and again when the application closes.
using System.Collections.Generic;
using System.Text.Json;

namespace System.IO.IsolatedStorage
{
    /// <summary>
    /// This class has only these members, while the phone's class also offers Count, Keys, Values
    /// and Clear.
    /// </summary>
    public sealed class IsolatedStorageSettings
    {
        private const string FileName = "__ApplicationSettings";

        private static IsolatedStorageSettings _applicationSettings;
        private static readonly object _sync = new object();

        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public static IsolatedStorageSettings ApplicationSettings
        {
            get
            {
                lock (_sync)
                {
                    if (_applicationSettings == null)
                    {
                        _applicationSettings = new IsolatedStorageSettings();
                        _applicationSettings.Load();
                        AppDomain.CurrentDomain.ProcessExit += (s, e) => _applicationSettings.Save();
                    }
                    return _applicationSettings;
                }
            }
        }

        private IsolatedStorageSettings() { }

        public object this[string key]
        {
            get { lock (_sync) return _values[key]; }
            set { lock (_sync) _values[key] = value; }
        }

        public void Add(string key, object value)
        {
            lock (_sync) _values.Add(key, value);
        }

        public bool Contains(string key)
        {
            lock (_sync) return _values.ContainsKey(key);
        }

        public bool Remove(string key)
        {
            lock (_sync) return _values.Remove(key);
        }

        public bool TryGetValue<T>(string key, out T value)
        {
            object stored;
            lock (_sync)
            {
                if (!_values.TryGetValue(key, out stored))
                {
                    value = default(T);
                    return false;
                }
            }
            value = (T)stored;
            return true;
        }

        /// <summary>Writes every setting to the isolated store: key, the value's type, the value as JSON.</summary>
        public void Save()
        {
            var entries = new Dictionary<string, string[]>();
            lock (_sync)
            {
                foreach (var pair in _values)
                {
                    if (pair.Value == null) continue;
                    Type type = pair.Value.GetType();
                    // Each value is stored as JSON under its type's name, so a value comes back
                    // after a restart only if System.Text.Json can write and read its type; the
                    // phone's class writes settings with DataContractSerializer instead.
                    entries[pair.Key] = new[] { type.FullName + ", " + type.Assembly.GetName().Name, JsonSerializer.Serialize(pair.Value, type) };
                }
                using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                using (var stream = store.CreateFile(FileName))
                {
                    JsonSerializer.Serialize(stream, entries);
                }
            }
        }

        private void Load()
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!store.FileExists(FileName)) return;
                using (var stream = store.OpenFile(FileName, FileMode.Open, FileAccess.Read))
                {
                    var entries = JsonSerializer.Deserialize<Dictionary<string, string[]>>(stream);
                    foreach (var pair in entries)
                    {
                        Type type = Type.GetType(pair.Value[0]);
                        if (type != null) _values[pair.Key] = JsonSerializer.Deserialize(pair.Value[1], type);
                    }
                }
            }
        }
    }
}
