/*
 * Emits the messages of one folder that are at least a given number of days old, newest first. Age
 * is measured from the message Date, or, for ExpireDateUsingType.MoveToTrash, from the time the
 * message was moved to trash. Opening the realm and emitting all items happen synchronously on the
 * subscribing thread when the observable from ExecuteRx is subscribed.
 */
using BelriVo.Core.Data.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Realms;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Concurrency;
using BelriVo.Core.Utility;

namespace BelriVo.Core.Data {
    internal class GetMessageListByExpireDaysTask {
        private int _numOfExpireDays { get; }
        private long _folderId { get; }
        private ExpireDateUsingType _expireDateUsingType { get; }
        private MessageLoadOptionData _option { get; }

        internal GetMessageListByExpireDaysTask(int numOfExpireDays, long folderId, ExpireDateUsingType expireDateUsingType = ExpireDateUsingType.Normal, MessageLoadOptionData option = null) {
            // Stored negated so that AddDays moves back in time: 30 becomes -30, which puts the
            // cutoff 30 days before now.
            this._numOfExpireDays = -numOfExpireDays;
            this._folderId = folderId;
            this._option = option;
            this._expireDateUsingType = expireDateUsingType;
        }

        internal IObservable<MessageData> ExecuteRx() {
            return Observable.Create<MessageData>((observer) => {
                using (var realm = new BelriVo.Core.Data.Models.DefaultRealmFactory().GetInstance()) {

                    var ExpireDate = DateTime.Now.AddDays(this._numOfExpireDays);
                    var folder = realm.Find<FolderObject>(this._folderId);
                    if (folder != null) {
                        IEnumerable<MessageObject> messages;
                        if (_expireDateUsingType == ExpireDateUsingType.MoveToTrash) {
                            // Messages whose MoveToTrashDateTime is 0 or less are excluded, so
                            // only those with a recorded trash time can qualify. Both sides of the
                            // cutoff test are in Unix milliseconds.
                            messages = folder.Messages.OrderByDescending(arg => arg.MoveToTrashDateTime)
                                .Where(a => a.MoveToTrashDateTime > 0 && a.MoveToTrashDateTime <= DateTimeUtil.ConvertDateTimeToUnixTimeMilliseconds(ExpireDate));
                        } else {
                            messages = folder.Messages.OrderByDescending(arg => arg.Date)
                                .Where(a => (a.Date <= DateTimeUtil.ConvertDateTimeToUnixTimeMilliseconds(ExpireDate)));
                        }
                        foreach (var msg in messages) {
                            observer.OnNext(msg.ToMessageData(this._option));
                        }
                    }
                    // A missing folder still completes the sequence, with no items.
                    observer.OnCompleted();
                }


                return () => {
                };
            });
        }
    }
}
