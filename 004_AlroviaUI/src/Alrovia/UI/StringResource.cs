/*
 * Keeps localized UI strings in a static key-to-text dictionary loaded from XML. Loading prefers
 * the copy in isolated storage and falls back to the packaged file for a locale, writing that file
 * into storage for later runs; UpdateResource replaces the stored copy with new bytes and loads
 * them.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Resources;
using System.IO.IsolatedStorage;
using System.Xml;
using Alrovia.Foundation.IO;

namespace Alrovia.UI {
    public class StringResource {
        private const string _stringResourceFile = "/StringResource.xml";
        private static Dictionary<string, string> _stringResourceDict = new Dictionary<string, string>();

        /// <summary>
        /// Returns an empty string for a null, empty or unknown key, so callers never get null.
        /// </summary>
        public static string GetString(string key) {
            if (!string.IsNullOrEmpty(key) && _stringResourceDict != null
                   && _stringResourceDict.ContainsKey(key))
                return _stringResourceDict[key];

            return string.Empty;
        }

        public static void LoadIsolatedStorageResource(string localeString)
        {

            byte[] data = null;
            IsolatedStorageFileEx.LoadBufferFromFile(_stringResourceFile, out data);

            if (data != null)
            {
                LoadResource(data);

            }


            // IDS_YES serves as the test that a loaded file really holds usable strings.
            if (data == null || GetString("IDS_YES").Length == 0) //If we cannot find needed resource
            {
                XmlXapResolver xapResolver = new XmlXapResolver();
                if (string.IsNullOrEmpty(localeString))
                {
                    // A missing locale falls back to en_US, e.g. "fr_FR" reads
                    // Assets/cdnResource/StringResource_fr_FR.xml.
                    localeString = "en_US";
                }
                string strFileXml = string.Format("Assets/cdnResource/StringResource_{0}.xml", localeString);

                Stream stream = (Stream)xapResolver.GetEntity(new Uri(strFileXml, UriKind.RelativeOrAbsolute), null, null);
                if (stream.Length > 0)
                {
                    byte[] data1 = new byte[stream.Length];
                    stream.Read(data1, 0, (int)stream.Length);
                    LoadResource(data1);
                    // Copies the packaged file to the storage path so the next start finds it
                    // there.
                    IsolatedStorageFileEx.CopyResFile(strFileXml, StringResource._stringResourceFile);
                }
            }
        }

        public static void LoadResource(string localeString)
        {
            string strFileXml = string.Format("Assets/cdnResource/StringResource_{0}.xml", localeString);

            // Overwrites the stored copy with the packaged file for this locale before loading, so
            // a locale change takes effect instead of the old cached strings.
            IsolatedStorageFileEx.CopyResFile(strFileXml, StringResource._stringResourceFile);
            LoadIsolatedStorageResource(localeString);


        }

        public static void UpdateResource(byte[] data)
        {
            if (data != null)
            {
                IsolatedStorageFileEx.SaveBufferToFile(_stringResourceFile, data);
                LoadResource(data);
            }

        }

        private static void LoadResource(byte[] data)
        {
            if (data != null)
            {
                Stream dataStream = new MemoryStream(data);
                // Passed by ref so the helper can fill or replace the shared dictionary that
                // GetString reads.
                XmlConfigFileHelper.LoadFromStream(dataStream, ref _stringResourceDict);
            }
        }

    }
}
