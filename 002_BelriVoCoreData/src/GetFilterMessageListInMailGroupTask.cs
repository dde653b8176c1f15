/*
 * Reads the messages matched by one filter that carry a given address hash, newest first, and
 * returns them as an observable. Execute runs only on subscription through Defer. The result list
 * is fully built with ToList before the realm is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Realms;
using System.Reactive;
using System.Reactive.Linq;

namespace BelriVo.Core.Data {
    internal class GetFilterMessageListInMailGroupTask {
        private long _filterId { get; }
        private string _addressHash { get; }
        private int _num { get; }
        private HashSet<long> _messageIdFilter { get; }
        private long _olderTo { get; }
        private MessageLoadOptionData _option { get; }

        internal GetFilterMessageListInMailGroupTask(long filterId, string addressHash, int num, HashSet<long> messageIdFilter = null, MessageLoadOptionData option = null, long olderTo = 0) {
            this._filterId = filterId;
            this._addressHash = addressHash;
            this._num = num;
            this._messageIdFilter = messageIdFilter;
            this._olderTo = olderTo;
            this._option = option;
        }

        internal IObservable<MessageData> ExecuteRx() {
            return Observable.Defer<MessageData>(() => {
                return Execute();
            });
        }

        IObservable<MessageData> Execute() {
            using (var realm = new BelriVo.Core.Data.Models.DefaultRealmFactory().GetInstance()) {
                // Filtering
                FilterObject filter = realm.Find<FilterObject>(this._filterId);
                // An unknown filter ID yields an empty sequence that completes immediately.
                if (filter == null) {
                    return new List<MessageData>().ToObservable();
                }
                // Only messages dated at or after _olderTo are considered. Take(_num) runs before
                // the _messageIdFilter exclusion, so excluded IDs still use up slots: with _num 20
                // and 3 of those 20 excluded, 17 messages come back.
                return filter.Messages
                    .Where(arg => arg.AddressHash == this._addressHash && this._olderTo <= arg.Date)
                    .OrderByDescending(arg => arg.Date).Take(this._num).Where(arg => this._messageIdFilter?.Contains(arg.MessageId) != true)
                    .Select(arg => arg.ToMessageData(this._option)).ToList().ToObservable();

            }
        }
    }
}
