/*
 * Keeps one auto-resend record per message. Inside a single write transaction it deletes any
 * existing AutoReSendInfoObject whose key matches the message ID, adds a fresh object copied field
 * by field from the given data, and commits. It then returns the stored object converted back to
 * data. ExecuteAsync runs the same work on a thread-pool thread.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Realms;

namespace BelriVo.Core.Data.Models.Tasks
{
    public class UpdateAutoReSendInfoTask
    {
        private AutoReSendInfoData _data;

        public UpdateAutoReSendInfoTask(AutoReSendInfoData data)
        {
            _data = data;
        }

        internal Task<AutoReSendInfoData> ExecuteAsync()
        {
            return Task.Run(()=> Execute() );
        }

        internal AutoReSendInfoData Execute()
        {
            // Null input writes nothing and returns null.
            if (_data == null)
            {
                return null;
            }

            // A new instance is opened and disposed on each call, since Task.Run may run this on
            // any pool thread.
            using (var realm = new DefaultRealmFactory().GetInstance())
            {
                // データ書き込み
                using (var transaction = realm.BeginWrite())
                {
                    //  MessageIDが同じデータは削除しておく（仕様上、1つのメッセージに対し1つのデータが存在）
                    var search = realm.Find<AutoReSendInfoObject>(_data.MessageId);
                    // Removing first and then adding with update set to false keeps the
                    // one-record-per-message rule without relying on an upsert.
                    if (search != null)
                    {
                        realm.Remove(search);
                    }
                    AutoReSendInfoObject newData = new AutoReSendInfoObject
                    {
                        MessageId = _data.MessageId,
                        RegisteredTime = _data.RegisteredTime,
                        RetriesNum = _data.RetriesNum,
                        JobId = _data.JobId,
                        SendType = _data.SendType,
                        SequenceNumber = _data.SequenceNumber
                    };

                    // データ追加
                    realm.Add(newData, false);

                    transaction.Commit();

                    // The conversion happens while the transaction and instance are still open, so
                    // the object's fields can still be read.
                    return newData.ToAutoReSendInfoData();
                }
            }
        }
    }
}
