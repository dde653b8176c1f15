/*
 * Drives MIMAP provisioning from a transparent activity. The static Start methods launch it with
 * one of five accepted actions. OnCreate rejects any other action, and OnResume requires the
 * phone-state permission and a line number. LaunchProvLib then starts MailProviProxy with device
 * identifiers, after first writing the existing account's credentials for the other and one-touch
 * actions. The next OnResume sees isProvLibLaunched, finishes, and creates or updates the account
 * from the provisioning result. Each outcome is reported through
 * IMimapSettingService.NotifyResult, and the flag survives activity recreation through the saved
 * instance state.
 */
using Android.Content;
using Android.OS;
using AndroidX.Core.Content;
using BelriVo.Core;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Dependency;
using DRARINIX.Provisioning;
using System;
using System.Threading.Tasks;
using Unity;

namespace DRARINIX.Common.Droid.Provisioning
{
    [global::Android.App.ActivityAttribute(Exported = false,
        Theme = "@style/TransparentTheme")]
    public class MimapSettingActivity : global::Android.App.Activity
    {
        /// <summary>
        /// Because this is a compile-time true, CreateNextIntent always sends the release server
        /// type and never reaches the develop branch.
        /// </summary>
        const bool USE_PRODUCTION_SERVER = true;

        /// <summary>
        /// Set once the provisioning activity has been started; it switches OnResume from launching
        /// to collecting the result.
        /// </summary>
        bool isProvLibLaunched = false;

        IMimapSettingService mimapSettingService = null;

        IDeviceInformationUtil _deviceInformationUtil = null;


        protected override void OnCreate (Bundle savedInstanceState)
        {
            base.OnCreate (savedInstanceState);

            // ディペンデンシー情報を取得
            mimapSettingService
                = DependencyManager.Instance.Container.Resolve<IMimapSettingService> ();
            // Both services are resolved before the intent check, because the rejection path below
            // already needs mimapSettingService.
            _deviceInformationUtil
                = DependencyManager.Instance.Container.Resolve<IDeviceInformationUtil> ();

            // 起動元が不正な場合は終了する
            if (!IsValidIntent (Intent))
            {
                // 設定失敗のため、失敗を通知
                mimapSettingService.NotifyResult(MimapSettingEventType.Canceled, null);
                // Finish does not stop OnCreate, so the return is needed to skip restoring the
                // saved state.
                Finish ();
                return;
            }

            // プロビジョニング起動済みかどうかを復元する
            if (savedInstanceState != null)
            {
                // After recreation the restored flag sends OnResume to the result path, so
                // provisioning is not launched a second time.
                isProvLibLaunched = savedInstanceState.GetBoolean(IsProvLibLaunchedKey, false);
            }
        }

        protected override void OnSaveInstanceState (Bundle outState)
        {
            base.OnSaveInstanceState (outState);
            ((BaseBundle)outState).PutBoolean (IsProvLibLaunchedKey, isProvLibLaunched);
        }

        async protected override void OnResume ()
        {
            base.OnResume ();

            // プロビジョニングから戻ってきた場合
            if (isProvLibLaunched)
            {
                // プロビジョニングは子プロセスでアクティビティを起動して操作しているためここで終了させる。
                Finish();
                // Finish has already been requested, and the account work and result notification
                // finish afterwards in the awaited call.
                await CreateOrUpdateMimapAccountAsync();
                return;
            }

            // The permission is checked first because reading the line number in IsUimInserted
            // needs READ_PHONE_STATE.
            if (ContextCompat.CheckSelfPermission(this, global::Android.Manifest.Permission.ReadPhoneState) != global::Android.Content.PM.Permission.Granted)
            {
                // 電話権限の許可がない場合は失敗
                mimapSettingService.NotifyResult(MimapSettingEventType.PermissionDenial, null);
                Finish();
                return;
            }

            // SIM未挿入は処理終了
            if (!IsUimInserted ())
            {
                mimapSettingService.NotifyResult(MimapSettingEventType.NoUim, null);
                Finish ();
                return;
            }

            // LaunchProvLib is async void and is not awaited, so OnResume returns before the
            // provisioning activity is started.
            LaunchProvLib (Intent);
        }

