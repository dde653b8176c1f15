/*
 * Starts an in-app restore from a chosen storage type and runs it on a background task through the
 * backup state manager. Progress and results go through a shared event subject. The restrict
 * manager's backup state is set to Executing before the work is queued, and it is set back to None
 * here only on failure.
 */
using System;
using System.Threading.Tasks;
using DRARINIX.InAppBackup;
using BelriVo.Core.Dependency;
using Unity;

namespace DRARINIX.Models
{
	public class DrarinixRestorePageModel : IDrarinixRestorePageModel, IDisposable
	{
		private const string LogTag = nameof(DrarinixRestorePageModel);

		public IBackupRestoreEventSubject EventSubject { get; }
		private System.Reactive.Disposables.CompositeDisposable _disposable { get; } = new System.Reactive.Disposables.CompositeDisposable();
		private bool _disposed { get; set; } = false;
		private IInAppBackupRestoreStateManager StateManager { get; }

		public DrarinixRestorePageModel()
		{
			EventSubject = DependencyManager.Instance.Container.Resolve<IBackupRestoreEventSubject>();
			StateManager = DependencyManager.Instance.Container.Resolve<IInAppBackupRestoreStateManager>();
		}

		public void StartRestore(BackupRestoreStorageType type)
		{
			// This is set synchronously, so the state already reads Executing when StartRestore
			// returns.
			DrarinixOperationRestrictManager.InAppBackupState = InAppBackupState.Executing;
			// The state machine starts from the restore-start state for this storage type, and
			// ExecuteAsync then drives it.
			StateManager.SetInitialState(new InAppBackupStateStartRestoreService(type));
			Task.Run(async () =>
			{
				try
				{
					// If the directory cleanup throws, ExecuteAsync never runs and the catch below
					// reports the error.
					await InAppBackupUtil.CleanUpDirectoryAsync();
					await StateManager.ExecuteAsync(EventSubject);
				}
				catch (Exception ex)
				{
					DrarinixOperationRestrictManager.InAppBackupState = InAppBackupState.None;
					System.Diagnostics.Debug.WriteLine($"{LogTag}: {ex}");
					// A failure becomes a Fail event with an Ok dialog and the exception message,
					// published from the background task.
					EventSubject.Subject.OnNext(new BackupRestoreEvent
					{
						Type = BackupRestoreEventType.Fail,
						DialogType = BackupRestoreEventDialogType.Ok,
						Wording = ex.Message,
					});
				}

				// Nothing to do when finished
			});
		}

		public void Cancel()
		{
			// Cancel only forwards to the state manager and leaves InAppBackupState unchanged
			// here.
			StateManager.Cancel();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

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

		~DrarinixRestorePageModel()
		{
			Dispose(false);
		}
	}
}
