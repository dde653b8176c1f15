/*
 * Pairs an IMAP exception with the UID of the failed message; the one-argument constructor leaves
 * Uid at 0.
 */
using System;

namespace BelriVo.Core.Protocol
{
	public class ImapFetchError
	{
		internal uint Uid {
			get;
		}
		internal BelriVoImapException Exception {
			get;
		}
		internal ImapFetchError(uint uid, BelriVoImapException exception) : this(exception)
		{
			this.Uid = uid;
		}

		internal ImapFetchError(BelriVoImapException exception)
		{
			this.Exception = exception;
		}


	}
}
