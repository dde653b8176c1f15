/*
 * Collects folder fields into one data-layer folder record bound to an account at construction,
 * and wraps that record in a LocalFolder on Build. Each setter writes one field and returns the
 * builder for chaining. FolderType is stored in its data form through FolderTypeUtil, the reverse
 * of the conversion LocalFolder applies when reading.
 */
using Data = BelriVo.Core.Data;

namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// フォルダを作るよだよ。
    /// </summary>
    public class LocalFolderBuilder : IFolderBuilder
    {
        /// <summary>
        /// Created once per builder; Build wraps this same record, so calling Build twice gives two
        /// folders over one record.
        /// </summary>
        private Data.FolderData Folder { get; } = new Data.FolderData();

        /// <summary>
        /// コンストラクタだよ。
        /// </summary>
        /// <param name="account">アカウントだよ。</param>
        public LocalFolderBuilder(IAccount account)
        {
            // The account id is fixed here and has no setter; a null account throws on this line.
            Folder.AccountId = account.AccountId;
        }

        /// <summary>
        /// フォルダ名だよ。
        /// </summary>
        public IFolderBuilder FolderName(string value)
        {
            Folder.FolderName = value;
            return this;
        }

        /// <summary>
        /// フォルダ種別だよ。
        /// </summary>
        public IFolderBuilder FolderType(FolderType value)
        {
            // Stored in data form; LocalFolder.FolderType turns it back into the enum with
            // FolderTypeUtil.ToFolderType.
            Folder.FolderType = FolderTypeUtil.FromFolderType(value);
            return this;
        }

        /// <summary>
        /// リモートで認識している未読数だよ。
        /// </summary>
        public IFolderBuilder RemoteUnreadCount(int value)
        {
            Folder.RemoteUnreadCount = value;
            return this;
        }

        /// <summary>
        /// フォルダの一意性を保証するのに使用する値だよ。
        /// </summary>
        public IFolderBuilder UidValidity(long value)
        {
            Folder.UidValidity = value;
            return this;
        }

        /// <summary>
        /// グループモードだよ。
        /// </summary>
        public IFolderBuilder IsMailGroupMode(bool value)
        {
            Folder.IsMailGroupMode = value;
            return this;
        }

        /// <summary>
        /// フォルダだよを作るよ。
        /// </summary>
        /// <returns>フォルダだよ。</returns>
        public IFolder Build()
        {
            // No folder id is set anywhere in this builder, so the built folder carries the
            // record's default id.
            return new LocalFolder(Folder);
        }
    }
}
