/*
 * Wraps a data-layer flags record keyed by account, message and folder id, and exposes its flag,
 * status and read values read-only. Flag, Status and Read are nullable and pass through whatever
 * the record holds, null included, without applying any default. ToFlagsContainer returns the same
 * record so it can go back to the data layer.
 */
using Data = BelriVo.Core.Data;

namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// フラグ情報入れ物。
    /// </summary>
    public class LocalFlagsContainer : IFlagsContainer
    {
        /// <summary>
        /// Getter-only auto property, assigned once in the constructor.
        /// </summary>
        private Data.FlagsContainer _flagsContainer { get; }

        /// <summary>
        /// アカウントID。
        /// </summary>
        public int AccountId
        {
            get
            {
                return _flagsContainer.AccountId;
            }
        }

        /// <summary>
        /// メッセージID。
        /// </summary>
        public long MessageId
        {
            get
            {
                return _flagsContainer.MessageId;
            }
        }

        /// <summary>
        /// フォルダID。
        /// </summary>
        public long FolderId
        {
            get
            {
                return _flagsContainer.FolderId;
            }
        }

        /// <summary>
        /// フラグ。
        /// </summary>
        public bool? Flag
        {
            get
            {
                // Null is returned as is; nothing here turns it into false.
                return _flagsContainer.Flag;
            }
        }

        /// <summary>
        /// ステータス。
        /// </summary>
        public int? Status
        {
            get
            {
                // Kept as a raw int? rather than converted to an enum, unlike LocalMessage.Status.
                return _flagsContainer.Status;
            }
        }

        /// <summary>
        /// 既読フラグ。
        /// </summary>
        public bool? Read
        {
            get
            {
                // Null passes through unchanged, so callers must treat null separately from false.
                return _flagsContainer.Read;
            }
        }

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="flagsContainer">フラグ情報入れ物。</param>
        public LocalFlagsContainer(Data.FlagsContainer flagsContainer)
        {
            // No null check; a null record throws on the first property read.
            _flagsContainer = flagsContainer;
        }

        /// <summary>
        /// フラグ情報入れ物だよを返すよ。
        /// </summary>
        /// <returns>フラグ情報入れ物だよ。</returns>
        public Data.FlagsContainer ToFlagsContainer()
        {
            // Returns the stored reference itself.
            return _flagsContainer;
        }
    }
}