        /// <summary>
        /// プロビジョニング後にMimapのアカウントを生成・更新する
        /// </summary>
        /// <returns></returns>
        async Task CreateOrUpdateMimapAccountAsync()
        {
            // A null account from the helper means provisioning did not reach the done state; it
            // is reported below as Canceled.
            var provisioningAccount = await MimapSettingHelper.CreateOrUpdateMimapAccountAsync(ContentResolver);
            MailFilterSettingCompletedNotify(provisioningAccount);
        }

        private void MailFilterSettingCompletedNotify(IAccount account)
        {
            if (account != null)
            {
                // プロビジョニング成功
                mimapSettingService.NotifyResult(MimapSettingEventType.Finished, account);
                return;
            }

            // プロビジョニングが失敗対応
            mimapSettingService.NotifyResult(MimapSettingEventType.Canceled, null);
        }

        /// <summary>
        /// MIMAPアカウントを作成する
        /// </summary>
        /// <returns>無し</returns>
        async private Task InsertMimapAccountAsync()
        {
            // Writes the existing POP account's user ID and password to the provisioning provider;
            // nothing happens if there is no such account.
            await MimapSettingHelper.InsertMimapAccountAsync(ContentResolver);
        }

        /// <summary>
        /// 起動元アプリの使用チェック
        /// </summary>
        /// <param name="intent">起動元からのIntent</param>
        /// <returns>有効なアクションの場合true</returns>
        bool IsValidIntent (Intent intent)
        {
            // A null action is rejected, and the switch accepts exactly the five action constants;
            // every other string returns false.
            var action = intent.Action;
            if (action == null)
            {
                return false;
            }

            switch (intent.Action) {
            case ActionProvSetting:
            case ActionReprovConfirm:
            case ActionOtherSetting:
            case ActionOnetouchSetting:
            case ActionReprovSetting:
                return true;
            default:
                return false;
            }
        }

