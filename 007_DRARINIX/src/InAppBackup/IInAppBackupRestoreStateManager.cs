/*
 * Takes an initial state through SetInitialState, then ExecuteAsync runs states against an event
 * subject; Cancel stops it.
 */
using System.Threading.Tasks;

namespace DRARINIX.InAppBackup
{
    public interface IInAppBackupRestoreStateManager
    {
        void SetInitialState(IInAppBackupRestoreState state);
        Task ExecuteAsync(IBackupRestoreEventSubject subject);
        void Cancel();
    }
}
