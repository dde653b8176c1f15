/*
 * Wraps Google Drive v3 operations on File metadata. These cover looking up and creating folders,
 * uploading a stream with its content type, listing a folder's files, downloading into a stream
 * and deleting.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Google.Apis.Drive.v3.Data;
using Google.Apis.Upload;
using File = Google.Apis.Drive.v3.Data.File;

namespace DRARINIX.InAppBackup
{
    public interface IGoogleDriveServiceManager
    {
        /// <summary>
        /// The root parameter defaults to null, so the lookup can be made without naming a parent.
        /// </summary>
        File GetFolder(string elralio, string root = null);
        Task<File> CreateFolderAsync(string name, string parent = null);
        Task<IUploadProgress> CreateFileAsync(File metadata, Stream stream, string contentType);
        List<File> FindFiles(File directory);
        Task DownloadFileAsync(File file, Stream stream);
        void DeleteFile(File file);
    }
}
