/*
 * Looks up the auto-resend record for one message id by primary key in the default realm and
 * returns it as data, or null when there is none.
 */
using System.Threading.Tasks;

namespace BelriVo.Core.Data.Models.Tasks
{
    internal class GetAutoReSendInfoTask
    {
        long _messageId;

        public GetAutoReSendInfoTask(long messageId)
        {
            _messageId = messageId;
        }

        internal async Task<AutoReSendInfoData> ExecuteAsync()
        {
            return await Task.Run(() => Execute());
        }

        internal AutoReSendInfoData Execute()
        {
            using (var realm = new DefaultRealmFactory().GetInstance())
            {
                return realm.Find<AutoReSendInfoObject>(_messageId)?.ToAutoReSendInfoData();
            }
        }
    }
}
