/*
 * Copies a file between local storage folders and registers the copy with the media scanner. The
 * work runs synchronously, and the result is wrapped in a completed Task. It returns false when
 * destPath is empty, when either folder cannot be found or when the source file is not in its
 * folder; otherwise it returns true after copying.
 */
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Media;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Utility.Extensions;
using Plugin.NetStandardStorage.Abstractions.Types;
using CreationCollisionOption = Plugin.NetStandardStorage.Abstractions.Types.CreationCollisionOption;
using FileAccess = System.IO.FileAccess;

namespace BelriVo.Core.Droid.Utility
{
    public class FileUtil_Android : IFileUtil
    {
        public Task<bool> CopyFileAsync(string sourcePath, string destPath)
        {
            bool result = false;
            if (string.IsNullOrEmpty(destPath))
                return Task.FromResult(false);

            string copyOriginalFolder = Path.GetDirectoryName(sourcePath);
            string copyDestFolder = Path.GetDirectoryName(destPath);
            var originalFolder  = Data.LocalStorage.FileSystem.GetFolderFromPath(copyOriginalFolder);
            if (originalFolder == null)
                return Task.FromResult(result);
            var destFolder  = Data.LocalStorage.FileSystem.GetFolderFromPath(copyDestFolder);
            if (destFolder == null)
                return Task.FromResult(result);

            string copyOriginalFileName = Path.GetFileName(sourcePath);
            bool isExists = originalFolder.CheckFileOrFolderExists(copyOriginalFileName);
            if (!isExists)
                return Task.FromResult(result);
            var sourceFile = Data.LocalStorage.FileSystem.GetFileFromPath(sourcePath);
            
            string copyFileName = Path.GetFileName(destPath);
            // If the name is taken, the storage library picks a different unique name, so the name
            // actually created is read back from file.Name below.
            var file = destFolder.CreateFileEx(copyFileName, CreationCollisionOption.GenerateUniqueName);
            
            using (System.IO.Stream fileStream = sourceFile.Open(FileAccess.Read))
            using (System.IO.Stream localFileStream = file.Open(FileAccess.ReadWrite))
            {
                fileStream.CopyTo(localFileStream);
            }

            // destPath is rebuilt with the name actually created, so the scanner indexes the new
            // file rather than one that was already there.
            destPath = Path.Combine(Path.GetDirectoryName(destPath), file.Name);
            MediaScannerConnection.ScanFile(Application.Context, new[] { destPath }, null, null);
            
            result = true;
            return Task.FromResult(result);
        }
    }
}
