/*
 * Runs mail backup (export), restore (import) and export-size requests as WorkManager work. Start
 * copies the Intent into work input Data. For the four import/export actions it also sets a
 * queueing mark in DrarinixOperationRestrictManager. It then clears the shared cancel state and
 * enqueues the request under one unique work name. When the work runs, DoWork consumes that mark,
 * optionally waits, and passes the Data to BackupRequestServiceImp, which picks the handler by
 * action. While the handler runs, the worker listens on the shared IBackupRequestSubject, so a
 * Cancel event stops the exporter or importer the service holds.
 */
using Android.Content;
using Android.Net;
using AndroidX.Annotations;
using AndroidX.Work;
using AndroidX.Work.Impl.Utils.Futures;
using BelriVo.Core;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Dependency;
using BelriVo.Core.Droid.Notification;
using BelriVo.Core.Notification;
using Google.Common.Util.Concurrent;
using Java.Lang;
using DRARINIX.Backup;
using DRARINIX.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Unity;

namespace DRARINIX.Common.Droid
{
	/// <summary>
	/// Work the worker hands off. The two cancel methods stop whatever export or import is in
	/// progress, and HandleWorkAsync runs the request described by the Data.
	/// </summary>
	public interface IBackupRequestService
	{
		void CancelExportWork();

		void CancelImportWork();

		Task<int> HandleWorkAsync(Data data);
	}

	public class BackupRequestWorker : Worker
	{
		#region Static variable

		private const string LogTag = nameof(BackupRequestWorker);
		/// <summary>
		/// Every request uses this one unique name, so a new request is appended behind queued or
		/// running backup work rather than running beside it.
		/// </summary>
		private static readonly string TagUniqueWorkImportExport = nameof(BackupRequestWorker) + ".ImportExport";

		#endregion

		#region Properties

		/// <summary>
		/// A new service is created for each worker instance, so a cancel reaches only the exporter
		/// or importer of that run.
		/// </summary>
		private IBackupRequestService _imp { get; set; }

		#endregion

		#region Public static method

		/// <summary>
		/// The intent must be non-null. Its action selects the handler later, and its extras are
		/// copied by ToData.
		/// </summary>
		public static void Start(Context context, Intent intent)
		{
			Data data = ToData(intent);

			OneTimeWorkRequest.Builder builder =
				OneTimeWorkRequest.Builder.From<BackupRequestWorker>().SetInputData(data);

			//EnqueueしたWorkerを登録する際に、expeditedの指定をすることで、
			//通常よりも早くに起動するWorkerにすることができる。
			builder.SetExpedited(OutOfQuotaPolicy.RunAsNonExpeditedWorkRequest);

			string action = intent.Action;
			if (action == "com.drarinix.android.auemail.import_request" ||
				action == "com.drarinix.android.aumail.import_request" ||
				action == "com.drarinix.android.auemail.export_request" ||
				action == "com.drarinix.android.aumail.export_request")
			{
				// IsValidBackupRequest consumes this mark when the work runs. The export-size
				// actions neither set it nor are checked against it.
				DrarinixOperationRestrictManager.RequestBackupState = RequestBackupState.Queueing;
			}

			// Clearing happens before enqueueing, so the state is reset before this request's
			// worker can start.
			InitState();

			//EnqueueしたWorkerを登録する際に、ユニークな文字列と、
			//このWorkerの追加に同一ユニーク文字列が紐づく作業がすでにあった場合の振る舞いを指定できる。
			WorkManager.GetInstance(context).EnqueueUniqueWork(TagUniqueWorkImportExport,
				ExistingWorkPolicy.AppendOrReplace, builder.Build());
		}

		#endregion

		#region Second class method

		/// <summary>
		/// Missing extras fall back to defaults: delay -1, elapsed_time 0 and InAppBackup false.
		/// Missing list extras are stored as null arrays. For example, an intent with no delay
		/// extra stores -1, and DoWork then skips the wait.
		/// </summary>
		internal static Data ToData(Intent intent)
		{
			Data.Builder builder = new Data.Builder();
			builder.PutString("KeyAction", intent.Action);
			builder.PutInt("delay_in_seconds", intent.GetIntExtra("delay_in_seconds", -1));
			builder.PutString("calling_package", intent.GetCharSequenceExtra("calling_package"));
			builder.PutString("calling_class", intent.GetCharSequenceExtra("calling_class"));
			builder.PutString("fileName", intent.GetCharSequenceExtra("fileName"));
			builder.PutString("path", intent.GetCharSequenceExtra("path"));
			// The same "path" extra is read twice: as a single string into "path" and as a string
			// list into "PathList".
			builder.PutStringArray("PathList", intent.GetStringArrayListExtra("path")?.ToArray());
			// Work Data holds only primitives and strings, so the Uri list is stored as Uri
			// strings.
			builder.PutStringArray("DataList", intent.GetParcelableArrayListExtra("data")?.Cast<Android.Net.Uri>().Select(x => x.ToString()).ToArray());
			builder.PutString("format", intent.GetStringExtra("format"));
			builder.PutDouble("elapsed_time", intent.GetDoubleExtra("elapsed_time", 0));
			builder.PutString("TargetPath", intent.Data?.ToString());

			builder.PutBoolean("InAppBackup", intent.GetBooleanExtra("InAppBackup", false));

			return builder.Build();
		}

