using System.Threading.Tasks;
using BelriVo.Core.Dependency;
using Unity;

namespace DRARINIX.InAppBackup
{
    /// <summary>
    /// Runs the states one after another, each returning the next, until one returns null.
    /// </summary>
    public class InAppBackupRestoreStateManager : IInAppBackupRestoreStateManager
    {
        private IInAppBackupRestoreState _state;
        private bool _canceled;

        public void SetInitialState(IInAppBackupRestoreState state)
        {
            lock (this)
            {
                _state = state;
                _canceled = false;
            }
        }

        public async Task ExecuteAsync(IBackupRestoreEventSubject subject)
        {
            while (true)
            {
                IInAppBackupRestoreState state;
                bool canceled;
                lock (this)
                {
                    state = _state;
                    canceled = _canceled;
                }
                if (state == null)
                {
                    return;
                }

                var next = await state.ExecuteAsync(subject, canceled);
                lock (this)
                {
                    _state = next;
                }
            }
        }

        /// <summary>
        /// The running state is told at once; the next states get the flag, and the backup service
        /// that the work was handed on to hears it through SubjectToWorker.
        /// </summary>
        public void Cancel()
        {
            IInAppBackupRestoreState state;
            lock (this)
            {
                _canceled = true;
                state = _state;
            }
            state?.Cancel();
            DependencyManager.Instance.Container.Resolve<IBackupRestoreServiceSubject>().SubjectToWorker.OnNext(new InAppBackupRestoreEvent { Type = InAppBackupRestoreServiceEventType.Cancel });
        }
    }
}
