/*
 * The sync rules for one protocol. Getters supply the tuning numbers, and only SyncPeriod varies
 * with the trigger. The entry points cover the main page, folders, filters, daily sync, account
 * creation, push, and body, structure and attachment fetches. The main page, pull-down and account
 * creation each pair a void start call with a Task call that takes the store, account,
 * notification and trigger. Account creation and push return an
 * IProtocolNotificationForSyncBehavior.
 */
using BelriVo.Core.DataStore;
using BelriVo.Core.Protocol;
using System;
using System.Threading.Tasks;

using BelriVo.Core.Behavior;

namespace BelriVo.Core.Common.Behavior.ProtocolSyncActionBehavior {
	public interface IProtocolSyncActionBehavior
	{
		// 設定値の取得系
		int SyncPeriod(TriggerType trigger);
		/// <summary>
		/// This and the getters below take no trigger, unlike SyncPeriod.
		/// </summary>
		int FetchMessagesNum { get; }
		int SyncMessageUnit { get; }
		int FetchBodyStructureNum { get; }
		int FetchMessagesPeriodDays { get; }
		/// <summary>
		/// Unlike the counts above, this setting is a DateTime.
		/// </summary>
		DateTime FetchOldMessagesThresholdDate { get; }

		//メイン画面開いた際のメール同期
		void SyncFolderMainPageAppeared(IAccount account, IProtocolNotification notification);
		/// <summary>
		/// The awaitable follow-up to SyncFolderMainPageAppeared; it also takes the data store and
		/// an explicit trigger.
		/// </summary>
		Task ContinueMainPageAppearedReceiveNewMessage(CommonDataStore dataStore, IAccount account, IProtocolNotification notification, TriggerType triggerType);

		//メイン画面プルダウンでメール同期
		void SyncMainPagePullDown(IAccount account, IProtocolNotification notification);
		/// <summary>
		/// The awaitable follow-up to SyncMainPagePullDown, with the same extra arguments as above.
		/// </summary>
		Task ContinueMainPagePullDownReceiveNewMessage(CommonDataStore dataStore, IAccount account, IProtocolNotification notification, TriggerType triggerType);

		//フォルダを開いた場合のメール同期
		Task SyncFolderAppeared(CommonDataStore dataStore, IFolder folder, IProtocolNotification notification);

		//フォルダプルダウンでメール同期
		void SyncFolderPulldown(IAccount account, IFolder folder, IProtocolNotification notification);

		// フォルダ一覧メール件数増分同期
		void SyncFolderNextMail();

		//フィルタで第一画面を開いた場合のメール同期
		void SyncFilterAppeared();

		// 現在選択中のフィルターを再度検索する(ローカルDB検索は必ずが呼び出し側で先に実行すること)
		void SyncFilterPullDown(IProtocolNotification notification, CommonDataStore dataStore);

		// フィルタ一覧メール件数増分同期
		void SyncFilterNextMail();

		// 毎日メール同期
		void DailySync(CommonDataStore store);

		//アカウント作成
		IProtocolNotificationForSyncBehavior SyncFolderWhenAccountCreated(IAccount account, IProtocolNotificationForSyncBehavior notification);
		/// <summary>
		/// The awaitable follow-up to SyncFolderWhenAccountCreated.
		/// </summary>
		Task ReceiveNewMessageWhenAccountCreated(CommonDataStore dataStore, IAccount account, IProtocolNotification notification, TriggerType triggerType);

		// プッシュ通知受信メール同期
		IProtocolNotificationForSyncBehavior SyncPushReceived(CommonDataStore dataStore, AutoReceiveParams param, IProtocolNotificationForSyncBehavior notification, TriggerType triggerType);

		// Type取得用
		string ConvertRemoteFolderNameFromFolderType(FolderType folderType);

		// メール本文取得
		void GetMessageBody(IAccount account, IFolder folder, long messageId, IProtocolNotification notification, ProtocolTaskPriority? priority);

		/// <summary>
		/// Takes a ReceiveBodyStructureParams, where GetMessageBody takes a message id.
		/// </summary>
		void FetchBodyStructure(IAccount account, ReceiveBodyStructureParams param, IProtocolNotification notification, ProtocolTaskPriority? priority);

		//添付ファイル本文取得メール同期
		void ReceiveAttachment(IAccount account, ReceiveAttachmentParams param, IProtocolNotification notification = null, TriggerType trigger = TriggerType.UserOperation, ProtocolTaskPriority? priority = null);
	}
}
