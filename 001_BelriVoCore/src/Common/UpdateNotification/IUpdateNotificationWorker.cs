/*
 * Contract for the worker that runs update notification checks. InitializeAsync is the setup step.
 * Each of the three request methods takes a CancellationToken so that a request can be abandoned
 * partway. RequestInfomationsAsync and RequestInfomationAsync return result wrappers, while
 * RequestInfomationForEachDeviceAsync returns an IUpdateInformation built from the per-device
 * response.
 */
using BelriVo.Core.Common.DataStore;
using System.Threading;
using System.Threading.Tasks;

namespace BelriVo.Core.Common.UpdateNotification
{
    public interface IUpdateNotificationWorker
    {
        /// <summary>
        /// アップデート共通通知の初期処理
        /// </summary>
        Task InitializeAsync();

        /// <summary>
        /// アップデート共通通知のリクエスト処理(残存判定版)
        /// </summary>
        /// <param name="cancellationToken">リクエストの途中でCancelUpdateNotification()が呼ばれるたときに使用する</param>
        /// <returns>アップデート共通通知のリクエスト結果</returns>
        Task<RequestInformationsResult> RequestInfomationsAsync(CancellationToken cancellationToken);

        /// <summary>
        /// アップデート共通通知のリクエスト処理(残存判定版)
        /// </summary>
        /// <param name="cancellationToken">リクエストの途中でCancelUpdateNotification()が呼ばれるたときに使用する</param>
        /// <returns>アップデート共通通知のリクエスト結果</returns>
        Task<RequestInformationResult> RequestInfomationAsync(CancellationToken cancellationToken);

        /// <summary>
        /// アップデート共通通知のリクエスト処理(デバイス毎版)
        /// </summary>
        /// <param name="cancellationToken">リクエストの途中でCancelUpdateNotification()が呼ばれるたときに使用する</param>
        /// <returns>アップデート共通通知のリクエスト結果</returns>
        Task<IUpdateInformation> RequestInfomationForEachDeviceAsync(CancellationToken cancellationToken);
    }
}
