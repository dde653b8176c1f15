using System;
using BelriVo.Core.Common.Account;
using BelriVo.Core.Common.OAuth2;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Dependency;
using Unity;

namespace BelriVo.Core.Protocol
{
    /// <summary>
    /// The access token of an OAuth2 account: the cached one while it lasts, else a new one from
    /// the stored refresh token, which is then cached.
    /// </summary>
    internal static class AccountAccessToken
    {
        internal static string Get(IAccount account, string serviceType, string refreshToken)
        {
            var cache = DependencyManager.Instance.Container.Resolve<IAccountAccessTokenCache>();
            var holder = cache.Get(account.AccountId);
            if (holder != null && holder.Expire > DateTime.Now)
            {
                return holder.AccessToken;
            }

            var client = DependencyManager.Instance.Container.Resolve<OAuth2ClientFactoryContainer>().GetOAuth2Client(serviceType);
            var (accessToken, expire) = TaskUtil.GetResult(() => client.RequestAccessTokenFromRefreshTokenAsync(refreshToken));
            cache.Set(account.AccountId, new AccessTokenHolder(accessToken, expire));
            return accessToken;
        }
    }
}
