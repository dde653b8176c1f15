/*
 * Imports backed-up messages and settings from files into local accounts. For messages, each file
 * is opened and its box type is detected from up to its first 15 MB. A target account and folder
 * are then chosen from that type and the path, and the file is scanned through a sliding window.
 * Each decoded message is buffered, every ten are written to the data store, and attachments are
 * moved from temporary files into place. TotalCount, SuccessCount, MessageIds and NotifyAccount
 * accumulate across all calls on one instance.
 */
namespace DRARINIX.Backup
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reactive.Linq;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Threading.Tasks;
    using BelriVo.Core;
    using BelriVo.Core.Behavior;
    using BelriVo.Core.Common.Utility;
    using BelriVo.Core.Data;
    using BelriVo.Core.Dependency;
    using BelriVo.Core.Notification;
    using BelriVo.Core.Protocol;
    using BelriVo.Core.UI.Debug.Utility;
    using Plugin.NetStandardStorage.Abstractions.Types;
    using Unity;
    using DataStore = BelriVo.Core.DataStore;
    using Debug = System.Diagnostics.Debug;
    using Protocol = BelriVo.Core.Protocol;

    /// <summary>
    /// VMessageのImport処理群。
    /// </summary>
    public class VMessageImportOperationImp : IVMessageImportOperation
    {
        private const string Tag = nameof(VMessageImportOperationImp);

        /// <summary>
        /// Starting size of the read window used when scanning a file for messages.
        /// </summary>
        internal const int DefaultMaxReadVMessageSize = 1 * 1024 * 1024;
        /// <summary>
        /// Window used only when detecting the box type at the start of a file.
        /// </summary>
        internal const int MaxReadVMessageSize = 15 * 1024 * 1024;
        /// <summary>
        /// Step by which the window grows after a failed decode. After a success the window is set
        /// back to this value, which equals the default of 1 MB.
        /// </summary>
        internal const int AddReadVMessageSize = 1 * 1024 * 1024;

        /// <summary>
        /// Decode result meaning no message was found in the window. The scan then advances by the
        /// reported next position instead of enlarging the window.
        /// </summary>
        internal const int VMessageNotFoundError = -5;

        private AccountManager _accountManager;

        private DataStore.CommonDataStore _commonDataStore;

        /// <summary>
        /// Resolved from the dependency container once, when the instance is created. It performs
        /// box-type detection and decoding.
        /// </summary>
        private IMailerCore _core { get; } = BelriVo.Core.Dependency.DependencyManager.Instance.Container.Resolve<IMailerCore>();

        /// <summary>
        /// Number of decoded messages held in _messageBuffer before they are written to the data
        /// store.
        /// </summary>
        private const int MessageBufferSize = 10;

        /// <summary>
        /// Counts decoded messages, including those not yet flushed and those the store does not
        /// return.
        /// </summary>
        public int TotalCount { get; private set; }

        /// <summary>
        /// Counts messages the data store returned as stored.
        /// </summary>
        public int SuccessCount { get; private set; }

        /// <summary>
        /// Ids of stored messages. Within each flush, messages without attachments are added before
        /// those with attachments, so the order can differ from the order in the file.
        /// </summary>
        public IList<long> MessageIds { get; } = new List<long>();

        /// <summary>
        /// Account passed to the most recent non-empty flush.
        /// </summary>
        public IAccount NotifyAccount { get; private set; }

        public VMessageImportOperationImp()
            : this(new AccountManager(), new DataStore.CommonDataStore())
        {
        }

        /// <summary>
        /// Decoded messages awaiting a flush. ParseVMessage fills it and FlushMessages empties it.
        /// </summary>
        private readonly List<VMessageResult> _messageBuffer = new List<VMessageResult>();

        public VMessageImportOperationImp(AccountManager accountManager, DataStore.CommonDataStore commonDataStore)
        {
            _accountManager = accountManager;
            _commonDataStore = commonDataStore;
        }

        /// <summary>
        /// 取り込みを行います。
        /// </summary>
        /// <param name="fileManager">ファイル管理クラス</param>
        /// <param name="jsonFiles">取り込む対象のJsonリスト</param>
        /// <param name="token">キャンセル要求の通知先</param>
        /// <param name="progressNotification">進捗に登録された通知クラス</param>
        /// <returns></returns>
        public async Task<int> ImportSettingAsync(IVMessageFileManager fileManager, IList<string> jsonFiles, CancellationToken token,
            IProgressNotification progressNotification)
        {
            // Settings import is delegated to ImportSettings, which receives the JSON file list,
            // the token and the progress notifier.
            DRARINIX.Backup.Import.ImportSettings importSettings = new DRARINIX.Backup.Import.ImportSettings();

            return await importSettings.Import(jsonFiles, token, progressNotification);
        }

        /// <summary>
        /// メッセージを取り込みます。
        /// </summary>
        /// <param name="fileManager">ファイル管理クラス</param>
        /// <param name="pathList">取り込む対象のフォルダパスリスト</param>
        /// <param name="token">キャンセル要求の通知先</param>
        /// <param name="progressNotification">進捗に登録された通知クラス</param>
        /// <exception cref="OperationCanceledException">取り込みをキャンセルしたとき</exception>
        /// <returns></returns>
        public async Task<int> ImportMessageAsync(IVMessageFileManager fileManager, IList<string> pathList, CancellationToken token,
            IProgressNotification progressNotification)
        {
            // The primary account is looked up once and used for every path. It is the target for
            // "LO" paths and supplies the mail address if a local account has to be created.
            var primary = await DRARINIX.Common.Account.DrarinixAccountManager.GetPrimaryAccountAsync(_accountManager);

            foreach (var path in pathList)
            {
                // Paths are imported one after another, so a cancellation thrown inside stops the
                // remaining paths.
                await ImportMessageInFolderAsync(fileManager, path, primary, token, progressNotification);
            }

            return 0;
        }

        /// <summary>
        /// IMAPアカウント全部に対して共通フォルダとINBOXだけ初回同期かける
        /// </summary>
        /// <returns></returns>
        public async Task<int> DoInitialSyncForImapAccountsAsync()
        {
            // Only IMAP accounts get the initial sync; other protocols are filtered out here.
            var accounts = (await _accountManager.GetAllAccountAsync())
                .Where(arg => arg.ProtocolType == Protocol.ProtocolType.Imap).ToList();

            if (!accounts.Any())
            {
                return 0;
            }

            // 初回同期は共通フォルダ取得, INBOXの取得が呼ばれる
            var syncBehavior = BelriVo.Core.Dependency.DependencyManager.Instance.Container.Resolve<ISyncBehavior>();
            foreach (var account in accounts)
            {
                // Called for each account in list order; its result is not awaited here.
                syncBehavior.DoInitialSync(account);
            }

            return 0;
        }
        /// <summary>
        /// Opens the file at path, detects its box type and imports its messages; returns 0.
        /// </summary>
        private async Task<int> ImportMessageInFolderAsync(IVMessageFileManager fileManager, string path, IAccount primary, CancellationToken token, IProgressNotification progressNotification)
        {
            // One stream serves both box-type detection from offset 0 and the scan, which seeks to
            // its own offsets.
            using (var stream = (await BelriVo.Core.Data.LocalStorage.GetFileFromPathAsync(path)).Open(FileAccess.Read))
            {
                var boxType = GetBoxType(stream);

                // Only the three mailbox types are imported. Any other result, including
                // GenericError, leaves the file unimported.
                switch (boxType)
                {
                    // VMessage as Attachment is no need to parse on Import. Since Android imports it anyway
                    // regardless of protocol type and account it belongs to
                    case VMessageBoxTypeResult.Inbox:
                    case VMessageBoxTypeResult.OutBox:
                    case VMessageBoxTypeResult.SentBox:
                        (IAccount , DataStore.IFolder)accountFolder = await DetermineAccountAndFolderAsync(boxType, path, primary);
                        var account = accountFolder.Item1;
                        var folder = accountFolder.Item2;
                        // Runs synchronously while the stream is still open inside the using
                        // block.
                        ImportMessageFromStream(fileManager, stream, boxType, account, folder, token, progressNotification);
                        break;
                }
            }
            return 0;
        }

        public int ImportMessageFromStream(IVMessageFileManager fileManager, Stream stream, VMessageBoxTypeResult boxType, IAccount account, DataStore.IFolder folder, CancellationToken token, IProgressNotification progressNotification)
        {
            // offset is the file position of the next unread message. progress is the offset at
            // the previous notification, so each Update receives the bytes advanced since then.
            long offset = 0;
            long progress = 0;
            int maxVMessageReadSize = DefaultMaxReadVMessageSize;

            // The buffer starts at the smaller of the file length and 1 MB.
            var buffer = new ByteBuffer((int) Math.Min(stream.Length, maxVMessageReadSize));

            do
            {
                // The first pass reports 0. If the first message then ends at 300 KB, the next
                // pass reports 300 KB.
                progressNotification.Update(offset - progress);
                progress = offset;
                // An exception here skips the final FlushMessages, so messages still buffered are
                // not stored, while earlier flushed batches remain.
                token.ThrowIfCancellationRequested();
            }
            // ParseVMessage returns 0 or a non-negative decode result on every path, so the scan
            // ends when ReadData finds no bytes left at offset.
            while (ReadData(stream, offset, buffer, maxVMessageReadSize) > 0
                   && this.ParseVMessage(boxType, account, folder, buffer, ref offset, ref maxVMessageReadSize) >= 0);

            // Stores whatever remains from the last partial batch.
            FlushMessages(account);
            return 0;
        }

        internal int ReadData(Stream stream, long offset, ByteBuffer buffer, int maxReadSize)
        {
            Debug.WriteLine(Tag + ": " + "buffer.Buf length:" + buffer.Length);
            Debug.WriteLine(Tag + ": " + "buffer.Size" + buffer.Size);

            // Example: a 2.5 MB file, offset 2 MB and max 1 MB read 0.5 MB. At or past the end the
            // count is zero or negative and nothing is read.
            var bytesAvailable = Math.Min(stream.Length - offset, maxReadSize);
            Debug.WriteLine(Tag + ": " + "bytesAvailable:" + bytesAvailable);

            if (bytesAvailable <= 0)
            {
                return 0;
            }

            // Seeks on every call because detection and earlier passes leave the stream position
            // elsewhere.
            stream.Seek(offset, SeekOrigin.Begin);

            if (buffer.ReadFrom(stream, (int) bytesAvailable) <= 0)
            {
                Debug.WriteLine(Tag + ": " + "EOF");
                return 0;
            }

            Debug.WriteLine(Tag + ": " + "buffer.Length:" + buffer.Length);
            Debug.WriteLine(Tag + ": " + "buffer.Size:" + buffer.Size);

            // The buffer's data length is returned as the count of bytes available to the decoder.
            return buffer.Length;
        }

        internal VMessageBoxTypeResult GetBoxType(Stream stream)
        {
            // VMessageの種別を判定するだけ、なので最大値で問題ない
            var buffer = new ByteBuffer((int) Math.Min(stream.Length, MaxReadVMessageSize));

            if (ReadData(stream, 0, buffer, MaxReadVMessageSize) <= 0)
            {
                Debug.WriteLine(Tag + ": " + "error.");
                return VMessageBoxTypeResult.GenericError;
            }

            // The next-message position reported alongside the box type is discarded here.
            return GetBoxType(buffer, out var _);
        }

        internal VMessageBoxTypeResult GetBoxType(ByteBuffer buffer, out int next)
        {
            // MImap is created without an account, since only the box type is being detected, and
            // is disposed after the call.
            using (var mImap = new MImap(null, MImapFileOperation.Purpose.IMPORT_MESSAGE))
            {
                // Four bytes of unmanaged memory receive the int output of the core call; the
                // value is read before the memory is freed.
                var mem = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(int)));

                var result = _core.VMessageBoxType(mImap, buffer, mem);

                next = Marshal.ReadInt32(mem);

                Debug.WriteLine(Tag + ": " + "next:" + next);

                Marshal.FreeHGlobal(mem);

                return result;
            }
        }

        internal async Task<(IAccount, DataStore.IFolder)> DetermineAccountAndFolderAsync(VMessageBoxTypeResult boxType,
            string path, IAccount primary)
        {
            DataStore.IFolder folder;

            // 指定フォルダが共通フォルダだった場合は、ローカルフォルダに限定
            if (path.Split('/').Any(arg => arg == "LO"))
            {
                // 共通フォルダに明示的に絞込したフォルダへ出力するとき
                // ローカルフォルダ取得
                folder = (await _commonDataStore.GetFolderListAsync(primary)).FirstOrDefault(arg =>
                    arg.FolderType == DataStore.FolderType.LocalFolder);
                return (primary, folder);
            }
            else
            {
                // ボックスタイプからアカウント・フォルダを振り分ける
                var accounts = await _accountManager.GetAllAccountAsync();

                // Otherwise the target is the first account with Local or Mail protocol, in the
                // order GetAllAccountAsync returns them.
                var account = accounts.FirstOrDefault(arg => arg.ProtocolType == Protocol.ProtocolType.Local
                                                             || arg.ProtocolType == Protocol.ProtocolType.Mail);

                if (account == null)
                {
                    // If no such account exists, a Mail account with the DRARINIX service type and
                    // the primary's address is created and used.
                    IAccount local = new AccountBuilder()
                        .ProtocolType(ProtocolType.Mail)
                        .ServiceType(AccountServiceType.DRARINIX)
                        .MailAddress(primary.MailAddress)
                        .Build();

                    account = await _accountManager.CreateAccountAsync(local);
                }

                // Box types map to folders as Inbox to Inbox, OutBox to Sent and SentBox to Draft.
                // The first matching folder is taken, or null if none matches.
                folder = (await _commonDataStore.GetFolderListAsync(account)).FirstOrDefault(arg =>
                {
                    switch (boxType)
                    {
                        case VMessageBoxTypeResult.Inbox:
                            return arg.FolderType == DataStore.FolderType.Inbox;

                        case VMessageBoxTypeResult.OutBox:
                            return arg.FolderType == DataStore.FolderType.Sent;
                        
                        case VMessageBoxTypeResult.SentBox:
                            return arg.FolderType == DataStore.FolderType.Draft;

                        default:
                            return false;
                    }
                });
                return (account, folder);
            }
        }

        internal int ParseVMessage(VMessageBoxTypeResult boxType, BelriVo.Core.IAccount account, BelriVo.Core.DataStore.IFolder folder, ByteBuffer buffer, ref long offset, ref int maxVMessageReadSize)
        {
            // A fresh MImap bound to the account is created for each decode and disposed
            // afterwards.
            using (var mImap = new MImap(account, MImapFileOperation.Purpose.IMPORT_MESSAGE))
            {
                VMessageResult vMessage = new VMessageResult();

                int result = -1;
                // Inbox uses the plain decoder; OutBox and SentBox use the edited decoder, which
                // also receives the box type.
                switch (boxType)
                {
                    case VMessageBoxTypeResult.Inbox:
                        result = _core.VMessageDecode(mImap, buffer, account, folder, vMessage);
                        break;
                    case VMessageBoxTypeResult.OutBox:
                    case VMessageBoxTypeResult.SentBox:
                        result = _core.VMessageDecode_Edited(mImap, buffer, account, folder, vMessage, boxType);
                        break;
                    default:
                        // VMessage as Attachment is no need to parse on Import. Since Android imports it anyway
                        // regardless of protocol type and account it belongs to
                        return 0;
                }

                // The window size before adjustment, kept to tell whether this read was cut short
                // by the end of the file.
                int readSize = maxVMessageReadSize;
                AdjustOffsetAndReadSize(ref offset, ref maxVMessageReadSize, result, vMessage.NextPosition);

                // When the window already held all remaining bytes, a larger window cannot help,
                // so the remaining data is passed over.
                if (result < 0 && result != VMessageNotFoundError && buffer.Length < readSize)
                {
                    // Example: a 1.5 MB file, offset 1 MB and window 1 MB read 0.5 MB. If the
                    // decode fails, offset moves to 1.5 MB and the next ReadData returns 0, ending
                    // the scan.
                    offset += buffer.Length;
                }

                // VMessageが見つからないときは処理をスキップしてすすむ
                if (result < 0)
                {
                    return 0;
                }

                _messageBuffer.Add(vMessage);

                // Counted at decode time, before the message is stored.
                TotalCount++;

                if (_messageBuffer.Count >= MessageBufferSize)
                {
                    // The flush result, 0, is returned in place of the decode result.
                    return FlushMessages(account);
                }

                return result;
            }
        }
        
        [System.Diagnostics.Conditional("DEBUG")]
        private void PrintDebug(string tag)
        {
            IDebugSystemInfo debugSystemInfo = BelriVo.Core.Dependency.DependencyManager.Instance.Container.Resolve<IDebugSystemInfo>();
            if (debugSystemInfo != null)
            {
                var info = new Dictionary<string, string>();
                debugSystemInfo.GetSystemInfo(info);
            }
        }

        internal int FlushMessages(BelriVo.Core.IAccount account)
        {
            if (!_messageBuffer.Any())
            {
                return 0;
            }

            NotifyAccount = account;

            // 添付ファイル無し
            DataStore.IMessage[] messages =
                _messageBuffer.Where(vm => !vm.AttachmentDataList.Any()).Select(vm => vm.Message).ToArray();

            // 添付ファイル有り
            
            //進捗通知用
            VMessageResult[] vMessageResults =
                _messageBuffer.Where(vm => vm.AttachmentDataList.Any()).ToArray();

            // ToEnumerable with ToList blocks until the store's observable completes.
            foreach (var imported in _commonDataStore.AddMessageRx(account, messages).ToEnumerable().ToList())
            {
                SuccessCount++;
                MessageIds.Add(imported.MessageId);
            }

            foreach (var vMessage in vMessageResults)
            {
                var size = 0;
                foreach (var attachment in vMessage.Message.Attachment)
                {
                    size += attachment.Size;
                }

                // Messages with attachments are saved one at a time, so each saved message can be
                // paired with its own temporary attachment files.
                var savedMessage = _commonDataStore.AddMessageRx(account, new DataStore.IMessage[] { vMessage.Message })
                    .ToEnumerable().FirstOrDefault();

                if (savedMessage != null)
                {
                    SuccessCount++;
                    MessageIds.Add(savedMessage.MessageId);
                    // Blocks until the attachments are moved before the next message. Only
                    // messages the store returned get their files moved.
                    TaskUtil.Wait(() =>CopyAttachmentFromTemporary(account, savedMessage, vMessage));
                }
            }

            // Cleared after both passes, so a message the store did not return is also dropped
            // from the buffer.
            _messageBuffer.Clear();

            // 大量メッセージ処理でモリモリご飯が見えるのは目に毒。
            GCUtility.ForceRunGC();
            return 0;
        }

        /// <summary>
        /// Example with window 1 MB: result -5 with next 500 advances offset by 500 and leaves the
        /// window unchanged. Any other negative result keeps offset and grows the window to 2 MB,
        /// so the same position is reread. A success with next 800 KB advances offset by 800 KB and
        /// resets the window to 1 MB.
        /// </summary>
        internal static void AdjustOffsetAndReadSize(ref long offset, ref int maxReadSize, int decodeResult, long nextPosition)
        {
            // Inboxで超巨大なメール(サイズがおよそ2GB以上)あると取り残しがあるので、もっと読み込むようにする
            if (decodeResult == VMessageNotFoundError)
            {
                offset = offset + nextPosition;
            }
            else if (decodeResult < 0)
            {
                // 失敗は次のデータもあるので、次は前より多めに読む
                maxReadSize += AddReadVMessageSize;
            }
            else
            {
                offset += nextPosition;

                // デフォルトに戻す
                maxReadSize = AddReadVMessageSize;
            }
        }
        
        /// <summary>
        /// Entry i of AttachmentDataList is paired with entry i of message.Attachment, so both
        /// lists must share order and the attachment list must be at least as long.
        /// </summary>
        internal async Task CopyAttachmentFromTemporary(IAccount account, DataStore.IMessage message, VMessageResult vmResult)
        {
            for (var i = 0; i < vmResult.AttachmentDataList.Count; i++)
            {
                var attachmentData = vmResult.AttachmentDataList[i];

                if (attachmentData.Result != TemporaryAttachmentData.ResultType.Success)
                {
                    // Entries whose temporary copy failed are skipped, and their attachments are
                    // not marked received.
                    continue;
                }

                var attachment = message.Attachment[i];

                var tempAttachmentFile =
                    await LocalStorage.GetFileFromPathAsync(attachmentData.TempAttachmentPath);
                var dstUrl = attachment.Url;
                var dstFile = await LocalStorage.CreateFileAsync(dstUrl);
                // The temporary file is moved onto the newly created destination, replacing it.
                tempAttachmentFile.Move(dstFile.FullPath, NameCollisionOption.ReplaceExisting);
                // Marks the attachment received with its stored size, then updates backup info for
                // the message; both run once per moved attachment.
                await _commonDataStore.UpdateAttachmentReceivedAsync(account, dstUrl, attachment.Size);
                await new DataStore.MImapStore().UpdateBackupInfoByMessageIdAsync(message.MessageId);
            }
        }
    }
}
