using System;
using System.Reactive.Disposables;
using Prism.Navigation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Unity;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Dependency;
using DRARINIX.Debug.Utility;

namespace DRARINIX.Debug.Models
{
    /// <summary>
    /// SIM情報デバッグ画面のモデルクラス
    /// </summary>
    public class DebugSimInformationSettingPageModel : IDebugSimInformationSettingPageModel, IDisposable
    {
        ///<summary>電話番号の実機</summary>
        public ReactiveProperty<string> DeviceLine1Number { get; } = new ReactiveProperty<string>();
        ///<summary>電話番号のカスタム</summary>
        public ReactiveProperty<string> CustomLine1Number { get; } = new ReactiveProperty<string>();
        ///<summary>電話番号の選択インデックス</summary>
        public ReactiveProperty<int> Line1NumberSelectedIndex { get; } = new ReactiveProperty<int>();
        ///<summary>加入者識別子の実機</summary>
        public ReactiveProperty<string> DeviceSubscriberId { get; } = new ReactiveProperty<string>();
        ///<summary>加入者識別子のカスタム</summary>
        public ReactiveProperty<string> CustomSubscriberId { get; } = new ReactiveProperty<string>();
        ///<summary>加入者識別子の選択インデックス</summary>
        public ReactiveProperty<int> SubscriberIdSelectedIndex { get; } = new ReactiveProperty<int>();
        ///<summary>SIMの国名の実機</summary>
        public ReactiveProperty<string> DeviceSimCountryIso { get; } = new ReactiveProperty<string>();
        ///<summary>SIMの国名のカスタム</summary>
        public ReactiveProperty<string> CustomSimCountryIso { get; } = new ReactiveProperty<string>();
        ///<summary>SIMの国名の選択インデックス</summary>
        public ReactiveProperty<int> SimCountryIsoSelectedIndex { get; } = new ReactiveProperty<int>();
        ///<summary>SIM状態の実機</summary>
        public ReactiveProperty<SimState> DeviceSimState { get; } = new ReactiveProperty<SimState>();
        ///<summary>SIM状態のカスタム</summary>
        public ReactiveProperty<SimState?> CustomSimState { get; } = new ReactiveProperty<SimState?>();
        ///<summary>SIM状態の選択インデックス</summary>
        public ReactiveProperty<int> SimStateSelectedIndex { get; } = new ReactiveProperty<int>();

        ///<summary>デバイス情報処理用クラスのインターフェース</summary>
        internal IDeviceInformationUtil DeviceInformationUtil { get; } = DependencyManager.Instance.Container.Resolve<IDeviceInformationUtil>();
        ///<summary>SIM情報処理用クラスのインターフェース</summary>
        internal IDebugSimInformationUtil DebugSimInformationUtil { get; } = DependencyManager.Instance.Container.Resolve<IDebugSimInformationUtil>();

        /// <summary>
        /// Collects the eight subscriptions made in the constructor so that Dispose(true) can end
        /// them together.
        /// </summary>
        private readonly CompositeDisposable _disposable = new CompositeDisposable();

        /// <summary>
        /// The two utility properties are resolved by their initializers, which run before this
        /// body, so they are ready for the Initialize calls. Those calls run before any
        /// subscription exists, so loading the stored overrides into the Custom properties does not
        /// write them back to storage.
        /// </summary>
        public DebugSimInformationSettingPageModel()
        {
            // 各セクション初期化
            InitializeLine1Number();
            InitializeSubscriberId();
            InitializeSimCountryIso();
            InitializeSimState();

            // カスタム値が変更されるたびに保存する
            CustomLine1Number.PropertyChangedAsObservable()
                .Subscribe(_ =>
                {
                    DebugSimInformationUtil.SetCustomLine1Number(CustomLine1Number.Value);
                    InitializeSubscriberId();
                })
                .AddTo(_disposable);
            // The value is written through even when it is null, which is how the index-0 handlers
            // below remove an override.
            CustomSubscriberId.PropertyChangedAsObservable()
                .Subscribe(_ => DebugSimInformationUtil.SetCustomSubscriberId(CustomSubscriberId.Value))
                .AddTo(_disposable);
            CustomSimCountryIso.PropertyChangedAsObservable()
                .Subscribe(_ => DebugSimInformationUtil.SetCustomSimCountryIso(CustomSimCountryIso.Value))
                .AddTo(_disposable);
            CustomSimState.PropertyChangedAsObservable()
                .Subscribe(_ => DebugSimInformationUtil.SetCustomSimState(CustomSimState.Value))
                .AddTo(_disposable);

            // 各セクションのラジオボタン変更時の処理
            Line1NumberSelectedIndex.PropertyChangedAsObservable()
                .Subscribe(_ =>
                {
                    // 実機ならカスタム設定を空に戻す
                    if (Line1NumberSelectedIndex.Value == 0)
                    {
                        // Setting null here fires the save subscription above, so the stored
                        // override goes too. UpdateSelection then recomputes all four indices. Any
                        // index it changes hits a handler that sets an already-null value and
                        // recomputes the same indices, so the nested events stop after one pass.
                        CustomLine1Number.Value = null;
                        // Choosing index 1 has no action, so a section can sit at 1 with a null
                        // custom value until the user types. A later UpdateSelection, such as one
                        // from another section picking 0, moves it back to 0.
                        UpdateSelection();
                    }
                })
                .AddTo(_disposable);
            SubscriberIdSelectedIndex.PropertyChangedAsObservable()
                .Subscribe(_ =>
                {
                    // 実機ならカスタム設定を空に戻す
                    if (SubscriberIdSelectedIndex.Value == 0)
                    {
                        CustomSubscriberId.Value = null;
                        UpdateSelection();
                    }
                })
                .AddTo(_disposable);
            SimCountryIsoSelectedIndex.PropertyChangedAsObservable()
                .Subscribe(_ =>
                {
                    // 実機ならカスタム設定を空に戻す
                    if (SimCountryIsoSelectedIndex.Value == 0)
                    {
                        CustomSimCountryIso.Value = null;
                        UpdateSelection();
                    }
                })
                .AddTo(_disposable);
            SimStateSelectedIndex.PropertyChangedAsObservable()
                .Subscribe(_ =>
                {
                    // 実機ならカスタム設定を空に戻す
                    if (SimStateSelectedIndex.Value == 0)
                    {
                        CustomSimState.Value = null;
                        UpdateSelection();
                    }
                })
                .AddTo(_disposable);

            UpdateSelection();
        }

