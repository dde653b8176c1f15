/*
 * Decides from the SIM and the saved device information whether mail can be used and which page,
 * if any, to open. GetSimStateAsync reads SIM state, permissions, line number and subscriber ID,
 * compares the last two with the record in CommonDataStore, and returns a DrarinixSimState.
 * CheckSimStateAsync combines that state with whether an address-portable account exists to pick
 * navigation info or a dialog that closes the app. A READY result is cached per instance in
 * IsAlreadySimChecked, so later calls skip all reads. GetSimStateForBackgroundServiceAsync does
 * its own uncached comparison, with a different order of checks and different null handling.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using BelriVo.Core.Common;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Dependency;
using BelriVo.Core.DataStore;
using BelriVo.Core.Droid.Content;
using BelriVo.Core.Logging;
using BelriVo.Core.UI;
using BelriVo.Core.UI.Resources;
using DRARINIX.Common.Account;
using DRARINIX.Extensions;
using DRARINIX.Models;
using DRARINIX.Utility;
using DRARINIX.Common.Droid;
using DRARINIX.Common.Droid.Resources;
using System;
using System.Linq;
using System.Threading.Tasks;
using Unity;

namespace DRARINIX.Common.Droid.Utility
{
    public class DeviceUtil
    {
        private static string LogTag = nameof(DeviceUtil);
        private readonly IContextWrapper _context;
        private readonly IDeviceInformationUtil _deviceInformationUtil;

        /// <summary>
        /// 端末情報のSIM状態がREADYであることを確認済みかを示す。
        /// </summary>
        private bool IsAlreadySimChecked { get; set; }
        /// <summary>
        /// Account store used by every account check in CheckSimStateAsync, settable internally so
        /// another instance can be supplied.
        /// </summary>
        internal BelriVo.Core.AccountManager AccountManager { get; set; } = new BelriVo.Core.AccountManager();

        /// <summary>
        /// Holds the saved line number and subscriber ID that freshly read values are compared
        /// against.
        /// </summary>
        private CommonDataStore _dataStore { get; }

        /// <summary>
        /// Wraps the application context, not the given one, and chains to the constructor that
        /// resolves the device information util from the dependency container and creates a new
        /// data store.
        /// </summary>
        public DeviceUtil(Context context) : this(new BelriVo.Core.Droid.Content.ContextWrapper(context.ApplicationContext))
        {
        }

        internal DeviceUtil(IContextWrapper context) : this(context, DependencyManager.Instance.Container.Resolve<IDeviceInformationUtil>(), new CommonDataStore())
        {
        }

        /// <summary>
        /// Takes every collaborator directly, and both other constructors end here.
        /// </summary>
        internal DeviceUtil(IContextWrapper context, IDeviceInformationUtil deviceInformationUtil, CommonDataStore dataStore)
        {
            _context = context;
            _deviceInformationUtil = deviceInformationUtil;
            _dataStore = dataStore;
        }

        /// <summary>
        /// 「現在のSIM状態」情報を取得してメール送受信に問題ないかチェックする。
        /// すれ違っていると判断した場合はエラーダイアログを表示し、
        /// お客さま情報未登録の場合は除き、画面遷移は抑止する。
        /// </summary>
        /// <param name="app"></param>
        /// <param name="fragmentManager"></param>
        /// <param name="allowProvisioning"></param>
        /// <returns></returns>
        public async Task CheckSimStateAsync(App app, FragmentManager fragmentManager, bool allowProvisioning = false)
        {
            // ページ遷移
            var nextPage = await CheckSimStateAsync(fragmentManager, allowProvisioning);
            // A null result keeps the current page. Otherwise the app argument is cast to the core
            // UI App, which throws for any other type, and its navigation service opens the page.
            if (nextPage != null)
            {
                ((BelriVo.Core.UI.App)app).Navigation.NavigateAsync(nextPage.Value.PagePath, nextPage.Value.Params);
            }
        }

        /// <summary>
        /// 「現在のSIM状態」情報を取得してメール送受信に問題ないかチェックする。
        /// すれ違っていると判断した場合はエラーダイアログを表示し、
        /// 次の画面遷移情報を返却する。nullである場合は画面遷移を抑止する。
        /// </summary>
        /// <param name="fragmentManager"></param>
        /// <param name="allowProvisioning"></param>
        /// <returns></returns>
        public async Task<NavigationInfo?> CheckSimStateAsync(FragmentManager fragmentManager, bool allowProvisioning = false)
        {
            // Stays null unless a case below picks a page, and null tells callers not to navigate.
            NavigationInfo? navigationInfo = null;

            DrarinixSimState simState = await GetSimStateAsync();
            switch (simState)
            {
                // If an address-portable account already exists, nothing happens. Without one,
                // allowProvisioning chooses between the ReProv setting page and a dialog that
                // closes the app.
                case DrarinixSimState.CHANGED_IMSI:
                    {
                        // 機種変更の可能性があります
                        bool isHas = await DrarinixAccountManager.HasAddressPortableAccountAsync(this.AccountManager);
                        if (!isHas)
                        {
                            if (allowProvisioning)
                            {
                                // アドレスポータビリティを伴ったお客さま情報設定ページ（機種変更）
                                navigationInfo = GetAccountSettingPageNavigationInfo(AccountSettingMode.ReProv);
                            }
                            else
                            {
                                // 未セットアップの場合は以下の文言でダイアログを表示し、アプリケーションを終了
                                ShowAppCloseDialog(fragmentManager, AppResources.SetupNotCompletedErrorDialogText);
                            }
                        }

                        break;
                    }
                // Handled like CHANGED_IMSI, except that provisioning opens the setting page in
                // Auto mode.
                case DrarinixSimState.CHANGED_NUMBER:
                    {
                        // 番号変更、もしくは番号転入の可能性があります
                        bool isHas = await DrarinixAccountManager.HasAddressPortableAccountAsync(this.AccountManager);
                        if (!isHas)
                        {
                            if (allowProvisioning)
                            {
                                // アドレスポータビリティを伴ったお客さま情報設定ページ（新規契約）
                                navigationInfo = GetAccountSettingPageNavigationInfo(AccountSettingMode.Auto);
                            }
                            else
                            {
                                // 未セットアップの場合は以下の文言でダイアログを表示し、アプリケーションを終了
                                ShowAppCloseDialog(fragmentManager, AppResources.SetupNotCompletedErrorDialogText);
                            }
                        }

                        break;
                    }
                // Here allowProvisioning is ignored and no dialog is shown, and a missing account
                // always leads to the confirmation page.
                case DrarinixSimState.ABSENT:
                    // SIMがない場合はアドレスポータビリティアカウントを持っているか判定
                    bool isExistAccount = await DrarinixAccountManager.HasAddressPortableAccountAsync(this.AccountManager);
                    if (!isExistAccount)
                    {
                        // アドレスポータビリティ画面に遷移
                        navigationInfo = new NavigationInfo("/NavigationPage/ConfirmDrarinixAddressPortabilityPage");
                    }

                    break;
                case DrarinixSimState.READY:
                    // お客さま情報設定ページ
                    var accounts = await AccountManager.GetAllAccountAsync();
                    // Navigation happens only when the store holds no accounts at all, and any
                    // account, portable or not, keeps the user on the current page.
                    if (!accounts.Any())
                    {
                        navigationInfo = new NavigationInfo("/NavigationPage/DrarinixAccountSettingPage");
                    }

                    // SIM状態正常
                    break;
                // Both states return null, so neither navigation nor a dialog follows.
                case DrarinixSimState.DENIED_PERMISSION:
                case DrarinixSimState.UNKNOWN:
                    // スルー
                    break;
            }

            return navigationInfo;
        }

        internal virtual async Task<DrarinixSimState> GetSimStateAsync()
        {
            // Once READY has been returned, this instance skips every later check, permissions and
            // SIM presence included, because nothing in the class clears the flag.
            if (IsAlreadySimChecked)
            {
                return DrarinixSimState.READY;
            }

            // Checks run in this order: SIM absent, SIM not ready, permission, then identifiers,
            // and the first match decides the result.
            var simState = _deviceInformationUtil.SimState;
            if (simState == SimState.Absent)
            { 
                return DrarinixSimState.ABSENT;
            }
            if (simState != SimState.Ready)
            {
                return DrarinixSimState.UNKNOWN;
            }

            // SIM情報が取得可能な権限がない場合は、DENIED_PERMISSIONを返却する。
            if (IsPermissionDenied())
            {
                // パーミッションが許可されていない場合
                return DrarinixSimState.DENIED_PERMISSION;
            }

            // A security exception leaves the value null, and the empty check below turns that
            // into UNKNOWN, as it does an empty string.
            string? line1Number = null;
            try
            {
                line1Number = _deviceInformationUtil.GetLine1Number();
            }
            catch (System.Security.SecurityException e) {
            }

            string? subscriberId = null;
            try
            {
                subscriberId = _deviceInformationUtil.GetSubscriberId();
            }
            catch (System.Security.SecurityException e)
            {
            }

            // 端末から取得した情報がnullまたは空文字の場合は、UNKNOWNを返却する。
            if (string.IsNullOrEmpty(line1Number) || string.IsNullOrEmpty(subscriberId))
            {
                return DrarinixSimState.UNKNOWN;
            }

            // 本体アプリで色々動いて、保存するべきは保存している場合の処理
            var deviceInformation = await _dataStore.GetDeviceInformationAsync();

            // nullは様々なパターンがありえるが（アカウント情報は存在するがDB情報は存在しない等）、アカウント情報取得時に番号を設定しているはずなので、端末情報取得系は取れていることを前提とする。
            if (deviceInformation?.SubscriberId == null)
            {
                // With no saved subscriber ID, only a saved number can show a change. A saved 111
                // and a read 222 give CHANGED_NUMBER, while a missing record or missing saved
                // number passes as READY.
                if (deviceInformation?.Line1Number != null && line1Number != deviceInformation.Line1Number)
                {
                    return DrarinixSimState.CHANGED_NUMBER;
                }
                // Only a READY result is cached for later calls.
                this.IsAlreadySimChecked = true;
                return DrarinixSimState.READY;
            }
            else
            {
                // 保存されている情報と取得される情報を比較する

                // 番号が保存されている情報と異なる場合の処理
                if (line1Number != deviceInformation.Line1Number)
                {
                    // The number is compared first, so when both values differ the result is
                    // CHANGED_NUMBER, not CHANGED_IMSI.
                    return DrarinixSimState.CHANGED_NUMBER;
                }

                // 番号はあってて端末識別番号が違う場合の処理
                if (subscriberId != deviceInformation.SubscriberId)
                {
                    return DrarinixSimState.CHANGED_IMSI;
                }

                // Both values match the record, so READY is cached as in the branch above.
                this.IsAlreadySimChecked = true;
                return DrarinixSimState.READY;
            }
        }

        /// <summary>
        /// Goes through the cached path, so after one READY this stays true without reading the SIM
        /// again.
        /// </summary>
        internal virtual async Task<bool> CanSendSimAsync()
        {
            DrarinixSimState simState = await GetSimStateAsync();
            return simState == DrarinixSimState.READY;
        }

        /// <summary>
        /// Virtual, so a subclass can change how the closing dialog is shown.
        /// </summary>
        internal virtual void ShowAppCloseDialog(FragmentManager fragmentManager, string message)
        {
            AppCloseDialogFragment.ShowMessageDialog(fragmentManager, message);
        }

        /// <summary>
        /// The mode is carried in the navigation parameters to the setting page, and Auto is used
        /// when none is given.
        /// </summary>
        internal virtual NavigationInfo GetAccountSettingPageNavigationInfo(AccountSettingMode mode = AccountSettingMode.Auto)
        {
            var pageParam = new Prism.Navigation.NavigationParameters().SetAccountSettingMode(mode);
            return new NavigationInfo("/NavigationPage/DrarinixAccountSettingPage", pageParam);
        }

        private bool IsPermissionDenied()
        {
            // Either permission denied counts as denied, so the SIM reads run only with both granted.
            return _context.CheckSelfPermission(Manifest.Permission.ReadPhoneState) == Permission.Denied || 
                _context.CheckSelfPermission(Manifest.Permission.ReadSms) == Permission.Denied;
        }


        /// <summary>
        /// 機種変更を考慮したSIM状態を返却する
        /// </summary>
        /// <returns></returns>
        public async Task<DrarinixSimState> GetSimStateForBackgroundServiceAsync()
        {
            // Unlike GetSimStateAsync, permission is checked first, so a missing permission
            // outranks an absent SIM, and no result is cached here.
            if (IsPermissionDenied())
            {
                return DrarinixSimState.DENIED_PERMISSION;
            }

            if (_deviceInformationUtil.SimState == SimState.Absent)
            {
                return DrarinixSimState.ABSENT;
            }

            if (_deviceInformationUtil.SimState != SimState.Ready)
            {
                return DrarinixSimState.UNKNOWN;
            }

            // 本体アプリで色々動いて、保存するべきは保存している場合の処理
            var deviceInformation = await _dataStore.GetDeviceInformationAsync();

            // nullは様々なパターンがありえるが（アカウント情報は存在するがDB情報は存在しない等）、アカウント情報取得時に番号を設定しているはずなので、端末情報取得系は取れていることを前提とする。
            if (deviceInformation == null)
            {
                // With no saved record this reports READY without reading the identifiers.
                return DrarinixSimState.READY;
            }
            else
            {
                // 保存されている情報と取得される情報を比較する
                bool isImsiChanged = !string.IsNullOrEmpty(deviceInformation.SubscriberId) && !deviceInformation.SubscriberId.Equals(_deviceInformationUtil.GetSubscriberId());
                // 番号が保存されている情報と異なる場合の処理
                bool isNumberChanged = !string.IsNullOrEmpty(deviceInformation.Line1Number) && !deviceInformation.Line1Number.Equals(_deviceInformationUtil.GetLine1Number());
                // A change counts only if the saved value is non-empty and differs from the fresh
                // read. So an empty saved value never reports a change, while a null fresh read
                // against a saved value does. The number wins over the subscriber ID when both
                // differ.
                if (isNumberChanged)
                {
                    return DrarinixSimState.CHANGED_NUMBER;
                }

                // 番号はあってて端末識別番号が違う場合の処理
                if (isImsiChanged)
                {
                    return DrarinixSimState.CHANGED_IMSI;
                }

                return DrarinixSimState.READY;
            }
        }
    }
}
