/*
 * Moves messages from one IMAP folder to another and updates their stored UIDs to the ones in the
 * destination. ExecuteAsync opens the source read-write, asks the server to move the UIDs and gets
 * back a map from old UID to new UID. If that map is empty, SearchMessage finds each message in
 * the destination by its Message-ID header and builds the same kind of map. ConvertUidMap then
 * maps each message id to its new UID, and the result is written to both the store and the sync
 * operation record.
 */
using BelriVo.Core.Data.Models.SyncOperation;
using BelriVo.Core.DataStore;
using BelriVo.Core.DataStore.SyncOperation;
using BelriVo.Core.Utility;
using Reactive.Bindings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace BelriVo.Core.Protocol
{
	public class ImapMoveMessageOperation: MoveMessageOperation, ImapSyncOperation
	{
		public IBelriVoImapFactory Factory { get; set; }

		public ImapMoveMessageOperation(int accountId, MessageTag[] msgs, FolderTag srcFolder, FolderTag dstFolder) : base(accountId, msgs, srcFolder, dstFolder)
		{
		}

		public ImapMoveMessageOperation(int accountId, long id, MessageTag[] msgs, string[] args) : base(accountId, id, msgs, args)
		{
		}

		public async Task<bool> ExecuteAsync(CommonDataStore store, IAccount account, IBelriVoImapClient client, SyncOperationService service, CancellationToken cancellationToken = default(CancellationToken))
		{
			var srcFolder = client.GetFolder(this.SrcFolderName);
			srcFolder.Open(BelriVoFolderAccess.ReadWrite);
			var dstFolder = client.GetFolder(this.DstFolderName);
			var longUids = GetUintUids();
			// A server error is passed on to the caller; an empty map from a completed move makes
			// the code fall back to searching by header.
			var uidMap =  MoveMessage(srcFolder, longUids, dstFolder);
			srcFolder.Close(true);
			if(!uidMap.Any()) {
				uidMap = SearchMessage(store, account, dstFolder, longUids);
			}
			var updateMap = ConvertUidMap(longUids, uidMap);
			await store.UpdateUidWithMessageId(account, updateMap);
			await service.UpdateSyncOperationAsync(account, this.Id, updateMap);
			return true;
		}

		internal Dictionary<uint,uint> MoveMessage(IBelriVoMailFolder srcFolder, IList<LongUidData> longUids, IBelriVoMailFolder dstFolder)
		{
			Dictionary<uint, uint> uidMap = new Dictionary<uint, uint>();
			try {
				// The UIDs are sorted ascending before the move, as the delete and flag operations
				// also do.
				var uids = longUids.Select(arg => arg.Uid).OrderBy(arg => arg).ToList();
				uidMap = srcFolder.MoveMessage(uids, dstFolder);
			}
			catch(Exception) {
				throw;
			}
			return uidMap;
		}

		internal Dictionary<uint,uint> SearchMessage(CommonDataStore store, IAccount account, IBelriVoMailFolder dstFolder, IList<LongUidData> longUids)
		{
			var stored_list = longUids.Select(arg => arg.MessageId).ToList();
			var store_messages = store.GetMessageRx(stored_list).ToEnumerable().ToList();
			Dictionary<uint, uint> newUids = new Dictionary<uint, uint>();
			if(!store_messages.Any()) {
				return newUids;
			}
			dstFolder.Open(BelriVoFolderAccess.ReadOnly);
			// Messages with no Message-ID header are skipped, so they get no new UID from this
			// fallback.
			foreach(var message in store_messages.Where(arg => !string.IsNullOrEmpty(arg.HeaderMessageId))) {
				var uids_result = dstFolder.Search(Factory.GetSearchQueryFactory().MessageId(message.HeaderMessageId)).ToList();
				if(uids_result.Any()) {
					var uid = longUids.FirstOrDefault(arg => arg.MessageId == message.MessageId)?.Uid;
					if(uid.HasValue && !newUids.ContainsKey(uid.Value)) {
						// When several destination messages match one header, the last UID from
						// the search is used. The key is the old UID, so the result has the same
						// shape as the server's move map.
						newUids.Add(uid.Value, uids_result.Last());
					}
				}
			}
			// The destination was opened read-only here, and it is closed with false, whereas the
			// source was closed with true.
			dstFolder.Close(false);
			return newUids;
		}

		/// <summary>
		/// Looks up each old UID in longUids to find its message id and drops UIDs with no match.
		/// When two old UIDs belong to one message, the first one wins. For example, [(msg 3, uid
		/// 40)] with {40: 95} gives {3: 95}.
		/// </summary>
		public Dictionary<long, long> ConvertUidMap(IList<LongUidData> longUids, Dictionary<uint, uint> uidMap)
		{
			Dictionary<long, long> updateMap = new Dictionary<long, long>();
			foreach(var map in uidMap) {
				var tag = longUids.FirstOrDefault(arg => arg.Uid == map.Key);
				if(tag != null && !updateMap.ContainsKey(tag.MessageId)) {
					updateMap.Add(tag.MessageId, map.Value);
				}
			}
			return updateMap;
		}
	}
}
