/*
 * Read-only view over a data-layer record of one message's send result: account and message ids
 * plus an optional message kind and send error code. Each expression-bodied property reads the
 * wrapped record on every access, and ToSentResultContainer returns that same record.
 */
using Data = BelriVo.Core.Data;

namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// 送信結果を入れておくだよ。
    /// </summary>
    public class LocalSentResultContainer : ISentResultContainer
    {
        /// <summary>
        /// Getter-only, assigned once in the constructor; the properties below all read through it.
        /// </summary>
        private Data.SentResultContainer SentResultContainer { get; }

        /// <summary>
        /// アカウントIDだよ。
        /// </summary>
        public int AccountId => SentResultContainer.AccountId;

        /// <summary>
        /// メッセージIDだよ。
        /// </summary>
        public long MessageId => SentResultContainer.MessageId;

        /// <summary>
        /// メッセージ種別だよ。
        /// </summary>
        public int? MessageKind => SentResultContainer.MessageKind;

        /// <summary>
        /// 送信エラーコードだよ。
        /// </summary>
        public int? SentErrorCode => SentResultContainer.SentErrorCode;

        /// <summary>
        /// コンストラクタだよ。
        /// </summary>
        /// <param name="sentResultContainer">送信結果情報を持つ入れ物だよ。</param>
        public LocalSentResultContainer(Data.SentResultContainer sentResultContainer)
        {
            // Stored without a null check; a null record throws on the first property read.
            SentResultContainer = sentResultContainer;
        }

        /// <summary>
        /// 送信結果情報を持つ入れ物を返すよだよ。
        /// </summary>
        /// <returns>送信結果情報を持つ入れ物だよ。</returns>
        public Data.SentResultContainer ToSentResultContainer()
        {
            // Returns the stored reference itself, not a copy made here.
            return SentResultContainer;
        }
    }
}
