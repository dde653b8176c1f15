/*
 * Per-device form of the update notification response: status, version, request time with its
 * unit, and a list of notification objects, convertible into the IUpdateInformation model.
 */
using BelriVo.Core.Common.DataStore;
using System.Collections.Generic;

namespace BelriVo.Core.Common.UpdateNotification.ResponseModels
{
    public interface IResponseJsonInformationForEachDeviceObject : IResponseJsonObject
    {
        /// <summary>
        /// レスポンスのステータスを取得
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
        IList<IResponseJsonNotificationObject> ListNotifications { get; }

        /// <summary>
        /// IUpdateInformation exposes the same status, version, time and unit fields, and holds its
        /// notifications as IUpdateInfoNotification.
        /// </summary>
        IUpdateInformation ToUpdateInformation();
    }
}
