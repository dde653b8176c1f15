/*
 * Deletes the auto-resend record keyed by a message id from the default realm and reports whether
 * one existed.
 */
using System.Threading.Tasks;

namespace BelriVo.Core.Data.Models.Tasks
{
    internal class DeleteAutoReSendInfoTask
    {
        long _messageId;

        public DeleteAutoReSendInfoTask(long messageId)
        {
            _messageId = messageId;
        }

        internal async Task<bool> ExecuteAsync()
        {
            return await Task.Run(() => Execute());
        }

        internal bool Execute()
        {
            using (var realm = new DefaultRealmFactory().GetInstance())
            using (var transaction = realm.BeginWrite())
            {
                var info = realm.Find<AutoReSendInfoObject>(_messageId);
                if (info != null)
                {
                    realm.Remove(info);
                    // Commit runs only when a record was removed; otherwise the transaction is
                    // disposed uncommitted and false is returned.
                    transaction.Commit();
                }
                return info != null;
            }
        }
    }
}
