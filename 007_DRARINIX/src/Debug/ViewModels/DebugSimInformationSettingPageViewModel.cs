/*
 * Backs a debug screen where the phone number, IMSI, SIM country code and SIM state reported by
 * the device can be overridden with custom values. Each bindable property returns the model's own
 * ReactiveProperty instance, so the view reads and writes model state directly and the view model
 * keeps no copies. Each command opens a dialog prefilled with the current custom value, stores the
 * new value only when the user confirms, and then has the model recompute its selection indexes.
 * The page reference needed by the entry dialog is set in OnPageAppeared and cleared in
 * OnPageDisappeared. EntryAlertService is injected by Unity after construction, so the commands
 * can use it only once they run.
 */
using Reactive.Bindings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Forms;
using DRARINIX.Debug.Models;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Services;
using Unity;
using BelriVo.Core.UI.Resources;
using Prism.Services;

namespace DRARINIX.Debug.ViewModels
{
    /// <summary>
    /// DEBUG設定画面ViewModel.
    /// </summary>
    public class DebugSimInformationSettingPageViewModel
    {
        /// <summary>
        /// ステート情報
        /// </summary>
        /// <value>The get state.</value>
        public List<SimState> AllSimStates = Enum.GetValues(typeof(SimState)).Cast<SimState>().ToList();

        /// <summary>
        /// 端末之携帯電話番号の取得
        /// </summary>
        public ReactiveProperty<string> DeviceLine1Number
        {
            get
            {
                // Returns the model's instance rather than a wrapper, so a binding and the model
                // always observe the same value and change notifications; the same forwarding
                // holds for every property below.
                return Model.DeviceLine1Number;
            }
        }
        /// <summary>
        /// 擬似之携帯電話番号
        /// </summary>
        public ReactiveProperty<string> CustomLine1Number
        {
            get
            {
                return Model.CustomLine1Number;
            }
        }
        /// <summary>
        /// 擬似之携帯電話番号插入位置
        /// </summary>
        public ReactiveProperty<int> Line1NumberSelectedIndex
        {
            get
            {
                return Model.Line1NumberSelectedIndex;
            }
        }
        /// <summary>
        /// IMSI
        /// </summary>
        public ReactiveProperty<string> DeviceSubscriberId
        {
            get
            {
                return Model.DeviceSubscriberId;
            }
        }
        /// <summary>
        /// IMSI
        /// </summary>
        public ReactiveProperty<string> CustomSubscriberId
        {
            get
            {
                return Model.CustomSubscriberId;
            }
        }
        /// <summary>
        /// IMSI插入位置
        /// </summary>
        public ReactiveProperty<int> SubscriberIdSelectedIndex
        {
            get
            {
                return Model.SubscriberIdSelectedIndex;
            }
        }
        /// <summary>
        /// SIMの国コード
        /// </summary>
        public ReactiveProperty<string> DeviceSimCountryIso
        {
            get
            {
                return Model.DeviceSimCountryIso;
            }
        }
        /// <summary>
        /// SIMの国コード
        /// </summary>
        public ReactiveProperty<string> CustomSimCountryIso
        {
            get
            {
                return Model.CustomSimCountryIso;
            }
        }
        /// <summary>
        /// SIMの国コード插入位置
        /// </summary>
        public ReactiveProperty<int> SimCountryIsoSelectedIndex
        {
            get
            {
                return Model.SimCountryIsoSelectedIndex;
            }
        }
        /// <summary>
        /// SIMの状態
        /// </summary>
        public ReactiveProperty<SimState> DeviceSimState
        {
            get
            {
                return Model.DeviceSimState;
            }
        }
        /// <summary>
        /// SIMの状態
        /// </summary>
        public ReactiveProperty<SimState?> CustomSimState
        {
            get
            {
                // The type is nullable, so a null custom state can be represented; the action
                // sheet below can only assign one of the enum values, never null.
                return Model.CustomSimState;
            }
        }
        /// <summary>
        /// SIMの状態插入位置
        /// </summary>
        public ReactiveProperty<int> SimStateSelectedIndex
        {
            get
            {
                return Model.SimStateSelectedIndex;
            }
        }
       
