using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using AndroidX.Work;
using AndroidX.Work.Impl.Utils.Futures;
using BelriVo.Core;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Dependency;
using BelriVo.Core.Droid.Notification;
using BelriVo.Core.Notification;
using Google.Common.Util.Concurrent;
using DRARINIX.InAppBackup;
using DRARINIX.Resources;
using Unity;

namespace DRARINIX.Common.Droid.InAppBackup
{
	/// <summary>
	/// Runs one backup or restore as a chain of states, shows an ongoing progress notification
	/// while it runs, and replaces it with a result notification at the end.
	/// </summary>
	public class InAppBackupRequestWorker : Worker
	{
		private const string LogTag = nameof(InAppBackupRequestWorker);

		/// <summary>
		/// Operation type 0 means backup and 1 means restore; GetState, SetProgress and
		/// GetNotificationTitle all treat any value other than 0 as restore.
		/// </summary>
		private const string ExtraOperationType = "operationType";
		private const string ExtraFileName = "fileName";
		private const string ExtraStorageType = "storageType";
		private const string ExtraElapsedTime = "elapsedTime";

		//-----------------------------------------------------------------------------
		public static void StartBackup(Context context, BackupRestoreStorageType type, string filename,
			double elapsedTime)
		{
			// Clears any cancel left over from a previous run, so that a new request does not
			// start out already cancelled.
			InitState();

			var data = new Data.Builder();
			data.PutInt(ExtraOperationType, 0);
			data.PutInt(ExtraStorageType, (int)type);
			data.PutString(ExtraFileName, filename);
			data.PutDouble(ExtraElapsedTime, elapsedTime);
			data.PutBoolean("InAppBackup", true);
			// If the expedited quota is used up, the work still runs as ordinary work instead of
			// being dropped.
			var workRequest = ((WorkRequest.Builder)OneTimeWorkRequest.Builder.From<InAppBackupRequestWorker>()
					.SetInputData(data.Build()))
				.SetExpedited(OutOfQuotaPolicy.RunAsNonExpeditedWorkRequest)
				.Build();
			WorkManager.GetInstance(context).Enqueue(workRequest);
		}

		public static void StartRestore(Context context, BackupRestoreStorageType type)
		{
			InitState();

			var data = new Data.Builder();
			data.PutInt(ExtraOperationType, 1);
			data.PutInt(ExtraStorageType, (int)type);
			data.PutBoolean("InAppBackup", true);
			var workRequest = ((WorkRequest.Builder)OneTimeWorkRequest.Builder.From<InAppBackupRequestWorker>()
					.SetInputData(data.Build()))
				.SetExpedited(OutOfQuotaPolicy.RunAsNonExpeditedWorkRequest)
				.Build();
			WorkManager.GetInstance(context).Enqueue(workRequest);
		}

		//-----------------------------------------------------------------------------
		IInAppBackupRestoreState _state;
		/// <summary>
		/// These flags are shared between the state loop, the event handlers and the notification
		/// task, and are read and written only under lock(this).
		/// </summary>
		bool _canceled;
		bool _failed;
		string _message;
		bool _completed;

		//-----------------------------------------------------------------------------
		static void InitState()
		{
			var sbj = DependencyManager.Instance.Container.Resolve<IBackupRestoreServiceSubject>();
			sbj.ClearCancelState();
		}

		public InAppBackupRequestWorker(Context context, WorkerParameters workerParams) : base(context, workerParams)
		{
		}

		private IInAppBackupRestoreState GetState(Data data)
		{
			var storageType = (BackupRestoreStorageType)data.GetInt(ExtraStorageType, 0);
			if (data.GetInt(ExtraOperationType, 0) == 0)
			{
				var filename = data.GetString(ExtraFileName);
				return new InAppBackupStateEncrypting(storageType, filename);
			}

			// For a restore, every storage type other than SdCard is treated as Google Drive.
			if (storageType == BackupRestoreStorageType.SdCard)
			{
				return new InAppBackupRestoreStateMoveFromSdCard();
			}
			else
			{
				return new InAppBackupRestoreStateMoveFromGoogleDrive();
			}
		}

