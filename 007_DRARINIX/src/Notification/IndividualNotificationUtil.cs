/*
 * Extension methods that enforce the limit of 30 notification settings per service and show a
 * warning when that limit is reached.
 */
using DRARINIX.Resources;
using Prism.Services;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace DRARINIX.Notification
{
    public static class IndividualNotificationUtil
    {
        internal static readonly int RegistrationUpperLimit = 30;

        /// <summary>
        /// サービスが持つユーザー設定の個数が登録上限に達したか判定する
        /// </summary>
        /// <remarks>
        /// すでに登録しているアドレスの場合は上限を超えても登録可能
        /// </remarks>
        /// <param name="service">個別の通知サービス</param>
        /// <param name="address">判定するアドレス. 指定しない場合はアドレスに関係なく, 設定数のみで判定する.</param>
        /// <returns>可能ならtrue, 不可能ならfalse</returns>
        public static async Task<bool> CanRegisterAddressAsync(this IIndividualNotificationService service, string address = null)
        {
            var notifications = await service.GetAllSettingsAsync();

            // With 29 settings any address can be added; with 30, only an address that is already
            // present passes.
            if (notifications.Count < RegistrationUpperLimit)
            {
                return true;
            }

            if (address != null)
            {
                // Addresses match ignoring case, so an existing "User@x" lets "user@x" register
                // again at the limit.
                if (notifications.Any(it => string.Equals(it.Address, address, StringComparison.OrdinalIgnoreCase)))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// ユーザー設定数の登録上限警告ダイアログを表示する
        /// </summary>
        /// <param name="service">個別の通知サービス</param>
        /// <param name="pageDialogService">ページダイアログサービス</param>
        public static async Task ShowRegistrationLimitDialogAsync(this IIndividualNotificationService service, IPageDialogService pageDialogService)
        {
            var message = DrarinixResources.IndividualNotificationRegistrationUpperLimitMessage;
            // The alert has no title and a single OK button taken from the core resources.
            await pageDialogService.DisplayAlertAsync(null, message, BelriVo.Core.UI.Resources.AppResources.OK);
        }
    }
}