        /// <summary>
        /// 擬似之携帯電話番号編輯命令（Tap时）.
        /// </summary>
        /// <value>The debug line 1 number command.</value>
        public DelegateCommand DebugLine1NumberCommand { get; }
        /// <summary>
        /// 擬似IMSI编辑指令（Tap时）.
        /// </summary>
        /// <value>The debug subscriber identifier command.</value>
        public DelegateCommand DebugSubscriberIdCommand { get; }
        /// <summary>
        /// 擬似SIMの国コード编辑指令（Tap时）.
        /// </summary>
        /// <value>The debug sim country iso command.</value>
        public DelegateCommand DebugSimCountryIsoCommand { get; }
        /// <summary>
        /// 擬似SIMの状態编辑指令（Tap时）.
        /// </summary>
        /// <value>The debug sim state command.</value>
        public DelegateCommand DebugSimStateCommand { get; }
       

        /// <summary>
        /// モデル
        /// </summary>
        /// <value>The model.</value>
        internal IDebugSimInformationSettingPageModel Model { get; }
        /// <summary>
        /// 導航
        /// </summary>
        /// <value>The navigation service.</value>
        internal INavigationService NavigationService { get; }
        /// <summary>
        /// ダイアログ
        /// </summary>
        /// <value>The dialog service.</value>
        internal IPageDialogService DialogService { get; }
        /// <summary>
        /// Gets or sets the entry alert service.
        /// </summary>
        /// <value>The entry alert service.</value>
        [Unity.Dependency]
        public IEntryAlertService EntryAlertService { get; set; }
        /// <summary>
        /// 参照
        /// </summary>
        /// <value>The page.</value>
        public Xamarin.Forms.Page Page { get; private set; }

        /// <summary>
        /// 廃棄済？
        /// </summary>
        private bool _disposed = false;

