/*
 * Builds the account-details settings list and removes a non-primary account. Removal sends the
 * device line number and the account's TelNo in a combi-unset request. A Success code copies local
 * messages to the primary account and then deletes. An Ok code starts a web-auth round trip:
 * HandleResponse creates CompletionCombiUnset, raises WebAuthRequested and waits until
 * ExecuteGetCombiUnetAsync completes it. CopyLocalMessagesResult and CombiUnsetResult carry the
 * outcome and map failures to error text. IsRefreshing is set when removal starts and is cleared
 * by every combi-unset result and by any failed copy.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Unity;
using BelriVo.Core;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.Protocol;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.Models.Setting;
using DRARINIX.Common.Account;
using DRARINIX.Extensions;
using DRARINIX.ImapProvisioning;
using DRARINIX.ImapProvisioning.Models;

namespace DRARINIX.Models
{
    public class DrarinixAccountDetailsPageModel : AccountDetailsPageModel
    {
        /// <summary>
        /// Pending web-auth outcome. While it is non-null, HandleResponse refuses another Ok
        /// response. It is reset to null once its task has been awaited.
        /// </summary>
        internal TaskCompletionSource<IRemoveAccountResult> CompletionCombiUnset;

        public event WebAuthRequestHandler WebAuthRequested;

        internal CommonDataStore _dataStore { get; set; }
       
        /// <summary>
        /// Lets only one local-message copy run at a time. A delete attempt made during a copy
        /// fails with a copy error result.
        /// </summary>
        internal bool IsMovingLocalMessages;

        internal IDeviceInformationUtil DeviceInfo { get; set; }

        internal IProvisioningClient ImapProvisioningClient { get; set; }

        /// <summary>
        /// 上限削除期間(日)オフ
        /// </summary>
        const int PeriodRemoveDaysIsOff = 0;

        /// <summary>
        /// 上限削除期間(日)3ヶ月
        /// </summary>
        const int PeriodRemoveDaysIsThreeMonths = 90;

        /// <summary>
        /// 上限削除期間(日)6ヶ月
        /// </summary>
        const int PeriodRemoveDaysIsSixMonths = 180;

        /// <summary>
        /// 上限削除期間(日)13ヶ月
        /// </summary>
        const int PeriodRemoveDaysIsThirdteenMonths = 390;

        /// <summary>
        /// Default construction resolves the device utility from the shared container and creates a
        /// new manager, provisioning client and data store.
        /// </summary>
        public DrarinixAccountDetailsPageModel() : base()
        {
            _accountManager = new AccountManager();
            DeviceInfo = DependencyManager.Instance.Container.Resolve<IDeviceInformationUtil>();
            ImapProvisioningClient = new ProvisioningClient(null);
            _dataStore = new CommonDataStore();
        }

        /// <summary>
        /// Any argument left null falls back to the default that the public constructor uses, so a
        /// caller can replace only some collaborators.
        /// </summary>
        internal DrarinixAccountDetailsPageModel(
            AccountManager accountManager = null,
            IDeviceInformationUtil deviceInfo = null,
            IProvisioningClient provisioningClient = null,
            CommonDataStore dataStore = null) : base()
        {
            _accountManager = accountManager ?? new AccountManager();
            DeviceInfo = deviceInfo ?? DependencyManager.Instance.Container.Resolve<IDeviceInformationUtil>();
            ImapProvisioningClient = provisioningClient ?? new ProvisioningClient(null);
            _dataStore = dataStore ?? new CommonDataStore();
        }

        protected override async Task<List<SettingItemModel>> InitItems()
        {
            var listItems = new List<SettingItemModel>();

			// Items are added in display order: folder list, auto-remove period, base items, and
			// finally the update-settings entry.
			await AddFolderListIfNecessaryAsync(listItems);

            await AddAutoRemoveSettingIfNecessaryAsync(listItems);

            listItems.AddRange(await base.InitItems());


            var hasAddressPortableAccount = await _accountManager.HasAddressPortableAccountAsync();
            // With an address-portable account, the entry goes to re-provisioning instead of the
            // update page for the current account. Both entries share one title.
            if (hasAddressPortableAccount)
            {
                // アドレスポータビリティ終了後の再設定
                listItems.Add(
                    SettingItemModel.NavigationItem(
                        DRARINIX.Resources.DrarinixResources.AccountDetailUpdateSettings,
                        "DrarinixAddressPortabilitySettingPage",
                        () => new Prism.Navigation.NavigationParameters()
                                    .SetReProv()));
            }
            else
            {
                // アカウント情報更新
                listItems.Add(
                    SettingItemModel.NavigationItem(
                        DRARINIX.Resources.DrarinixResources.AccountDetailUpdateSettings,
                        "DrarinixUpdateAccountPage",
                        () => new Prism.Navigation.NavigationParameters()
                                    .SetAccount(_currentAccount)));
            }
            return listItems;
        }

        /// <summary>
        /// Left empty so that no polling-interval items are added to this page.
        /// </summary>
        protected override void SetPollingIntervalItems()
        {
            // 何もしない
        }

        internal Task AddAutoRemoveSettingIfNecessaryAsync(List<SettingItemModel> listItems)
        {
            // Runs on the thread pool. InitItems awaits it before touching listItems again.
            return Task.Run(async () =>
            {
                if (IsEnableAutoRemove())
                {
                    var removePeriodDaysItem = SettingItemModel.ChoiceItems(
                       DRARINIX.Resources.DrarinixResources.RemoveMailPeriodDaysSetting,
                       MakeListRemovePeriodType,
                       SelectedItem);

                    // The row first shows the primary account's stored period. Choices come from
                    // MakeListRemovePeriodType, and a pick is handled by SelectedItem.
                    var removePeriodDays = await GetDefaultRemoveMailPeriodDaysSetting();
                    removePeriodDaysItem.UpdateDetail(removePeriodDays);
                    listItems.Add(removePeriodDaysItem);
                }
            });
        }

        /// <summary>
        /// 自動削除が有効かどうか
        /// </summary>
        /// <returns></returns>
        protected virtual bool IsEnableAutoRemove()
        {
            // マルチアカウントは自動削除を行わない
            if (IsEditableAccount.Value)
            {
                return false;
            }

            // サポート対象かどうか
            switch (_currentAccount.ProtocolType)
            {
                // Only IMAP and M-IMAP accounts get the period row. Every other protocol returns
                // false.
                case ProtocolType.IMAP:
                case ProtocolType.MIMAP:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Auto reception applies only to accounts whose service type is Drarinix.
        /// </summary>
        protected override bool IsEnableAutoReception() => _currentAccount.ServiceType == AccountServiceType.Drarinix;

        /// <summary>
        /// This result also controls removal: RemoveCurentAccountAsync contacts the server only for
        /// accounts that return true here.
        /// </summary>
        protected override bool EditableAccount(IAccount account)
        {
            if (_accountManager.IsPrimaryAccount(account))
            {
                // プライマリーアカウントは、編集不可とする。
                return false;
            }

            return true;
        }

        /// <summary>
        /// The folder list is enabled exactly for the primary account.
        /// </summary>
        protected override bool CheckFolderEnabled(IAccount account)
        {
            //　マルチアカウントは、フォルダ一覧が無効となる。
            return _accountManager.IsPrimaryAccount(account);
        }

        /// <summary>
        /// Reads the period from the primary account, which is also where SelectedItem writes it.
        /// </summary>
        protected async Task<string> GetDefaultRemoveMailPeriodDaysSetting()
        {
            var account = await _accountManager.GetPrimaryAccountAsync();
            var days = account.RemovePeriodDays;

            switch (days)
            {
                case PeriodRemoveDaysIsThreeMonths:
                    return DRARINIX.Resources.DrarinixResources.RemoveMailPeriodDaysSettingIsThreeMonths;

                case PeriodRemoveDaysIsSixMonths:
                    return DRARINIX.Resources.DrarinixResources.RemoveMailPeriodDaysSettingIsSixMonths;

                case PeriodRemoveDaysIsThirdteenMonths:
                    return DRARINIX.Resources.DrarinixResources.RemoveMailPeriodDaysSettingIsThirdteenMonths;

                // Any value other than 90, 180 or 390 shows the Off text. For example, both 0 and
                // 45 show Off.
                default:
                    return DRARINIX.Resources.DrarinixResources.RemoveMailPeriodDaysSettingIsOff;
            }
        }

        /// <summary>
        /// Writes the chosen day count to the primary account through an editable copy. The row's
        /// detail text changes only when UpdateAccountAsync returns non-null, so a failed save
        /// keeps the old text.
        /// </summary>
        public async Task SelectedItem(SettingItemModel settingItemModel, ChoiceItemModel item)
        {
            var manager = new AccountManager();
            var setAccount = new EditableAccount(await manager.GetPrimaryAccountAsync());

            // ItemValue is one of the day constants from MakeListRemovePeriodType, for example 180
            // for six months.
            setAccount.RemovePeriodDays = (int)item.ItemValue;

            var result = await manager.UpdateAccountAsync(setAccount);
            if (result != null)
            {
                settingItemModel.DetailText.Value = item.ItemTitle;
            }
        }

        /// <summary>
        /// Four fixed options in ascending day order. Their titles match what
        /// GetDefaultRemoveMailPeriodDaysSetting returns, so the first detail text equals a choice
        /// title.
        /// </summary>
        async Task<IList<ChoiceItemModel>> MakeListRemovePeriodType() =>
        await Task.FromResult(new List<ChoiceItemModel>()
       {
            new ChoiceItemModel(DRARINIX.Resources.DrarinixResources.RemoveMailPeriodDaysSettingIsOff ,PeriodRemoveDaysIsOff),
            new ChoiceItemModel(DRARINIX.Resources.DrarinixResources.RemoveMailPeriodDaysSettingIsThreeMonths , PeriodRemoveDaysIsThreeMonths),
            new ChoiceItemModel(DRARINIX.Resources.DrarinixResources.RemoveMailPeriodDaysSettingIsSixMonths , PeriodRemoveDaysIsSixMonths),
            new ChoiceItemModel(DRARINIX.Resources.DrarinixResources.RemoveMailPeriodDaysSettingIsThirdteenMonths , PeriodRemoveDaysIsThirdteenMonths)
        });

        public override async Task<IRemoveAccountResult> RemoveCurentAccountAsync()
        {
            base.IsRefreshing.Value = true;
            // A primary account is not removed and goes straight to GenerateRemovedResult(false).
            var isNeedRemove = EditableAccount(_currentAccount);

            if (isNeedRemove)
            {
                // An account with no TelNo skips the server request and goes directly to copying
                // local messages and deleting.
                if (string.IsNullOrEmpty(_currentAccount?.TelNo))
                {
                    return await CopyLocalMessagesAndDeleteAccountAsync();
                }

                // アカウント削除リクエスト
                var isSimReady = await DeviceInfo.AwaitSimStateReady(TimeSpan.FromSeconds(10));
                // Waits up to 10 seconds for the SIM. If the SIM is not ready or no line number is
                // available, the result carries no response, which GetErrorString shows as the
                // no-UIM error.
                var number = isSimReady ? DeviceInfo.GetLine1Number() : null;
                if (string.IsNullOrEmpty(number))
                {
                    return GenerateCombiUnsetResult(false);
                }

                var response = await ImapProvisioningClient.ExecutePostCombiUnsetAsync(number, _currentAccount.TelNo);
                return await HandleResponse(response);
            }

            return GenerateRemovedResult(isNeedRemove);
        }

        /// <summary>
        /// Called with the URL reached after web authentication. It does nothing unless
        /// HandleResponse is waiting.
        /// </summary>
        public async Task ExecuteGetCombiUnetAsync(string url)
        {
            if (CompletionCombiUnset == null)
            {
                return;
            }

            // An empty URL counts as a cancellation and completes the wait with a failed Cancelled
            // result.
            if (string.IsNullOrEmpty(url))
            {
                var response = new ProvisioningResponse<CombiUnsetResponse>
                {
                    Response = new CombiUnsetResponse(),
                    ResponseCode = ResponseCode.Cancelled
                };
                var result = GenerateCombiUnsetResult(false, response);
                CompletionCombiUnset.SetResult(result);
                return;
            }

            // The GET response goes through HandleResponse again. A Success here copies messages
            // and deletes before the waiting removal resumes.
            await Task.Run(async () =>
            {
                var response = await ImapProvisioningClient.ExecuteGetCombiUnetAsync(url);
                CompletionCombiUnset.SetResult(await HandleResponse(response));
            });
        }

        /// <summary>
        /// Maps the response code: Success deletes, Ok starts web auth, and any other code fails
        /// and carries the response.
        /// </summary>
        internal async Task<IRemoveAccountResult> HandleResponse(ProvisioningResponse<CombiUnsetResponse> response)
        {
            switch (response.ResponseCode)
            {
                case ResponseCode.Success:
                    return await CopyLocalMessagesAndDeleteAccountAsync();

                case ResponseCode.Ok:
                    // A second Ok while a web auth is pending fails with code Other instead of
                    // starting a nested wait.
                    if (CompletionCombiUnset != null)
                    {
                        var newResponse = new ProvisioningResponse<CombiUnsetResponse>
                        {
                            Response = new CombiUnsetResponse(),
                            ResponseCode = ResponseCode.Other
                        };
                        return GenerateCombiUnsetResult(false, newResponse);
                    }

                    // The source must exist before the event fires, because
                    // ExecuteGetCombiUnetAsync returns early while it is null.
                    CompletionCombiUnset = new TaskCompletionSource<IRemoveAccountResult>();
                    WebAuthRequested?.Invoke(response.AuthBaseUrl, response.RawContent);
                    var result = await CompletionCombiUnset.Task;
                    // Cleared after completion so that a later removal can start a new web auth.
                    CompletionCombiUnset = null;
                    return result;

                default:
                    return GenerateCombiUnsetResult(false, response);
            }
        }

        protected internal IRemoveAccountResult GenerateCombiUnsetResult(bool isSuccess,
            ProvisioningResponse<CombiUnsetResponse> response = null)
        {
            // Clears the refreshing flag for every combi-unset result, whether it succeeded or
            // not.
            base.IsRefreshing.Value = false;
            return new CombiUnsetResult(isSuccess, response);
        }

        internal async Task<IRemoveAccountResult> CopyLocalMessagesAndDeleteAccountAsync()
        {
            // 移行中はメールのタッチ禁止処理
            if (IsMovingLocalMessages)
            {
                // 移動中はエラー戻り
                return GenerateCopyLocalMessagesResult(false);
            }

            // Set before the await so that an overlapping call sees the guard. It is cleared right
            // after the copy, whatever the outcome.
            IsMovingLocalMessages = true;

            var resultCopy = await CopyLocalMessagesToMasterAccountAsync();
            IsMovingLocalMessages = false;
            if (resultCopy.IsSuccess)
            {
                // Deletion starts only after a successful copy. A failed copy returns its error
                // without deleting.
                var isNeedRemove = await StartDeleting();
                return GenerateRemovedResult(isNeedRemove);
            }
            return resultCopy; // コピーいずれかの理由で失敗
        }

        internal virtual async Task<IRemoveAccountResult> CopyLocalMessagesToMasterAccountAsync()
        {
            // Moves the current account's local messages into the primary account. The method is
            // virtual, so a subclass can replace this step.
            var helper = new AccountDeletionHelper(_dataStore, _accountManager);
            var isSuccessful = await helper.MoveLocalMessageToPrimaryAccountAsync(_currentAccount);
            // ローカルのデータ移動
            return GenerateCopyLocalMessagesResult(isSuccessful);
        }

        protected internal IRemoveAccountResult GenerateCopyLocalMessagesResult(bool isSuccess)
        {
            // On success the code is Ok and refreshing stays on for the deletion that follows. On
            // failure the code is Error and refreshing stops.
            var result = CopyLocalMessagesResultCode.Ok;
            if (!isSuccess)
            {
                result = CopyLocalMessagesResultCode.Error;
                IsRefreshing.Value = false;
            }

            return new CopyLocalMessagesResult(isSuccess, result);
        }
    }

    /// <summary>
    /// Removal outcome of the local-message copy step.
    /// </summary>
    public class CopyLocalMessagesResult : IRemoveAccountResult
    {
        public bool IsSuccess { get; }

        internal CopyLocalMessagesResultCode Result;

        public CopyLocalMessagesResult(bool isSuccess, CopyLocalMessagesResultCode result)
        {
            IsSuccess = isSuccess;
            Result = result;
        }

        public string GetErrorString()
        {
            if (IsSuccess)
            {
                return "";
            }

            // A failure formats the integer value of Result into the error-code message. Success
            // returns empty text.
            return string.Format(DRARINIX.Resources.DrarinixResources.ProvErrorWithErrorCode, (int)Result);
        }
    }

    /// <summary>
    /// Removal outcome of the combi-unset exchange. Result is null when no request was sent.
    /// </summary>
    public class CombiUnsetResult : IRemoveAccountResult
    {
        public bool IsSuccess { get; }

        internal ProvisioningResponse<CombiUnsetResponse> Result;

        public CombiUnsetResult(bool isSuccess, ProvisioningResponse<CombiUnsetResponse> response)
        {
            IsSuccess = isSuccess;
            Result = response;
        }

        public string GetErrorString()
        {
            if (IsSuccess)
            {
                return "";
            }

            // Null means no response was obtained, for example when no line number could be read.
            if (Result == null)
            {
                return DRARINIX.Resources.DrarinixResources.ErrorNoUim;
            }

            // A response without a body is shown as offline. The Cancelled and Other results built
            // above have a body, so they fall through to the code text.
            if (Result.Response == null)
            {
                return DRARINIX.Resources.DrarinixResources.ProvErrorOffline;
            }

            // For example, a Cancelled response shows the error-code text with the integer value
            // of Cancelled.
            return string.Format(DRARINIX.Resources.DrarinixResources.ProvErrorWithErrorCode, (int)Result.ResponseCode);
        }
    }
}
