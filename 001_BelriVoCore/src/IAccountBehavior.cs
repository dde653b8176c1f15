/*
 * Bundles the behaviours for one account: settings, messages, search, protocol sync actions,
 * outgoing input checks and reserved folder names. Every member is get-only.
 * IAccountBehaviorResolver returns one bundle per account.
 */
using BelriVo.Core.Behavior;
using BelriVo.Core.Common.Behavior;
using BelriVo.Core.Common.Behavior.ProtocolSyncActionBehavior;
using BelriVo.Core.Common.Folder;

namespace BelriVo.Core {
	/// <summary>
	/// 機能もすべてアカウント作成時に決定してあとから変更できないようにする
	/// </summary>
	public interface IAccountBehavior {
		ISettingsBehavior SettingsBehavior { get; }
		IMessageBehavior MessageBehavior { get; }
		ISearchBehavior SearchBehavior { get; }
		IProtocolSyncActionBehavior SyncActionBehavior { get; }
		ISentMailInputCheckBehavior SentMailInputCheckBehavior { get; }
		IReservedFolderNameChecker ReservedFolderNameChecker { get; }
	}
}