        /// <summary>
        /// SIMがセット済みかどうかチェック
        /// </summary>
        /// <returns>
        ///   SIM挿入チェック結果
        /// </returns>
        bool IsUimInserted ()
        {
            // An empty or null line number counts as no SIM inserted.
            var line1Number = _deviceInformationUtil.GetLine1Number ();
            if (string.IsNullOrEmpty (line1Number))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        ///プロビジョニングサーバーを起動
        /// </summary>
        /// <param name="intent">
        ///起動元からのIntent
        ///</param>
        async void LaunchProvLib (Intent intent)
        {
            // The other and one-touch flows must give the provisioning library the current
            // credentials before it starts, so this insert is awaited first.
            if (ActionOtherSetting == Intent.Action || ActionOnetouchSetting == Intent.Action)
            {
                //その他ではアクティビティ起動前にMIMAPアカウント作成
                await InsertMimapAccountAsync ();
            }

            //作成した新しいIntentでプロビジョニングを起動する
            StartActivity (CreateNextIntent (intent));
            // The flag is set only after StartActivity, so the resume that happens on return from
            // provisioning takes the result path.
            isProvLibLaunched = true;
        }

        /// <summary>
        ///新しいIntentを作成
        ///@remarks
        ///起動元から引き継いだIntentにデバイス識別情報などを付加した新しいIntentを作成する。
        /// </summary>
        /// <param name="intent">
        ///起動元からのIntent
        ///</param>
        ///<returns>
        ///インテント
        ///</returns>
        Intent CreateNextIntent (Intent intent)
        {
            var nextIntent = new Intent ();
            // The target is MailProviProxy, which relays this intent to the provisioning library
            // in its own process.
            nextIntent.SetClass (this, typeof (MailProviProxy));
            nextIntent.SetAction (intent.Action);
            //ワンタッチ時はリジェクトメールアドレスを引き継ぐ
            if (ActionOnetouchSetting.Equals (intent.Action))
            {
                // The reject address is copied only for the one-touch action and may be null if
                // the starter did not supply one.
                String rejectAddress = intent.GetStringExtra (EmailProvExtraRejectAddress);
                nextIntent.PutExtra (EmailProvExtraRejectAddress, rejectAddress);
            }
            
            // The IMEI, line number (MDN) and IMSI from the device are added for every action.
            nextIntent.PutExtra (EmailProvExtraImei, _deviceInformationUtil.DeviceId);
            nextIntent.PutExtra (EmailProvExtraMdn, _deviceInformationUtil.GetLine1Number ());
            nextIntent.PutExtra (EmailProvExtraImsi, _deviceInformationUtil.GetSubscriberId ());
            if (USE_PRODUCTION_SERVER)
            {
                nextIntent.PutExtra(EmailProvExtraServerType, EmailProvExtraServerTypeValRelease);
            }
                
            else
                nextIntent.PutExtra (EmailProvExtraServerType, EmailProvExtraServerTypeValDevelop);
            return nextIntent;
        }

        #region Const
        /// <summary>
        /// プロビジョニング開始アクション
        /// </summary>
        const string ActionProvSetting = "emailprov.action.PROV_SETTING";
        /// <summary>
        /// reprov_phone開始アクション
        /// </summary>
        const string ActionReprovConfirm = "emailprov.action.REPROV_CONFIRM";
        /// <summary>
        /// やり直し開始アクション
        /// </summary>
        const string ActionOtherSetting = "emailprov.action.OTHER_SETTING";
        /// <summary>
        /// ワンタッチ開始アクション
        /// </summary>
        const string ActionOnetouchSetting = "emailprov.action.ONETOUCH_SETUP";
        /// <summary>
        /// 端末引っ越し完了アクション
        /// </summary>
        const string ActionReprovSetting = "emailprov.action.REPROV_SETTING";

        /// <summary>
        /// Imeiを渡すためのキー
        /// </summary>
        const string EmailProvExtraImei = "emailprov.extra.imei";
        /// <summary>
        /// MDNを渡すためのキー
        /// </summary>
        const string EmailProvExtraMdn = "emailprov.extra.mdn";
        /// <summary>
        /// Imsiを渡すためのキー
        /// </summary>
        const string EmailProvExtraImsi = "emailprov.extra.imsi";

        /// <summary>
        /// リジェクトメールアドレスを渡すためのキー
        /// </summary>
        const string EmailProvExtraRejectAddress = "REJECT_MAIL";

        /// <summary>
        /// サーバータイプを渡すためのキー
        /// </summary>
        const string EmailProvExtraServerType = "emailprov.extra.server_type";

        /// <summary>
        /// サーバータイプ 本番
        /// </summary>
        const int EmailProvExtraServerTypeValRelease = 0;
        /// <summary>
        /// サーバータイプ 開発
        /// </summary>
        const int EmailProvExtraServerTypeValDevelop = 1;

        /// <summary>
        /// Bundle key under which OnSaveInstanceState stores isProvLibLaunched and OnCreate reads
        /// it back.
        /// </summary>
        const string IsProvLibLaunchedKey = "isProvLibLaunched";

        #endregion

        /// <summary>
        /// SettingType.Prov開始アクション
        /// </summary>
        public static void StartProvSetting(global::Android.App.Activity activity)
        {
            // The static starters are called by MimapSettingService_Android with the current
            // foreground activity.
            var intent = new Intent(activity, typeof(MimapSettingActivity));
            intent.SetAction(ActionProvSetting);
            activity.StartActivity(intent);
        }

        /// <summary>
        /// SettingType.Another開始アクション
        /// </summary>
        public static void StartOtherSetting(global::Android.App.Activity activity)
        {
            var intent = new Intent(activity, typeof(MimapSettingActivity));
            intent.SetAction(ActionOtherSetting);
            activity.StartActivity(intent);
        }

        /// <summary>
        /// SettingType.OneTouch開始アクション
        /// </summary>
        /// <param name="activity">親画面のactivity</param>
        /// <param name="address">遷移対象画面に渡したいメールアドレス</param>
        public static void StartOnetouchSetting(global::Android.App.Activity activity, string address)
        {
            var intent = new Intent(activity, typeof(MimapSettingActivity));
            intent.SetAction(ActionOnetouchSetting);
            intent.PutExtra(EmailProvExtraRejectAddress, address);
            activity.StartActivity(intent);
        }
    }
}
