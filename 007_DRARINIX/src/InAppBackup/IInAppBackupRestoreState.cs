/*
 * Each state runs against an event subject, given a canceled flag, and yields another state
 * object; Cancel is separate.
 */
using System.Threading.Tasks;

namespace DRARINIX.InAppBackup
{
    public interface IInAppBackupRestoreState
    {
        Task<IInAppBackupRestoreState> ExecuteAsync(IBackupRestoreEventSubject subject, bool canceled);
        void Cancel();
    }
}
