/*
 * Creates IMAP clients, optionally for an account id or over a given stream. It also supplies a
 * search query factory and header Message-ID strings, and keeps a per-account client cache.
 */
using System.IO;

namespace BelriVo.Core.Protocol {
	public interface IBelriVoImapFactory {
		IBelriVoImapClient GetClient();
		IBelriVoImapClient GetClient(int accountId);
		IBelriVoImapClient GetClient(Stream stream);
		IBelriVoImapClient GetClient(Stream stream, int accountId);
		IBelriVoSearchQueryFactory GetSearchQueryFactory();
		string GenerateHeaderMessageId();
		void RegisterCache(IBelriVoImapClient client, int accountId);
		bool ContainsCache(int accountId);
		/// <summary>
		/// Returns a nullable bool, so callers must handle null as well as true and false.
		/// </summary>
		bool? UpdateTimer(int dueTime, int period, int accountId);
		void ClearCache(int accountId);
		void ClearCacheAll();
	}
}