		#endregion

		#region Private static method

		private static void InitState()
		{
			IBackupRequestSubject subject = DependencyManager.Instance.Container.Resolve<IBackupRequestSubject>();
			subject.ClearCancelState();
		}
		#endregion

		#region Constructor
		public BackupRequestWorker(Context context, WorkerParameters workerParams)
			: base(context, workerParams)
		{
			// The content URI helper factory is built from the application's ContentResolver.
			_imp = new BackupRequestServiceImp(AndroidContentUriHelper.GetFactory(ApplicationContext.ContentResolver));
		}

		/// <summary>
		/// Non-import/export actions always pass. Import/export actions pass only if the queueing
		/// mark is still set, and passing resets it to None. Example: two imports are enqueued back
		/// to back, and both Start calls set Queueing. The first run resets the mark, so unless
		/// something sets it again, the second run sees None and is skipped.
		/// </summary>
		private bool IsValidBackupRequest()
		{
			string action = InputData.GetString("KeyAction");
			if (action == "com.drarinix.android.auemail.import_request" ||
				action == "com.drarinix.android.aumail.import_request" ||
				action == "com.drarinix.android.auemail.export_request" ||
				action == "com.drarinix.android.aumail.export_request")
			{
				if (DrarinixOperationRestrictManager.RequestBackupState == RequestBackupState.None)
				{
					return false;
				}

				// Import, Export 限定の処理
				DrarinixOperationRestrictManager.RequestBackupState = RequestBackupState.None;
			}

			return true;
		}

		#endregion

		#region onHandleWork

		public override ListenableWorker.Result DoWork()
		{
			if (!IsValidBackupRequest())
			{
				// A skipped request still reports success, which keeps the work appended after it
				// in the unique chain runnable.
				return ListenableWorker.Result.InvokeSuccess();
			}

			int delayInSeconds = InputData.GetInt("delay_in_seconds", -1);
			if (delayInSeconds > 0)
			{
				// DoWork runs on a WorkManager background thread. For example, a delay of 3 blocks
				// it for 3000 ms before handling starts.
				Thread.Sleep(delayInSeconds * 1000);
			}
			// DoWork is synchronous, so the async handling runs through TaskUtil.GetResult. The
			// worker reports success whatever count comes back.
			int count = TaskUtil.GetResult(() => HandleWorkAsync(InputData));
			// 完了通知はWorker終了で
			return ListenableWorker.Result.InvokeSuccess();
		}

		/// <summary>
		/// The action decides which cancel to call. Export-size and unknown actions cancel nothing.
		/// </summary>
		private void Cancel()
		{
			string action = InputData.GetString("KeyAction");
			if (action == "com.drarinix.android.auemail.import_request" || action == "com.drarinix.android.aumail.import_request")
			{
				_imp.CancelImportWork();
			}
			else if (action == "com.drarinix.android.auemail.export_request" || action == "com.drarinix.android.aumail.export_request")
			{
				_imp.CancelExportWork();
			}
		}

		#endregion

		#region ForegroundInfo

		/// <summary>
		/// ForegroundInfoAsyncプロパティをオーバーライドして、開始時のフォアグラウンド通知を実装する。
		/// </summary>
		public override IListenableFuture ForegroundInfoAsync
		{
			get
			{
				return CreateForegroundInfo(InputData);
			}
		}

