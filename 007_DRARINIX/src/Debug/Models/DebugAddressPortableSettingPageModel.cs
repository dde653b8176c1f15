/*
 * Lets a debug screen choose, for each of three address-portability URLs (registration, my page
 * and re-provisioning), between a production value, a development value or a custom one. The
 * constructor loads the URLs in effect from the container's IAddressPortability into editable
 * reactive properties and writes each later change back through that service. UpdateSelection
 * derives a selector index per URL, where 0 is production, 1 is development and 2 is anything
 * else. Changing an index assigns the matching preset URL, which then reaches the service through
 * the same write-back subscription. Dispose releases every subscription.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using BelriVo.Core.Dependency;
using Unity;

namespace DRARINIX.Debug.Models
{
    /// <summary>
    /// アドレスポータビリティ設定画面のモデル
    /// </summary>
    public class DebugAddressPortableSettingPageModel : IDebugAddressPortableSettingPageModel
    {
        /// <summary>
        /// 開発サーバの登録用のURL
        /// </summary>
        private const string DevelopmentServerRegistrationUrl = "https://stg-registration.example/email/po/top.html";
        /// <summary>
        /// 開発サーバのマイページのURL
        /// </summary>
        private const string DevelopmentServerMyPageUrl = "https://set.mail.dev.example/po/subscription/signin";
        /// <summary>
        /// 開発サーバの再プロビのURL
        /// </summary>
        private const string DevelopmentServerReProvUrl = "https://set.mail.dev.example/po/subscription/signin";

        /// <summary>
        /// 本番サーバの登録用のURL
        /// </summary>
        public string ProdRegistrationUrl { get; }
        /// <summary>
        /// 本番サーバのマイページのURL
        /// </summary>
        public string ProdMyPageUrl { get; }
        /// <summary>
        /// 本番サーバの再プロビのURL
        /// </summary>
        public string ProdReProvUrl { get; }

        /// <summary>
        /// 開発サーバの登録用のURL
        /// </summary>
        public string DevRegistrationUrl { get; }
        /// <summary>
        /// 開発サーバのマイページのURL
        /// </summary>
        public string DevMyPageUrl { get; }
        /// <summary>
        /// 開発サーバの再プロビのURL
        /// </summary>
        public string DevReProvUrl { get; }

        /// <summary>
        /// 登録用のURL
        /// </summary>
        public ReactiveProperty<string> RegistrationUrl { get; } = new ReactiveProperty<string>();
        /// <summary>
        /// マイページのURL
        /// </summary>
        public ReactiveProperty<string> MyPageUrl { get; } = new ReactiveProperty<string>();
        /// <summary>
        /// 再プロビのURL
        /// </summary>
        public ReactiveProperty<string> ReProvUrl { get; } = new ReactiveProperty<string>();

        /// <summary>
        /// 登録のURL上アイテム
        /// </summary>
        public ReactiveProperty<int> RegistrationUrlSelectedIndex { get; } = new ReactiveProperty<int>();
        /// <summary>
        /// マイページのURL上アイテム
        /// </summary>
        public ReactiveProperty<int> MyPageUrlSelectedIndex { get; } = new ReactiveProperty<int>();
        /// <summary>
        /// 再プロビのURL上アイテム
        /// </summary>
        public ReactiveProperty<int> ReProvUrlSelectedIndex { get; } = new ReactiveProperty<int>();

        /// <summary>
        /// 廃棄済？
        /// </summary>
        private bool _disposed = false;

        /// <summary>
        /// CollectionDisposable.
        /// </summary>
        /// <value>The disposable.</value>
        private readonly CompositeDisposable _disposable = new CompositeDisposable();


        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public DebugAddressPortableSettingPageModel()
        {
            // Production URLs come from a freshly built AddressPortabilitySetting and development
            // URLs from the constants above; these six values are only read later, by
            // UpdateSelection and the index handlers.
            var productionSetting = new DRARINIX.Settings.AddressPortabilitySetting();
            (ProdRegistrationUrl, ProdMyPageUrl, ProdReProvUrl) = (productionSetting.RegistrationUrl, productionSetting.MyPageUrl, productionSetting.ReProvUrl);
            (DevRegistrationUrl, DevMyPageUrl, DevReProvUrl) = (DevelopmentServerRegistrationUrl, DevelopmentServerMyPageUrl, DevelopmentServerReProvUrl);

            // The resolved IAddressPortability holds the URLs currently in effect, and each
            // editable URL property below mirrors one of them in both directions.
            var debugIgnoreCertVerifySetting = DependencyManager.Instance.Container.Resolve<DRARINIX.Common.Protocol.Imap4.IAddressPortability>();

            // The value is seeded before its subscription exists, so loading the current URL does
            // not call SetRegistrationUrl back; from then on, every change is written through,
            // whether typed or caused by a selector.
            RegistrationUrl.Value = debugIgnoreCertVerifySetting.RegistrationUrl;
            RegistrationUrl.PropertyChangedAsObservable().Subscribe(_ => debugIgnoreCertVerifySetting.SetRegistrationUrl(RegistrationUrl.Value)).AddTo(_disposable);
            MyPageUrl.Value = debugIgnoreCertVerifySetting.MyPageUrl;
            MyPageUrl.PropertyChangedAsObservable().Subscribe(_ => debugIgnoreCertVerifySetting.SetMyPageUrl(MyPageUrl.Value)).AddTo(_disposable);
            ReProvUrl.Value = debugIgnoreCertVerifySetting.ReProvUrl;
            ReProvUrl.PropertyChangedAsObservable().Subscribe(_ => debugIgnoreCertVerifySetting.SetReProvUrl(ReProvUrl.Value)).AddTo(_disposable);
            // This runs before the index subscriptions are attached, so deriving the starting
            // indexes cannot overwrite the loaded URLs; otherwise an empty stored URL, mapped to
            // index 0, would be replaced by the production URL and saved.
            UpdateSelection();

            // Index 0 assigns the production URL and index 1 the development URL; any other index,
            // such as 2 for a custom URL, matches no case and leaves the URL untouched. An
            // assignment here flows on through the RegistrationUrl subscription into
            // SetRegistrationUrl.
            RegistrationUrlSelectedIndex.PropertyChangedAsObservable().Subscribe(_ => {
                switch (RegistrationUrlSelectedIndex.Value)
                {
                    case 0:
                        RegistrationUrl.Value = ProdRegistrationUrl;
                        break;
                    case 1:
                        RegistrationUrl.Value = DevRegistrationUrl;
                        break;
                }
            }).AddTo(_disposable);
            // Same mapping for the my page URL: 0 production, 1 development, other indexes leave
            // it unchanged.
            MyPageUrlSelectedIndex.PropertyChangedAsObservable().Subscribe(_ => {
                switch (MyPageUrlSelectedIndex.Value)
                {
                    case 0:
                        MyPageUrl.Value = ProdMyPageUrl;
                        break;
                    case 1:
                        MyPageUrl.Value = DevMyPageUrl;
                        break;
                }
            }).AddTo(_disposable);
            // Same mapping for the re-provisioning URL: 0 production, 1 development, other indexes
            // leave it unchanged.
            ReProvUrlSelectedIndex.PropertyChangedAsObservable().Subscribe(_ => {
                switch (ReProvUrlSelectedIndex.Value)
                {
                    case 0:
                        ReProvUrl.Value = ProdReProvUrl;
                        break;
                    case 1:
                        ReProvUrl.Value = DevReProvUrl;
                        break;
                }
            }).AddTo(_disposable);
        }

        /// <summary>
        /// 選択アイテムを更新する
        /// </summary>
        public void UpdateSelection()
        {
            // Null or empty counts as production, so an unset URL shows index 0. Matching uses
            // exact, case-sensitive string equality: a value equal to DevRegistrationUrl gives 1,
            // while a value differing only in letter case or a trailing slash falls through to 2.
            if (string.IsNullOrEmpty(RegistrationUrl.Value) || RegistrationUrl.Value == ProdRegistrationUrl)
                RegistrationUrlSelectedIndex.Value = 0;
            else if (RegistrationUrl.Value == DevRegistrationUrl)
                RegistrationUrlSelectedIndex.Value = 1;
            else
                RegistrationUrlSelectedIndex.Value = 2;

            // Same three-way mapping for the my page URL: empty or production gives 0, development
            // gives 1, anything else gives 2.
            if (string.IsNullOrEmpty(MyPageUrl.Value) || MyPageUrl.Value == ProdMyPageUrl)
                MyPageUrlSelectedIndex.Value = 0;
            else if (MyPageUrl.Value == DevMyPageUrl)
                MyPageUrlSelectedIndex.Value = 1;
            else
                MyPageUrlSelectedIndex.Value = 2;

            // Same three-way mapping for the re-provisioning URL.
            if (string.IsNullOrEmpty(ReProvUrl.Value) || ReProvUrl.Value == ProdReProvUrl)
                ReProvUrlSelectedIndex.Value = 0;
            else if (ReProvUrl.Value == DevReProvUrl)
                ReProvUrlSelectedIndex.Value = 1;
            else
                ReProvUrlSelectedIndex.Value = 2;
        }

        /// <summary>
        /// 破棄処理.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // The finalizer is suppressed because the subscriptions have already been released.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 破棄処理.
        /// </summary>
        /// <param name="disposing">破棄処理を実行？.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Calling Dispose a second time does nothing.
            if (_disposed)
            {
                return;
            }
            _disposed = true;

            // Subscriptions are released only on an explicit Dispose. Afterwards, URL edits no
            // longer reach IAddressPortability and index changes no longer set URLs.
            if (disposing)
            {
                _disposable.Dispose();
            }
        }

        /// <summary>
        /// デストラクタ.
        /// </summary>
        ~DebugAddressPortableSettingPageModel()
        {
            // ファイナライザから呼ばれた場合はManaged領域には触らない
            Dispose(false);
        }
    }
}
