/*
 * Static helpers around the application's isolated storage store: writing raw bytes, creating
 * directories, listing and deleting files, checking existence, and saving or loading objects as
 * XML. Each method opens its own store with GetUserStoreForApplication and disposes it before
 * returning, so calls share no state. Every method except saveByteArray catches any exception,
 * logs it through DebugUtil.console and reports failure as false, null or default(T) instead of
 * throwing.
 */
using System.IO;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace ElleVan
{
    public class FileIoUtil {
        /// <summary>
        /// No try/catch here, so storage errors or a null data array reach the caller. Any existing
        /// file is deleted first, so the new bytes fully replace it.
        /// </summary>
        public static void saveByteArray(byte[] data, string filename) {
            using (IsolatedStorageFile isolatedStorageFile = IsolatedStorageFile.GetUserStoreForApplication()) {
                if (isolatedStorageFile.FileExists(filename)) {
                    isolatedStorageFile.DeleteFile(filename);
                }
                using (IsolatedStorageFileStream isolatedStorageFileStream = isolatedStorageFile.OpenFile(filename, FileMode.Create, FileAccess.Write)) {
                    isolatedStorageFileStream.Write(data, 0, data.Length);
                    isolatedStorageFileStream.Close();
                }
            }
        }

        /// <summary>
        /// Returns true both when the directory already existed and when it was created, and false
        /// only when the store threw.
        /// </summary>
        public static bool createDirectory(string dir) {
            try {
                using (IsolatedStorageFile isolatedStorageFile = IsolatedStorageFile.GetUserStoreForApplication()) {
                    if (!isolatedStorageFile.DirectoryExists(dir)) {
                        isolatedStorageFile.CreateDirectory(dir);
                    }
                    return true;
                }
            } catch (System.Exception e) {
                DebugUtil.console(dir + " - create directory error: " + e.Message + " " + e.StackTrace);
            }
            return false;
        }

        public static List<string> getAllFilesInDirectory(string directory) {
            try {
                using (IsolatedStorageFile isolatedStorageFile = IsolatedStorageFile.GetUserStoreForApplication()) {
                    if (isolatedStorageFile.DirectoryExists(directory)) {
                        List<string> list = new List<string>();
                        string[] fileNames = isolatedStorageFile.GetFileNames(directory + "*.*");
                        for (int i = 0; i < fileNames.Length; i++) {
                            // GetFileNames returns bare names, so each is prefixed with the
                            // directory, e.g. "logs/" and "a.txt" give "logs/a.txt".
                            list.Add(Path.Combine(directory, fileNames[i]));
                        }
                        return list;
                    }
                }
            } catch (System.Exception e) {
                DebugUtil.console(directory + " - get files in directory error: " + e.Message + " " + e.StackTrace);
            }
            // Null is returned both for a missing directory and after an error, while an existing
            // but empty directory yields an empty list.
            return null;
        }

        /// <summary>
        /// One try wraps the whole loop, so an exception on one file stops the remaining deletions.
        /// Names that do not exist are skipped silently.
        /// </summary>
        public static void deleteFiles(string[] filenameList) {
            try {
                using (IsolatedStorageFile isolatedStorageFile = IsolatedStorageFile.GetUserStoreForApplication()) {
                    for (int i = 0; i < filenameList.Length; i++) {
                        string filename = filenameList[i];
                        if (isolatedStorageFile.FileExists(filename)) {
                            isolatedStorageFile.DeleteFile(filename);
                        }
                    }
                }
            } catch (System.Exception e) {
                DebugUtil.console("Delete file error: " + e.Message + " " + e.StackTrace);
            }
        }

        public static bool deleteFile(string filename) {
            try {
                using (IsolatedStorageFile isolatedStorageFile = IsolatedStorageFile.GetUserStoreForApplication()) {
                    if (isolatedStorageFile.FileExists(filename)) {
                        isolatedStorageFile.DeleteFile(filename);
                        // True only when the file existed and was removed. A missing file and a
                        // failed delete both give false.
                        return true;
                    }
                }
            } catch (System.Exception e) {
                DebugUtil.console(filename + " - Delete file error: " + e.Message + " " + e.StackTrace);
            }
            return false;
        }

        public static bool fileExists(string filename) {
            try {
                using (IsolatedStorageFile isolatedStorageFile = IsolatedStorageFile.GetUserStoreForApplication()) {
                    return isolatedStorageFile.FileExists(filename);
                }
            } catch (System.Exception e) {
                DebugUtil.console(filename, " - File exist error: ", e.Message, e.StackTrace);
                return false;
            }
        }

        public static bool saveObjAsXml<T>(string filename, T obj) {
            // Defaults to FileMode.Create, which replaces any existing file.
            return FileIoUtil.saveObjAsXml<T>(filename, obj, FileMode.Create);
        }

        public static bool saveObjAsXml<T>(string filename, T obj, FileMode fileMode) {
            try {
                using (IsolatedStorageFile isolatedStorageFile = IsolatedStorageFile.GetUserStoreForApplication()) {
                    using (IsolatedStorageFileStream isolatedStorageFileStream = isolatedStorageFile.OpenFile(filename, fileMode)) {
                        // The serializer uses the runtime type of obj rather than T, so a derived
                        // instance is written with its own members. A null obj throws here and the
                        // method returns false.
                        XmlSerializer xmlSerializer = new XmlSerializer(obj.GetType());
                        xmlSerializer.Serialize(isolatedStorageFileStream, obj);
                        return true;
                    }
                }
            } catch (System.Exception e) {
                DebugUtil.console(filename + " - Save data error: " + e.Message + " " + e.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// obj serves only to supply a runtime type for the serializer. Its contents are ignored
        /// and a newly deserialized instance is returned.
        /// </summary>
        public static T loadXmlAsObj<T>(string filename, T obj) {
            try {
                using (IsolatedStorageFile isolatedStorageFile = IsolatedStorageFile.GetUserStoreForApplication()) {
                    // FileMode.Open throws on a missing file, so a missing file also ends in
                    // default(T).
                    using (IsolatedStorageFileStream isolatedStorageFileStream = isolatedStorageFile.OpenFile(filename, FileMode.Open)) {
                        XmlSerializer xmlSerializer = new XmlSerializer(obj.GetType());
                        return (T)xmlSerializer.Deserialize(isolatedStorageFileStream);
                    }
                }
            } catch (System.Exception e) {
                // Unlike the other handlers, this one logs only the message, without the stack
                // trace.
                DebugUtil.console("Load data error: " + e.Message);
                return default(T);
            }
        }
    }
}
