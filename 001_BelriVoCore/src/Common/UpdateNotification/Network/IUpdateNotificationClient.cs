/*
 * Network contract for update notification. InitializeAsync receives the CommonDataStore as the
 * setup step, and two cancellable requests return the parsed response, either as an information
 * object or in its per-device form.
 */
using BelriVo.Core.Common.UpdateNotification.ResponseModels;
using System.Threading;
using System.Threading.Tasks;
using BelriVo.Core.DataStore;

namespace BelriVo.Core.Common.UpdateNotification.Network
{
    public interface IUpdateNotificationClient
    {
        /// <summary>
        /// アップデート共通通知に関する処理の初期処理
        /// </summary>
        Task InitializeAsync(CommonDataStore commonDataStore);

        /// <summary>
        /// アップデート共通通知のレスポンスからInformationオブジェクトを取得
        /// </summary>
        Task<IResponseJsonInformationObject> RequestInfomationAsync(CancellationToken cancellationToken);

        /// <summary>
        /// アップデート共通通知のレスポンスからInformationオブジェクトを取得(デバイス毎対応版)
        /// </summary>
        Task<IResponseJsonInformationForEachDeviceObject> RequestInfomationForEachDeviceAsync(CancellationToken cancellationToken);
    }
}
