/*
 * Exports a mailbox backup by first writing the settings as a JSON file at the target path, then
 * encoding the messages of the chosen folders and writing them into per-folder, per-kind
 * subfolders through a file manager. ExportMessage drives the whole flow. GetTargetFolders picks
 * the folders, and their message counts set the progress total. All their messages are loaded once
 * and then filtered in memory for each folder and kind. CreateVMessageFolder picks the output
 * folder, and InternalExportMessage writes each message through ExportOneMessage, adding to the
 * count properties on the instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using BelriVo.Core;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Data;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.Notification;
using BelriVo.Core.Protocol;
using Unity;

namespace DRARINIX.Backup
{
    class VMessageExportOperationImp : IVMessageExportOperation
    {
        /// <summary>
        /// Resolved from the container when the object is created, and used only by
        /// ExportOneMessage to encode messages.
        /// </summary>
        private readonly IMailerCore                 _core = DependencyManager.Instance.Container.Resolve<IMailerCore>();
        private readonly AccountManager              _accountManager;
        private readonly CommonDataStore             _dataStore;
        /// <summary>
        /// Holds the summed message counts of the target folders, which serve as the progress
        /// maximum. TotalCount counts attempted messages, and SuccessCount counts those whose
        /// encode returned 0.
        /// </summary>
        public           int                         TargetTotalCount { get; private set; }
        public           int                         TotalCount       { get; private set; }
        public           int                         SuccessCount     { get; private set; }

        public VMessageExportOperationImp() : this(new AccountManager(), new CommonDataStore())
        {
        }

        /// <summary>
        /// Lets the account manager and data store be supplied from outside, while the public
        /// constructor creates fresh instances.
        /// </summary>
        internal VMessageExportOperationImp(AccountManager accountManager, CommonDataStore commonDataStore)
        {
            _accountManager = accountManager;
            _dataStore      = commonDataStore;
        }

        public async Task<int> ExportMessage(IVMessageFileManager fileManager, string path, CancellationToken token, IProgressNotification progressNotification)
        {
            // The settings JSON is written before any folder is examined, so it is produced even
            // when no folder qualifies.
            var json = await new ExportSettings(_dataStore, _accountManager).ExportAsync();
            await DependencyManager.Instance.Container.Resolve<ISettingData>().CreateJsonFile(path, json);

            IList<IFolder> folders = await GetTargetFolders();
            var folderIds = folders.Select(arg => arg.FolderId).ToList();
            IList<IFolderMessageCount> folderMessageCountList = await _dataStore.GetFolderMessageCountListAsync(folderIds);
            // A null count list gives 0, and counts of 3 and 5 give a progress total of 8.
            TargetTotalCount = folderMessageCountList?.Sum(arg => arg.MessageCount) ?? 0;
            progressNotification.Show(TargetTotalCount);
            var vMsgKinds = new[] { MessageKind.Inbox, MessageKind.Sent, MessageKind.Draft };
            // Fetches every message of all target folders in a single query with no effective
            // limit, so later filtering needs no more store calls.
            IList<IMessage> all = await _dataStore.GetMessagesRxFolderIds(
                new HashSet<long>(folderIds), int.MaxValue)
                .ToList().GetAwaiter();
            foreach (IFolder folder in folders)
            {
                IAccount account = await _accountManager.GetAccount(folder.AccountId);
                foreach (MessageKind vMsgKind in vMsgKinds)
                {
                    string folderName = await CreateVMessageFolder(folder, vMsgKind, path);
                    // Only messages whose kind matches the current kind go into this kind's
                    // folder. Messages of any kind other than Inbox, Sent or Draft are not
                    // written.
                    IList<IMessage> target = all.Where(arg => arg.MessageKind == vMsgKind && folder.FolderId == arg.FolderId).ToList();

                    var messageIds = target.Select(arg => arg.MessageId).ToList();
                    // This call is synchronous and not awaited. It runs three times per folder,
                    // once per kind, and each run closes the file manager's stream.
                    InternalExportMessage(account, messageIds, fileManager, folderName, token, progressNotification);
                }
            }

            // The result is always 0, and the outcome is read from the count properties instead.
            return 0;
        }

        public async Task<IList<IFolder>> GetTargetFolders()
        {
            IList<IFolder> targetFolders = new List<IFolder>();
            List<IAccount> accountList = await _accountManager.GetAllAccountAsync();

            // If any account uses POP, the LocalBox folder of every account is taken. Otherwise
            // only the first MAPI account's non-InBox folders are taken, and in both cases empty
            // folders are skipped.
            if (accountList.Any(arg => arg.ProtocolType == ProtocolType.POP))
            {
                foreach (IAccount account in accountList)
                {
                    IList<IFolder> folderList =await _dataStore.GetFolderListAsync(account);

                    // SingleOrDefault throws if an account has more than one LocalBox folder.
                    var localbox = folderList.SingleOrDefault(arg => arg.FolderType == FolderType.LocalBox);
                    if (localbox != null)
                    {
                        int count = await GetMessageCount(account, localbox.FolderId);
                        if (0 < count)
                        {
                            targetFolders.Add(localbox);
                        }
                    }
                }
            }
            else
            {
                IAccount account = accountList.FirstOrDefault(arg => arg.ProtocolType == ProtocolType.MAPI);
                IList<IFolder> folderList = await _dataStore.GetFolderListAsync(account);

                foreach (IFolder folder in folderList)
                {
                    if (FolderType.InBox != folder.FolderType)
                    {
                        int count = await GetMessageCount(account, folder.FolderId);
                        if (0 < count)
                        {
                            targetFolders.Add(folder);
                        }
                    }
                }
            }

            return targetFolders;
        }

        private Task<int> GetMessageCount(IAccount account, long folderId)
        {
            return _dataStore.GetMessageCountAsync(account, folderId);
        }

        internal async Task<string> CreateVMessageFolder(IFolder folder, MessageKind messageKind, string path)
        {
            var folderName = BackupFileUtility.GetVMessageFolderName(folder, messageKind);
            // An empty name makes messages go straight into the base path.
            if (string.IsNullOrEmpty(folderName)) return path;

            var localFolder = await LocalStorage.GetFolderFromAbsolutePathAsync(path, true);
            // OpenIfExists reuses an existing subfolder instead of failing on a repeated export.
            var child = localFolder.CreateFolder(folderName, Plugin.NetStandardStorage.Abstractions.Types.CreationCollisionOption.OpenIfExists);

            return child.FullPath;
        }

        internal void InternalExportMessage(IAccount account, IList<long> messageIds, IVMessageFileManager fileManager, string path, CancellationToken token, IProgressNotification progressNotification)
        {
            // Cancellation is checked before the empty check, so a cancelled token throws even for
            // an empty list.
            token.ThrowIfCancellationRequested();

            // The stream is closed even when there is nothing to write.
            if (!messageIds.Any())
            {
                fileManager.CloseStream();
                return;
            }

            foreach (var messageId in messageIds)
            {
                token.ThrowIfCancellationRequested();

                // Each encoded chunk is written synchronously through TaskUtil.GetResult, and a
                // result of 0 means success.
                var result = ExportOneMessage(account, messageId, (str) => { TaskUtil.GetResult(() => fileManager.WriteAsync(path, str)); });
                if (0 == result)
                {
                    ++SuccessCount;
                }
                ++TotalCount;

                // Progress moves forward by one for every message, whether it succeeded or not.
                progressNotification.Update(1);
            }

            fileManager.CloseStream();
        }

        internal int ExportOneMessage(IAccount account, long messageId, Action<string> action)
        {
            // A new MImap is created for each message and disposed after encoding. The handler is
            // attached before encoding so that output reaches the file manager.
            using (var imap = new MImap(account, MImapFileOperation.Purpose.EXPORT_MESSAGE, CancellationToken.None, BelriVo.Core.Protocol.MImap.DBCacheOption.UseCacheForBackup))
            {
                imap.OnVMessageEncode += action;
                return _core.VMessageEncode(imap, messageId);
            }
        }
    }
}
