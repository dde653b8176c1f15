/*
 * Holds the size limits that backup zip checks compare against.
 */
namespace DRARINIX.Backup
{
    public class BackupConstants
    {
        public const long ZipFileMaxSize = 2147483648;
        public const long ZipFileMaxSizeForAuCloud = 314572800;
    }
}
