using System.Collections.Generic;
using BelriVo.Core.Data.Models.Data;

namespace BelriVo.Core.Common.DataStore
{
    /// <summary>
    /// Response data for the per-device update notice request. Status is rounded to 300 when the
    /// server answers 302, so callers should compare against 300, not 302.
    /// </summary>
    public interface IUpdateInformation
    {
        /// <summary>
        /// レスポンスのステータスを取得
        /// ※302が返ってくる時は独自に300へ丸める
        /// </summary>
        int Status { get; }

        /// <summary>
        /// レスポンスのバージョンを取得
        /// </summary>
        int ResponseVersion { get; }

        /// <summary>
        /// リクエスト日時を取得
        /// </summary>
        int Time { get; }

        /// <summary>
        /// リクエスト日時の単位を取得
        /// </summary>
        string Unit { get; }

        /// <summary>
        /// DeviceごとのResultオブジェクトのリストを取得
        /// </summary>
        List<IUpdateInfoNotification> Notifications { get; }

        /// <summary>
        /// リクエスト日時をMillisecond単位で取得
        /// </summary>
        /// <returns>リクエスト日時(Millisecond)</returns>
        long GetTimeInMilliseconds();

        /// <summary>
        /// DataStore保存用のIUpdateInformationデータ作成
        /// </summary>
        UpdateInformationData ToUpdateInformationData();
    }
}
