/*
 * Builds a debug menu of two nested entries whose children are supplied as async delegates over
 * stored accounts. The first lists each account and opens a folder list page for it; the second
 * lists every folder of every account and opens a folder condition page with the account and
 * folder ID. Accounts come from the account manager and folders from the data store.
 */
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Models.Setting;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BelriVo.Core.UI.Debug.Models
{
	public class DebugFolderOperationsPageModel : DebugBaseMenuPageModel, IDebugFolderOperationsPageModel
	{
		private readonly CommonDataStore _dataStore;
		private readonly AccountManager _accountManager;

		public DebugFolderOperationsPageModel() : this(new CommonDataStore(), new AccountManager())
		{
		}

		internal DebugFolderOperationsPageModel(
			CommonDataStore dataStore,
			AccountManager accountManager)
		{
			this._dataStore = dataStore;
			this._accountManager = accountManager;
		}

		protected override void InitializeItems()
		{
			Items.AddRange(
				SettingItemModel.NestedItems(
					title: "Open Folder List Page",
					childItems: () => this.CreateFolderSettingsAccountItems()),
				SettingItemModel.NestedItems(
					title: "Open Folder Condition Setting Page",
					childItems: () => this.CreateFolderSettingsFolderItems())
			);
		}

		/// <summary>
		/// Produces one item per account, in the order the account manager returns them; no
		/// accounts gives an empty list.
		/// </summary>
		private async Task<IList<SettingItemModel>> CreateFolderSettingsAccountItems()
		{
			var accounts = await this._accountManager.GetAllAccountAsync();

			return accounts
				.Select(account =>
				{
					return SettingItemModel.NavigationItem(
						title: $"[{account.AccountId}] {account.MailAddress}",
						page: "MailFolderListPage",
						navigationParams: () => new Prism.Navigation.NavigationParameters().SetAccount(account));
				})
				.ToList();
		}

		/// <summary>
		/// Awaits each account's folder list in turn and flattens the results, so items are grouped
		/// by account; accounts without folders add nothing.
		/// </summary>
		private async Task<IList<SettingItemModel>> CreateFolderSettingsFolderItems()
		{
			var items = new List<SettingItemModel>();

			var accounts = await this._accountManager.GetAllAccountAsync();
			foreach (var account in accounts)
			{
				var folders = await this._dataStore.GetFolderListAsync(account);
				foreach (var folder in folders)
				{
					// Each foreach iteration captures its own account and folder, so every item
					// navigates with its own pair.
					items.Add(
						SettingItemModel.NavigationItem(
							title: $"[{folder.FolderId}] {folder.FolderName}",
							page: "MailFolderConditionSettingPage",
							navigationParams: () => new Prism.Navigation.NavigationParameters().SetAccount(account).SetFolderId(folder.FolderId)));
				}
			}

			return items;
		}
	}
}