        /// <summary>
        /// 電話番号を初期化する
        /// </summary>
        private void InitializeLine1Number()
        {
            // 実機を取得するため、カスタム値を取得（NULL化でキーの削除）後、実機値を取得し、カスタム値を再設定する
            CustomLine1Number.Value = DebugSimInformationUtil.GetCustomLine1Number();
            // Example: with no stored override, CustomLine1Number becomes null and the clear and
            // the restore both write null, so storage ends as it began.
            DebugSimInformationUtil.SetCustomLine1Number(null);
            DeviceLine1Number.Value = DeviceInformationUtil.GetLine1Number();
            DebugSimInformationUtil.SetCustomLine1Number(CustomLine1Number.Value);
        }

        /// <summary>
        /// 加入者識別子を初期化する
        /// </summary>
        private void InitializeSubscriberId()
        {
            // 実機を取得するため、カスタム値を取得（NULL化でキーの削除）後、実機値を取得し、カスタム値を再設定する
            CustomSubscriberId.Value = DebugSimInformationUtil.GetCustomSubscriberId();
            DebugSimInformationUtil.SetCustomSubscriberId(null);
            DeviceSubscriberId.Value = DeviceInformationUtil.GetSubscriberId();
            DebugSimInformationUtil.SetCustomSubscriberId(CustomSubscriberId.Value);
        }

        /// <summary>
        /// SIMの国名を初期化する
        /// </summary>
        private void InitializeSimCountryIso()
        {
            // 実機を取得するため、カスタム値を取得（NULL化でキーの削除）後、実機値を取得し、カスタム値を再設定する
            CustomSimCountryIso.Value = DebugSimInformationUtil.GetCustomSimCountryIso();
            DebugSimInformationUtil.SetCustomSimCountryIso(null);
            DeviceSimCountryIso.Value = DeviceInformationUtil.GetSimCountryIso();
            DebugSimInformationUtil.SetCustomSimCountryIso(CustomSimCountryIso.Value);
        }

        /// <summary>
        /// SIM状態を初期化する
        /// </summary>
        private void InitializeSimState()
        {
            // 実機を取得するため、カスタム値を取得（NULL化でキーの削除）後、実機値を取得し、カスタム値を再設定する
            CustomSimState.Value = DebugSimInformationUtil.GetCustomSimState();
            DebugSimInformationUtil.SetCustomSimState(null);
            // The device state is non-nullable while the custom one is SimState?, so null alone
            // marks "no override".
            DeviceSimState.Value = DeviceInformationUtil.SimState;
            DebugSimInformationUtil.SetCustomSimState(CustomSimState.Value);
        }

        /// <summary>
        /// 選択状態の更新
        /// </summary>
        public void UpdateSelection()
        {
            // Index 0 means the device value and 1 means the custom value; an empty string still
            // counts as custom, because only null is tested.
            Line1NumberSelectedIndex.Value = CustomLine1Number.Value == null ? 0 : 1;
            SubscriberIdSelectedIndex.Value = CustomSubscriberId.Value == null ? 0 : 1;
            SimCountryIsoSelectedIndex.Value = CustomSimCountryIso.Value == null ? 0 : 1;
            SimStateSelectedIndex.Value = CustomSimState.Value == null ? 0 : 1;
        }


        #region IDisposable Support

        /// <summary>
        /// Makes the Dispose body run once; a second call finds it set and returns at once.
        /// </summary>
        bool _disposed;

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~DebugSimInformationSettingPageModel()
        {
            // Passes false so that the finalizer leaves the subscriptions alone, since they are
            // other managed objects that may already have been finalized.
            this.Dispose(false);
        }

        /// <summary>
        /// Disposeメソッド
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // The subscriptions are already released, so the finalizer has nothing left to do.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposeメソッドデフォルト引数
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                this._disposed = true;

                if (disposing)
                {
                    // Ends every subscription, so later edits to the properties are no longer
                    // saved and index changes no longer clear overrides.
                    this._disposable.Dispose();
                }
            }
        }

        #endregion
    }
}
