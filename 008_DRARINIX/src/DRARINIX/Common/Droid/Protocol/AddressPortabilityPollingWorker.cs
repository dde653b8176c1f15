/*
 * WorkManager worker that, on each run, asks the sync behavior to handle a push-style receive for
 * every account, using a fixed signal UID. When WorkManager stops it, it cancels each account's
 * new-message receive session. DoWork blocks until the accounts are loaded and each sync request
 * has been issued before it reports success.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using AndroidX.Work;
using BelriVo.Core;
using BelriVo.Core.Behavior;
using BelriVo.Core.Dependency;
using BelriVo.Core.Protocol;
using ListenableWorker = AndroidX.Work.ListenableWorker;
using Unity;
using Context = Android.Content.Context;

namespace DRARINIX.Common.Droid.Protocol
{
	internal class AddressPortabilityPollingWorker : Worker
	{
		private const string LogTag = "AddressPortabilityPollingWorker";

		public AddressPortabilityPollingWorker(Context context, WorkerParameters workerParams) : base(context, workerParams)
		{
		}

		public override void OnStopped()
		{
			// OnStopped returns at once; the session cancellation runs in the background and is
			// not awaited.
			Task.Run(async () => await CancelSessionAsync());
		}

		private async Task CancelSessionAsync()
		{
			var accountManager = new AccountManager();
			var accounts = await accountManager.GetAllAccountAsync().ConfigureAwait(false);
			foreach (var account in accounts)
			{
				await ProtocolTaskManager.CancelSessionAsync(account, SessionType.ReceiveNewMessage);
			}
		}

		public override ListenableWorker.Result DoWork()
		{
			// Wait blocks the worker's background thread. A failure in polling escapes as an
			// AggregateException instead of reaching the success result.
			StartPollingAsync().Wait();

			return Result.InvokeSuccess();
		}

		private async Task StartPollingAsync()
		{
			var accountManager = new AccountManager();

			var behavior = DependencyManager.Instance.Container.Resolve<ISyncBehavior>();

			// Every poll passes SignalUid 1, unlike PushReceiver, which passes the UID parsed from
			// the push.
			var param = new AutoReceiveParams()
			{
				SignalUid = 1,
			};

			var accounts = await accountManager.GetAllAccountAsync().ConfigureAwait(false);
			foreach (var account in accounts)
			{
				// Each account gets the same parameters and a background trigger.
				behavior.SyncPushReceived(account, param,TriggerType.Background,null);
			}
		}
	}
}
