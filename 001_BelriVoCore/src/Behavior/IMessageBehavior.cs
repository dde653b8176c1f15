using BelriVo.Core.DataStore;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BelriVo.Core.Behavior {
	/// <summary>
	/// Per-account message operations: delete, restore, move and expiry handling.
	/// </summary>
	public interface IMessageBehavior {
		/// <summary>
		//  保存期間を過ぎたメールを移動する
		/// </summary>
		/// <returns>The old messages async.</returns>
		/// <param name="account">Account.</param>
		/// <param name="numOfExpireDay">Number of expire day.</param>
		/// <param name="fromFolderId">From folder identifier.</param>
		/// <param name="toFolder">To folder.</param>
		Task MoveOldMessagesAsync(IAccount account, int numOfExpireDay, long fromFolderId, FolderType toFolder);

		/// <summary>
		/// メールを削除する
		/// 削除設定に応じて「ゴミ箱．のフォルダに移動 or 完全削除」する
		/// </summary>
		/// <returns>The messages async.</returns>
		/// <param name="account">Account.</param>
		/// <param name="messages">Messages.</param>
		Task DeleteMessagesAsync(IAccount account, IList<IMessage> messages);

		/// <summary>
		/// 複数アカウントのメールを削除する
		/// 削除設定に応じて「ゴミ箱．のフォルダに移動 or 完全削除」する
		/// </summary>
		/// <returns>The messages async.</returns>
		/// <param name="accountList">Account.</param>
		/// <param name="messages">messages.</param>
		Task DeleteMessagesAsync(IList<IAccount> accountList, IList<IMessage> messages);

		/// <summary>
		/// メールを削除する
		/// 削除設定に応じて「ゴミ箱．のフォルダに移動 or 完全削除」する
		/// </summary>
		/// <returns>The messages async.</returns>
		/// <param name="account">Account.</param>
		/// <param name="messageIds">Messages id list.</param>
		Task DeleteMessagesAsync(IAccount account, IList<long> messageIds);


		/// <summary>
		/// ゴミ箱フォルダ内のメールを削除する
		/// </summary>
		/// <returns>The messages in trash async.</returns>
		/// <param name="account">Account.</param>
		/// <param name="numOfExpireDay">Number of expire day.</param>
		Task DeleteMessagesInTrashAsync(IAccount account, int numOfExpireDay);

		/// <summary>
		/// プライマリーのゴミ箱フォルダ
		/// </summary>
		/// <returns>The primary trash.</returns>
		/// <param name="folders">Folders.</param>
		IFolder GetPrimaryTrash(IList<IFolder> folders);

		/// <summary>
		/// 削除確認ダイアログ表示有無
		/// </summary>
		/// <returns>true:表示する false:表示しない</returns>
		/// <param name="folderId">Folder id.</param>
		Task<bool> IsShowConfirmDeleteDialogAsync(long folderId);

		/// <summary>
		/// メール復帰
		/// </summary>
		/// <returns>The messages async.</returns>
		/// <param name="account">Account.</param>
		/// <param name="messages">Messages.</param>
		Task RestoreMessagesAsync(IAccount account, IList<IMessage> messages);

		/// <summary>
		/// メール復帰
		/// </summary>
		/// <returns>The messages async.</returns>
		/// <param name="account">Account.</param>
		/// <param name="messageIds">Message id list.</param>
		Task RestoreMessagesAsync(IAccount account, IList<long> messageIds);

		/// <summary>
		/// 復帰先フォルダ取得
		/// </summary>
		/// <returns>The restore destination folder async.</returns>
		/// <param name="account">Account.</param>
		/// <param name="messageKind">Message kind.</param>
		Task<IFolder> GetRestoreDstFolderAsync(IAccount account, MessageKind messageKind);

		/// <summary>
		/// 移動可能なフォルダ取得
		/// </summary>
		/// <returns>The movable folders async.</returns>
		/// <param name="account">Account.</param>
		Task<List<IFolder>> GetMovableFoldersAsync(IAccount account);

		/// <summary>
		/// メール移動
		/// </summary>
		/// <returns>The messages async.</returns>
		/// <param name="account">Account.</param>
		/// <param name="messageIds">Message id list.</param>
		/// <param name="dstFolderId">Destination folder id.</param>
		Task MoveMessagesAsync(IAccount account, IList<long> messageIds, long dstFolderId);

		/// <summary>
		/// メール移動
		/// </summary>
		/// <returns>The messages async.</returns>
		/// <param name="account">Account.</param>
		/// <param name="messages">Messages.</param>
		/// <param name="dstFolder">Destination folder.</param>
		Task MoveMessagesAsync(IAccount account, IList<IMessage> messages, IFolder dstFolder);
	}
}