		/// <summary>
		/// The notification uses NotificationType.BackupProgress as its id, so each run reuses the
		/// same notification slot.
		/// </summary>
		private IListenableFuture CreateForegroundInfo(Data data)
		{
			// Only the auemail export and import actions select the first cancel dialog; every
			// other action gets the other activity.
			string callingClass =
				data.GetString("KeyAction") == "com.drarinix.android.auemail.export_request" ||
				data.GetString("KeyAction") == "com.drarinix.android.auemail.import_request"
				? "com.drarinix.android.auemail.BackupRestoreCancelDialogActivity"
				: "com.drarinix.android.aumail.GooglePlayBackupRestoreCancelDialogActivity";

			// "type" is "export" only for the two export actions. Every other action, the
			// export-size actions included, gets "import". InAppBackup is added only when the flag
			// is true, and is null otherwise.
			var extras = new Dictionary<string, object>()
			{
				["_CLASS_NAME_"] = callingClass,
				["type"] = "com.drarinix.android.auemail.export_request" == data.GetString("KeyAction") || "com.drarinix.android.aumail.export_request" == data.GetString("KeyAction") ? "export" : "import",
				["InAppBackup"] = data.GetBoolean("InAppBackup", false) ? "BackupTypeInAppBackup" : null
			};

			INotificationContainer container = new NotificationContainerBuilder(NotificationType.BackupProgress)
				.Account(null)
				.Priority(NotificationPriority.Low)
				.Title(GetNotificationTitle(data))
				.IsNotErasable(true)
				.AutoCancel(false)
				.UserInfo(extras)
				.Build();

			// The resolved notification service must also implement INotificationServiceAndroid.
			// If it does not, the `as` cast yields null.
			var notificationServiceAndroid =
				DependencyManager.Instance.Container.Resolve<IPlatformNotificationService>() as INotificationServiceAndroid;

			Android.App.Notification notification = notificationServiceAndroid.CreateNotification(container);

			// The future is already completed when returned, so WorkManager gets the foreground
			// info without waiting.
			var future = SettableFuture.Create();
			future.Set(new ForegroundInfo((int)NotificationType.BackupProgress, notification));
			return future;
		}

		private string GetNotificationTitle(Data data)
		{
			// Export actions get the backup-progress title, and any unlisted action, imports
			// included, gets the restore title. An export-size request gets the size title only
			// when the caller is this app. Otherwise it breaks out of the switch and gets the
			// prepare-backup title.
			switch(data.GetString("KeyAction"))
			{
				case "com.drarinix.android.auemail.export_request":
				case "com.drarinix.android.aumail.export_request":
					return DrarinixResources.BackupProgressNotification;
				case "com.drarinix.android.auemail.export_size_request":
				case "com.drarinix.android.aumail.export_size_request":
					// 容量のみをとる場合のみ通知は容量のみ取得中で実装
					string prevPackage = data.GetString("calling_package");
					if (prevPackage == Android.App.Application.Context.PackageName)
					{
						return DrarinixResources.BackupSizeNotification;
					}
					break;
				default:
					return DrarinixResources.RestoreProgressNotification;
			}
			return DrarinixResources.PrepareBackupNotification;
		}

		#endregion

		#region Handle work

		/// <summary>
		/// 送られてきたデータのExtrasから要求を取り出し実行
		/// </summary>
		private async Task<int> HandleWorkAsync(Data data)
		{
			IBackupRequestSubject backupRequestSubject = DependencyManager.Instance.Container.Resolve<IBackupRequestSubject>();
			// The subscription lasts only while the service call runs. Disposing it at the end
			// stops cancel events from reaching a finished run.
			using (backupRequestSubject.Subject.Subscribe(HandleEvent))
			{
				int count = await _imp.HandleWorkAsync(data);
				return count;
			}
		}

		/// <summary>
		/// Only Cancel events are acted on. Any other event type is ignored.
		/// </summary>
		private void HandleEvent(BackupRequestEventType e)
		{
			if (e == BackupRequestEventType.Cancel)
			{
				Cancel();
			}
		}

		/// <summary>
		/// This publishes the same event as CancelExportWork. Which work stops is decided by the
		/// running worker's own action, not by which method is called.
		/// </summary>
		internal static void CancelImportWork(Context context)
		{
			IBackupRequestSubject subject = DependencyManager.Instance.Container.Resolve<IBackupRequestSubject>();
			subject.Subject.OnNext(BackupRequestEventType.Cancel);
		}

		internal static void CancelExportWork(Context context)
		{
			IBackupRequestSubject subject = DependencyManager.Instance.Container.Resolve<IBackupRequestSubject>();
			subject.Subject.OnNext(BackupRequestEventType.Cancel);
		}
		#endregion
	}

	/// <summary>
	/// Keeps the exporter or importer currently running, so a cancel arriving on another thread can
	/// reach it.
	/// </summary>
	internal class BackupRequestServiceImp : IBackupRequestService
	{
		#region Properties

