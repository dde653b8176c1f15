/*
 * Lists the newest messages of one mail group, meaning one address hash in one folder, as
 * MessageData. It is deferred until subscription and fully materialized while the realm is open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using BelriVo.Core.Data.Models;


namespace BelriVo.Core.Data
{
    internal class GetMessageListInMailGroupTask
    {
        private long _folderId { get; }

        private HashSet<long> _messageIdFilter { get; }

        private string _addressHash { get; }

        private int _num { get; }

        private long _olderTo { get; }
        
        private MessageLoadOptionData _option { get; }

        /// <summary>
        /// インスタンスを初期化する
        /// </summary>
        /// <param name="folderId">取得するメールグループがあるフォルダID</param>
        /// <param name="addressHash">取得する条件のAddressのハッシュ値</param>
        /// <param name="num">条件を満たす新しい方から取得する件数</param>
        /// <param name="messageIdFilter">取得結果から除外するメッセージID<br />指定しない場合は、取得結果からの除外を行わない</param>
        /// <param name="olderTo">この時刻より前のメールが一致する場合取得しない</param>
        internal GetMessageListInMailGroupTask(
            long folderId, 
            string addressHash, 
            int num, 
            HashSet<long> messageIdFilter = null, 
            MessageLoadOptionData option = null,             
            long olderTo = 0)
        {
            _folderId = folderId;
            _addressHash = addressHash;
            _num = num;
            _messageIdFilter = messageIdFilter;
            _olderTo = olderTo;
            _option = option;
        }

        internal IObservable<MessageData> ExecuteRx() =>
            Observable.Defer(() =>
            {
                return Execute();
            });

        private IObservable<MessageData> Execute()
        {
            using (var realm = new DefaultRealmFactory().GetInstance())
            {
                var folderObj = realm.Find<FolderObject>(_folderId);

                if (folderObj == null)
                {
                    return new List<MessageData>().ToObservable();
                }


                // Take runs before the id filter, so excluded ids reduce the count. For example,
                // with _num 10 and 3 of the 10 newest in _messageIdFilter, 7 are returned. A null
                // filter makes Contains yield null, which is not true, so every message is kept.
                // !(_olderTo > Date) keeps dates at or after _olderTo. _option is passed through
                // to ToMessageData.
                return folderObj.Messages
                    .Where(arg => arg.AddressHash == _addressHash && !(_olderTo > arg.Date))
                    .OrderByDescending(arg => arg.Date)
                    .Take(_num)
                    .Where(arg => _messageIdFilter?.Contains(arg.MessageId) != true)
                    .Select(arg => arg.ToMessageData(_option))
                    .ToList().ToObservable();

            }
        }
    }


}
