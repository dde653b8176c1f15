using BelriVo.Core.Data;

namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// Send outcome for one message; null fields are left unchanged.
    /// </summary>
    public interface ISentResultContainer
    {
        /// <summary>
        /// アカウントId
        /// </summary>
        int AccountId { get; }

        /// <summary>
        /// メールId
        /// </summary>
        long MessageId { get; }

        /// <summary>
        /// メッセージ種別
        /// </summary>
        int? MessageKind { get; }

        /// <summary>
        /// 送信エラーコード
        /// </summary>
        int? SentErrorCode { get; }

        /// <summary>
        /// Container to Data
        /// </summary>
        SentResultContainer ToSentResultContainer();
    }
}
