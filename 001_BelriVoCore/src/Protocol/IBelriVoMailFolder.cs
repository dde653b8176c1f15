/*
 * Remote IMAP folder. A caller opens it with an access mode, searches for UIDs, and fetches
 * summaries for chosen UIDs and items. Messages can then be appended, moved, deleted or flagged by
 * UID, and Close optionally expunges. The folder itself can be renamed or deleted, and Native
 * exposes the underlying object untyped.
 */
using System.Collections.Generic;
using System.Threading;
using BelriVo.Core.Data.Models.SyncOperation;
using BelriVo.Core.DataStore;

namespace BelriVo.Core.Protocol {
	public interface IBelriVoMailFolder {
		string FullName { get; set; }
		long UidValidity { get; set; }
		int Unread { get; set; } 
		char DirectorySeparator { get; set; }
		object Native { get; }
		BelriVoFolderAccess Open(BelriVoFolderAccess access, CancellationToken cancellationToken = default(CancellationToken));
		void Close(bool expunge = false, CancellationToken cancellationToken = default(CancellationToken));
		/// <summary>
		/// The UIDs returned here can be passed on to Fetch, MoveMessage, DeleteMessage and the
		/// flag methods.
		/// </summary>
		IEnumerable<uint> Search(IBelriVoSearchQuery query, CancellationToken cancellationToken = default(CancellationToken));
		IEnumerable<IBelriVoMessageSummary> Fetch(IList<uint> uids, BelriVoMessageSummaryItems summaryItems, CancellationToken cancellationToken = default(CancellationToken));
		/// <summary>
		/// The result is keyed by long, with uint values, the type this interface uses for UIDs.
		/// </summary>
		Dictionary<long, uint> AddMessage(IList<DataStore.IMessage> messages, CancellationToken cancellationToken = default(CancellationToken));
		/// <summary>
		/// The result maps uint to uint, both the UID type of this interface.
		/// </summary>
		Dictionary<uint, uint> MoveMessage(IList<uint> uids, IBelriVoMailFolder dstFolder, CancellationToken cancellationToken = default(CancellationToken));
		void DeleteMessage(IList<uint> uids, CancellationToken cancellationToken = default(CancellationToken));
		void AddFlags(IList<uint> uids, Flags messageFlags, CancellationToken cancellationToken = default(CancellationToken));
		void RemoveFlags(IList<uint> uids, Flags messageFlags, CancellationToken cancellationToken = default(CancellationToken));
		void Rename(string name, CancellationToken cancellationToken = default(CancellationToken));
		void Delete(CancellationToken cancellationToken = default(CancellationToken));
	}
}
