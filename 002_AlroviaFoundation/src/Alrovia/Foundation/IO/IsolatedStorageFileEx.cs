/*
 * Wraps the application's isolated store so callers can check, create and delete directories and
 * files, and read or write one file through a single held stream. Every path goes through
 * ToStorePath, which turns each '\' into '/', before it reaches the store. Open closes any earlier
 * stream first, so one instance holds at most one open file; Length, Read and Write act on that
 * stream, and Close releases it. The static whole-file helpers each make their own instance, and
 * CopyResFile writes through SaveBufferToFile.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Resources;

namespace Alrovia.Foundation.IO
{
    /// <summary>
    /// The application's isolated store, one open file at a time. Paths may use the phone's "\".
    /// </summary>
    public class IsolatedStorageFileEx
    {
        private IsolatedStorageFile _store = IsolatedStorageFile.GetUserStoreForApplication();
        /// <summary>
        /// Null while no file is open; Length and Read then act as if the file were empty, but
        /// Write needs a successful Open first.
        /// </summary>
        private IsolatedStorageFileStream _stream = null;

        private static String ToStorePath(String path)
        {
            return path.Replace('\\', '/');
        }

        #region Directories and files

        public bool DirectoryExists(String dir)
        {
            return _store.DirectoryExists(ToStorePath(dir));
        }

        public void CreateDirectory(String dir)
        {
            _store.CreateDirectory(ToStorePath(dir));
        }

        public bool FileExists(String path)
        {
            return _store.FileExists(ToStorePath(path));
        }

        public void DeleteFile(String path)
        {
            _store.DeleteFile(ToStorePath(path));
        }

        #endregion

        #region The open file

        /// <summary>
        /// Opens the file for reading (FileMode.Open) or writing (FileMode.Create); false when it can't
        /// </summary>
        public bool Open(String path, FileMode mode)
        {
            // Closing first disposes the stream from an earlier Open, so opening a second file on
            // the same instance does not leave the first one open.
            Close();
            try
            {
                // Only FileMode.Open gets read-only access; any other mode, such as Create, gets
                // ReadWrite.
                FileAccess access = (mode == FileMode.Open) ? FileAccess.Read : FileAccess.ReadWrite;
                _stream = _store.OpenFile(ToStorePath(path), mode, access);
                return true;
            }
            catch (IOException)
            {
                // Only an IOException becomes false; other exception types reach the caller.
                _stream = null;
                return false;
            }
        }

        public Int64 Length()
        {
            return _stream == null ? 0 : _stream.Length;
        }

        public int Read(byte[] buffer, int offset, int count)
        {
            int total = 0;
            // A single Stream.Read may return fewer bytes than asked, so it loops until count is
            // reached or a read returns 0 at end of file; the total is below count only at end of
            // file or with no open stream.
            while (_stream != null && total < count)
            {
                int read = _stream.Read(buffer, offset + total, count - total);
                if (read == 0)
                {
                    break;
                }
                total += read;
            }
            return total;
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            _stream.Write(buffer, offset, count);
        }

        public void Close()
        {
            if (_stream != null)
            {
                _stream.Dispose();
                _stream = null;
            }
        }

        #endregion

        #region Whole files

        public static void LoadBufferFromFile(String path, out byte[] data)
        {
            data = null;
            IsolatedStorageFileEx file = new IsolatedStorageFileEx();
            if (file.FileExists(path) && file.Open(path, FileMode.Open))
            {
                // The buffer is sized from the file's length; if the file is missing or can't be
                // opened, data stays null rather than becoming an empty array.
                data = new byte[file.Length()];
                file.Read(data, 0, data.Length);
                file.Close();
            }
        }

        public static void SaveBufferToFile(String path, byte[] data)
        {
            IsolatedStorageFileEx file = new IsolatedStorageFileEx();
            String dir = Path.GetDirectoryName(ToStorePath(path));
            // GetDirectoryName gives the parent folder ("maps/a.bin" gives "maps"); a bare file
            // name gives an empty string, and the store's root needs no creating.
            if (!String.IsNullOrEmpty(dir) && !file.DirectoryExists(dir))
            {
                file.CreateDirectory(dir);
            }
            // If Open fails, the data is not written and the caller is not told.
            if (file.Open(path, FileMode.Create))
            {
                file.Write(data, 0, data.Length);
                file.Close();
            }
        }

        /// <summary>
        /// Copies a file of the application's package into the store
        /// </summary>
        public static void CopyResFile(String resPath, String path)
        {
            // The package path is made relative with '/' separators; when the result is null,
            // nothing is copied.
            StreamResourceInfo resource = Application.GetResourceStream(new Uri(ToStorePath(resPath), UriKind.Relative));
            if (resource != null)
            {
                using (Stream stream = resource.Stream)
                {
                    // The whole resource is buffered in memory and then written at once through
                    // SaveBufferToFile, which also creates the target folder.
                    MemoryStream content = new MemoryStream();
                    stream.CopyTo(content);
                    SaveBufferToFile(path, content.ToArray());
                }
            }
        }

        #endregion
    }
}
