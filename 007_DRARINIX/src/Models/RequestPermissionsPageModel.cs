/*
 * Runs the app's runtime permission request as a chain of state objects. Initialize stores the
 * permission manager, the confirmation-dialog delegate and a data store, then starts at
 * CheckPermissionsState. Each state's Execute does its step and calls SetState with the next
 * state. SetState disposes the old state and awaits the new one, so one check can pass through a
 * rationale dialog, a permission request and a second check. A run ends in FinishState, which
 * raises exactly one of Accepted, Denied or Canceled. The settings path pauses after opening app
 * settings and goes on only when ResumeState is called.
 */
using BelriVo.Core.Dependency;
using BelriVo.Core.Common.Utility;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Unity;
using BelriVo.Core.Common.Contacts;
using DRARINIX.Resources;
using DRARINIX.Utility;
using DRARINIX.Permissions;
using BelriVo.Core.DataStore;

namespace DRARINIX.Models
{
    public class RequestPermissionsPageModel : IRequestPermissionsPageModel, IDisposable
    {
        private const string LogTag = "RequestPermissionsPageModel";

        /// <summary>
        /// These are raised only from FinishState, and only the one that matches its result.
        /// </summary>
        public event Action Accepted;
        public event Action Denied;
        public event Action Canceled;

        /// <summary>
        /// The current state. It is null before Initialize, and it is replaced on every transition.
        /// </summary>
        private RequestPermissionsPageModel.State _state;
        /// <summary>
        /// Set the first time the read-only SMS request is tried and never cleared. Because of
        /// that, one model instance tries the direct SMS request at most once.
        /// </summary>
        private bool _readSmsRequested;

        internal IPermissions PermissionsMgr { get; private set; }
        internal ShowRequestPermissionConfirmation ShowConfirmation { get; private set; }
        internal CommonDataStore DataStore { get; private set; }

        public void Initialize(IPermissions permissions, ShowRequestPermissionConfirmation confirmation)
        {
            this.PermissionsMgr = permissions;
            this.ShowConfirmation = confirmation;
            // This overload makes its own CommonDataStore instead of taking a shared one.
            this.DataStore = new CommonDataStore();

            // Starts the flow at once. SetState is async void, so Initialize returns as soon as
            // the first Execute yields at an await.
            this.SetState(new RequestPermissionsPageModel.CheckPermissionsState());
        }

        public void Initialize(IPermissions permissions, ShowRequestPermissionConfirmation confirmation, CommonDataStore dataStore)
        {
            this.PermissionsMgr = permissions;
            this.ShowConfirmation = confirmation;
            this.DataStore = dataStore;

            this.SetState(new RequestPermissionsPageModel.CheckPermissionsState());
        }

        private async void SetState(RequestPermissionsPageModel.State state)
        {
            // A reference check. Every transition shown creates a new state object, so it throws
            // only if the same instance is set twice.
            if (this._state == state)
            {
                throw new ArgumentException();
            }
            // The old state is disposed before the new one runs, while the old state's Execute is
            // often still on the call stack because it made this call.
            this._state?.Dispose();
            this._state = state;
            // Transitions nest: each Execute calls SetState, so the chain goes one call deeper per
            // step until an await actually yields.
            await this._state.Execute(this);
        }

        public void ResumeState()
        {
            // Only ShowAppSettingsState reacts to Resume. In every other state this call does
            // nothing.
            this._state?.Resume(this);
        }

        public void Dispose()
        {
            // Subscribers to the three events are left attached. Only the dialog delegate is
            // cleared.
            this._state?.Dispose();
            this.ShowConfirmation = null;
        }

        /// <summary>
        /// The base for each step. Execute must end by calling SetState, except in FinishState and
        /// ShowAppSettingsState, where the flow stops or waits.
        /// </summary>
        private abstract class State : IDisposable
        {
            public abstract Task Execute(RequestPermissionsPageModel model);

            public virtual void Resume(RequestPermissionsPageModel model)
            {
            }

            public virtual void Dispose()
            {
            }
        }