		/// <summary>
		/// WorkManager requests this info for expedited work; the foreground notification uses id
		/// 7.
		/// </summary>
		public override IListenableFuture ForegroundInfoAsync => CreateForegroundInfo(InputData);

		private IListenableFuture CreateForegroundInfo(Data data)
		{
			// The cancel-dialog activity that the notification opens depends on which package the
			// app was built as.
			var className =
				ApplicationContext.PackageName == "com.drarinix.android.auemail"
					? "com.drarinix.android.auemail.BackupRestoreCancelDialogActivity"
					: "com.drarinix.android.aumail.GooglePlayBackupRestoreCancelDialogActivity";

			var userInfo = new Dictionary<string, object>
			{
				{ "_CLASS_NAME_", className },
				{
					"InAppBackup",
					data.GetBoolean("InAppBackup", false)
						? "BackupTypeInAppBackup"
						: null
				}
			};

			var notificationContainerBuilder =
				new NotificationContainerBuilder(NotificationType.InAppBackup)
					.Account(null)
					.Priority(NotificationPriority.High)
					.Title(GetNotificationTitle(data))
					.IsNotErasable(true)
					.UserInfo(userInfo)
					.AutoCancel(false);
			SetProgress(data, notificationContainerBuilder);

			var notification = notificationContainerBuilder.Build();
			var service = DependencyManager.Instance.Container.Resolve<IPlatformNotificationService>();
			var serviceAndroid = (INotificationServiceAndroid)service;
			var notificationAndroid = serviceAndroid.CreateNotification(notification);
			var future = SettableFuture.Create();
			future.Set(new ForegroundInfo(7, notificationAndroid));
			return future;
		}

		private void SetProgress(Data data, NotificationContainerBuilder builder)
		{
			builder.HasProgress(true);
			// A backup shows a full bar and a restore an empty one; the bar never moves during the
			// run because Update is always called with 0.
			if (data.GetInt(ExtraOperationType, 0) == 0)
			{
				builder.MaxProgress(1.0);
				builder.CurrentProgress(1.0);
			}
			else
			{
				builder.MaxProgress(1.0);
				builder.CurrentProgress(0.0);
			}
		}

		private string GetNotificationTitle(Data data)
		{
			if (data.GetInt(ExtraOperationType, 0) == 0)
			{
				return DrarinixResources.BackupProgressNotification;
			}
			else
			{
				return DrarinixResources.RestoreProgressNotification;
			}
		}

		private void ShowProgress(Data data, CancellationTokenSource token)
		{
			var elapsedTime = data.GetDouble(ExtraElapsedTime, 0.0);
			var className =
				ApplicationContext.PackageName == "com.drarinix.android.auemail"
					? "com.drarinix.android.auemail.BackupRestoreCancelDialogActivity"
					: "com.drarinix.android.aumail.GooglePlayBackupRestoreCancelDialogActivity";

			var userInfo = new Dictionary<string, object>
			{
				{ "_CLASS_NAME_", className },
				{
					"InAppBackup",
					data.GetBoolean("InAppBackup", false)
						? "BackupTypeInAppBackup"
						: null
				}
			};

			var builder =
				new NotificationContainerBuilder(NotificationType.InAppBackup)
					.Account(null)
					.Priority(NotificationPriority.High)
					.Title(GetNotificationTitle(data))
					.IsNotErasable(true)
					.AutoCancel(false)
					.UserInfo(userInfo)
					.ElapsedTime(elapsedTime);
			SetProgress(data, builder);

			var progressNotification = new ProgressNotification(builder);
			// Refreshes the notification every second until the token is cancelled, then posts the
			// result unless the user cancelled. This task is not awaited, so DoWork can return
			// before the result notification appears.
			var task = Task.Run(async () =>
			{
				while (!token.IsCancellationRequested)
				{
					progressNotification.Update(0);
					await Task.Delay(1000);
				}

				lock (this)
				{
					if (!_canceled)
					{
						ShowResultNotification(data);
					}
				}
			});
		}

