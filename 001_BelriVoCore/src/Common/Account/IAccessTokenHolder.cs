/*
 * A read-only view of a token string and the DateTime it expires.
 */
using System;

namespace BelriVo.Core.Common.Account {
	public interface IAccessTokenHolder {
		string AccessToken { get; }
		DateTime Expire { get; }
	}
}
