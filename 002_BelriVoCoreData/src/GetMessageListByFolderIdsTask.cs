/*
 * Emits the newest messages from a set of folders, merged into one order by Date descending. The
 * result is limited to _num, restricted to messages dated at or after _olderTo, and then has IDs
 * in _messageIdFilter removed. All work runs synchronously at subscription.
 */
using BelriVo.Core.Data.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Realms;
using System.Reactive;
using System.Reactive.Linq;

namespace BelriVo.Core.Data {
    internal class GetMessageListByFolderIdsTask {
        private HashSet<long> _folderIds { get; }
        private int _num { get; }
        private long _olderTo { get; }
        private HashSet<long> _messageIdFilter { get; }
        private MessageLoadOptionData _option { get; }

        internal GetMessageListByFolderIdsTask(HashSet<long> folderIds, int num, HashSet<long> messageIdFilter = null, MessageLoadOptionData option = null, long olderTo = 0) {
            // Null sets are replaced by empty ones. An empty folder set yields no messages, while
            // an empty ID filter excludes nothing.
            this._folderIds = folderIds != null ? folderIds : new HashSet<long>();
            this._num = num;
            this._messageIdFilter = messageIdFilter != null ? messageIdFilter : new HashSet<long>();
            this._option = option;
            this._olderTo = olderTo;
        }

        internal IObservable<MessageData> ExecuteRx() {
            return Observable.Create<MessageData>((observer) => {
                using (var realm = new BelriVo.Core.Data.Models.DefaultRealmFactory().GetInstance()) {

                    var folders = realm.All<FolderObject>();
                    if (folders != null) {
                        // AsEnumerable moves the folder test and the rest of the query into LINQ
                        // to Objects over every folder. Take runs before the exclusion, so _num 10
                        // with 2 excluded among the top 10 emits 8.
                        foreach (var msg in folders.AsEnumerable().Where(arg => this._folderIds.Contains(arg.FolderId)).SelectMany(arg => arg.Messages).Where(arg => this._olderTo <= arg.Date)
                                 .OrderByDescending(arg => arg.Date).Take(this._num)
                                 .Where(arg => !this._messageIdFilter.Contains( arg.MessageId))) {
                            observer.OnNext(msg.ToMessageData(this._option));
                        }
                    }
                    observer.OnCompleted();
                }
                return () => { };
            });
        }
    }
}