		/// <summary>
		/// The getter and setter lock the instance, the same lock the cancel methods hold.
		/// </summary>
		internal IVMessageExport VMessageExport
		{
			get
			{
				lock (this)
				{
					return _vmessageExport;
				}
			}
			set
			{
				lock (this)
				{
					_vmessageExport = value;
				}
			}
		}

		internal IVMessageImport VMessageImport
		{
			get
			{
				lock (this)
				{
					return _vmessageImport;
				}
			}
			set
			{
				lock (this)
				{
					_vmessageImport = value;
				}
			}
		}

		private IVMessageExport _vmessageExport;
		private IVMessageImport _vmessageImport;

		[VisibleForTesting]
		protected readonly ContentUriHelper.Factory _contentUriHelperFactory;

		#endregion

		#region Constructor

		public BackupRequestServiceImp(ContentUriHelper.Factory contentUriHelperFactory)
		{
			_contentUriHelperFactory = contentUriHelperFactory;
		}

		#endregion

		#region Public method

		/// <summary>
		/// This does nothing when no export is running. The lock is held across the null check and
		/// Cancel, so the finally block in HandleExportRequestAsync cannot clear the property in
		/// between.
		/// </summary>
		public void CancelExportWork()
		{
			lock (this)
			{
				IVMessageExport export = VMessageExport;
				if (export == null)
				{
					return;
				}

				export.Cancel();
			}
		}

		/// <summary>
		/// Same rule as CancelExportWork, applied to the importer.
		/// </summary>
		public void CancelImportWork()
		{
			lock (this)
			{
				IVMessageImport import = VMessageImport;
				if (import == null)
				{
					return;
				}

				import.Cancel();
			}
		}

		/// <summary>
		/// Returns 0 for every action. An unknown action runs nothing and still returns 0.
		/// </summary>
		public async Task<int> HandleWorkAsync(Data data)
		{
			const int OK = 0;

			switch(data.GetString("KeyAction"))
			{
				case "com.drarinix.android.auemail.export_request":
				case "com.drarinix.android.aumail.export_request":
					await HandleExportRequestAsync(data);
					break;
				case "com.drarinix.android.auemail.import_request":
				case "com.drarinix.android.aumail.import_request":
					await HandleImportRequestAsync(data);
					break;
				case "com.drarinix.android.auemail.export_size_request":
				case "com.drarinix.android.aumail.export_size_request":
					await HandleGetExportMessageSizeAsync(data);
					break;
				default:
					break;
			}

			return await Task.FromResult(OK);
		}
		#endregion

		#region Export

		/// <summary>
		/// The exporter is built from the Data with a writer from the content URI helper factory.
		/// Subclasses can override this to supply a different exporter.
		/// </summary>
		protected virtual IVMessageExport GetExportAction(Data data)
		{
			ExportServiceSetupOperation operation = new ExportServiceSetupOperation(_contentUriHelperFactory.GetWriter());

			return operation.CreateExportInstanceFromIntent(data);
		}

		/// <summary>
		/// The exporter is published before the export starts so a cancel can reach it. It is
		/// disposed when the export finishes, and the finally block clears it even if creation or
		/// export throws. Exceptions still propagate to the caller.
		/// </summary>
		internal virtual async Task HandleExportRequestAsync(Data data)
		{
			try
			{
				IVMessageExport export = GetExportAction(data);
				VMessageExport = export;

				using (export)
				{
					await export.ExportMessageAsync().ConfigureAwait(false);
				}
			}
			finally
			{
				VMessageExport = null;
			}
		}

		#endregion

		#region Import

		protected virtual IVMessageImport GetImportAction(Data data)
		{
			ImportServiceSetupOperation operation = new ImportServiceSetupOperation(_contentUriHelperFactory.GetReader());

			return operation.CreateImportInstanceFromIntent(data);
		}

		/// <summary>
		/// Mirrors HandleExportRequestAsync for import, with the importer built from a reader.
		/// </summary>
		internal virtual async Task HandleImportRequestAsync(Data data)
		{
			try
			{
				IVMessageImport import = GetImportAction(data);
				VMessageImport = import;

				using (import)
				{
					await import.ImportMessageAsync().ConfigureAwait(false);
				}
			}
			finally
			{
				VMessageImport = null;
			}
		}
		#endregion

		#region Export Size

		/// <summary>
		/// The size action is not stored in a property, so Cancel cannot reach it.
		/// </summary>
		protected virtual async Task HandleGetExportMessageSizeAsync(Data data)
		{
			GetExportMessageSizeAction action = new GetExportMessageSizeAction(data);
			await action.Execute().ConfigureAwait(false);
		}
		#endregion

	}
}