		public override Result DoWork()
		{
			// When the restrict manager reports NoInit, the worker ends as successful without
			// doing anything.
			if (DrarinixOperationRestrictManager.InAppBackupState == InAppBackupState.None)
			{
				return Result.InvokeSuccess();
			}

			var token = new CancellationTokenSource();
			ShowProgress(InputData, token);

			var task = Task.Run(() =>
			{
				var sbj = DependencyManager.Instance.Container.Resolve<IBackupRestoreServiceSubject>();
				// Results go to the registered subject, which the backup and restore pages listen to.
				var events = DependencyManager.Instance.Container.Resolve<IBackupRestoreEventSubject>();
				// Subscribes to result and error events from the states and to cancel events from
				// the UI for the length of the loop; disposing the subscriptions ends both.
				using (var d1 = events.Subject.Subscribe(HandleEvent))
				using (var d2 = sbj.SubjectToWorker.Subscribe(HandleEvent))
				{
					_state = GetState(InputData);
					IInAppBackupRestoreState nextState;
					do
					{
						bool canceled;
						// The cancel flag is read once per step and passed in, so a cancel that
						// arrives during a step takes effect at the next one, apart from the
						// direct Cancel call on the current state.
						lock (this)
						{
							canceled = _canceled;
						}

						// Each state returns the next state, and null ends the chain.
						nextState = TaskUtil.GetResult(() => _state.ExecuteAsync(events, canceled));
						lock (this)
						{
							_state = nextState;
						}
					} while (nextState != null);
				}

				// Stops the progress loop, which then shows the result notification.
				token.Cancel();
			});
			task.Wait();
			// The chain of backup or restore work has ended, success or failure.
			DrarinixOperationRestrictManager.InAppBackupState = InAppBackupState.None;

			// The work always reports success, even after a failure or a cancel; the outcome
			// reaches the user only through the notification.
			return Result.InvokeSuccess();
		}

		//-----------------------------------------------------------------------------
		void HandleEvent(InAppBackupRestoreEvent e)
		{
			switch (e.Type)
			{
				case InAppBackupRestoreServiceEventType.Cancel:
				{
					IInAppBackupRestoreState state;
					lock (this)
					{
						_canceled = true;
						state = _state;
					}

					// Cancel is called outside the lock so that the state's own handling cannot
					// deadlock with the loop.
					state?.Cancel();
					break;
				}

				case InAppBackupRestoreServiceEventType.Init:
					// do nothing.
					break;

				default:
					// Any other event type throws on the thread that published the event.
					throw new System.ArgumentException();
			}
		}

		//-----------------------------------------------------------------------------
		void HandleEvent(BackupRestoreEvent e)
		{
			switch (e.Type)
			{
				case BackupRestoreEventType.Result:
				{
					lock (this)
					{
						_completed = true;
						_message = e.Wording;
					}

					break;
				}

				case BackupRestoreEventType.Error:
				{
					lock (this)
					{
						_failed = true;
						_message = e.Wording;
					}

					break;
				}

				default:
					throw new System.ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// 結果通知
		/// </summary>
		private void ShowResultNotification(Data data)
		{
			var elapsedTime = data.GetDouble(ExtraElapsedTime, 0.0);
			// バックアップ/リストア失敗通知は重要な通知
			var resultNotificationPriority = _failed ? NotificationPriority.High : NotificationPriority.Low;
			var builder =
				new NotificationContainerBuilder(NotificationType.InAppBackup)
					.Account(null)
					.Priority(resultNotificationPriority)
					.Title(_message)
					.IsNotErasable(false)
					.AutoCancel(true)
					.ElapsedTime(elapsedTime);
			var progressNotification = new ProgressNotification(builder);
			progressNotification.Show(0);
		}

	}
}
