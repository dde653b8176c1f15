/*
 * Saves new messages, including their search text, and reports each saved message to an observer.
 * ExecuteRx defers the work until subscription. Execute wraps it in an observable that completes
 * on success or errors on the first exception. AddMessages splits the list into batches of
 * AddMessageUnit, and AddMessagesPart saves each batch in its own write transaction on the main
 * realm. For each message a search table is chosen, its text is stored in a separate search-text
 * realm keyed by that table's ID, and filters are reapplied for the whole batch before the commit.
 */
using BelriVo.Core.Data.Models;
using BelriVo.Core.Data.Models.Data;
using Realms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Text;
using System.Threading.Tasks;

namespace BelriVo.Core.Data {
    class AddMessageTask {
        IList<MessageData> _messages { get; }
        IEnumerable<long> _searchTargetFolderIds { get; }
        IEnumerable<String> _registerdAddresses { get; }
        IEnumerable<String> _fromAddresses { get; }
        internal Dictionary<int, int> _dbSize { get; } = new Dictionary<int, int>();

        /// <summary>
        /// Batch size for one write transaction. For example, 120 messages are saved as batches of
        /// 50, 50 and 20, each committed separately.
        /// </summary>
        internal const int AddMessageUnit = 50;

        internal AddMessageTask(IList<MessageData> messages, FilterConditionContainer filterConditionContainer) {

            this._messages = new List<MessageData>(messages);
            this._searchTargetFolderIds = new List<long>(filterConditionContainer.SearchTargetFolderIds);
            this._registerdAddresses = new List<string>(filterConditionContainer.RegisterdAddresses);
            this._fromAddresses = new List<string>(filterConditionContainer.FromAddresses);
        }

        /// <summary>
        /// Task.Run only builds the observable; the saving itself runs when the deferred observable
        /// is subscribed.
        /// </summary>
        internal IObservable<MessageData> ExecuteRx() {
            return Observable.Defer(async () => {
                return await Task.Run(() => {
                    return Execute();
                });
            });
        }

        IObservable<MessageData> Execute() {
            return Observable.Create<MessageData>((observer) => {
                try {
                    // If a later batch throws, earlier batches stay committed and their messages
                    // have already been passed to OnNext.
                    this.AddMessages(observer);
                } catch (Exception e) {
                    // An exception while saving ends the sequence with OnError, without OnCompleted.
                    observer.OnError(e);
                    return () => {
                    };
                }
                observer.OnCompleted();

                return () => {
                };
            });
        }

        void AddMessages(IObserver<MessageData> observer) {
            using (var realm = new BelriVo.Core.Data.Models.DefaultRealmFactory().GetInstance()) {
                foreach (var msgs in this._messages.Buffer(AddMessageUnit)) {
                    AddMessagesPart(observer, realm, msgs);
                }
            }
        }

        void AddMessagesPart(IObserver<MessageData> observer, RealmWrapper realm, IList<MessageData> messages) {
            var loadedMsgs = new List<MessageData>();
            using (var trans = realm.BeginWrite()) {

                RealmWrapper sRealm = null;
                int lastDBNumber = -1;
                CalculateSearchTableSizeImp cs = new CalculateSearchTableSizeImp();
                try {
                    foreach (MessageData msg in messages) {
                        // Attachment IDs are generated before the folder check, so they are set
                        // even on messages that are then skipped.
                        foreach (AttachmentData a in msg.Attachment) {
                            a.Url = DatabaseManager.GenerateAttachmentId();
                        }
                        FolderObject folder = realm.Find<FolderObject>(msg.FolderId);
                        if (folder != null) {

                            // A message whose folder no longer exists gets no new MessageId and no
                            // record, and it is not emitted.
                            msg.MessageId = DatabaseManager.GetNextMessageId(realm);

                            MessageObject messageObject = new MessageObject(msg, folder);

                            messageObject.SearchTable = DatabaseManager.GetSearchTable(realm, cs);

                            // The search-text realm is reopened only when the table ID differs
                            // from the previous message's, so consecutive messages in one table
                            // share one instance. The finally block disposes the last one.
                            if (lastDBNumber != messageObject.SearchTable.SearchTableId) {
                                lastDBNumber = messageObject.SearchTable.SearchTableId;
                                sRealm?.Dispose();
                                sRealm = new Models.SearchTextRealmFactory(lastDBNumber).GetInstance();
                            }

                            string innerText;
                            if (messageObject.ContentType == (int)MessageData.ContentTypes.Html) {
                                innerText = msg.HtmlInnerText; // ここではmsgから取得する（messageObjectから取得すると、msgを取得しにいくため処理が長くなる）
                            } else {
                                innerText = msg.BodyData;
                            }
                            // Size is the UTF-8 byte count, so "héllo" counts as 6 bytes, and null
                            // text counts as 0. cs accumulates these sizes across the batch and is
                            // passed to GetSearchTable for each following message.
                            messageObject.SearchTextSize = innerText != null ? Encoding.UTF8.GetByteCount(innerText) : 0;
                            cs.IncreaseSearchTextSize(messageObject);
                            MessageObject.SetSearchText(sRealm, messageObject.MessageId, innerText, msg.ContentType);
                            loadedMsgs.Add(messageObject.ToMessageData(null));
                        }
                    }

                } finally {
                    sRealm?.Dispose();
                }

                // Filters run on the main realm inside the same transaction, so the batch's
                // messages and their filter results commit together.
                var applyFilterTask = new ApplyFilterTask(this._searchTargetFolderIds, messages.Select(arg => arg.MessageId), this._registerdAddresses, this._fromAddresses);
                applyFilterTask.Execute(realm);

                trans.Commit();
            }
            // Observers are notified only after the commit, so each emitted message is already
            // stored.
            loadedMsgs.ForEach((obj) => {
                observer.OnNext(obj);
            });
        }
    }
}
