/*
 * Saves a mail draft in the background by queueing save requests and applying them one at a time
 * on a single worker task. SaveAsync queues a request and returns FlushAsync, which waits until
 * the worker reports the queue drained and then rethrows the last save error, if any. The worker
 * creates the draft message on its first non-empty save and on later saves sends only the fields
 * that changed. LatestMessage is shared by the worker and the public members and holds the draft
 * as last read from the data store.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading.Tasks;
using BelriVo.Core.Common.DataStore;
using BelriVo.Core.Common.MailComposer;
using BelriVo.Core.DataStore;
using Prism.Ioc;
using Prism.Mvvm;

namespace BelriVo.Core.UI.Models.MailComposer
{
	public class DraftMessageSaveManager : IDraftMessageSaveManager, IDisposable
	{
		private string Tag { get; } = nameof(DraftMessageSaveManager);
		/// <summary>
		/// Bounded to 100 pending requests, so Add blocks while the queue is full.
		/// </summary>
		private readonly BlockingCollection<UpdateData> _queue = new BlockingCollection<UpdateData>(100);
		private IMessage LatestMessage { get; set; }
		private CommonDataStore DataStore { get; set; }
		private IAccount _account { get; set; }
		/// <summary>
		/// Set to Updating by SaveAsync and back to Complete by the worker once the queue is empty;
		/// FlushAsync polls this value.
		/// </summary>
		private DraftUpdateState _state { get; set; } = DraftUpdateState.Complete;
		public IFolder DraftFolder { get; private set; }
		public long? DraftMessageId => this.LatestMessage?.MessageId;

		private UpdateData _executing { get; set; } = null;
		private Exception _lastError { get; set; } = null;
		private bool _disposed { get; set; } = false;
		/// <summary>
		/// The worker starts here, so saves can be queued as soon as construction finishes.
		/// </summary>
		public DraftMessageSaveManager(CommonDataStore dataStore, IAccount account)
		{
			this.DataStore = dataStore;
			this._account = account;
			InitializeWorkerThread();
		}
		void InitializeWorkerThread()
		{
			Task.Run(async () =>
			{
				// Disposing the queue here means it is released only when the loop exits after
				// CompleteAdding.
				using (this._queue)
				{
					while (!this._queue.IsCompleted)
					{
						UpdateData data = null;
						try
						{
							// Blocks until an item arrives; it throws InvalidOperationException
							// once adding is completed and the queue is empty, which ends the
							// loop.
							data = this._queue.Take();
						}
						catch (InvalidOperationException)
						{
							break;
						}
						if (data == null)
						{
							break;
						}
						Exception error = null;
						try
						{
							await this.SaveInternalAsync(data.TargetMessage, data.BodyMessage, data.Attachments, data.ForceSyncRemote);
						}
						catch (Exception ex)
						{
							error = ex;
						}
						// Each save overwrites the error, so a later successful save clears an
						// earlier failure. State returns to Complete only when nothing else is
						// waiting.
						lock (this)
						{
							this._lastError = error;
							if (!this._queue.Any())
							{
								this._state = DraftUpdateState.Complete;
							}
						}
					}
				}
				// Releases any FlushAsync still polling after the loop ends.
				lock (this)
				{
					this._state = DraftUpdateState.Complete;
				}
			});
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if(this._disposed)
			{
				return;
			}
			_disposed = true;
			if(disposing)
			{
				// Lets the worker finish the requests already queued and then exit; the finalizer
				// path skips this.
				_queue.CompleteAdding();
			}
		}
		~DraftMessageSaveManager()
		{
			Dispose(false);
		}

		public async Task CacheDraftFolderInfo()
		{
			var result = await this.DataStore.GetFolderListAsync(this._account);
			// DraftFolder stays null when the account has no folder of type Drafts.
			this.DraftFolder = result.FirstOrDefault(arg => arg.FolderType == FolderType.Drafts);
		}

		/// <summary>
		/// 返信、転送先のメッセージを登録する
		/// </summary>
		public async Task RegistTargetMessage(long messageId)
		{
			// Once this is set, later saves take the update path on this message's id instead of
			// adding a new message.
			this.LatestMessage = await this.DataStore.GetMessageRx(new long[] { messageId }).GetAwaiter();
		}

		/// <summary>
		/// Requires LatestMessage to be set by RegistTargetMessage or a completed save.
		/// </summary>
		public bool GetFlag()
		{
			return this.LatestMessage.Flag;
		}

		/// <summary>
		/// Copies state from the current draft into the builder, or uses defaults when there is
		/// none (for example, Uid -1 and MessageKind DRAFT).
		/// </summary>
		public void Build(IMessageBuilder builder)
		{
			bool flag = this.LatestMessage?.Flag ?? false;
			bool isProtected = this.LatestMessage?.Protected ?? false;
			MessageType messageType = this.LatestMessage?.MessageType ?? MessageType.NORMAL;
			MessageKind messageKind = this.LatestMessage?.MessageKind ?? MessageKind.DRAFT;
			long uid = this.LatestMessage?.Uid ?? -1;
			builder.Flag(flag)
				.Protected(isProtected)
				.MessageType(messageType)
				.MessageKind(messageKind)
				.Uid(uid);
		}

		private DraftUpdateState GetUpdateState()
		{
			lock (this)
			{
				return this._state;
			}
		}

		/// <summary>
		/// Adds after disposal are dropped silently by the empty catch, and the returned flush
		/// still waits for Complete.
		/// </summary>
		public Task SaveAsync(IMessage targetMessage, string bodyMessage, IEnumerable<IAttachmentHolder> attachments, bool forceSyncRemote)
		{
			lock(this)
			{
				try
				{
					this._queue.Add(new UpdateData(targetMessage, bodyMessage, attachments, forceSyncRemote));
					this._state = DraftUpdateState.Updating;
				}
				catch (InvalidOperationException)
				{
				}
			}
			return FlushAsync();
		}

		/// <summary>
		/// Polls every 100 ms rather than waiting on a signal. ExceptionDispatchInfo rethrows the
		/// worker's exception with its original stack trace.
		/// </summary>
		public Task FlushAsync()
		{
			return Task.Run(async () =>
			{
				while (this.GetUpdateState() != DraftUpdateState.Complete)
				{
					await Task.Delay(100);
				}
				Exception error;
				lock (this)
				{
					error = this._lastError;
				}
				if (error != null)
				{
					ExceptionDispatchInfo.Capture(error).Throw();
				}
			});
		}
		/// <summary>
		/// Runs only on the worker task, so calls never overlap and LatestMessage changes here
		/// without a lock.
		/// </summary>
		private async Task SaveInternalAsync(IMessage targetMessage, string bodyMessage, IList<IAttachmentHolder> attachments, bool forceSyncRemote)
		{
			if(this.LatestMessage == null)
			{
				// A first save with no recipients, subject, body or attachment needing a save
				// creates nothing, so an untouched composer leaves no draft behind.
				if ((targetMessage.To == null || targetMessage.To.Count() <= 0) &&
					(targetMessage.Cc == null || targetMessage.Cc.Count() <= 0) &&
					(targetMessage.Bcc == null || targetMessage.Bcc.Count() <= 0) &&
					(string.IsNullOrEmpty(targetMessage.Subject) && string.IsNullOrEmpty(bodyMessage)) &&
					(!attachments.Any(arg => arg.AttachmentBehavior.IsNeedToSave)))
				{
					return;
				}

				// 新規登録時はここに入る
				this.LatestMessage = await DataStore.AddMessageRx(_account, new[] { targetMessage }, forceSyncRemote);
				await UpdateAttachmentAsync(LatestMessage, attachments);
				// 添付ファイルを登録した後の情報を取得
				this.LatestMessage = this.DataStore.GetMessageRx(new long[] { this.LatestMessage.MessageId }).ToEnumerable().FirstOrDefault();
			}
			else
			{
				// 更新処理
				bool update = false;

				// メッセージを取得
				this.LatestMessage = this.DataStore.GetMessageRx(new long[] { this.LatestMessage.MessageId }).ToEnumerable().FirstOrDefault();
				// If the message is no longer in the store, the request is skipped and nothing is
				// recreated.
				if(this.LatestMessage == null)
				{
					return;
				}

				var builder = this.DataStore.GetMessageUpdateBuilder(this._account, this.LatestMessage.MessageId);

				if (this.LatestMessage.Subject != targetMessage.Subject)
				{
					update = true;
					builder.Subject(targetMessage.Subject);
				}

				if (this.LatestMessage.From?.Address != targetMessage.From?.Address)
				{
					update = true;
					builder.From(targetMessage.From);
				}

				// When a recipient list differs, the whole new list is added to the builder.
				if (!AddressList.Equals(this.LatestMessage.To, targetMessage.To))
				{
					update = true;
					builder.AddRangeTo(targetMessage.To.ToList());
				}

				if (!AddressList.Equals(this.LatestMessage.Cc, targetMessage.Cc))
				{
					update = true;
					builder.AddRangeCc(targetMessage.Cc.ToList());
				}

				if (!AddressList.Equals(this.LatestMessage.Bcc, targetMessage.Bcc))
				{
					update = true;
					builder.AddRangeBcc(targetMessage.Bcc.ToList());
				}

				if (!string.Equals(this.LatestMessage.AddressHash, targetMessage.AddressHash))
				{
					update = true;
					builder.AddressHash(targetMessage.AddressHash);
				}

				var oldBody = await this.LatestMessage.GetBodyDataAsync();
				if(!string.Equals(oldBody, bodyMessage))
				{
					update = true;
					// BodySize is the UTF-8 byte count, not the character count. For example, "aé"
					// has 2 characters and 3 bytes.
					var data = Encoding.UTF8.GetBytes(bodyMessage);
					builder.BodyData(bodyMessage)
						.BodySize(data.Length);
				}
				if(await this.UpdateAttachmentAsync(this.LatestMessage, attachments))
				{
					update = true;
				}

				// The date changes only when some content changed.
				if (update)
				{
					builder.Date(targetMessage.Date);
				}

				var uid = this.LatestMessage.Uid;
				// An unchanged draft is still written when a remote sync is forced and Uid is
				// still -1, the same default Build uses when there is no message.
				if(update || (forceSyncRemote && uid == -1) )
				{
					this.LatestMessage = await this.DataStore.UpdateDraftMessageAsync(this._account, builder.Build(), forceSyncRemote);
				}
			}
		}
		/// <summary>
		/// Adds new attachments first, then removes stored ones that no holder still references. It
		/// returns true if either step ran.
		/// </summary>
		internal async Task<bool> UpdateAttachmentAsync(IMessage localMessage, IList<IAttachmentHolder> attachments)
		{
			bool ret = false;
			// 追加対象の添付ファイルを登録する
			foreach (var attachmentHolder in attachments.Where(arg => arg.AttachmentBehavior.IsNeedToSave))
			{
				// 保存依頼
				var savedAttachmentList = await DataStore.AddAttachmentAsync(_account, this.LatestMessage.MessageId, new[] { attachmentHolder.Attachment });
				// 登録された情報を取得
				var attach = savedAttachmentList.FirstOrDefault();
				if(attach != null)
				{
					// データをコピー
					await attachmentHolder.AttachmentBehavior.CopyToInternalStorage(attach.Url);
					// Once replaced, the holder no longer reports that it needs a save, so the
					// next save does not upload it again.
					attachmentHolder.AttachmentBehavior = new SavedAttachmentHolder(attach);
				}
				// Set even when the store returns no attachment.
				ret = true;
			}

			// 添付ファイルを削除する
			var oldAttachments = attachments.Where(arg => arg.Attachment.Url != null);
			// Each stored attachment whose Url matches no kept holder is removed. For example, if
			// the stored attachments are A and B and only A is still held, B is removed.
			var removeAttachmentList = localMessage.Attachment.Where(arg2 => !oldAttachments.Any(arg => arg.AttachmentBehavior.Attachment.Url == arg2.Url)).ToList();
			if(removeAttachmentList.Any())
			{
				await DataStore.RemoveAttachmentAsync(_account, this.LatestMessage.MessageId, removeAttachmentList);
				ret = true;
			}
			return ret;
		}
	}
}
