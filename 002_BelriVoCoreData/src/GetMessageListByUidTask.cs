/*
 * Emits, for each UID in the given order, every message in one folder that carries that UID. The
 * work runs synchronously at subscription, and an unknown folder gives an empty sequence that
 * completes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Realms;

namespace BelriVo.Core.Data {
    class GetMessageListByUidTask {
        long FolderId { get; }
        IList<long> Uids { get; }


        internal GetMessageListByUidTask(long folderId, IList<long> uids) {
            FolderId = folderId;
            Uids = uids;
        }

        internal IObservable<MessageData> ExecuteRx() {
            return Observable.Create<MessageData>((observer) => {
                using (var realm = new BelriVo.Core.Data.Models.DefaultRealmFactory().GetInstance()) {

                    var folder = realm.Find<FolderObject>(this.FolderId);
                    if (folder != null) {
                        // Each UID triggers its own scan of the folder's messages, and a UID
                        // listed twice has its messages emitted twice.
                        foreach (var uid in Uids) {
                            var messages = folder.Messages.Where(arg => arg.Uid == uid);

                            foreach (var msg in messages) {
                                observer.OnNext(msg.ToMessageData(null));// これは削除の取得なので、本文も添付ファイルも取得しない
                            }

                        }
                    }
                    observer.OnCompleted();
                }
                return () => { };
            });
        }
    }
}
