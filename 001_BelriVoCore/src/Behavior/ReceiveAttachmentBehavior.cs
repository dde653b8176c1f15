/*
 * Tracks, per message and attachment index, whether an attachment download is in progress, as a
 * boolean stream and as a task that completes when it ends. ReceiveAttachment sets the entry to
 * true and hands a notification object to the account's sync behavior; that object's
 * OnSessionResult calls FinishReceiving, which pushes false. The shared dictionary is only read or
 * changed under a lock on itself, and Cleanup drops entries that nobody observes and no receive is
 * pending on.
 */
using BelriVo.Core.Data;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.Protocol;
using BelriVo.Core.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using Unity;

namespace BelriVo.Core.Behavior {
    /// <summary>
    /// ファイル受信に関する振る舞いクラス
    /// このクラス経由で受信するとファイルの受信状態が監視できる
    /// </summary>
    public class ReceiveAttachmentBehavior : IReceiveAttachmentBehavior {
        /// <summary>
        /// 取得した添付ファイルにアクセスするためのオブジェクト
        /// </summary>
        Dictionary<AttachmentBehaviorKey, AttachmentBehaviorValue> _notifications = new Dictionary<AttachmentBehaviorKey, AttachmentBehaviorValue>();

        /// <summary>
        /// The count is read under the same lock that guards every change to the dictionary.
        /// </summary>
        public int GetNotificationCount() {
            lock(_notifications) {
                return _notifications.Count;
            }
        }

        /// <summary>
        /// Example: for message 10, index 0 the entry goes false to true, and the returned task
        /// completes once OnSessionResult leads FinishReceiving to push false.
        /// </summary>
        public Task ReceiveAttachment(IAccount account, IMessage message, int index, TriggerType trigger, ProtocolTaskPriority? priority) {

            AttachmentBehaviorValue ret;
            lock(_notifications) {

                // SubjectとNotificationを(なければ)生成
                AttachmentBehaviorKey key = new AttachmentBehaviorKey(message.MessageId, index);
                // Sweeps stale entries but keeps this key, so an idle, unobserved entry is reused
                // instead of removed just before the lookup.
                Cleanup(key);

                if(_notifications.TryGetValue(key, out ret) == false) {

                    BehaviorSubject<bool> subject = new BehaviorSubject<bool>(false);
                    CheckAttachmentReceiveFinishNotification notification = new CheckAttachmentReceiveFinishNotification(this, key, subject);
                    ret = new AttachmentBehaviorValue() {
                        Subject = subject,
                        Notification = notification
                    };
                    _notifications.Add(key, ret);

                }
                else {
                    // A null notification means no receive is pending, so a new one is made; if
                    // one is pending it is passed again, and its one OnSessionResult pushes false,
                    // which completes the tasks of both calls.
                    if(ret.Notification == null) {
                        ret.Notification = new CheckAttachmentReceiveFinishNotification(this, key, ret.Subject);
                    }
                }

                // 受信中処理を投げるので最初に通知
                ret.Subject.OnNext(true);

                // Syncに受信依頼
                ReceiveAttachmentParams param = new ReceiveAttachmentParams() {
                    Message = message,
                    AttachmentIndex = index
                };
                // The request is made inside the lock, so FinishReceiving from another thread
                // cannot push false before the true above; a synchronous callback on this thread
                // re-enters the lock.
                IAccountBehaviorResolver resolver = DependencyManager.Instance.Container.Resolve<IAccountBehaviorResolver>();
                resolver.Resolve(account).SyncActionBehavior.ReceiveAttachment(account, param, ret.Notification, trigger, priority);
            }
            // 受信処理が完了したら受信完了したと通知
            return ret.Subject
                .Where((bool receiving) => {
                    // The BehaviorSubject replays its current value, so if the receive already
                    // ended the task completes at once; while waiting, this subscription keeps
                    // HasObservers true, so Cleanup leaves the entry.
                    return (receiving == false);
                }).FirstAsync().ToTask();
        }

        /// <summary>
        /// Creates an idle entry (false, no notification) when none exists; AsObservable stops
        /// callers from pushing values into the subject.
        /// </summary>
        public IObservable<bool> GetAttachmentObservable(IMessage message, int index) {

            lock(_notifications) {

                AttachmentBehaviorKey key = new AttachmentBehaviorKey(message.MessageId, index);
                Cleanup(key);

                if(_notifications.TryGetValue(key, out AttachmentBehaviorValue subject) == false) {

                    BehaviorSubject<bool> newSubject = new BehaviorSubject<bool>(false);
                    subject = new AttachmentBehaviorValue() { Subject = newSubject };
                    _notifications.Add(key, subject);

                }
                return subject.Subject.AsObservable();
            }
        }

