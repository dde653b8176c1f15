/*
 * Loads messages by ID in one of two modes, chosen by the option's LoadFlag. With the flag set,
 * messages are looked up and emitted one at a time during subscription, in the order of
 * _messageIds. Otherwise all of them are loaded in Execute on a worker thread and sorted by Date,
 * newest first, and the realm is disposed before any item is emitted.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Realms;
using System.Reactive.Threading.Tasks;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BelriVo.Core.Data {
    internal class GetMessageListByMessageIdTask {

        private readonly IList<long> _messageIds;
        private readonly MessageLoadOptionData _option;

        internal GetMessageListByMessageIdTask(IList<long> messageId, MessageLoadOptionData option = null) {
            this._messageIds = messageId;
            this._option = option;
        }

        internal IObservable<MessageData> ExecuteRx() {
            // Defer waits for Execute on the thread pool and then subscribes to its result, so
            // each subscription repeats the lookup.
            return Observable.Defer(async () => {
                return await Task.Run(() => {
                    return Execute();
                });
            });
        }

        IObservable<MessageData> Execute() {

            // A null option takes the eager branch.
            if (this._option?.LoadFlag == true) {
                // データベースから遅延読み込み
                return Observable.Create<MessageData>((observer) => {
                    using (var realm = new BelriVo.Core.Data.Models.DefaultRealmFactory().GetInstance()) {
                        // IDs with no stored message are skipped in both modes, so fewer items
                        // than _messageIds may be emitted.
                        foreach (long m in this._messageIds) {
                            MessageObject msg = realm.Find<MessageObject>(m);
                            if (msg != null) {
                                observer.OnNext(msg.ToMessageData(this._option));
                            }
                        }
                        observer.OnCompleted();
                    }
                    return () => { };

                });
            } else {
                // MessageIdのリストからデータをロード
                using (var realm = new BelriVo.Core.Data.Models.DefaultRealmFactory().GetInstance()) {
                    var ret = new List<MessageData>();
                    foreach (long m in this._messageIds) {

                        MessageObject msg = realm.Find<MessageObject>(m);
                        if (msg != null) {
                            ret.Add(msg.ToMessageData(this._option));
                        }
                    }
                    return ret.OrderByDescending(arg => arg.Date).ToObservable();
                }
            }

        }
    }
}
