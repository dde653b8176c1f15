/*
 * Tells whether a file of a given size fits in the free space of the partition holding the target
 * path, using java.io.File.
 */
using Java.IO;
using DRARINIX.Backup;

namespace DRARINIX.Common.Droid
{
    public class VMessageSizeChecker_Android : IVMessageSizeChecker
    {
        public bool CanCreateFileIntoTargetDirectory(string filePath, string targetPath)
        {
            var fileSize = GetFileSize(filePath);
            return CanCreateFileIntoTargetDirectory(fileSize, targetPath);
        }

        public bool CanCreateFileIntoTargetDirectory(double fileSize, string targetPath)
        {
            var freeSpace = GetFreeSpace(targetPath);
            // The test is strictly greater, so exactly equal space fails. java.io.File returns 0
            // free space for a path that does not exist, so such a target never fits.
            return freeSpace > fileSize;
        }

        private static long GetFileSize(string filePath)
        {
            var file = new File(filePath);
            // java.io.File returns 0 for a missing file, so a missing source counts as fitting
            // whenever the target has any free space.
            return file.Length();
        }

        private static long GetFreeSpace(string path)
        {
            var file = new File(path);
            return file.FreeSpace;
        }
    }
}
