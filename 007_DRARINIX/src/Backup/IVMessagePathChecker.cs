/*
 * Path predicates for backup: one for export and three for import, covering general use, deletion
 * and directories.
 */
namespace DRARINIX.Backup
{
    public interface IVMessagePathChecker
    {
        bool IsValidExportPath(string path);

        bool IsValidImportPath(string path);

        bool IsValidImportPathForDelete(string path);

        bool IsValidImportPathForDirectory(string path);
    }
}
