/*
 * Holds the static checks shared by the M-IMAP tasks. One decides whether the network allows a
 * session, by handing off to the registered IProtocolTaskUtil. The others decide whether messages
 * belong to the account's receive user, for one message or for a batch read from the data store.
 */
using BelriVo.Core.Common.Utility;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.Protocol;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Unity;
using Unity.Resolution;

namespace BelriVo.Core.Protocol
{
    public static class MImapTaskUtility
    {
        /// <summary>
        /// ネットワーク状態を見て送受信可能かどうかを確認します。
        /// </summary>
        /// <param name="sessionType"></param>
        /// <returns></returns>
        public static async Task<ProtocolErrorCodes> CanSendAndReceiveAsync(SessionType sessionType)
        {
            // The container is asked for IProtocolTaskUtil on each call, so a registration changed
            // at runtime takes effect on the next check.
            return await DependencyManager.Instance.Container.Resolve<IProtocolTaskUtil>().CanSendAndReceiveAsync(sessionType);
        }

        /// <summary>
        /// メッセージ情報にアカウント情報が問題ないか確認します。
        /// </summary>
        /// <param name="account">進行中のアカウント</param>
        /// <param name="message">メッセージ情報</param>
        /// <returns>問題ない場合 true</returns>
        public static bool IsValidUser(IAccount account, IMessage message)
        {
            // UserId（UIDL）はIMAPでは取得していないのでnullを許可する
            return message.UserId == null || message.UserId.Equals(account.ReceiveUserName);
        }

        /// <summary>
        /// メッセージIDに対する、アカウント情報が問題ないか確認します。
        /// </summary>
        /// <param name="dataStore"></param>
        /// <param name="account"></param>
        /// <param name="msgIds"></param>
        /// <returns></returns>
        public static async Task<bool> IsValidUser(CommonDataStore dataStore, IAccount account, IList<long> msgIds)
        {
            // Rx All yields one boolean, and awaiting the observable gives that value. An empty id
            // list produces an empty sequence, and All on an empty sequence yields true, so the
            // check passes.
            return await dataStore.GetMessageRx(msgIds).All(msg => MImapTaskUtility.IsValidUser(account, msg));
        }

    }

}
