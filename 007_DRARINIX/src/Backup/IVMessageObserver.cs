/*
 * Receives the outcome of an export or an import as a result object.
 */
namespace DRARINIX.Backup
{
    public interface IVMessageObserver
    {
        void NotifyExportResult(VMessageExportResult result);
        void NotifyImportResult(VMessageImportResult result);
    }
}
