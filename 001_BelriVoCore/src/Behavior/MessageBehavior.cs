/*
 * Moves, deletes and restores mail messages, using a CommonDataStore to load folder lists and
 * choosing destination folders by FolderType. Deletion takes two paths: messages already in a
 * Trash or LocalBox folder are deleted from the store, and the rest are moved to the account's
 * first Trash folder. The id-based and multi-account overloads load or group messages and then
 * call the list-based methods. Most operations run their work inside Task.Run.
 */
using BelriVo.Core.Common.Extensions;
using BelriVo.Core.Data;
using BelriVo.Core.DataStore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace BelriVo.Core.Behavior
{
  public class MessageBehavior : IMessageBehavior
  {
    private const string LOG_TAG = "MessageBehavior";

    /// <summary>
    /// Batch size given to Buffer when messages are deleted outright from the store.
    /// </summary>
    private const int DeleteUnit = 100;

    private CommonDataStore _store { get; }

    public MessageBehavior()
    {
      _store = new CommonDataStore();
    }

    /// <summary>
    /// コンストラクタ(Unitテスト用)
    /// </summary>
    /// <param name="store">コモンデータストアのダミー</param>
    internal MessageBehavior(CommonDataStore store)
    {
      _store = store;
    }

    /// <summary>
    ///  古いメッセージの移動処理非同期メソッド
    /// </summary>
    /// <param name="account">対象アカウント情報</param>
    /// <param name="numOfExpireDay">移動期限</param>
    /// <param name="fromFolderId">移動元フォルダId</param>
    /// <param name="toFolder">移動先フォルダ種別</param>
    public virtual Task MoveOldMessagesAsync(IAccount account, int numOfExpireDay, Int64 fromFolderId, FolderType toFolder)
    {
      return Task.Run(async () =>
      {

        // The null-conditional stops a null result from the store from throwing; a null or empty
        // result ends the task before folders are fetched.
        var messages = _store.GetMessageRxByExpireDays(account, numOfExpireDay, fromFolderId)?.ToEnumerable().ToList();
        if (messages == null || messages.Count == 0)
        {
          return;
        }

        var folders = await _store.GetFolderListAsync(account);

        // Only the first folder of the requested type is used; if the account has none, nothing is
        // moved.
        var toFolderData = folders.FirstOrDefault(x => x.FolderType == toFolder);

        if (toFolderData == null)
        {
          return;
        }

        await _store.MoveMessageAsync(account, messages, toFolderData);
      });
    }

    public Task DeleteMessagesAsync(IAccount account, IList<IMessage> messages)
    {
      // Copied before Task.Run, so later changes the caller makes to the list do not alter which
      // messages are processed.
      var targetMessages = new List<IMessage>(messages);

      return Task.Run(async () =>
      {

        // ローカルBOXまたは、ゴミ箱フォルダに配置されているものは実体削除（サーバ上から削除されているため）
        var folders = await _store.GetFolderListAsync(account);
        // Pairs each message with the folder of the same FolderId and keeps messages whose folder
        // is Trash or LocalBox. Example: messages in Inbox, Trash and LocalBox give two entries
        // here. A message whose FolderId matches no folder is left out and later falls into the
        // move list.
        var deleteList = targetMessages.Join(folders, o => o.FolderId, c => c.FolderId, (arg1, arg2) => new { arg1, arg2 }).Where(arg => arg.arg2.FolderType == FolderType.Trash || arg.arg2.FolderType == FolderType.LocalBox).Select(arg => arg.arg1).ToList();

        if (deleteList.Any())
        {
          // Batches go to the store one at a time, each awaited before the next.
          foreach (var deleteListBuffer in deleteList.Buffer(DeleteUnit))
          {
            await _store.DeleteMessagesAsync(account, deleteListBuffer, true);
          }
        }

        // ゴミ箱、ローカルBOX以外のフォルダのメッセージはゴミ箱へ移動する
        var moveToTrashList = targetMessages.Except(deleteList).ToList();

        // The outright deletions above have already run by this point, so a missing Trash folder
        // skips only the move step.
        var primaryTrash = GetPrimaryTrash(folders);

        if (primaryTrash == null)
        {
          return;
        }

        if (moveToTrashList.Any())
        {
          await _store.MoveMessageAsync(account, moveToTrashList, primaryTrash, true);
        }
      });
    }

    public Task DeleteMessagesAsync(IList<IAccount> accountList, IList<IMessage> messages)
    {
      return Task.Run(async () =>
      {
        // Groups are handled one after another; a group whose AccountId matches no account in
        // accountList is skipped without error.
        IEnumerable<IGrouping<int, IMessage>> messageGroups = messages.GroupBy(arg => arg.AccountId);

        foreach (IGrouping<int, IMessage> messageGroup in messageGroups)
        {
          IAccount targetAccount = accountList.FirstOrDefault(arg => arg.AccountId == messageGroup.Key);

          if (targetAccount != null)
          {
            await DeleteMessagesAsync(targetAccount, messageGroup.ToList());
          }
        }
      });
    }

    public Task DeleteMessagesAsync(IAccount account, IList<Int64> messageIds)
    {
      var resolver = new AccountBehaviorResolver();
      
      return Task.Run(async () =>
      {

        if (messageIds.Any())
        {
          var messages = new CommonDataStore().GetMessageRx(messageIds).ToEnumerable().ToList();

          if (messages.Any())
          {
            // Whatever MessageBehavior the resolver returns for this account performs the delete,
            // rather than this instance.
            await resolver.Resolve(account).MessageBehavior.DeleteMessagesAsync(account, messages);
          }
        }
      });
    }

    public IFolder GetPrimaryTrash(IList<IFolder> folders)
    {
      // Returns null when the list has no Trash folder, which makes DeleteMessagesAsync skip its
      // move step.
      return folders.FirstOrDefault(arg => arg.FolderType == FolderType.Trash);
    }


    public async Task<bool> IsShowConfirmDeleteDialogAsync(Int64 folderId)
    {
      var targetFolder = await _store.GetFolderAsync(folderId);

      // True for the folder types whose messages DeleteMessagesAsync deletes outright instead of
      // moving to Trash.
      return targetFolder.FolderType == FolderType.Trash || targetFolder.FolderType == FolderType.LocalBox;
    }

    public Task DeleteMessagesInTrashAsync(IAccount account, int numOfExpireDay)
    {
      return Task.Run(async () =>
      {
        var folders = await _store.GetFolderListAsync(account);
        // FolderId is Int64, so FirstOrDefault yields 0 when there is no Trash folder, and the
        // check below then ends the task.
        var trashFolderId = folders.Where(arg => arg.FolderType == FolderType.Trash).Select(arg => arg.FolderId).FirstOrDefault();

        if (trashFolderId > 0)
        {
          var deleteMessages = _store.GetMessageRxByExpireDays(account, numOfExpireDay, trashFolderId, ExpireDateUsingType.MoveToTrash).ToEnumerable().ToList();
          // Messages taken from the Trash folder send DeleteMessagesAsync down its
          // outright-deletion path.
          await DeleteMessagesAsync(account, deleteMessages);
        }
      });
    }

    public Task RestoreMessagesAsync(IAccount account, IList<IMessage> messages)
    {
      return Task.Run(async () =>
      {
        // Grouping by MessageKind gives each group a single destination; groups are moved in
        // sequence, and a group with no matching folder is left in place.
        var groups = messages.GroupBy(arg => arg.MessageKind);

        foreach (var @group in groups)
        {
          var messageKind = @group.Key;
          var messagesByKind = @group.ToList();
          // Each call reloads the folder list. A kind outside the switch makes this throw
          // ArgumentException, which faults the whole restore and leaves later groups unmoved.
          var dstFolder = await GetRestoreDstFolderAsync(account, messageKind);

          if (dstFolder != null)
          {
            await _store.MoveMessageAsync(account, messagesByKind, dstFolder, true);
          }
        }
      });
    }

    public Task RestoreMessagesAsync(IAccount account, IList<Int64> messageIds)
    {
      return Task.Run(async () =>
      {
        var messages = _store.GetMessageRx(messageIds).ToEnumerable().ToList();

        await RestoreMessagesAsync(account, messages);
      });
    }

    public Task<IFolder> GetRestoreDstFolderAsync(IAccount account, MessageKind messageKind)
    {
      return Task.Run(async () =>
      {
        var folders = await _store.GetFolderListAsync(account);

        switch (messageKind)
        {
          // Received and info messages both return to the first Inbox folder; each case yields
          // null when the account lacks that folder type.
          case MessageKind.RECEIVED:
          case MessageKind.INFO:
            return folders.FirstOrDefault(arg => arg.FolderType == FolderType.Inbox);
          case MessageKind.SENT:
            return folders.FirstOrDefault(arg => arg.FolderType == FolderType.Sent);
          case MessageKind.DRAFT:
            return folders.FirstOrDefault(arg => arg.FolderType == FolderType.Drafts);
          default:
            throw new ArgumentException();
        }
      });
    }

    public Task<List<IFolder>> GetMovableFoldersAsync(IAccount account)
    {
      return Task.Run(async () =>
      {
        var folders = await _store.GetFolderListAsync(account);

        // Drafts and LocalBox folders are excluded as move targets; every other folder, Trash
        // included, is returned.
        return folders
          .Where(arg => arg.FolderType != FolderType.Drafts)
          .Where(arg => arg.FolderType != FolderType.LocalBox)
          .ToList();
      });
    }

    public Task MoveMessagesAsync(IAccount account, IList<Int64> messageIds, Int64 dstFolderId)
    {
      return Task.Run(async () =>
      {
        if (messageIds.Any())
        {
          var dstFolder = await _store.GetFolderAsync(dstFolderId);

          var messages = _store.GetMessageRx(messageIds).ToEnumerable().ToList();

          // A missing destination folder, or ids that load no messages, end the task without
          // moving anything.
          if (dstFolder != null && messages.Any())
          {
            // Calls the virtual list overload, so a subclass override of it also applies to
            // id-based moves.
            await MoveMessagesAsync(account, messages, dstFolder);
          }
        }
      });
    }

    public virtual Task MoveMessagesAsync(IAccount account, IList<IMessage> messages, IFolder dstFolder)
    {
      return Task.Run(async () =>
      {
        if (messages.Any())
        {
          await _store.MoveMessageAsync(account, messages, dstFolder, true);
        }
      });
    }
  }
}
