/*
 * Holds an access token and its expiry time; both are set once in the constructor and never change
 * afterwards.
 */
using System;

namespace BelriVo.Core.Common.Account {
	public class AccessTokenHolder : IAccessTokenHolder
	{
		public string AccessToken { get; }
		public DateTime Expire { get; }

		public AccessTokenHolder(string accessToken, DateTime expire)
		{
			AccessToken = accessToken;
			Expire = expire;
		}
	}
}