        private class CheckPermissionsState : RequestPermissionsPageModel.State
        {
            public async override Task Execute(RequestPermissionsPageModel model)
            {
                // Narrows the mandatory permissions to those not yet granted. An empty result
                // means everything is granted.
                IList<Permission> ungrantedPermissions = await PermissionsUtil.FilterUngrantedPermissionsAsync(model.PermissionsMgr, PermissionsUtil.MandatoryPermissions);
                if (ungrantedPermissions.Any())
                {
                    // The data store is passed along with the permissions when deciding whether to
                    // explain before asking.
                    if (await PermissionsUtil.ShouldShowRequestPermissionsRationaleAsync(model.PermissionsMgr, ungrantedPermissions, model.DataStore))
                    {
                        // 許可リクエストの根拠を表示して許可リクエスト状態へ遷移
                        model.SetState(new RequestPermissionsPageModel.ShowRationaleState(ungrantedPermissions));
                    }
                    else
                    {
                        // Resolved from the container each time this branch runs.
                        var smsPermissionService = DependencyManager.Instance.Container.Resolve<ISmsPermissionUtil>();
                        // The one exception to going to settings: SMS is the only ungranted
                        // permission, receiving SMS is already granted and only reading is
                        // missing, so a direct request is tried once instead; if reading is still
                        // missing after it, the next check goes to settings.
                        if (ungrantedPermissions.Count == 1
                            && ungrantedPermissions.Contains(Permission.Sms)
                            && smsPermissionService.IsReceiveSmsPermissionGranted()
                            && (!smsPermissionService.IsReadSmsPermissionGranted())
                            && !model._readSmsRequested)
                        {
                            // 未許可はSMSのみ、さらに端末で受信は許可、読取りは未許可の場合
                            model._readSmsRequested = true;
                            model.SetState(new RequestPermissionsPageModel.RequestPermissionsReadSmsState(ungrantedPermissions));
                        }
                        else
                        {
                            // 端末の設定を表示して端末の設定を表示状態へ遷移
                            model.SetState(new RequestPermissionsPageModel.ShowRationaleForAppSettingsState());
                        }
                    }
                }
                else
                {
                    // Not awaited: the contacts cache update starts and the flow moves straight on
                    // to Accepted.
                    this.InitContacts();

                    // すべて許可済みなので終了状態へ遷移
                    model.SetState(new RequestPermissionsPageModel.FinishState(RequestPermissionsPageModel.RequestPermissionsResult.Accepted));
                }
            }

            private void InitContacts()
            {
                ContactsCache contactsCache = DependencyManager.Instance.Container.Resolve<ContactsCache>();
                contactsCache.UpdateCacheAsync();
            }
        }

        private class ShowRationaleState : RequestPermissionsPageModel.State
        {
            private IList<Permission> _permissions;

            internal ShowRationaleState(IList<Permission> permissions)
            {
                // These states reject a null or empty list, since there would be nothing to
                // request.
                if(permissions == null || !permissions.Any())
                {
                    throw new ArgumentException();
                }
                this._permissions = permissions;
            }

            public override async Task Execute(RequestPermissionsPageModel model)
            {
                var title = DrarinixResources.PermissionRequestTitle;
                // The body is the lead text, then a blank line, then the usage text.
                var message = new StringBuilder().AppendLine(DrarinixResources.PermissionRequestMessageForNext).AppendLine().AppendLine(DrarinixResources.PermissionUsage).ToString();
                var ok = DrarinixResources.PermissionNextButton;
                var cancel = DrarinixResources.PermissionDenyButton;

                // True means the user chose the Next button. Any other answer is treated as a
                // denial.
                if (await model.ShowConfirmation(title, message, ok, cancel))
                {
                    // リクエストステートへ遷移する
                    model.SetState(new RequestPermissionsPageModel.RequestPermissionsState(this._permissions));
                }
                else
                {
                    // 終了ステートへ遷移する
                    model.SetState(new RequestPermissionsPageModel.FinishState(RequestPermissionsPageModel.RequestPermissionsResult.Denied));
                }
            }
        }

        /// <summary>
        /// Readのアクセス権限のみのリクエスト
        /// </summary>
        private class RequestPermissionsReadSmsState : RequestPermissionsPageModel.State
        {
            private IList<Permission> _permissions;

            internal RequestPermissionsReadSmsState(IList<Permission> permissions)
            {
                if (permissions == null || !permissions.Any())
                {
                    throw new ArgumentException();
                }
                this._permissions = permissions;
            }

