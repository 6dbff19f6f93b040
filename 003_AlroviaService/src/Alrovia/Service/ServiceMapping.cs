/*
 * Keeps a per-locale map from service names to service URLs, stored as a protobuf file named
 * serviceLocator.bin in the current locale folder. The in-memory dictionary is looked up by
 * GetUri, filled from a server-supplied dictionary by Save(Dictionary), or rebuilt from disk by
 * Load. Save and Load turn each URL into a key/text pair inside a PropertyStorage message and back
 * again. Every read and write goes through StorageFolders.CurrentLocale, so StorageFolders.Locale
 * must be set before any of them is called. Load also pushes the rebuilt map to the SDK.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;
using Alrovia.Service.ProtoGens;
using ProtoBuf;


namespace Alrovia.Service
{
    /// <summary>
    /// Service mapping class conatining the mapping between service name and service url.
    /// </summary>
    public class ServiceMapping
    {
        /// <summary>
        /// file for storing service mapping, serviceLocator.bin
        /// </summary>
        public const string ServiceLocatorFile = "serviceLocator.bin";

        /// <summary>
        /// service locator.
        /// </summary>
        public Dictionary<string, Uri> ServiceLocator
        {
            get;
            set;
        }

        /// <summary>
        /// constructor
        /// </summary>
        public ServiceMapping()
        {
            // Starting with an empty dictionary lets GetUri, Save and Load run before any mapping
            // has been loaded.
            ServiceLocator = new Dictionary<string, Uri>();
        }

        /// <summary>
        /// Gets the service url by specifying the service name.
        /// </summary>
        /// <param name="key">service name</param>
        /// <returns>service url</returns>
        public Uri GetUri(string key)
        {
            // An unknown name gives null rather than an exception, so callers must check the
            // result; a null key still throws ArgumentNullException from ContainsKey.
            Uri uri = null;
            if (this.ServiceLocator.ContainsKey(key))
            {
                uri = this.ServiceLocator[key];
            }
            
            return uri;
        }

        /// <summary>
        /// Saves the current service mappings to file
        /// </summary>
        internal void Save()
        {
            // create the storage.
            PropertyStorage storage = new PropertyStorage();

            // Each entry is written as its key plus the Uri's OriginalString, the exact text it
            // was built from, so Load can rebuild an equal Uri with new Uri(text).
            foreach (KeyValuePair<string, Uri> dic in this.ServiceLocator)
            {
                string valueString = dic.Value.OriginalString;
                Property item = new Property();
                item.key = dic.Key;
                item.value = valueString;
                storage.property.Add(item);
            }

            MemoryStream memStream = new MemoryStream();
            Serializer.Serialize(memStream, storage);
            Byte[] content = DataUtil.ExtractContentFromStream(memStream);
            // The file lands in the locale-specific folder and replaces any earlier copy, because
            // SaveFile deletes an existing file before writing.
            StorageFolders.CurrentLocale.SaveFile(content, ServiceMapping.ServiceLocatorFile);

        }

        /// <summary>
        /// Save the serviceDict
        /// </summary>
        /// <param name="serviceDict"></param>
        internal void Save(Dictionary<string, string> serviceDict)
        {
            // create the storage.
            PropertyStorage storage = new PropertyStorage();

            // Clearing the map on a language change makes the check below treat it as empty, so
            // the new locale's URLs replace the old ones in memory.
            if (Alrovia.Service.User.UserPreference.IsChangingLanguage)
            {
                this.ServiceLocator.Clear();
            }

            // The in-memory map is filled only when it starts empty, but the file always receives
            // the full serviceDict. For example, a map with 3 entries and a serviceDict with 5
            // leaves 3 in memory and writes 5 to disk.
            bool isUpdateLocator = true;

            if (this.ServiceLocator != null && this.ServiceLocator.Count() > 0)
            {
                isUpdateLocator = false;
            }

            foreach (KeyValuePair<string, string> dic in serviceDict)
            {
                if (isUpdateLocator)
                {
                    // A value that is not a valid absolute URI throws UriFormatException here,
                    // which stops the method before anything is written to the file.
                    Uri uriValue = new Uri(dic.Value);
                    this.ServiceLocator.Add(dic.Key, uriValue);
                    // update GET_ETA service url to file
                    // background Agent must re-read file after changing language
                    if (dic.Key == "GET_ETA")
                    {
                        // The ETA URL is also saved to its own parameters file, so it can be read
                        // without going through this map.
                        BackgroundScheduledTaskAgent.BackgroundETAParameters etaParams = new BackgroundScheduledTaskAgent.BackgroundETAParameters()
                        {
                            ETAServiceUri = dic.Value
                        };
                        BackgroundScheduledTaskAgent.BackgroundETAParameters.SaveFile(etaParams);
                    }

                }

                // The file stores the raw string from serviceDict, whether or not the in-memory
                // map was updated.
                string valueString = dic.Value;

                Property item = new Property();
                item.key = dic.Key;
                item.value = valueString;
                storage.property.Add(item);
            }

            MemoryStream memStream = new MemoryStream();
            Serializer.Serialize(memStream, storage);
            Byte[] content = DataUtil.ExtractContentFromStream(memStream);
            StorageFolders.CurrentLocale.SaveFile(content, ServiceMapping.ServiceLocatorFile);
        }

        /// <summary>
        /// Load the service locator file
        /// </summary>
        internal void Load()
        {
            // This call sits outside the try block, so an unset locale throws ArgumentException to
            // the caller. A missing or empty file leaves the current map unchanged.
            Byte[] content = (Byte[])StorageFolders.CurrentLocale.ReadFile<byte[]>(ServiceMapping.ServiceLocatorFile);

            if (content != null && content.Count() > 0)
            {
                MemoryStream memStream = new MemoryStream(content);

                try
                {
                    // Any exception in this block ends in the catch below and leaves the map
                    // empty: bytes that fail to deserialize, a stored value that is not a valid
                    // URI, or a failure while updating the SDK.
                    PropertyStorage storage = Serializer.Deserialize<PropertyStorage>(memStream);

                    // The map is cleared only after deserializing succeeds, and the file then
                    // holds every entry, so entries not in the file do not survive.
                    this.ServiceLocator.Clear();

                    for (int i = 0; i < storage.property.Count; i++)
                    {
                        Property item = storage.property.ElementAt(i);
                        string key = item.key;
                        Uri uri = new Uri(item.value);

                        this.ServiceLocator.Add(key, uri);
                    }
                    // update uris to service locator
                    AlroviaService.UpdateServiceLocatorToSDK();
                }
                catch
                {
                    // cannot deserialize, empty the serviceLocator
                    this.ServiceLocator.Clear();
                }
            }
        }
    }
}
