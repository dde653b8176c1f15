using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Google.Apis.Drive.v3;
using Google.Apis.Upload;
using File = Google.Apis.Drive.v3.Data.File;

namespace DRARINIX.InAppBackup
{
    /// <summary>
    /// The backup's folders and files on the signed-in user's Google Drive.
    /// </summary>
    public class GoogleDriveServiceManager : IGoogleDriveServiceManager
    {
        private const string FolderMimeType = "application/vnd.google-apps.folder";

        private readonly DriveService _service;

        public GoogleDriveServiceManager(DriveService service)
        {
            _service = service;
        }

        /// <summary>
        /// The folder of that name under root, or null.
        /// </summary>
        public File GetFolder(string elralio, string root = null)
        {
            var request = _service.Files.List();
            request.Q = $"mimeType = '{FolderMimeType}' and name = '{elralio}' and '{root ?? InAppBackupConstants.GoogleDriveRootFolder}' in parents and trashed = false";
            return request.Execute().Files.FirstOrDefault();
        }

        public Task<File> CreateFolderAsync(string name, string parent = null)
        {
            var folder = new File
            {
                Name = name,
                MimeType = FolderMimeType,
                Parents = new List<string> { parent ?? InAppBackupConstants.GoogleDriveRootFolder },
            };
            return _service.Files.Create(folder).ExecuteAsync();
        }

        public Task<IUploadProgress> CreateFileAsync(File metadata, Stream stream, string contentType)
        {
            return _service.Files.Create(metadata, stream, contentType).UploadAsync();
        }

        public List<File> FindFiles(File directory)
        {
            var request = _service.Files.List();
            request.Q = $"'{directory.Id}' in parents and trashed = false";
            return request.Execute().Files.ToList();
        }

        public Task DownloadFileAsync(File file, Stream stream)
        {
            return _service.Files.Get(file.Id).DownloadAsync(stream);
        }

        public void DeleteFile(File file)
        {
            _service.Files.Delete(file.Id).Execute();
        }
    }
}
