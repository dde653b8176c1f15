/*
 * Adds fake messages to the local data store for a chosen account and folder, for debugging.
 * Initialize loads all accounts, picks the first one and makes its Inbox the target. SelectAccount
 * and SelectFolder let the user change either one through an action sheet. The chosen pair is kept
 * in _accessor, which AddDummyMessage reads to build messages from the bound properties and store
 * them in batches on a background task.
 */
using BelriVo.Core.Common.Protocol;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Dependency;
using BelriVo.Core.UI.Models.MailList;
using BelriVo.Core.Utility;
using Prism.Commands;
using Prism.Services;
using Reactive.Bindings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace BelriVo.Core.UI.Debug.Models
{
	public class DebugDummyMessagePageModel : IDebugDummyMessagePageModel
	{
		public ReactiveProperty<string> Account { get; } = new ReactiveProperty<string>();
		public ReactiveProperty<string> Folder { get; } = new ReactiveProperty<string>();
		public ReactiveProperty<int> Count { get; } = new ReactiveProperty<int>(1, ReactivePropertyMode.Default);
		public ReactiveProperty<string> Body { get; } = new ReactiveProperty<string>("a", ReactivePropertyMode.Default);
		public ReactiveProperty<int> BodyRepeat { get; } = new ReactiveProperty<int>(1, ReactivePropertyMode.Default);
		public ReactiveProperty<bool> IsHtml { get; } = new ReactiveProperty<bool>(false, ReactivePropertyMode.Default);
		public ReactiveProperty<bool> RandomFrom { get; } = new ReactiveProperty<bool>(false, ReactivePropertyMode.Default);
		public ReactiveProperty<bool> SyncRemote { get; } = new ReactiveProperty<bool>(false, ReactivePropertyMode.Default);

		private CommonDataStore _dataStore;
		/// <summary>
		/// Folders of the account last passed to SetAccount; folder selection offers only these.
		/// </summary>
		private IEnumerable<IAccount> _accounts;
		private IEnumerable<IFolder> _folders;
		/// <summary>
		/// Holds the current account and folder; while it is null, AddDummyMessage and SelectFolder
		/// do nothing.
		/// </summary>
		private FolderMailListPageModelAccessor _accessor;

		public DebugDummyMessagePageModel()
		{
		}

		public Task Initialize(CommonDataStore dataStore)
		{
			return Task.Run(async () =>
			{
				_dataStore = dataStore;

				var accounts = await new AccountManager().GetAllAccountAsync();
				_accounts = accounts;
				await SetAccount(_accounts.FirstOrDefault());
			});
		}

		public async Task SelectAccount(IPageDialogService dialogService)
		{
			IAccount account = null;

			var buttons = new List<IActionSheetButton>();
			// Each button's command writes its account into the local, so dismissing the sheet
			// leaves it null and keeps the current account.
			_accounts.ForEach(arg => buttons.Add(ActionSheetButton.CreateButton(arg.MailAddress, new DelegateCommand(() => account = arg))));

			await dialogService.DisplayActionSheetAsync(null, buttons.ToArray());

			if (account != null)
			{
				await SetAccount(account);
			}
		}

		internal async Task SetAccount(IAccount account)
		{
			Account.Value = account.MailAddress;

			_folders = await _dataStore.GetFolderListAsync(account);
			SetFolder(account, _folders.FirstOrDefault(arg => arg.FolderType == FolderType.Inbox));
		}

		public async Task SelectFolder(IPageDialogService dialogService)
		{
			// The account is taken from the current selection, so this does nothing until a folder
			// has been set.
			var account = _accessor?.Account;
			if (account != null)
			{
				await SelectFolder(dialogService, account);
			}
		}

		public async Task SelectFolder(IPageDialogService dialogService, IAccount account)
		{
			IFolder folder = null;

			var buttons = new List<IActionSheetButton>();
			_folders.ForEach(arg => buttons.Add(ActionSheetButton.CreateButton(GetFolderDisplayName(arg), new DelegateCommand(() => folder = arg))));

			await dialogService.DisplayActionSheetAsync(null, buttons.ToArray());

			if (folder != null)
			{
				SetFolder(account, folder);
			}
		}

		internal void SetFolder(IAccount account, IFolder folder)
		{
			Folder.Value = GetFolderDisplayName(folder);
			_accessor = new FolderMailListPageModelAccessor(account, folder, new BelriVoFolderDisplayResolver());
		}

		internal string GetFolderDisplayName(IFolder folder)
		{
			return $"{folder.FolderId} - {folder.FolderType} - {folder.FolderName}";
		}

		public void AddDummyMessage()
		{
			var account = _accessor?.Account;

			var count = Count.Value;
			// A count of zero or less shows a notice and stops before anything is built.
			if (count <= 0)
			{
				QLMessage.Show("1以上の件数を指定してください。");
				return;
			}

			if (_accessor == null || account == null)
			{
				return;
			}

			var folder = _accessor.Folder;
			MessageKind kind;
			// Only Sent folders produce SENT messages; Trash and every other folder type produce
			// RECEIVED.
			switch (folder.FolderType)
			{
				case FolderType.Trash:
					kind = MessageKind.RECEIVED;
					break;

				case FolderType.Sent:
					kind = MessageKind.SENT;
					break;

				default:
					kind = MessageKind.RECEIVED;
					break;
			}

			var repeat = BodyRepeat.Value;
			// Example: Body "ab" with BodyRepeat 3 gives "ababab"; a repeat of 0 gives an empty
			// body.
			var bodyData = string.Concat(Enumerable.Repeat(Body.Value, repeat));

			// Not awaited, so the method returns at once; RandomFrom, IsHtml and SyncRemote are
			// read inside the task, while count and body are already fixed.
			Task.Run(() =>
			{
				// Messages are stored in groups of up to 100: a count of 250 gives 1–100, 101–200
				// and 201–250.
				foreach (var nums in Enumerable.Range(1, count).Buffer(100))
				{
					// Restarts at the current time for each group; date++ then adds one
					// millisecond per message, so dates within a group ascend and differ.
					var date = DateTimeUtil.ConvertDateTimeToUnixTimeMilliseconds(DateTime.Now);
					var messages = nums.Select(arg =>
					{
						IAddress address;
						if (RandomFrom.Value)
						{
							// Message 7 gets example7.com as its sender; otherwise the sender is
							// the account's own address.
							address = new MailAddressBuilder().Address($"example{arg}.com").Build();
						}
						else
						{
							address = new MailAddressBuilder().Address(account.MailAddress).Build();
						}

						return _dataStore.GetMessageBuilder(account)
										 .Subject($"Dummy message {arg}")
										 .BodyData(bodyData)
										 .ContentType(IsHtml.Value ? ContentType.TEXT_HTML : ContentType.TEXT_PLAIN)
										 .IsBodyReceived(true)
										 .IsBodyStructureReceived(true)
										 .Date(date++)
										 .FolderId(folder.FolderId)
										 .Uid(-1)
										 .MessageKind(kind)
										 .From(address)
										 .AddTo(new MailAddressBuilder().Address(account.MailAddress).Build())
										 .HeaderMessageId(MessageIdGenerator.GenerateMessageId(account))
										 .Build();
					});

					// ToEnumerable().ToList() waits for the add to finish, so each group is stored
					// before the next is built.
					_dataStore.AddMessageRx(account, messages.ToList(), SyncRemote.Value).ToEnumerable().ToList();
				}

				QLMessage.Show($"「{folder.FolderName}」フォルダーに{count}件のメッセージを追加しました。");
			});
		}
	}
}
