/*
 * Checks whether a send or receive session may start. It tests storage shortage, stored message
 * count, network range and background restriction in that order, and returns the first matching
 * error code or OK. The checks run on the thread pool, and the message count check blocks on its
 * async call through TaskUtil.GetResult.
 */
using System.Threading.Tasks;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.Error;
using Unity;

namespace BelriVo.Core.Protocol
{
    /// <summary>
    /// Protocolのタスクの実行可否を判定するUtilクラス
    /// </summary>
    public class ProtocolTaskUtil : IProtocolTaskUtil
    {
        /// <summary>
        /// 送受信可能かの判断
        /// エラーチェックしているが、プロトコルからの処理
        /// </summary>
        public virtual async Task<ProtocolErrorCodes> CanSendAndReceiveAsync(SessionType sessionType, CommonDataStore dataStore)
        {
            return await Task.Run(() =>
            {
                // A null store is replaced with a new CommonDataStore, so the count check always
                // has a store.
                dataStore = dataStore ?? new CommonDataStore();
                // Storage is checked first, so when storage is short and the message count is also
                // exceeded, SHORTAGE_AVAILABLE_STORAGE is the code returned.
                if (DependencyManager.Instance.Container.Resolve<IStorageUtil>().GetStorageShortage() == StorageShortageState.MustReduceStorage)
                {
                    return ProtocolErrorCodes.SHORTAGE_AVAILABLE_STORAGE;
                }

                if (TaskUtil.GetResult(() => MessageCheckUtility.GetMessageCountStateAsync(dataStore)) == MessageCheckUtility.MessageCountState.ExceededMaxCount)
                {
                    return ProtocolErrorCodes.MAIL_COUNT_LIMITEDOVER;
                }

                // With NullNetworkInfo registered, this check never fails.
                if (DependencyManager.Instance.Container.Resolve<INetworkInfo>().IsOutOfRange(NetworkType.None))
                {
                    return ProtocolErrorCodes.PPP_OUTOFRANGE;
                }

                if (new BackgroundCommunicationRestriction().IsRestricted())
                {
                    // Only SEND_MESSAGE maps to SEND_RESTRICTED, and every other session type gets
                    // RECEIVE_RESTRICTED.
                    if (sessionType == SessionType.SEND_MESSAGE)
                    {
                        return ProtocolErrorCodes.SEND_RESTRICTED;
                    }
                    else
                    {
                        return ProtocolErrorCodes.RECEIVE_RESTRICTED;
                    }
                }

                return ProtocolErrorCodes.OK;
            });
        }
    }
}
