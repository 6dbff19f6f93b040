/*
 * Builds StorageFileManager instances for a fixed tree of isolated-storage folders:
 * "application\<locale>\" with cdnresource, audios\<tone>\static or dynamic, and rules\<tone>
 * below it, plus a separate "service\" root. Every getter creates any missing folder level on each
 * access, adds a trailing backslash, and returns a new manager. Locale and Tone are write-only
 * static values that must be set before any getter that uses them, or that getter throws
 * ArgumentException. Application and Service need neither value.
 */
using System;
using Alrovia.Foundation.IO;

namespace Alrovia.Service
{
    public static class StorageFolders
    {
        private const String _APPLICATION = "application";
        private const String _CDNRESOURCE = "cdnresource";
        private const String _AUDIOS = "audios";
        private const String _RULES = "rules";
        private const String _STATIC = "static";
        private const String _DYNAMIC = "dynamic";
        private const String _SERVICE = "service";

        /// <summary>
        /// Write-only: the value is read only inside the getters here when they build paths.
        /// </summary>
        private static String _locale;
        public static String Locale
        {
            set
            {
                _locale = value;
            }
        }

        private static String _tone;
        public static String Tone
        {
            set
            {
                _tone = value;
            }
        }

        /// <summary>
        /// One shared handle serves every folder check and creation in this class.
        /// </summary>
        private static IsolatedStorageFileEx _isolatedStorageFileEx = new IsolatedStorageFileEx();

        public static StorageFileManager Application
        {
            get
            {
                // A new manager on each access, so the saved-file list of one manager is not
                // visible through the next.
                return new StorageFileManager(AppendSlash(CreateDirectory(_APPLICATION)));
            }
        }

        public static StorageFileManager CurrentLocale
        {
            get
            {
                // The locale is checked before any folder is created, so an unset locale throws
                // without touching storage.
                IsLocaleValueValid();

                String applicationPath = AppendSlash(CreateDirectory(_APPLICATION));
                // With Locale "en", the result is "application\en\".
                String localePath = AppendSlash(CreateDirectory(applicationPath + _locale));

                return new StorageFileManager(localePath);
            }
        }

        public static StorageFileManager CDNResource
        {
            get
            {
                IsLocaleValueValid();

                String applicationPath = AppendSlash(CreateDirectory(_APPLICATION));
                String localePath = AppendSlash(CreateDirectory(applicationPath + _locale));
                // Each level is created in order, because a child folder needs its parent to
                // exist.
                String cdnPath = AppendSlash(CreateDirectory(localePath + _CDNRESOURCE));

                return new StorageFileManager(cdnPath);
            }
        }

        public static StorageFileManager Audios
        {
            get
            {
                IsLocaleValueValid();

                String applicationPath = AppendSlash(CreateDirectory(_APPLICATION));
                String localePath = AppendSlash(CreateDirectory(applicationPath + _locale));
                String audiosPath = AppendSlash(CreateDirectory(localePath + _AUDIOS));

                return new StorageFileManager(audiosPath);
            }
        }

        public static StorageFileManager AudioRules
        {
            get
            {
                IsLocaleValueValid();

                String applicationPath = AppendSlash(CreateDirectory(_APPLICATION));
                String localePath = AppendSlash(CreateDirectory(applicationPath + _locale));
                String rulesPath = AppendSlash(CreateDirectory(localePath + _RULES));

                return new StorageFileManager(rulesPath);
            }
        }

        public static StorageFileManager CurrentAudioTone
        {
            get
            {
                // Tone-based folders need both values; the locale is checked first, so its error
                // is reported when both are missing.
                IsLocaleValueValid();
                IsToneValueValid();

                String applicationPath = AppendSlash(CreateDirectory(_APPLICATION));
                String localePath = AppendSlash(CreateDirectory(applicationPath + _locale));
                String audiosPath = AppendSlash(CreateDirectory(localePath + _AUDIOS));
                String tonePath = AppendSlash(CreateDirectory(audiosPath + _tone));

                return new StorageFileManager(tonePath);
            }
        }

        public static StorageFileManager CurrentAudioRuleTone
        {
            get
            {
                IsLocaleValueValid();
                IsToneValueValid();

                String applicationPath = AppendSlash(CreateDirectory(_APPLICATION));
                String localePath = AppendSlash(CreateDirectory(applicationPath + _locale));
                String rulesPath = AppendSlash(CreateDirectory(localePath + _RULES));
                String tonePath = AppendSlash(CreateDirectory(rulesPath + _tone));

                return new StorageFileManager(tonePath);
            }
        }

        public static StorageFileManager StaticAudios
        {
            get
            {
                IsLocaleValueValid();
                IsToneValueValid();

                String applicationPath = AppendSlash(CreateDirectory(_APPLICATION));
                String localePath = AppendSlash(CreateDirectory(applicationPath + _locale));
                String audiosPath = AppendSlash(CreateDirectory(localePath + _AUDIOS));
                String tonePath = AppendSlash(CreateDirectory(audiosPath + _tone));
                // With Locale "en" and Tone "x", the path is "application\en\audios\x\static\".
                String staticPath = AppendSlash(CreateDirectory(tonePath + _STATIC));

                return new StorageFileManager(staticPath);
            }
        }

        public static StorageFileManager DynamicAudios
        {
            get
            {
                IsLocaleValueValid();
                IsToneValueValid();

                String applicationPath = AppendSlash(CreateDirectory(_APPLICATION));
                String localePath = AppendSlash(CreateDirectory(applicationPath + _locale));
                String audiosPath = AppendSlash(CreateDirectory(localePath + _AUDIOS));
                String tonePath = AppendSlash(CreateDirectory(audiosPath + _tone));
                String dynamicPath = AppendSlash(CreateDirectory(tonePath + _DYNAMIC));

                return new StorageFileManager(dynamicPath);
            }
        }

        public static StorageFileManager Service
        {
            get
            {
                // Not under the locale, so service files are shared across languages.
                return new StorageFileManager(AppendSlash(CreateDirectory(_SERVICE)));
            }
        }

        #region Private static methods

        private static String CreateDirectory(String dir)
        {
            // Creates the folder only when it is missing and returns the same text, so calls can
            // be chained into path building.
            if (!_isolatedStorageFileEx.DirectoryExists(dir))
            {
                _isolatedStorageFileEx.CreateDirectory(dir);
            }

            return dir;
        }

        /// <summary>
        /// append a "\" to dir as file path
        /// </summary>
        /// <param name="dir"> The root directory.</param>
        /// <returns> The root directory like c:\directory\ </returns>
        private static String AppendSlash(String dir)
        {
            // The backslash added here is what lets StorageFileManager join a file name by plain
            // concatenation.
            return dir + @"\";
        }

        private static void IsLocaleValueValid()
        {
            // Null and empty values are both rejected, because either would give a path without a
            // locale folder.
            if (_locale == null || _locale.Length == 0)
            {
                throw new ArgumentException("Locale is not Valid.");
            }
        }

        private static void IsToneValueValid()
        {
            if (_tone == null || _tone.Length == 0)
            {
                throw new ArgumentException("Tone is not Valid.");
            }
        }

        #endregion
    }
}
