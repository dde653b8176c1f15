/*
 * Runs a ProtocolTask through WorkManager and lets the caller await it. Start registers the task
 * in ProtocolTaskHolder under a new job id, enqueues a one-time work request carrying that id, and
 * returns a Task that blocks on the holder's latch. WorkManager later runs DoWork, which looks up
 * the task by id, executes it synchronously, records any exception and signals the latch. This
 * lets the returned Task finish, remove the entry and rethrow. Priority tasks also pass a
 * notification type and title, so the worker can run in the foreground with a notification.
 */
using Android.Content;
using Android.Runtime;
using AndroidX.Work;
using BelriVo.Core.Dependency;
using BelriVo.Core.Logging;
using BelriVo.Core.Protocol;
using Google.Common.Util.Concurrent;
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Unity;
using Result = AndroidX.Work.ListenableWorker.Result;

namespace BelriVo.Core.Droid
	{
	// Android AndroidX.Work.Worker 実装クラス
	public class ProtocolTaskExecutorWorker : Worker
		{
		#region Constant

		private const string LogTag = nameof(ProtocolTaskExecutorWorker);

		// Input Data Key
		private const string InputDataKeyJobId = "job_id";
		private const string InputDataKeyIsPriorityTask = "is_priority_task";
		private const string InputDataKeyNotificationType = "notification_type";
		private const string InputDataKeyNotificationTitle = "notification_title";

		#endregion

		#region Constructor

		public ProtocolTaskExecutorWorker(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
			{
			// Public Constructor must be implemented.
			}

		public ProtocolTaskExecutorWorker(Context context, WorkerParameters workerParams)
			: base(context, workerParams)
			{
			}

		#endregion

		#region Public Method

		public static Tuple<Task, string> Start(Context context, ProtocolTask protocolTask)
			{
			var (jobId, holder) = ProtocolTaskHolder.Add(protocolTask);

			// prepare parameter
			if (string.IsNullOrEmpty(jobId))
				{
				// An empty id means the holder was not stored. Nothing is enqueued, and the caller
				// gets a finished Task and an empty id.
				Logging.Logging.Error(LogTag,
					$"Start() Failed to prepare. protocolTask={protocolTask.GetType().Name}, accountId={protocolTask.Account.AccountId}");
				return Tuple.Create(Task.CompletedTask, "");
				}

			var isPriorityTask = protocolTask.IsPriorityTask();

			var data = new AndroidX.Work.Data.Builder()
				.PutString(InputDataKeyJobId, jobId)
				.PutBoolean(InputDataKeyIsPriorityTask, isPriorityTask);

			// The tag carries the job id, so this request can be found by it in WorkManager.
			var request = OneTimeWorkRequest.Builder.From<ProtocolTaskExecutorWorker>()
				.AddTag(nameof(ProtocolTaskExecutorWorker) + ":" + jobId);

			if (isPriorityTask)
				{
				// ForegroundInfoAsync reads this type back and uses it as both the notification
				// type and the notification id.
				data.PutInt(InputDataKeyNotificationType, (int)protocolTask.GetNotificationType())
					.PutString(InputDataKeyNotificationTitle, protocolTask.GetNotificationTitle());

				// Asks for expedited execution; when the app has no expedited quota left, the
				// request runs as ordinary work.
				request.SetExpedited(OutOfQuotaPolicy.RunAsNonExpeditedWorkRequest);
				}

			request.SetInputData(data.Build());

			WorkManager.GetInstance(context).Enqueue(request.Build());

			// Occupies a thread pool thread and completes only after Signal is called for this job
			// id.
			Task task = Task.Run(() =>
			{
				holder.Latch.Wait();

				// The entry is removed only after the wait, so it is still present when DoWork
				// calls SetException and Signal.
				ProtocolTaskHolder.Remove(jobId);

				// Throw exception
				if (holder.Exception != null)
					{
					throw holder.Exception;
					}
			});

			return Tuple.Create(task, jobId);
			}

		#endregion

		#region Override Method

		public override Result DoWork()
			{
			// Missing InputData or a missing job id yields an empty id, which leads to the null
			// path below.
			var jobId = InputData?.GetString(InputDataKeyJobId) ?? "";
			var task = !string.IsNullOrEmpty(jobId) ? ProtocolTaskHolder.Find(jobId) : null;
			if (task == null)
				{
				// An unknown id means the entry is gone or was never added; reporting success
				// keeps WorkManager from retrying.
				return Result.InvokeSuccess(); //Execution は終了
				}

			// Wait blocks the worker thread until ExecuteAsync finishes and the latch is
			// signalled. Failures go to the waiting Task, and DoWork returns success whether or
			// not the task threw.
			Task.Run(async () =>
			{
				try
					{
					await task.ExecuteAsync().ConfigureAwait(false);
					}
				catch (Exception e)
					{
					// DoWork をブロックしている Task に Exception を投げるため保存する。
					ProtocolTaskHolder.SetException(jobId, e);
					}

				// Signal comes after SetException, so the waiter sees the exception when it wakes.
				ProtocolTaskHolder.Signal(jobId);
			}).Wait();

			return Result.InvokeSuccess(); //Execution は終了
			}

		public override void OnStopped()
			{
			// Runs when WorkManager stops the work. A task that is still running is cancelled with
			// true passed to Cancel; a finished or unknown task is left alone, and errors are only
			// logged.
			var jobId = InputData?.GetString(InputDataKeyJobId) ?? "";
			var task = !string.IsNullOrEmpty(jobId) ? ProtocolTaskHolder.Find(jobId) : null;
			if (task == null)
				{
				return;
				}

			try
				{
				if (task.Running)
					{
					task.Cancel(true);
					}
				}
			catch (Exception e)
				{
				Logging.Logging.Error(LogTag, $"OnStopped() Exception. e={e}", e);
				}
			}

		public override IListenableFuture ForegroundInfoAsync
			{
			get
				{
				var isPriorityTask = InputData?.GetBoolean(InputDataKeyIsPriorityTask, false) ?? false;
				var notificationType = InputData?.GetInt(InputDataKeyNotificationType, -1) ?? -1;
				var notificationTitle = InputData?.GetString(InputDataKeyNotificationTitle) ?? "";
				// The base implementation is used unless the priority flag is set, the type is not
				// below zero (it defaults to -1) and the title is non-empty.
				if (!isPriorityTask || (notificationType < 0) || string.IsNullOrEmpty(notificationTitle))
					{
					return base.ForegroundInfoAsync;
					}

				// The future is completed at once with a ForegroundInfo whose id is the
				// notification type number.
				var future = AndroidX.Work.Impl.Utils.Futures.SettableFuture.Create();

				var notificationContainer = new BelriVo.Core.Notification.NotificationContainerBuilder((BelriVo.Core.Notification.NotificationType)notificationType)
															.Priority(BelriVo.Core.Notification.NotificationPriority.Low)
															.Title(notificationTitle)
															.AutoCancel(true)
															.Build();

				// The resolved notification service must also implement
				// INotificationServiceAndroid, or this cast throws.
				var notificationServiceAndroid = (Notification.INotificationServiceAndroid)DependencyManager.Instance.Container.Resolve<BelriVo.Core.Notification.IPlatformNotificationService>();
				var notification = notificationServiceAndroid.CreateNotification(notificationContainer);
				future.Set(new ForegroundInfo(notificationType, notification));

				return future;
				}
			}
		#endregion
		}
	}
