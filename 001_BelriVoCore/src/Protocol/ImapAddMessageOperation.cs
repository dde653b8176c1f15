/*
 * Uploads the operation's stored messages to a folder on the IMAP server and records the UIDs the
 * server returns. ExecuteAsync loads the messages from the store by id and returns early when none
 * are found. When the target name matches the account's drafts folder and the server lists no
 * special drafts folder, it creates that folder first. It then opens the folder read-write,
 * appends the messages, widens the returned map and writes it to both the message store and the
 * sync operation record. The folder is closed in a finally block, so it is closed even when the
 * append or an update throws.
 */
using BelriVo.Core.Behavior;
using BelriVo.Core.Data.Models.SyncOperation;
using BelriVo.Core.DataStore;
using BelriVo.Core.DataStore.SyncOperation;
using BelriVo.Core.Dependency;
using Reactive.Bindings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Unity;

namespace BelriVo.Core.Protocol
{
	public class ImapAddMessageOperation: AddMessageOperation, ImapSyncOperation
	{
		public IBelriVoImapFactory Factory { get; set; }

		public ImapAddMessageOperation(int accountId, MessageTag[] msgs, FolderTag folder) : base(accountId, msgs, folder)
		{
		}

		public ImapAddMessageOperation(int accountId, long id, MessageTag[] msgs, string[] args) : base(accountId, id, msgs, args)
		{
		}

		public async Task<bool> ExecuteAsync(CommonDataStore store, IAccount account, IBelriVoImapClient client, SyncOperationService service, CancellationToken cancellationToken = default(CancellationToken))
		{
			var list = GetMessageIds();
			var store_messages = store.GetMessageRx(list).ToEnumerable().ToList();
			// When none of the referenced messages are still in the store, nothing is uploaded and
			// the operation still reports success.
			if(store_messages.Count <= 0) {
				return true;
			}
			// The names are compared by upper-casing both sides, so "Drafts" and "DRAFTS" match;
			// no other target folder is checked or created here.
			if(this.FolderName.ToUpper() == DependencyManager.Instance.Container.Resolve<ISyncBehavior>().ConvertRemoteFolderNameFromFolderType(account, FolderType.Drafts).ToUpper()) {
				var folders = client.GetFolders();
				if(!folders.ContainsKey(BelriVoSpecialFolder.Drafts)) {
					client.CreateFolder(this.FolderName);
				}
			}
			var inbox = client.GetFolder(this.FolderName);
			inbox.Open(BelriVoFolderAccess.ReadWrite, cancellationToken);
			try {
				// The same converted map goes to the store and to the sync record, so the two stay
				// in step.
				var responseCode = inbox.AddMessage(store_messages, cancellationToken);
				var updateMap = ConvertUidMap(responseCode);
				await store.UpdateUidWithMessageId(account, updateMap);
				await service.UpdateSyncOperationAsync(account, this.Id, updateMap);
			}
			finally {
				inbox.Close(true, cancellationToken);
			}
			return true;
		}

		/// <summary>
		/// Each uint value is widened to long to fit the update signatures, and keys are copied
		/// unchanged: {5: 120u} becomes {5: 120}. Keys are already unique, so Add cannot throw
		/// here.
		/// </summary>
		public Dictionary<long, long> ConvertUidMap(Dictionary<long, uint> uidMap)
		{
			Dictionary<long, long> updateMap = new Dictionary<long, long>();
			foreach(var map in uidMap) {
				updateMap.Add(map.Key, map.Value);
			}
			return updateMap;
		}
	}
}
