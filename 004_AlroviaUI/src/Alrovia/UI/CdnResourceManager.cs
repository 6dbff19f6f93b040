/*
 * Resolves resource files by name, preferring downloaded copies under CDN_RESOURCE_PATH in
 * isolated storage and falling back to copies bundled under Assets/cdnResource. Every method is
 * static and keeps no state between calls. GetFilePath returns whichever path applies.
 * GetStringFilePath copies the bundled file into storage when it is missing and then returns the
 * storage path. GetImage decodes the stored file or points at the bundled one. HasUpdate reports
 * only whether a stored copy exists.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows.Media.Imaging;
using Alrovia.Foundation.IO;

namespace Alrovia.UI
{
    public class CdnResourceManager
    {
        private const string CDN_RESOURCE_PATH = "/IsolatedStore/Caches/tnresource/";
        private const string CLIENT_RESOURCE_PATH = "Assets/cdnResource/";
        private const string SLASH = "/";

        /// <summary>
        /// Return a valid file path by name of file on Cdn, if there isn't found in local Store, will search the file from Client
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string GetFilePath(string fileName)
        {
            // For "logo.png", this returns "/IsolatedStore/Caches/tnresource/logo.png" if that
            // file exists, and "/Assets/cdnResource/logo.png" otherwise.
            IsolatedStorageFile dataStore = IsolatedStorageFile.GetUserStoreForApplication();
            string localStoreFilePath = CDN_RESOURCE_PATH + fileName;
            bool res = dataStore.FileExists(localStoreFilePath);
            if (res)
            {
                return localStoreFilePath;
            }
            else
            {
                return SLASH + CLIENT_RESOURCE_PATH + fileName;
            }
        }

        public static string GetStringFilePath(string fileName)
        {
            IsolatedStorageFile dataStore = IsolatedStorageFile.GetUserStoreForApplication();
            string localStoreFilePath = CDN_RESOURCE_PATH + fileName;
            bool res = dataStore.FileExists(localStoreFilePath);
            if (!res)
            {
                // The copy source has no leading slash, unlike the other bundled paths. After the
                // copy, the caller gets the storage path.
                IsolatedStorageFileEx.CopyResFile(CLIENT_RESOURCE_PATH + fileName, localStoreFilePath);
            }
            return localStoreFilePath;
        }

        public static string GetLocalImagePath(string fileName)
        {
            // Always returns the bundled path, even when a downloaded copy exists.
            return SLASH + CLIENT_RESOURCE_PATH + fileName;
        }

        /// <summary>
        /// return the bitmap image
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static BitmapImage GetImage(string fileName)
        {
            BitmapImage image = new BitmapImage();
            using (IsolatedStorageFile dataStore = IsolatedStorageFile.GetUserStoreForApplication())
            {
                //try to get the image from IsolatedStore, otherwise from Client
                string localStoreFilePath = CDN_RESOURCE_PATH + fileName;
                // from IsolatedStorage
                if (dataStore.FileExists(localStoreFilePath))
                {
                    using (IsolatedStorageFileStream fileStream = dataStore.OpenFile(localStoreFilePath, FileMode.Open, FileAccess.Read))
                    {
                        if (fileStream != null)
                        {
                            // SetSource reads the bytes inside the using, before the stream and
                            // the store are disposed.
                            image.SetSource(fileStream);
                            image.CreateOptions = BitmapCreateOptions.None;
                            fileStream.Close();
                        }
                    }
                }
                //from Client
                else
                {
                    string clientFilePath = SLASH + CLIENT_RESOURCE_PATH + fileName;
                    // A relative Uri refers to the bundled file and does not touch isolated
                    // storage.
                    image.UriSource = new Uri(clientFilePath, UriKind.Relative);
                }
                return image;
            }
        }

        public static bool HasUpdate(string fileName)
        {
            // Returns true whenever a downloaded copy exists, whatever its content or age.
            IsolatedStorageFile dataStore = IsolatedStorageFile.GetUserStoreForApplication();
            string localStoreFilePath = CDN_RESOURCE_PATH + fileName;
            bool res = dataStore.FileExists(localStoreFilePath);
            if (res)
            {
                return true;
            }
            
            return false;
        }
    }
}
