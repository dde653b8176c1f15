/*
 * Builds the signature settings page: Initialize adds one group holding a use-signature switch and
 * an editor dialog item whose detail shows the stored signature or a not-set placeholder. Saving
 * from the dialog writes the text through the settings builder and data store, then refreshes that
 * detail by finding the item by title in the first group. Initialize must run before a refresh has
 * anything to update.
 */
using Prism.Commands;
using Reactive.Bindings;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Models.Setting;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.UI.Services;
using System;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using System.Linq;

namespace BelriVo.Core.UI.Models
{
	public class SignatureSettingsPageModel : ISignatureSettingsPageModel, IDisposable
	{
		private CompositeDisposable _disposable = new CompositeDisposable();
		public ReactiveCollection<SettingGroupModel> SettingGroups { get; } = new ReactiveCollection<SettingGroupModel>();
		private CommonDataStore _dataStore;

		private const int SignatureMaxLength = 2500;

		public SignatureSettingsPageModel() : this(new CommonDataStore()) { }

		internal SignatureSettingsPageModel(CommonDataStore dataStore)
		{
			_dataStore = dataStore;
		}

		public async Task Initialize()
		{
			SettingGroups.Add(await MakeSettingGroup());
		}
		protected virtual async Task<SettingGroupModel> MakeSettingGroup()
		{
			SettingGroupModel settingGroup = new SettingGroupModel("");
			settingGroup.Add(await SettingItemModel.SwitchingItem(AppResources.UseSignature, SettingsSwitchType.IsUseSignature, _dataStore));

			var dialogItem = SettingItemModel.EditorDialogItem(AppResources.SetSignature, AppResources.SetSignature, AppResources.SaveSignatureText, AppResources.Cancel, new DelegateCommand<EditorAlertResult>(async obj =>
			{
				await SaveSignatureText(obj.EntryValue);
			}), null, SignatureMaxLength, AppResources.SignatureDialogHintText);
			dialogItem.UpdateDetail(await GetSignatureText());
			settingGroup.Add(dialogItem);

			return settingGroup;
		}


		internal async Task<string> GetSignatureText()
		{
			ISettings settings = await _dataStore.GetSettingsDataAsync();
			// A null or empty stored signature both map to the placeholder, so the detail never
			// shows blank text.
			if (string.IsNullOrEmpty(settings.SignatureText))
			{
				return AppResources.SignatureNotSetText;
			}
			return settings.SignatureText;
		}

		public void Dispose()
		{
			_disposable.Dispose();
			GC.SuppressFinalize(this);
		}

		public async Task SaveSignatureText(string value)
		{
			// Runs as a thread-pool task. The refresh runs only after the settings update is
			// awaited, so GetSignatureText reads the newly saved value.
			await Task.Run(async () =>
			{
				var builder = _dataStore.GetSettingContainerBuilder();
				builder.SignatureText(value);
				await _dataStore.UpdateSettingsDataAsync(builder.Build());

				//設定のシグネチャ表示を「未設定」から「値」に変更する
				await RefreshSettingGroup();
			});
		}

		internal async Task RefreshSettingGroup()
		{
			if (SettingGroups.Any())
			{
				var settingGroup = SettingGroups.FirstOrDefault();
				// Matched by title against the same resource the dialog item was created with. If
				// there is no group or no matching item, nothing is updated.
				var signatureItem = settingGroup?.FirstOrDefault(item => item.Title == AppResources.SetSignature);
				if (signatureItem != null)
				{
					var text = await GetSignatureText();
					signatureItem.UpdateDetail(text);
				}
			}
		}
	}
}
