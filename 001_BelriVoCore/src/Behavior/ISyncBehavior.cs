/*
 * Entry point for syncing accounts and folders. The void calls are named for the moment that
 * starts them: initial sync, main page shown, folder opened or pulled down, filters, old mail,
 * push received. The counts, the old-mail status and the old-mail period come back through the
 * IObservable properties. Body, structure and attachment fetches each pair a start call with an
 * observable keyed by the same message, plus the attachment index for attachments.
 */
using BelriVo.Core.DataStore;
using BelriVo.Core.Protocol;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BelriVo.Core.Behavior {
	public interface ISyncBehavior {
		void DoInitialSync(IAccount account);
		void CheckNewMessageOnMainPageAppeared(IList<IAccount> accountList);
		void CheckNewMessageOnMainPage(IList<IAccount> accountList);
		void SyncFolderAppeared(IFolder folder);
		void SyncFolderPulldown(IAccount account, IFolder folder);
		/// <summary>
		/// Old mail is asked for by a start and an end DateTime, not by a count.
		/// SyncFiltersOldMessage below works the same way across several accounts.
		/// </summary>
		void SyncOldMessage(IAccount account, IFolder folder, DateTime periodStartRequest, DateTime periodEndRequest);
		void SyncFiltersMessage(IList<IAccount> accountList, CommonDataStore dataStore);
		void SyncFiltersOldMessage(IList<IAccount> accountList, DateTime periodStartRequest, DateTime periodEndRequest);
		/// <summary>
		/// syncResultNotification defaults to null, so callers may leave it out. If one is passed,
		/// its TriggerType can carry the trigger.
		/// </summary>
		void SyncPushReceived(IAccount account, AutoReceiveParams param, TriggerType triggerType, IProtocolNotificationForSyncBehavior syncResultNotification = null);
		IObservable<int> SyncNewMessageNotifications { get; }
		IObservable<int> SyncOldMessageNotifications { get; }
		IObservable<bool> SyncOldMessageResultStatusNotifications { get; }
		/// <summary>
		/// Publishes a folder paired with a DateTime.
		/// </summary>
		IObservable<Tuple<IFolder, DateTime>> DetermineOldMessageSyncPeriodNotification { get; }

		/// <summary>
		/// 下書き、送信済みをサーバに送信する
		/// </summary>
		void ClientToServer(IEnumerable<IAccount> accounts);

		/// <summary>
		/// Maps a FolderType to a remote folder name for the given account.
		/// </summary>
		string ConvertRemoteFolderNameFromFolderType(IAccount account, FolderType folerType);

		void GetMessageBody(IAccount account, IFolder folder, IMessage message, ProtocolTaskPriority? priority);
		IObservable<bool> GetBodyLoadingObservable(IMessage message);

		void GetMessageStructure(IAccount account, IFolder folder, IMessage message, ProtocolTaskPriority? priority);
		IObservable<bool> GetStructureLoadingObservable(IMessage message);
		/// <summary>
		/// Unlike the other calls here, this one returns a Task. Trigger defaults to UserOperation
		/// and priority to null, matching the declarations in IProtocolSyncActionBehavior.
		/// </summary>
		Task ReceiveAttachment(IAccount account, IMessage message, int index, TriggerType trigger = TriggerType.UserOperation, ProtocolTaskPriority? priority = null);
		IObservable<bool> GetAttachmentObservable(IMessage message, int index);

		/// <summary>
		/// 「メール通知や新着件数表示の対象でサーバ上に存在しないデータ」を
		/// 通知や新着件数表示対象に含めないよう、操作契機を変化させる。
		/// </summary>
		void MakeNewMessageOperationToNonUserOperation();
	}
}
