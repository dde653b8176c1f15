/*
 * Handles WAP push broadcasts for the four listed MIME types and takes a partial wake lock first.
 * It then reports that Data Saver blocks receiving, drops a push whose signal UID cannot be
 * extracted, shows a not-provisioned error after a SIM change, or starts a background sync for
 * every account with that UID. The Data Saver check comes before parsing and the SIM check after
 * it, so a blocked or unparsable push never triggers the SIM lookup. Async work is started with
 * Task.Run and not awaited, so OnReceive returns quickly.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using BelriVo.Core;
using BelriVo.Core.Behavior;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Dependency;
using BelriVo.Core.Notification;
using BelriVo.Core.Protocol;
using BelriVo.Core.Protocol.Wap;
using BelriVo.Core.Resources;
using DRARINIX.Common.Droid.Resources;
using DRARINIX.Common.Droid.Utility;
using Unity;
using NotificationPriority = BelriVo.Core.Notification.NotificationPriority;

namespace DRARINIX.Common.Droid.Protocol
{
	/// <summary>
	/// The four filters share the WAP push action and differ only in MIME type.
	/// </summary>
	[BroadcastReceiver(Enabled = true, Exported = false, Label = "Incoming Wap Push Receiver")]
	[IntentFilter(new[] { ActionWapPushReceived }, Priority = (int)IntentFilterPriority.HighPriority, DataMimeType = "application/vnd.wap.mms-message")]
	[IntentFilter(new[] { ActionWapPushReceived }, Priority = (int)IntentFilterPriority.HighPriority, DataMimeType = "application/vnd.wap.sic")]
	[IntentFilter(new[] { ActionWapPushReceived }, Priority = (int)IntentFilterPriority.HighPriority, DataMimeType = "application/vnd.wap.slc")]
	[IntentFilter(new[] { ActionWapPushReceived }, Priority = (int)IntentFilterPriority.HighPriority, DataMimeType = "application/vnd.wap.connectivity-wbxml")]
	public class PushReceiver : BroadcastReceiver
	{
		// Parameterless constructor for system instantiation. The internal overload lets an
		// AccountManager be supplied, and the JNI overload creates its own.
		public PushReceiver() : this(new AccountManager())
		{

		}

		public PushReceiver(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			_accountManager = new AccountManager();
		}

		internal PushReceiver(AccountManager accountManager)
		{
			_accountManager = accountManager;
		}

		// Creates one partial wake lock per receiver instance on first use, tagged with the class
		// name. With reference counting off, repeated Acquire calls do not stack, and a single
		// Release frees it.
		private Android.OS.PowerManager.WakeLock WakeLock(Context context)
		{
			if (_wakeLock == null)
			{
				var pm = (PowerManager)context.GetSystemService(Context.PowerService);
				_wakeLock = pm.NewWakeLock(Android.OS.WakeLockFlags.Partial, GetType().FullName);
				_wakeLock.SetReferenceCounted(false);
			}
			return _wakeLock;
		}

		/// <summary>
		/// Receives a received Broadcast. 
		/// </summary>
		/// <param name="context">Receiver Context</param>
		/// <param name="intent">Received Broadcast Intent</param>
		public override void OnReceive(Context context, Intent intent)
		{
			// Broadcasts with any other action are ignored.
			if (ActionWapPushReceived.Equals(intent.Action))
			{
				OnReceiveWapPush(context, intent);
			}
		}

		private void OnReceiveWapPush(Context context, Intent intent)
		{
			// Taken before every branch, including the early returns. The timeout lets the system
			// release it automatically after five minutes.
			WakeLock(context).Acquire(WakelockTimeout);

			if (new BackgroundCommunicationRestriction().IsDataSaverEffective()) // Data Saverにより通信が禁止されている場合
			{
				Task.Run(async () => await HandleDataSaverAsync());
				return;
			}

			var signalUid = GetSignalUid(intent);
			// Null when the intent carries no "data" byte array or when the analyzer yields no
			// UID.
			if (signalUid == null) // signalUidをintentから抽出できなかった場合
			{
				return;
			}

			// Sim交換が発生した場合
			if (IsSimReplaced(context))
			{
				HandleSimReplaced();
				return;
			}

			// メールのサーバ同期を開始
			Task.Run(async () => await HandleSignalUidAsync(signalUid.Value));
		}

		private long? GetSignalUid(Intent intent)
		{
			var data = intent.GetByteArrayExtra("data");
			if (data == null)
			{
				return null;
			}

			var wapPushData = new WapPushData { Data = data };

			// WspBodyParser.Parse is passed in as the parser the analyzer uses on the WSP body.
			return WapPushAnalyzer.ExtractSignalUid(wapPushData, WspBodyParser.Parse);
		}

		private async Task HandleSignalUidAsync(long signalUid)
		{
			var behavior = DependencyManager.Instance.Container.Resolve<ISyncBehavior>();

			var param = new AutoReceiveParams()
			{
				SignalUid = signalUid,
			};

			// The same params object, carrying the push's UID, is handed to every account.
			var accounts = await _accountManager.GetAllAccountAsync();
			foreach (var account in accounts)
			{
				behavior.SyncPushReceived(account, param, TriggerType.Background,null);
			}
		}

		// Blocks on the async SIM query. Only a changed number or a changed IMSI counts as
		// replacement; any other state lets the sync go ahead.
		protected virtual bool IsSimReplaced(Context context)
		{
			var state = TaskUtil.GetResult(() => new DeviceUtil(context).GetSimStateForBackgroundServiceAsync());
			return state == DrarinixSimState.CHANGED_NUMBER || state == DrarinixSimState.CHANGED_IMSI;
		}

		private void HandleSimReplaced()
		{
			// Low-priority notification telling the user that receiving failed because the SIM is
			// not provisioned.
			var notification = new NotificationContainerBuilder(NotificationType.ReceivedFailByNotProvisioned)
							.Title(AppCoreResources.NotificationTitleReceiveError)
							.Content(DrarinixDroidResources.NotProvisionedErrorMessage).Priority(NotificationPriority.Low)
							.Build();
			DependencyManager.Instance.Container.Resolve<IPlatformNotificationService>().Show(notification);
		}

		private async Task HandleDataSaverAsync()
		{
			var accounts = await _accountManager.GetAllAccountAsync();

			// If any account uses the CISP protocol, the message is worded for CISP receive;
			// otherwise for new-message receive.
			var sessionType = accounts.Any(v => v.ProtocolType == ProtocolType.CISP) ? SessionType.CISP_Receive : SessionType.ReceiveNewMessage;

			var notification = new NotificationContainerBuilder(NotificationType.ReceivedFailByCommunicationRestriction)
							.Title(AppCoreResources.NotificationTitleReceiveError)
							.Content(ProtocolErrorCodeExtension.GetErrorMessage(ProtocolErrorCodes.DATA_SAVER_EFFECTIVE, sessionType)).Priority(NotificationPriority.Low)
							.Build();
			DependencyManager.Instance.Container.Resolve<IPlatformNotificationService>().Show(notification);
		}

		private const string LogTag = "PushReceiver";

		public const string ActionWapPushReceived = "android.provider.Telephony.WAP_PUSH_RECEIVED";

		private Android.OS.PowerManager.WakeLock _wakeLock;

		// Five minutes in milliseconds, passed to Acquire as the wake lock timeout.
		private const int WakelockTimeout = 5 * 60 * 1000;

		private readonly AccountManager _accountManager;
	}
}
