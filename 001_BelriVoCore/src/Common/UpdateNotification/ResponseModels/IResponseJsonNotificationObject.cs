using BelriVo.Core.Common.DataStore;

namespace BelriVo.Core.Common.UpdateNotification.ResponseModels
{
    /// <summary>
    /// One notice entry from the response. Severity holds the numeric value of
    /// UpdateInfoNotificationSeverityType: 1, 2, 3 or 5, with no 4.
    /// </summary>
    public interface IResponseJsonNotificationObject : IResponseJsonObject
    {
        /// <summary>
        /// Update notification IDを取得
        /// </summary>
        int Id { get; }

        /// <summary>
        /// VersionCode情報を取得
        /// </summary>
        int VersionCode { get; }

        /// <summary>
        /// 通知タイプを取得
        /// </summary>
        int Severity { get; }

        /// <summary>
        /// メッセージ情報(日本語)を取得
        /// </summary>
        string Messagejp { get; }

        /// <summary>
        /// メッセージ情報(日本語以外)を取得
        /// </summary>
        string Messageen { get; }

        /// <summary>
        /// URI情報を取得
        /// </summary>
        string Url { get; }

        /// <summary>
        /// 有効期限を取得
        /// </summary>
        string Expires { get; }

        /// <summary>
        /// 継続して、通知が必要かを取得
        /// </summary>
        bool KeepNotifying { get; }

        /// <summary>
        /// Converts this entry to the app model.
        /// </summary>
        IUpdateInfoNotification ToUpdateInfoNotification();
    }
}
