/*
 * Keeps OAuth2 accounts in SecureStorage as one JSON list per service, stored under the service id
 * as the key.
 */
using System;
using System.Collections.Generic;
using BelriVo.Core.Resources;
using Xamarin.Auth;
using Newtonsoft.Json;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace DRARINIX.OAuth2
{
    /// <summary>
    /// OAuth2認証Storeクラスです
    /// </summary>
    public static class OAuth2AccountStore
    {
        public static async Task SaveAsync(Xamarin.Auth.Account account, string serviceId)
        {
            var accounts = await FindAccountsForServiceAsync(serviceId);
            // Replaces any saved account with the same Username, so each user appears at most once
            // per service.
            accounts.RemoveAll(a => a.Username == account.Username);
            accounts.Add(account);

            var serializedAccounts = JsonConvert.SerializeObject(accounts);
            await SecureStorage.SetAsync(serviceId, serializedAccounts);
        }

        /// <summary>
        /// Deletes the whole list for the service, not a single account.
        /// </summary>
        public static void Remove(string serviceId)
        {
            // keychainのみなのでremoveの引数を変える必要はない
            SecureStorage.Remove(serviceId);
        }

        public static async Task<List<Xamarin.Auth.Account>> FindAccountsForServiceAsync(string serviceId)
        {
            // 保存したJsonを取得
            var serializedResult = await SecureStorage.GetAsync(serviceId);

            // serializedResultがnullの場合は初回認証なのでEmptyのアカウントを
            // 返却し、新規でアカウントの作成を行う
            try
            {
                // Any failure to deserialize, including a missing entry whose value is null,
                // returns an empty list.
                return JsonConvert.DeserializeObject<List<Xamarin.Auth.Account>>(serializedResult);
            }
            catch
            {
                return new List<Xamarin.Auth.Account>();
            }
        }
    }
}
