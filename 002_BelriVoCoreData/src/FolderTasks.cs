using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core.Data.Models;

namespace BelriVo.Core.Data
{
    /// <summary>
    /// Adds folders with new ids in one write transaction and returns them with their ids.
    /// </summary>
    internal class CreateFolderTask
    {
        IList<FolderData> _folders { get; }

        internal CreateFolderTask(IList<FolderData> folders)
        {
            _folders = new List<FolderData>(folders);
        }

        internal Task<IList<FolderData>> ExecuteAsync()
        {
            return Task.Run(() =>
            {
                IList<FolderData> result = new List<FolderData>();
                using (var realm = new DefaultRealmFactory().GetInstance())
                using (var transaction = realm.BeginWrite())
                {
                    // A folder whose key (account and folder name) is already there is not created again.
                    var folders = _folders.Where(f => !realm.All<FolderObject>().Any(o => o.AccountId == f.AccountId && o.FolderName == f.FolderName)).ToList();
                    var ids = DatabaseManager.GetNextFolderId(realm, folders.Count);
                    for (int i = 0; i < folders.Count; i++)
                    {
                        var obj = new FolderObject(folders[i]) { FolderId = ids[i] };
                        realm.Add(obj, false);
                        result.Add(obj.ToFolderData());
                    }
                    transaction.Commit();
                }
                return result;
            });
        }
    }

    /// <summary>
    /// The folders of one account.
    /// </summary>
    internal class GetFolderListTaskByAccountId
    {
        int _accountId { get; }

        internal GetFolderListTaskByAccountId(int accountId)
        {
            _accountId = accountId;
        }

        internal Task<IList<FolderData>> ExecuteAsync()
        {
            return Task.Run(() =>
            {
                using (var realm = new DefaultRealmFactory().GetInstance())
                {
                    return (IList<FolderData>)realm.All<FolderObject>().Where(arg => arg.AccountId == _accountId)
                        .ToList().Select(arg => arg.ToFolderData()).ToList();
                }
            });
        }
    }

    /// <summary>
    /// The folders with the given ids, in the order of the ids; unknown ids are skipped.
    /// </summary>
    internal class GetFolderListTaskByFolderIds
    {
        IList<long> _folderIds { get; }

        internal GetFolderListTaskByFolderIds(IList<long> folderIds)
        {
            _folderIds = new List<long>(folderIds);
        }

        internal Task<IList<FolderData>> ExecuteAsync()
        {
            return Task.Run(() =>
            {
                using (var realm = new DefaultRealmFactory().GetInstance())
                {
                    return (IList<FolderData>)_folderIds.Select(arg => realm.Find<FolderObject>(arg))
                        .Where(arg => arg != null).Select(arg => arg.ToFolderData()).ToList();
                }
            });
        }
    }

    /// <summary>
    /// Message and unread counts of the given folders; unknown ids are skipped.
    /// </summary>
    internal class GetFolderMessageCountListByFolderIdsTask
    {
        IList<long> _folderIds { get; }

        internal GetFolderMessageCountListByFolderIdsTask(IList<long> folderIds)
        {
            _folderIds = new List<long>(folderIds);
        }

        internal Task<IList<FolderMessageData>> ExecuteAsync()
        {
            return Task.Run(() =>
            {
                using (var realm = new DefaultRealmFactory().GetInstance())
                {
                    return (IList<FolderMessageData>)_folderIds.Select(arg => realm.Find<FolderObject>(arg))
                        .Where(arg => arg != null)
                        .Select(arg => new FolderMessageData
                        {
                            FolderId = arg.FolderId,
                            MessageCount = arg.Messages.Count,
                            UnreadCount = arg.Messages.Count(m => !m.Read),
                        }).ToList();
                }
            });
        }
    }

    /// <summary>
    /// One folder, or null when the id is unknown.
    /// </summary>
    internal class GetFolderTask
    {
        long _folderId { get; }

        internal GetFolderTask(long folderId)
        {
            _folderId = folderId;
        }

        internal Task<FolderData> ExecuteAsync()
        {
            return Task.Run(() =>
            {
                using (var realm = new DefaultRealmFactory().GetInstance())
                {
                    return realm.Find<FolderObject>(_folderId)?.ToFolderData();
                }
            });
        }
    }

