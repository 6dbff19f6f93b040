/*
 * Reads, writes, copies and deletes files inside one isolated-storage folder, whose path ends with
 * a backslash and is given at construction. Each file name is appended directly to that folder
 * path. ReadFile and SaveFile choose how to handle the data from the type argument: streams and
 * byte arrays are stored as raw bytes, and any other type goes through XML serialization. Every
 * save deletes an existing file before recreating it and records the full path, so
 * RemoveAllStoragedFiles can later delete what this instance wrote. All operations share one
 * IsolatedStorageFileEx handle that is opened and closed around each read or write.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Alrovia.Foundation.IO;

namespace Alrovia.Service
{
    public class StorageFileManager
    {
        private const String _storagedFilesFileName = "storagedFilesFileName.bin";

        /// <summary>
        /// Expected to end with a separator, as StorageFolders supplies, because file names are
        /// appended without one.
        /// </summary>
        private String _currentStorageFolder;

        /// <summary>
        /// Full paths saved through this instance only; other instances keep their own lists, so
        /// RemoveAllStoragedFiles does not see their files.
        /// </summary>
        private List<String> _storagedFiles = new List<String>();

        /// <summary>
        /// One handle per manager: every Open is matched by a Close before the next operation uses
        /// it.
        /// </summary>
        private IsolatedStorageFileEx _isolatedStorageFileEx = new IsolatedStorageFileEx();

        public StorageFileManager(String storageFolder)
        {
            _currentStorageFolder = storageFolder;
        }

        private String GetFileFullPath(String fileName)
        {
            if (fileName == null || fileName.Length == 0)
            {
                throw new ArgumentException("fileName is not valid.");
            }

            if (_currentStorageFolder == null || _currentStorageFolder.Length == 0)
            {
                throw new ArgumentException("currentStorageFolder is not valid");
            }

            // Plain concatenation: folder "application\en\" and name "serviceLocator.bin" give
            // "application\en\serviceLocator.bin".
            String fileFullPath = _currentStorageFolder + fileName;
            return fileFullPath;
        }

        /// <summary>
        /// Returns Object, so callers cast the result. A missing file gives default(T) boxed, which
        /// is null for reference types.
        /// </summary>
        public Object ReadFile<T>(String fileName)
        {
            Object returnObj = default(T);
            String fileFullPath = GetFileFullPath(fileName);

            // stream
            if (typeof(T) == typeof(Stream) || (typeof(T).IsSubclassOf(typeof(Stream))))
            {
                // Any Stream type, including subclasses, gets a MemoryStream over the whole file,
                // or null when the file is missing or will not open.
                returnObj = ReadStream(fileFullPath);
            }
            // byte
            else if (typeof(T) == typeof(byte[]))
            {
                // Returns the raw file bytes, or null when the file is missing or will not open.
                returnObj = ReadByteArray(fileFullPath);
            }
            else if (_isolatedStorageFileEx.FileExists(fileFullPath))
            {
                // Every other type is read in full into memory and XML-deserialized; a file that
                // fails to open leaves the default value.
                if (_isolatedStorageFileEx.Open(fileFullPath, System.IO.FileMode.Open))
                {
                    Int64 fileLegth = _isolatedStorageFileEx.Length();
                    Byte[] content = new Byte[fileLegth];

                    _isolatedStorageFileEx.Read(content, 0, (int)fileLegth);
                    _isolatedStorageFileEx.Close();

                    MemoryStream memoryStream = new MemoryStream(content);
                    returnObj = XmlSerializerHelper.Deserialize<T>(memoryStream);
                }
            }

            return returnObj;
        }

        public Boolean SaveFile<T>(T saveData, String fileName)
        {
            // Null data is refused before the name is validated, so a null saveData with a bad
            // name returns false instead of throwing.
            if (saveData == null)
            {
                return false;
            }

            String fileFullPath = GetFileFullPath(fileName);

            // stream
            if (typeof(T) == typeof(Stream) || (typeof(T).IsSubclassOf(typeof(Stream))))
            {
                return SaveStream(saveData as Stream, fileFullPath);
            }
            // byte
            else if (typeof(T) == typeof(byte[]))
            {
                return SaveByteArray(saveData as byte[], fileFullPath);
            }

            // Types other than streams and byte arrays are XML-serialized, and the stream is
            // rewound so its whole content is copied into bytes.
            MemoryStream memstream = XmlSerializerHelper.Serialize(saveData) as MemoryStream;
            memstream.Position = 0;
            byte[] bytes = new byte[memstream.Length];
            memstream.Read(bytes, 0, bytes.Length);

            if (bytes != null)
            {
                // The old file is deleted first, so a shorter new payload leaves no trailing bytes
                // from the previous content.
                if (_isolatedStorageFileEx.FileExists(fileFullPath))
                {
                    _isolatedStorageFileEx.DeleteFile(fileFullPath);
                }

                if (_isolatedStorageFileEx.Open(fileFullPath, System.IO.FileMode.Create))
                {
                    _isolatedStorageFileEx.Write(bytes, 0, bytes.Length);
                    _isolatedStorageFileEx.Close();
                    // The path is recorded only after a successful write, so
                    // RemoveAllStoragedFiles later covers it.
                    _storagedFiles.Add(fileFullPath);
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        private Stream ReadStream(String fileFullPath)
        {
            Stream stream = null;

            if (_isolatedStorageFileEx.FileExists(fileFullPath) && _isolatedStorageFileEx.Open(fileFullPath, System.IO.FileMode.Open))
            {
                Int64 fileLegth = _isolatedStorageFileEx.Length();
                Byte[] content = new Byte[fileLegth];

                _isolatedStorageFileEx.Read(content, 0, (int)fileLegth);
                _isolatedStorageFileEx.Close();

                stream = new MemoryStream(content);
            }

            return stream;
        }

        private Boolean SaveStream(Stream saveStream, String fileFullPath)
        {
            if (saveStream == null)
            {
                return false;
            }

            // Rewinds the caller's stream to the start so the whole stream is saved whatever its
            // position; the stream is left at its end afterwards.
            saveStream.Position = 0;
            byte[] bytes = new byte[saveStream.Length];
            saveStream.Read(bytes, 0, bytes.Length);

            if (bytes != null)
            {
                if (_isolatedStorageFileEx.FileExists(fileFullPath))
                {
                    _isolatedStorageFileEx.DeleteFile(fileFullPath);
                }

                if (_isolatedStorageFileEx.Open(fileFullPath, System.IO.FileMode.Create))
                {
                    _isolatedStorageFileEx.Write(bytes, 0, bytes.Length);
                    _isolatedStorageFileEx.Close();
                    _storagedFiles.Add(fileFullPath);
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        private byte[] ReadByteArray(String fileFullPath)
        {
            byte[] bytes = null;

            // Both checks must pass: a missing file or a failed Open returns null instead of
            // throwing.
            if (_isolatedStorageFileEx.FileExists(fileFullPath) && _isolatedStorageFileEx.Open(fileFullPath, System.IO.FileMode.Open))
            {
                Int64 fileLegth = _isolatedStorageFileEx.Length();
                bytes = new Byte[fileLegth];

                _isolatedStorageFileEx.Read(bytes, 0, (int)fileLegth);
                _isolatedStorageFileEx.Close();
            }

            return bytes;
        }

        private Boolean SaveByteArray(byte[] saveBytes, String fileFullPath)
        {
            if (saveBytes == null)
            {
                return false;
            }

            if (_isolatedStorageFileEx.FileExists(fileFullPath))
            {
                _isolatedStorageFileEx.DeleteFile(fileFullPath);
            }

            if (_isolatedStorageFileEx.Open(fileFullPath, System.IO.FileMode.Create))
            {
                _isolatedStorageFileEx.Write(saveBytes, 0, saveBytes.Length);
                _isolatedStorageFileEx.Close();

                // Same rule as the other save paths: only written files are tracked.
                _storagedFiles.Add(fileFullPath);
            }
            else
            {
                return false;
            }

            return true;
        }

        public void RemoveStoragedFile(String fileName)
        {
            // Deletes any file of that name in the folder, even one this instance did not save;
            // the list removal does nothing if the path was never tracked.
            String fileFullPath = GetFileFullPath(fileName);

            if (_isolatedStorageFileEx.FileExists(fileFullPath))
            {
                _isolatedStorageFileEx.DeleteFile(fileFullPath);
                _storagedFiles.Remove(fileFullPath);
            }
        }

        public void RemoveAllStoragedFiles()
        {
            // Loops over a copy, because entries are removed from the list during the loop. Paths
            // whose files are already gone stay in the list.
            foreach (String fullPath in _storagedFiles.ToArray())
            {
                if (_isolatedStorageFileEx.FileExists(fullPath))
                {
                    _isolatedStorageFileEx.DeleteFile(fullPath);
                    _storagedFiles.Remove(fullPath);
                }
            }
        }

        #region Async methods

        public async Task<Object> ReadFileAsync<T>(String fileName)
        {
            Object returnObj = default(T);
            Task<T> task = Task.Run(() =>
                {
                    return default(Task<T>);
                });

            await task;
            return returnObj;
        }

        public async Task<Boolean> SaveFileAsync<T>(T saveData, String fileName)
        {
            Task<bool> task = Task.Run(() =>
                {
                    return default(Boolean);
                });

            await task;
            return true;
        }

        #endregion


        /// <summary>
        ///  Copy file from storaga with newFileName
        /// </summary>
        /// <param name="newFileName">New file name</param>
        /// <param name="fromFileFullPath">The copied file full path</param>
        /// <returns>Verify the operation successful or not </returns>
        public bool CopyFileFromStorage(string newFileName, String fromFileFullPath)
        {
            // The source is a full storage path, not a name inside this folder. A missing source
            // gives a null stream, so SaveStream returns false.
            Stream stream = ReadStream(fromFileFullPath);
            String fileFullPath = GetFileFullPath(newFileName);

            return SaveStream(stream, fileFullPath);
        }

        ///  <summary>
        ///  Copy all files to storage
        ///  </summary>
        ///  <param name="srcDir">Source directory</param>
        ///  <param name="destDir">Destination directory</param>
        /// <returns>Verify the operation successful or not </returns>
        public static bool CopyDirectory(string srcDir, string destDir)
        {
            // Works on the regular file system through System.IO, not through the isolated-storage
            // handle.
            System.IO.DirectoryInfo src = new System.IO.DirectoryInfo(srcDir);
            System.IO.DirectoryInfo des = new System.IO.DirectoryInfo(destDir);

            // A destination inside the source would be copied into itself again during recursion,
            // so it throws; for example, src "C:\a" and dest "C:\a\b" are refused.
            if (des.FullName.StartsWith(src.FullName, StringComparison.CurrentCultureIgnoreCase))
            {
                throw new Exception("forbid copying files from parent Directory to child Directory！");
            }

            // The refusal check above runs first, so a bad destination throws even when the source
            // is missing; a missing source alone returns false.
            if (!src.Exists)
            {
                return false;
            }

            if (!des.Exists)
            {
                des.Create();
            }

            // get the files in the source directory.
            System.IO.FileInfo[] fileArray = src.GetFiles();
            for (int i = 0; i < fileArray.Length; i++)
            {
                // start to copy the file to des path.
                System.IO.File.Copy(fileArray[i].FullName, des.FullName + @"\" + fileArray[i].Name, true);
            }

            System.IO.DirectoryInfo[] dirArray = src.GetDirectories();

            for (int j = 0; j < dirArray.Length; j++)
            {
                // start to copy the file with recursive way.
                CopyDirectory(dirArray[j].FullName, des.FullName + @"\" + dirArray[j].Name);
            }
            return true;
        }

        /// <summary>
        /// Check file specified by file full path is exist or not.
        /// </summary>
        /// <param name="fileName">The file full path</param>
        /// <returns>Check operation</returns>
        public bool IsFileExist(string fileName)
        {
            // Despite the parameter description, the name is taken relative to this folder and
            // goes through the same validation as the other calls.
            string fileFullPath = this.GetFileFullPath(fileName);

            return _isolatedStorageFileEx.FileExists(fileFullPath);
        }

        public override string ToString()
        {
            // Returns the folder path, including its trailing backslash.
            return _currentStorageFolder;
        }
    }
}
