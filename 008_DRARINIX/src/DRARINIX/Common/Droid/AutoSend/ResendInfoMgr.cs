/*
 * Saves and removes automatic resend records keyed by message id through CommonDataStore.
 * UpdateResendInfo packs the message id, retry count, send number, send type and current
 * Unix-millisecond time into a LocalAutoReSendInfo before storing it. DeleteResendInfo removes one
 * id's record and returns the store's boolean result.
 */
using BelriVo.Core.Common;
using BelriVo.Core.Common.DataStore;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Data;
using BelriVo.Core.DataStore;
using BelriVo.Core.Utility;

namespace DRARINIX.Common.Droid.AutoSend
{
    public class ResendInfoMgr
    {
        public ResendInfoMgr()
        {
        }

        public void UpdateResendInfo(long msgId, int retryCount, string sendNumber, int sendType)
        {
            var autoReSendInfoData = new AutoReSendInfoData();
            autoReSendInfoData.MessageId = msgId;
            autoReSendInfoData.RetriesNum = retryCount;
            autoReSendInfoData.SequenceNumber = sendNumber;
            autoReSendInfoData.SendType = sendType;
            autoReSendInfoData.RegisteredTime = DateTimeUtil.GetCurrentTimeUnixMilliseconds();
            LocalAutoReSendInfo autoReSendInfo = new LocalAutoReSendInfo(autoReSendInfoData);

            CommonDataStore commonDataStore = new CommonDataStore();
            // lock(this) serializes updates and deletes issued through the same ResendInfoMgr
            // instance; separate instances do not exclude each other.
            lock (this)
            {
                TaskUtil.Wait(() => commonDataStore.UpdateAutoReSendInfoAsync(autoReSendInfo));
            }
        }

        //メッセージIDの指定されたデータを削除する
        public bool DeleteResendInfo(long msgId)
        {
            CommonDataStore commonDataStore = new CommonDataStore();
            lock (this)
            {
                return TaskUtil.GetResult(() => commonDataStore.DeleteAutoReSendInfoAsync(msgId));
            }
        }
    }
}