            public override async Task Execute(RequestPermissionsPageModel model)
            {
                // Forwards the same list to RequestPermissionsState and does nothing else. The
                // method contains no await.
                model.SetState(new RequestPermissionsPageModel.RequestPermissionsState(this._permissions));
            }
        }

        private class RequestPermissionsState : RequestPermissionsPageModel.State
        {
            private IList<Permission> _permissions;

            internal RequestPermissionsState(IList<Permission> permissions)
            {
                if (permissions == null || !permissions.Any())
                {
                    throw new ArgumentException();
                }
                this._permissions = permissions;
            }

            public async override Task Execute(RequestPermissionsPageModel model)
            {
                try
                {
                    // The grant results are not inspected here. The following
                    // CheckPermissionsState reads the status again, so a denial leads to the
                    // rationale or settings dialog, or back to the start.
                    await model.PermissionsMgr.RequestPermissionsAsync(this._permissions.ToArray<Permission>());
                    // Records in the data store that the user has been asked. This happens before
                    // the next check runs.
                    await PermissionsUtil.UpdateIsPermissionConfirmedAsync(true, model.DataStore);
                    model.SetState(new RequestPermissionsPageModel.CheckPermissionsState());
                }
                // 要求をキャンセル
                catch (TaskCanceledException)
                {
                    // Only cancellation maps to Canceled. Any other exception leaves this method.
                    model.SetState(new RequestPermissionsPageModel.FinishState(RequestPermissionsPageModel.RequestPermissionsResult.Canceled));
                }
            }
        }

        private class ShowRationaleForAppSettingsState : RequestPermissionsPageModel.State
        {
            public async override Task Execute(RequestPermissionsPageModel model)
            {
                var title = DrarinixResources.PermissionRequestTitle;
                var message = new StringBuilder().AppendLine(DrarinixResources.PermissionRequestMessageForSetting).AppendLine().AppendLine(DrarinixResources.PermissionUsage).ToString();
                var ok = DrarinixResources.PermissionSettingButton;
                var cancel = DrarinixResources.PermissionDenyButton;

                if (await model.ShowConfirmation(title, message, ok, cancel))
                {
                    // 設定を表示へ遷移する
                    model.SetState(new RequestPermissionsPageModel.ShowAppSettingsState());
                }
                else
                {
                    // 終了ステートへ遷移する
                    model.SetState(new RequestPermissionsPageModel.FinishState(RequestPermissionsPageModel.RequestPermissionsResult.Denied));
                }
            }
        }

        private class ShowAppSettingsState : RequestPermissionsPageModel.State
        {
            public override Task Execute(RequestPermissionsPageModel model)
            {
                // Opens the app settings and completes without a transition. The flow waits here
                // until ResumeState calls Resume.
                return TaskUtil.RunSync(() => model.PermissionsMgr.OpenAppSettings());
            }

            /// <summary>
            /// When the app comes back from settings, the grant status is checked again from the
            /// start.
            /// </summary>
            public override void Resume(RequestPermissionsPageModel model)
            {
                // チェックステートへ遷移する
                model.SetState(new RequestPermissionsPageModel.CheckPermissionsState());
            }
        }

        private class FinishState : RequestPermissionsPageModel.State
        {
            private RequestPermissionsPageModel.RequestPermissionsResult _requestPermissionsResult;

            internal FinishState(RequestPermissionsPageModel.RequestPermissionsResult requestPermissionsResult)
            {
                this._requestPermissionsResult = requestPermissionsResult;
            }

            public override Task Execute(RequestPermissionsPageModel model)
            {
                // The chosen event is invoked inside TaskUtil.RunSync. This state makes no further
                // transition, so the flow ends here.
                return TaskUtil.RunSync(() =>
                {
                    switch (this._requestPermissionsResult)
                    {
                        case RequestPermissionsPageModel.RequestPermissionsResult.Accepted:
                            model.Accepted?.Invoke();
                            break;
                        case RequestPermissionsPageModel.RequestPermissionsResult.Denied:
                            model.Denied?.Invoke();
                            break;
                        case RequestPermissionsPageModel.RequestPermissionsResult.Canceled:
                            model.Canceled?.Invoke();
                            break;
                    }
                });
            }
        }

        /// <summary>
        /// Selects which model event FinishState raises.
        /// </summary>
        private enum RequestPermissionsResult
        {
            Accepted,
            Denied,
            Canceled,
        }
    }
}