        /// <summary>
        /// CompositeDisposable.
        /// </summary>
        /// <value>The disposable.</value>
        private readonly CompositeDisposable _disposable = new CompositeDisposable();

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="model">モデル.</param>
        /// <param name="navigationService">ナビゲーション.</param>
        /// <param name="dialogService">ダイアログ.</param>
        public DebugSimInformationSettingPageViewModel(IDebugSimInformationSettingPageModel model, INavigationService navigationService, IPageDialogService dialogService)
        {
            // These three come from the constructor, while EntryAlertService is filled in
            // afterwards through its [Unity.Dependency] property, so the constructor only builds
            // commands and does not call it.
            Model = model;
            NavigationService = navigationService;
            DialogService = dialogService;

            // 擬似之携帯電話番号
            DebugLine1NumberCommand = new DelegateCommand(async () => {
                // The dialog opens with the current custom number as its body, so confirming
                // without editing stores the same value again.
                var args = new EntryAlertArguments
                {
                    Title = "電話番号",
                    Placeholder = "08012345678",

                    Body = CustomLine1Number.Value,
                    Actions = new[]
                    {
                        new EntryAlertArguments.ActionInfo(AppResources.OK, EntryAlertArguments.ActionCode.Positive),
                        new EntryAlertArguments.ActionInfo(AppResources.Cancel, EntryAlertArguments.ActionCode.Negative),
                    },
                };
                // Page is whatever OnPageAppeared last set, and it is null once the page has
                // disappeared.
                var result = await EntryAlertService.DisplayAsync(Page, args);
                // Only the Positive action stores the entered text, and an empty body is stored as
                // it is; Cancel leaves the custom value untouched.
                if (result.ActionCode == EntryAlertArguments.ActionCode.Positive)
                {
                    CustomLine1Number.Value = result.Body;
                }
                // Runs after both OK and Cancel, so the model re-derives the selected index from
                // whatever custom value is current.
                Model.UpdateSelection();
            });


            // 擬似IMSI
            DebugSubscriberIdCommand = new DelegateCommand(async () => {
                // Same flow as the phone number: prefill with the current custom IMSI, store on
                // Positive, then refresh the selection.
                var args = new EntryAlertArguments
                {
                    Title = "IMSI",
                    Placeholder = "999908012345678",

                    Body = CustomSubscriberId.Value,
                    Actions = new[]
                    {
                        new EntryAlertArguments.ActionInfo(AppResources.OK, EntryAlertArguments.ActionCode.Positive),
                        new EntryAlertArguments.ActionInfo(AppResources.Cancel, EntryAlertArguments.ActionCode.Negative),
                    },
                };
                var result = await EntryAlertService.DisplayAsync(Page, args);
                if (result.ActionCode == EntryAlertArguments.ActionCode.Positive)
                {
                    CustomSubscriberId.Value = result.Body;
                }
                // Runs after both outcomes, like the phone number command.
                Model.UpdateSelection();
            });

            // 擬似SIMの国コード
            DebugSimCountryIsoCommand = new DelegateCommand(async () => {
                // Same flow for the country code, prefilled with the current custom value.
                var args = new EntryAlertArguments
                {
                    Title = "国コード",
                    Placeholder = "JP",

                    Body = CustomSimCountryIso.Value,
                    Actions = new[]
                    {
                        new EntryAlertArguments.ActionInfo(AppResources.OK, EntryAlertArguments.ActionCode.Positive),
                        new EntryAlertArguments.ActionInfo(AppResources.Cancel, EntryAlertArguments.ActionCode.Negative),
                    },
                };
                var result = await EntryAlertService.DisplayAsync(Page, args);
                if (result.ActionCode == EntryAlertArguments.ActionCode.Positive)
                {
                    CustomSimCountryIso.Value = result.Body;
                }
                // Runs after both outcomes, like the other entry commands.
                Model.UpdateSelection();
            });

            // 擬似SIMの状態
            DebugSimStateCommand = new DelegateCommand(async () => {
                // AllSimStates lists every SimState value in declaration order, giving one button
                // each, labelled with the enum name; each lambda captures its own state, so
                // pressing a button assigns exactly that value.
                var list = AllSimStates.Select(state => ActionSheetButton.CreateButton($"{state}", () =>
                {
                    CustomSimState.Value = state;
                })).ToList();
                // Cancel has an empty action, so CustomSimState keeps its previous value, null
                // included.
                list.Add(ActionSheetButton.CreateCancelButton(AppResources.Cancel, () =>
                {
                }));

                // The command waits here until the sheet is dismissed, so a chosen state is
                // already assigned before the selection refresh below.
                await DialogService.DisplayActionSheetAsync("SIMの状態", list.ToArray());

                // Runs whether a state was picked or the sheet was cancelled.
                Model.UpdateSelection();
            });
        }

        /// <summary>
        /// OnPageAppeared.
        /// </summary>
        /// <param name="page">ページ.</param>
        public void OnPageAppeared(Page page)
        {
            // Stores the page that the entry dialogs are shown on.
            Page = page;
        }

        /// <summary>
        /// OnPageDisappeared.
        /// </summary>
        /// <param name="page">ページ.</param>
        public void OnPageDisappeared(Page page)
        {
            // Cleared so that no page is held after it leaves the screen; an entry command run
            // after this passes null to the dialog service.
            Page = null;
        }

        /// <summary>
        /// 破棄処理.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // The finalizer is suppressed once cleanup has run.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 破棄処理.
        /// </summary>
        /// <param name="disposing">破棄処理を実行？.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Calling Dispose again does nothing.
            if (_disposed)
            {
                return;
            }
            _disposed = true;

            // Managed resources are released only on an explicit Dispose, not from the finalizer
            // path.
            if (disposing)
            {
                _disposable.Dispose();
            }
        }

        /// <summary>
        /// デストラクタ.
        /// </summary>
        ~DebugSimInformationSettingPageViewModel()
        {
            // ファイナライザから呼ばれた場合はManaged領域には触らない
            Dispose(false);
        }
    }
}