    /// <summary>
    /// Deletes the folders with the messages in them (their files and search texts too) and
    /// returns the ids of the deleted folders and messages.
    /// </summary>
    internal class DeleteFolderTask
    {
        IList<long> _folderIds { get; }

        internal DeleteFolderTask(IList<long> folderIds)
        {
            _folderIds = new List<long>(folderIds);
        }

        internal Task<DeleteFolderResult> ExecuteAsync()
        {
            return Task.Run(async () =>
            {
                var result = new DeleteFolderResult();
                List<long> messageIds;
                using (var realm = new DefaultRealmFactory().GetInstance())
                {
                    messageIds = _folderIds.Select(arg => realm.Find<FolderObject>(arg)).Where(arg => arg != null)
                        .SelectMany(arg => arg.Messages.Select(m => m.MessageId)).ToList();
                }
                result.MessageIds.AddRange((await new DeleteMessagesTask(messageIds).ExecuteAsync()).Where(arg => arg != -1));
                using (var realm = new DefaultRealmFactory().GetInstance())
                using (var transaction = realm.BeginWrite())
                {
                    foreach (var folder in _folderIds.Select(arg => realm.Find<FolderObject>(arg)).Where(arg => arg != null).ToList())
                    {
                        result.FolderIds.Add(folder.FolderId);
                        folder.RemoveFromRealm(realm);
                    }
                    transaction.Commit();
                }
                return result;
            });
        }
    }

    /// <summary>
    /// Renames a folder; null when it does not exist.
    /// </summary>
    internal class RenameFolderTask
    {
        FolderData _folder { get; }
        string _newFolderName { get; }

        internal RenameFolderTask(FolderData folder, string newFolderName)
        {
            _folder = folder;
            _newFolderName = newFolderName;
        }

        internal Task<FolderData> ExecuteAsync()
        {
            return Task.Run(() =>
            {
                using (var realm = new DefaultRealmFactory().GetInstance())
                using (var transaction = realm.BeginWrite())
                {
                    var obj = realm.Find<FolderObject>(_folder.FolderId);
                    if (obj == null)
                    {
                        return null;
                    }
                    obj.FolderName = _newFolderName;
                    transaction.Commit();
                    return obj.ToFolderData();
                }
            });
        }
    }

    /// <summary>
    /// Sets the server's unread count of each folder, matched to the counts by position.
    /// </summary>
    internal class UpdateRemoteUnreadCountTask
    {
        IList<FolderData> _folders { get; }
        IList<int> _remoteUnreadCounts { get; }

        internal UpdateRemoteUnreadCountTask(IList<FolderData> folders, IList<int> remoteUnreadCounts)
        {
            _folders = new List<FolderData>(folders);
            _remoteUnreadCounts = new List<int>(remoteUnreadCounts);
        }

        internal Task<IList<FolderData>> ExecuteAsync()
        {
            return Task.Run(() =>
            {
                IList<FolderData> result = new List<FolderData>();
                using (var realm = new DefaultRealmFactory().GetInstance())
                using (var transaction = realm.BeginWrite())
                {
                    for (int i = 0; i < _folders.Count && i < _remoteUnreadCounts.Count; i++)
                    {
                        var obj = realm.Find<FolderObject>(_folders[i].FolderId);
                        if (obj != null)
                        {
                            obj.RemoteUnreadCount = _remoteUnreadCounts[i];
                            result.Add(obj.ToFolderData());
                        }
                    }
                    transaction.Commit();
                }
                return result;
            });
        }
    }

    /// <summary>
    /// Turns the mail group display of a folder on or off; null when the folder does not exist.
    /// </summary>
    internal class UpdateIsMailGroupModeOnFolderTask
    {
        long _folderId { get; }
        bool _isMailGroupMode { get; }

        internal UpdateIsMailGroupModeOnFolderTask(long folderId, bool isMailGroupMode)
        {
            _folderId = folderId;
            _isMailGroupMode = isMailGroupMode;
        }

        internal Task<FolderData> ExecuteAsync()
        {
            return Task.Run(() =>
            {
                using (var realm = new DefaultRealmFactory().GetInstance())
                using (var transaction = realm.BeginWrite())
                {
                    var obj = realm.Find<FolderObject>(_folderId);
                    if (obj == null)
                    {
                        return null;
                    }
                    obj.IsMailGroupMode = _isMailGroupMode;
                    transaction.Commit();
                    return obj.ToFolderData();
                }
            });
        }
    }
}
