using BelriVo.Core.Data;

namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// 自動リトライ情報
    /// </summary>
    public interface IAutoReSendInfo
    {
        /// <summary>
        /// メッセージ ID
        /// </summary>
        long MessageId { get; }

        /// <summary>
        /// 登録時間
        /// </summary>
        long RegisteredTime { get; }

        /// <summary>
        /// リトライ回数
        /// </summary>
        int RetryCount { get; }

        /// <summary>
        /// ジョブID
        /// </summary>
        int JobId { get; }

        /// <summary>
        /// 送信タイプ
        /// </summary>
        SendType SendType { get; }

        /// <summary>
        /// シーケンス番号
        /// </summary>
        string SequenceNumber { get; }

        /// <summary>
        /// DataStore保存用の自動リトライ情報データ作成
        /// </summary>
        AutoReSendInfoData ToAutoReSendInfoData();
    }
}
