/*
 * Emits up to _num of a folder's newest messages dated at or after _olderTo, leaving out IDs in
 * _messageIdFilter and honoring a cancellation token. The realm is opened and all items are
 * emitted synchronously when the observable is subscribed.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Realms;
using System.Reactive.Threading.Tasks;
using System.Collections.Generic;
using System.Threading;

namespace BelriVo.Core.Data {
    internal class GetMessageListByFolderIdTask {
        readonly long _folderId;
        readonly int _num;
        readonly long _olderTo;
        readonly HashSet<long> _messageIdFilter;
        readonly MessageLoadOptionData _option;

        readonly CancellationToken _token;

        internal GetMessageListByFolderIdTask(long folderId, int num, HashSet<long> messageIdFilter = null, MessageLoadOptionData option = null, long olderTo = 0, CancellationToken token =default) {
            this._folderId = folderId;
            this._num = num;
            this._messageIdFilter = messageIdFilter;
            this._option = option;
            this._olderTo = olderTo;
            _token = token;
        }

        internal IObservable<MessageData> ExecuteRx() {
            return Observable.Create<MessageData>((observer) => {
                using (var realm = new BelriVo.Core.Data.Models.DefaultRealmFactory().GetInstance()) {

                    var folder = realm.Find<FolderObject>(this._folderId);
                    if (folder != null) {
                        var messages = folder.Messages;
                        // Take(_num) runs before the ID exclusion, so excluded messages still use
                        // up slots and fewer than _num items may be emitted. With the default
                        // _olderTo of 0, any message with a non-negative Date passes the lower
                        // bound.
                        foreach (var msg in messages.Where(arg => this._olderTo <= arg.Date)
                                 .OrderByDescending(arg => arg.Date).Take(this._num)
                                 .Where(arg => this._messageIdFilter?.Contains(arg.MessageId) != true)) {
                            // Cancellation is checked before each item. Once it is requested, the
                            // sequence ends with OperationCanceledException and no OnCompleted,
                            // and the observer keeps the items already emitted.
                            if (_token.IsCancellationRequested) {
                                observer.OnError(new System.OperationCanceledException());
                                return ()=> {
                                };
                            }
                            observer.OnNext(msg.ToMessageData(this._option));
                        }
                    }
                    // Also reached when the folder does not exist, giving an empty sequence.
                    observer.OnCompleted();
                }
                return () => {
                };
            });
        }
    }
}