        /// <summary>
        /// Pushes false to complete waiting tasks and clears the notification so the entry becomes
        /// removable; a key already swept away is ignored.
        /// </summary>
        internal void FinishReceiving(CheckAttachmentReceiveFinishNotification notification) {

            lock(_notifications) {

                if(_notifications.TryGetValue(notification.Key, out AttachmentBehaviorValue subject)) {

                    subject.Subject.OnNext(false);
                    subject.Notification = null;

                    Cleanup(null);
                }
            }
        }

        /// <summary>
        /// Removes each entry with no observers and no pending notification, except excludeKey,
        /// matched with Equals.
        /// </summary>
        void Cleanup(AttachmentBehaviorKey excludeKey) {
            var items = _notifications
                .Where((KeyValuePair<AttachmentBehaviorKey, AttachmentBehaviorValue> pair) => {
                    return !pair.Value.Subject.HasObservers && pair.Value.Notification == null;
                });

            if(excludeKey != null) {
                items = items.Where((KeyValuePair<AttachmentBehaviorKey, AttachmentBehaviorValue> pair) => {
                    return !pair.Key.Equals(excludeKey);
                });
            }

            // Keys are copied with ToList because the query enumerates the dictionary lazily, and
            // removing during that enumeration would throw.
            foreach(AttachmentBehaviorKey key in items.Select((KeyValuePair<AttachmentBehaviorKey, AttachmentBehaviorValue> pair) => {
                return pair.Key;
            }).ToList()) {
                _notifications.Remove(key);
            }
        }
    }

    /// <summary>
    /// ファイルを受信したか通知を受けるためのクラス
    /// （参考：CheckNewMessageNotification型）
    /// 
    /// !waring!
    /// ロック処理は不要
    /// </summary>
    class CheckAttachmentReceiveFinishNotification : IProtocolNotification {
        /// <summary>
        /// 受信完了を通知する先
        /// </summary>
        ReceiveAttachmentBehavior _behavior;
        public AttachmentBehaviorKey Key { get; }
        public CheckAttachmentReceiveFinishNotification(ReceiveAttachmentBehavior behavior, AttachmentBehaviorKey key, BehaviorSubject<bool> subject) {
            _behavior = behavior;
            Key = key;
        }

        #region 使わないインタフェース
        public void OnSessionProgress(IAccount account, SessionType sessionType, SessionProgress progress) {
            // 不要
        }
        #endregion

        /// <summary>
        /// Any session result ends the receiving state; the result itself is not inspected.
        /// </summary>
        public void OnSessionResult(IAccount account, SessionType sessionType, ISessionResult result, TriggerType trigger) {
            // 受信完了
            _behavior.FinishReceiving(this);
        }

        #region 使わないインタフェース
        public void OnSessionInterrupt(IAccount account, SessionType sessionType, TriggerType trigger) {
            // 不要
        }

        public void OnSessionStart(IAccount account, SessionType sessionType, TriggerType trigger) {
            // 不要
        }

        public void OnNewMessages(IAccount account, SessionType sessionType, IFolder folder, IList<long> messageIds, TriggerType trigger) {
            // 不要
        }

        public void OnOldMessageSyncPeriodDetermined(IAccount account, SessionType sessionType, IFolder folder, System.DateTime determinedPeriodStart) {
            // 不要
        }

        public void OnBodyReceived(IAccount account, SessionType sessionType, IFolder folder, long messageId) {
            // 不要
        }

        public void OnRequestBodyStructure(IAccount account, SessionType sessionType, IFolder folder, TriggerType trigger) {
            // 不要
        }

        public void OnBodyStructureReceived(IAccount account, SessionType sessionType, IFolder folder, TriggerType trigger) {
            // 不要
        }

        public void OnRequestAllParts(IAccount account, SessionType sessionType, IFolder folder, TriggerType trigger) {
            // 不要
        }

        public void OnRequestCheckNewMessage(IAccount account, IList<IFolder> folders, TriggerType trigger) {
            // 不要
        }
        #endregion
    }
}
