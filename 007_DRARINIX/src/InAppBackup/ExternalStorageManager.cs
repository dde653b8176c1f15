using System.IO;
using BelriVo.Core.Data;

namespace DRARINIX.InAppBackup
{
    /// <summary>
    /// Keeps the URI of the external storage folder the user granted, in a file of the local storage.
    /// </summary>
    public static class ExternalStorageManager
    {
        private const string UriFileName = "external_storage_uri";

        private static string UriFilePath => Path.Combine(LocalStorage.RootDirectory.FullPath, UriFileName);

        public static void SaveUri(string uri)
        {
            File.WriteAllText(UriFilePath, uri ?? "");
        }

        /// <summary>
        /// Null when no URI is saved.
        /// </summary>
        public static string GetUri()
        {
            var uri = File.Exists(UriFilePath) ? File.ReadAllText(UriFilePath) : "";
            return uri.Length == 0 ? null : uri;
        }

        public static void RemoveUri()
        {
            File.Delete(UriFilePath);
        }
    }
}
