/*
 * Sets up two account kinds, IMAP and MImap, and holds small data types used by the core. Each
 * account behavior passes its own settings and sent-mail input check behaviors to AccountBehavior,
 * along with a shared message behavior and reserved folder name checker. The settings behavior's
 * InitializeAccountAsync builds the account's first folders with CommonDataStore and saves them in
 * one CreateFolderAsync call. IMailerCoreHolder supplies an IMailerCore, and ByteBuffer keeps a
 * reusable byte array for stream reads.
 */
using BelriVo.Core.DataStore;
using DRARINIX.Common.Behavior;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Unity;

namespace BelriVo.Core
{
    /// <summary>
    /// Uses the IMAP settings and sent-mail input check behaviors; the caller supplies the sync
    /// action behavior.
    /// </summary>
    internal class DrarinixImapAccountBehavior : AccountBehavior
    {
        internal DrarinixImapAccountBehavior(Common.Behavior.ProtocolSyncActionBehavior.IProtocolSyncActionBehavior syncActionBehavior)
            : base(
                new DrarinixImapSettingsBehavior(),
                new DrarinixImapSentMailInputCheckBehavior(),
                new DrarinixMessageBehavior(),
                syncActionBehavior,
                new DrarinixReservedFolderNameChecker())
        {
        }
    }

    /// <summary>
    /// Differs from the IMAP account behavior only in its settings and sent-mail input check
    /// behaviors.
    /// </summary>
    internal class DrarinixMImapAccountBehavior : AccountBehavior
    {
        internal DrarinixMImapAccountBehavior(Common.Behavior.ProtocolSyncActionBehavior.IProtocolSyncActionBehavior syncActionBehavior)
            : base(
                new DrarinixMImapSettingsBehavior(),
                new DrarinixMImapSentMailInputCheckBehavior(),
                new DrarinixMessageBehavior(),
                syncActionBehavior,
                new DrarinixReservedFolderNameChecker())
        {
        }
    }

    internal class DrarinixImapSettingsBehavior : ISettingsBehavior
    {
        /// <summary>
        /// Creates only the LOCALBOX folder; a null account throws before any data store is made.
        /// </summary>
        async Task<IList<IFolder>> ISettingsBehavior.InitializeAccountAsync(IAccount account)
        {
            if (account == null)
            {
                throw new ArgumentNullException();
            }
            CommonDataStore dataStore = new CommonDataStore();

            // ローカルボックス作成
            // 新受および送信失敗箱は作らない
            IFolder localBoxFolder = dataStore.GetFolderBuilder(account)
                .FolderName("LOCALBOX")
                .FolderType(FolderType.LocalBox)
                .Build();

            return await dataStore.CreateFolderAsync(account, new IFolder[]
            {
                localBoxFolder
            });
        }
    }

    internal class DrarinixMImapSettingsBehavior : ISettingsBehavior
    {
        /// <summary>
        /// Saves six folders, LOCALBOX among them, in one CreateFolderAsync call, where the IMAP
        /// variant creates LOCALBOX alone.
        /// </summary>
        async Task<IList<IFolder>> ISettingsBehavior.InitializeAccountAsync(IAccount account)
        {
            if (account == null)
            {
                throw new ArgumentNullException();
            }
            CommonDataStore dataStore = new CommonDataStore();

            // ローカルボックス作成
            // 新受および送信失敗箱は作らない
            IFolder localBoxFolder = dataStore.GetFolderBuilder(account)
                .FolderName("LOCALBOX")
                .FolderType(FolderType.LocalBox)
                .Build();
            IFolder inboxFolder = dataStore.GetFolderBuilder(account)
                .FolderName("INBOX")
                .FolderType(FolderType.InBox)
                .Build();
            IFolder sentFolder = dataStore.GetFolderBuilder(account)
                .FolderName("SENT")
                .FolderType(FolderType.Sent)
                .Build();
            IFolder trashFolder = dataStore.GetFolderBuilder(account)
                .FolderName("TRASH")
                .FolderType(FolderType.Trash)
                .Build();
            IFolder draftsFolder = dataStore.GetFolderBuilder(account)
                .FolderName("DRAFTS")
                .FolderType(FolderType.Drafts)
                .Build();
            IFolder oldDaysFolder = dataStore.GetFolderBuilder(account)
                .FolderName("＃ 90日以前の受信メール")
                .FolderType(FolderType.OldDays)
                .Build();
            
            return await dataStore.CreateFolderAsync(account, new IFolder[]
            {
                inboxFolder,
                sentFolder,
                trashFolder,
                draftsFolder,
                oldDaysFolder,
                localBoxFolder,
            });
        }
    }

    public class IMailerCoreHolder
    {
        private static IMailerCore Instance = null;

        public static IMailerCore GetInstance()
        {
            // Instance stays null until SetInstance is called, and the resolved object is not
            // stored, so each call made before then resolves from the container again.
            if (Instance == null)
            {
                return Dependency.DependencyManager.Instance.Container.Resolve<IMailerCore>();
            }
            return Instance;
        }
        private IMailerCoreHolder()
        {
        }

        /// <summary>
        /// Every later GetInstance call returns this value; passing null brings back the container
        /// fallback.
        /// </summary>
        internal static void SetInstance(IMailerCore instance)
        {
            Instance = instance;
        }
    }

    public class VMessageResult
    {
        public int NextPosition { get; set; }
        public IMessage Message { get; set; }
        /// <summary>
        /// Starts as an empty list, so readers get no null unless a caller assigns one.
        /// </summary>
        public IList<TemporaryAttachmentData> AttachmentDataList { get; set; } = new List<TemporaryAttachmentData>();
    }

    public class TemporaryAttachmentData
    {
        public enum ResultType
        {
            Success,
            Failure
        }

        public TemporaryAttachmentData()
        {
            // Each entry counts as a failure until a caller sets Success.
            Result = ResultType.Failure;
        }

        public ResultType Result { get; set; }
        public string TempAttachmentPath { get; set; }
    }

    public class ByteBuffer
    {
        public byte[] Array { get; private set; }
        public int Length { get; private set; }
        public int Size => Array.Length;

        public ByteBuffer(int initCapacity)
        {
            Array = new byte[initCapacity];
        }

        /// <summary>
        /// Allocates a new array without copying when the request exceeds capacity. ReadFrom can
        /// drop the old contents because it overwrites from index 0. For example, with capacity
        /// 1024 a request of 4096 gives a 4096-byte array, while a request of 512 keeps the
        /// 1024-byte one.
        /// </summary>
        private void EnsureLength(int length)
        {
            if (length > Array.Length)
            {
                Array = new byte[length];
            }
        }

        /// <summary>
        /// Length becomes the count Stream.Read returned, which may be less than requested and is 0
        /// at end of stream. Bytes past Length are left over from earlier reads.
        /// </summary>
        public int ReadFrom(Stream stream, int length)
        {
            EnsureLength(length);
            int len = stream.Read(Array, 0, length);
            Length = len;
            return len;
        }
    }
}
