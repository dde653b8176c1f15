/*
 * Lets a debugger fetch older messages for a chosen account and folder within a date-time period,
 * and watch data store events as they arrive. Account and folder selection store the pair in
 * _accessor, and the Inbox of the first account is preselected. The period is held in four
 * separate date and time properties, which ReceiveMessage joins before handing them to the
 * accessor. Between OnSubscribe and OnUnsubscribe or Dispose, each add, delete, update or move
 * event is logged into Items, newest first.
 */
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Dependency;
using BelriVo.Core.UI.Models.MailList;
using Prism.Commands;
using Prism.Services;
using Reactive.Bindings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace BelriVo.Core.UI.Debug.Models
{
	public class DebugReceiveMessagePageModel : IDebugReceiveMessagePageModel, IDisposable
	{
		private const string LogTag = nameof(DebugReceiveMessagePageModel);

		public ObservableCollection<DebugDataStoreEventLogItemModel> Items { get; } = new ObservableCollection<DebugDataStoreEventLogItemModel>();
		public ReactiveProperty<DateTime> PeriodStartDate { get; } = new ReactiveProperty<DateTime>();
		public ReactiveProperty<TimeSpan> PeriodStartTime { get; } = new ReactiveProperty<TimeSpan>();
		public ReactiveProperty<DateTime> PeriodEndDate { get; } = new ReactiveProperty<DateTime>();
		public ReactiveProperty<TimeSpan> PeriodEndTime { get; } = new ReactiveProperty<TimeSpan>();
		public ReactiveProperty<string> Account { get; } = new ReactiveProperty<string>();
		public ReactiveProperty<string> Folder { get; } = new ReactiveProperty<string>();
		/// <summary>
		/// HandleDataStoreEvent is registered here only between OnSubscribe and OnUnsubscribe or
		/// Dispose.
		/// </summary>
		private DataStoreMessagingCenter _messagingCenter { get; } = new DataStoreMessagingCenter();

		private CommonDataStore _dataStore;
		private IEnumerable<IAccount> _accounts;
		private IEnumerable<IFolder> _folders;
		private FolderMailListPageModelAccessor _accessor;

		public DebugReceiveMessagePageModel()
		{
		}

		public Task Initialize(CommonDataStore dataStore)
		{
			return Task.Run(async () =>
			{
				_dataStore = dataStore;

				// Both ends start at the current date and time, and the start date later moves
				// back seven days, so the default period is the last week up to now.
				SetPeriodStartCurrentTime();
				SetPeriodEndCurrentTime();

				var accounts = await new AccountManager().GetAllAccountAsync();
				_accounts = accounts;
				await SetAccount(_accounts.FirstOrDefault());

				PeriodStartDate.Value = PeriodStartDate.Value.AddDays(-7);
			});
		}

		public async Task SelectAccount(IPageDialogService dialogService)
		{
			IAccount account = null;

			var buttons = new List<IActionSheetButton>();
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
			// Needs a folder already set, since the account is taken from _accessor.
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
			// Each button writes its folder into the local; dismissing the sheet leaves it null
			// and keeps the current folder.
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

		public Task DeleteMessagesInFolder()
		{
			return Task.Run(async () =>
			{
				// Precondition: a folder has been selected, since _accessor is read directly.
				var account = _accessor.Account;
				var folder = _accessor.Folder;

				// A limit of int.MaxValue reads every local message in the folder, and
				// ToEnumerable().ToList() waits for the whole stream before deletion.
				var messages = _dataStore.GetMessageRx(account, folder.FolderId, int.MaxValue).ToEnumerable().ToList();
				await _dataStore.DeleteMessagesAsync(account, messages);

				QLMessage.Show($"「{folder.FolderName}」フォルダーのローカルのメッセージをすべて削除しました。サーバーのメッセージは削除されません。");
			});
		}

		public void ResetTime()
		{
			// Dates become DateTime's default, midnight of its minimum date, and times become
			// zero.
			PeriodStartDate.Value = new DateTime();
			PeriodStartTime.Value = new TimeSpan();
			PeriodEndDate.Value = new DateTime();
			PeriodEndTime.Value = new TimeSpan();
		}

		public void SetPeriodStartCurrentTime()
		{
			var dateTime = DateTime.Now;
			PeriodStartDate.Value = dateTime;
			// The time is cut to whole seconds; the date property still carries the full time, but
			// ReceiveMessage uses only its year, month and day.
			PeriodStartTime.Value = new TimeSpan(dateTime.Hour, dateTime.Minute, dateTime.Second);
		}

		public void SetPeriodEndCurrentTime()
		{
			var dateTime = DateTime.Now;
			PeriodEndDate.Value = dateTime;
			PeriodEndTime.Value = new TimeSpan(dateTime.Hour, dateTime.Minute, dateTime.Second);
		}

		public void ReceiveMessage()
		{
			// The day comes from the date property and the hours, minutes and seconds from the
			// time property: a date on the 5th with time 08:30:15 gives the 5th at 08:30:15,
			// without milliseconds.
			var start = new DateTime(PeriodStartDate.Value.Year, PeriodStartDate.Value.Month, PeriodStartDate.Value.Day,
									 PeriodStartTime.Value.Hours, PeriodStartTime.Value.Minutes, PeriodStartTime.Value.Seconds);
			var end = new DateTime(PeriodEndDate.Value.Year, PeriodEndDate.Value.Month, PeriodEndDate.Value.Day,
								   PeriodEndTime.Value.Hours, PeriodEndTime.Value.Minutes, PeriodEndTime.Value.Seconds);

			_accessor.ReceiveOldMessage(_dataStore, start, end);
		}

		public void HandleDataStoreEvent(DataStoreEventValue e)
		{
			// Message objects take priority over bare ids, and an event with neither logs nothing.
			if (e.Messages?.Any() == true)
			{
				// Inserting at index 0 keeps the newest entries on top, so within one event the
				// last message ends up first.
				e.Messages.ForEach(msg => Items.Insert(0, new DebugDataStoreEventLogItemModel(e.EventType, msg)));
			}
			else if (e.MessageIds?.Any() == true)
			{
				e.MessageIds.ForEach(msgId => Items.Insert(0, new DebugDataStoreEventLogItemModel(e.EventType, msgId)));
			}
		}

		public void ClearDataStoreEventLog()
		{
			Items.Clear();
		}

		public void OnSubscribe()
		{
			_messagingCenter.Subscribe(HandleDataStoreEvent);
		}

		public void OnUnsubscribe()
		{
			_messagingCenter.Unsubscribe(HandleDataStoreEvent);
		}

		public void Dispose()
		{
			// Also unregisters here, so the handler is removed even without OnUnsubscribe.
			_messagingCenter.Unsubscribe(HandleDataStoreEvent);
		}
	}

	public class DebugDataStoreEventLogItemModel
	{
		public string Time { get; set; }
		public string EventType { get; set; }
		public string MessageId { get; set; }
		public string Subject { get; set; }
		public string FolderId { get; set; }

		public DebugDataStoreEventLogItemModel(DataStoreEventType type, long messageId)
		{
			// Time of logging with milliseconds, for example 14:05:09.123.
			Time = DateTime.Now.ToString("HH:mm:ss.fff");
			EventType = GetEventName(type);
			MessageId = "MsgId=" + messageId;
		}

		/// <summary>
		/// Chains to the id constructor for time, event name and id, then adds folder id and
		/// subject.
		/// </summary>
		public DebugDataStoreEventLogItemModel(DataStoreEventType type, IMessage message)
			: this(type, message.MessageId)
		{
			FolderId = "FdrId=" + message.FolderId;
			Subject = "件名=" + message.Subject;
		}

		internal string GetEventName(DataStoreEventType type)
		{
			switch (type)
			{
				case DataStoreEventType.AddMessages:
					return "ADD";

				case DataStoreEventType.DeleteMessages:
					return "DELETE";

				case DataStoreEventType.UpdateMessages:
					return "UPDATE";

				case DataStoreEventType.MoveMessages:
					return "MOVE";

				// Any other event type gives an empty name.
				default:
					return "";
			}
		}
	}
}
