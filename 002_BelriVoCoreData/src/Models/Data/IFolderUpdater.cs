/*
 * Applies one change to a folder record, then cleans up given success.
 */
namespace BelriVo.Core.Data.Models.Data
{
    interface IFolderUpdater
    {
        void ApplyValue(RealmWrapper realm, FolderObject o);
        void CleanUp(bool success);
    }
}
