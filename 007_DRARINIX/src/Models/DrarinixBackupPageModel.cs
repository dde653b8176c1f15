/*
 * Starts an in-app backup on a background task and passes cancel requests to the shared state
 * manager. The constructor resolves the event subject and state manager from the container.
 * StartBackup marks the global backup state as Executing, gives the manager its initial export
 * state, and then, on a background task, cleans the working directory before running the manager.
 * If either step throws, the global state is reset to None and a Fail event with the exception
 * message is sent to the page.
 */
using System;
using System.Reactive.Disposables;
using DRARINIX.Account;
using DRARINIX.Common.Account;
using DRARINIX.InAppBackup;
using BelriVo.Core.Dependency;
using DRARINIX.Common.Protocol.Imap4;
using System.Threading.Tasks;
using Unity;

namespace DRARINIX.Models
{
    public class DrarinixBackupPageModel : IDrarinixBackupPageModel, IDisposable
    {
        private const string LogTag = nameof(DrarinixBackupPageModel);
        private BackupRestoreStorageType Type { get; set; }
        /// <summary>
        /// Resolved from the container and passed to the state manager, which reports progress and
        /// results through it; this class also posts Fail events to it directly.
        /// </summary>
        public IBackupRestoreEventSubject EventSubject { get; }

        private bool _disposed { get; set; }
        /// <summary>
        /// バックアップ/リストア処理の状態を管理するオブジェクト
        /// </summary>
        private IInAppBackupRestoreStateManager StateManager { get; }
        private CompositeDisposable _disposable { get; } = new CompositeDisposable();

        public DrarinixBackupPageModel()
        {
            EventSubject = DependencyManager.Instance.Container.Resolve<IBackupRestoreEventSubject>();
            StateManager = DependencyManager.Instance.Container.Resolve<IInAppBackupRestoreStateManager>();
        }

        private async Task ExecuteAsync()
        {
            await StateManager.ExecuteAsync(EventSubject);
        }

        /// <summary>
        /// データのバックアップを開始する
        /// </summary>
        /// <param name="type">バックアップ先</param>
        public void StartBackup(BackupRestoreStorageType type)
        {
            Type = type;
            // Set before the task starts, so the state is already Executing when StartBackup
            // returns.
            DrarinixOperationRestrictManager.InAppBackupState = InAppBackupState.Executing;
            StateManager.SetInitialState(new InAppBackupStateStartExport(type));

            // StartBackup returns without waiting. The working directory is cleaned before the
            // export runs; a failure in either ends the backup and is reported to the page.
            Task.Run(async () =>
            {
                try
                {
                    await InAppBackupUtil.CleanUpDirectoryAsync();
                    await ExecuteAsync();
                }
                catch (Exception ex)
                {
                    // Reset only on this exception path; ending the backup normally does not
                    // change the state in this class.
                    DrarinixOperationRestrictManager.InAppBackupState = InAppBackupState.None;
                    System.Diagnostics.Debug.WriteLine($"{LogTag}: {ex}");
                    EventSubject.Subject.OnNext(new BackupRestoreEvent
                    {
                        Type = BackupRestoreEventType.Fail,
                        DialogType = BackupRestoreEventDialogType.Ok,
                        Wording = ex.Message,
                    });
                }
            });
        }

        /// <summary>
        /// バックアップ/リストア処理のキャンセルを試みる
        /// </summary>
        public void Cancel()
        {
            // Only forwards the request; whether a running export stops is decided by the state
            // manager.
            StateManager.Cancel();
        }

        ~DrarinixBackupPageModel()
        {
            Dispose(false);
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);

        }

        /// <summary>
        /// _disposed makes repeated calls harmless, and the finalizer path skips disposing
        /// _disposable.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            if (disposing)
            {
                _disposable.Dispose();
            }
        }
    }
}
