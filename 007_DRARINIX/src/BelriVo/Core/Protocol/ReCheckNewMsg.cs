/*
 * Tracks the highest signal UID reported for MIMAP accounts. After a successful normal session, it
 * starts another push receive while the stored latest UID is still below that signal. A
 * lock-guarded static holder hands out either the working ReCheckNewMsgBase, which persists the
 * UID through MImapStore, or the do-nothing NullReCheckNewMsg. A retry counter limits repeats
 * until a newer UID arrives.
 */
using System;
using System.Collections.Generic;
using BelriVo.Core.Common;
using BelriVo.Core.Behavior;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using Unity;
using BelriVo.Core.Utility;

namespace BelriVo.Core.Protocol
{
    public abstract class ReCheckNewMsg : IProtocolNotification
    {
        private static ReCheckNewMsg Instance = null;
        private static readonly object _lock = new object();

        /// <summary>
        /// Creates the working implementation on first use. Copying it into a local inside the lock
        /// returns one consistent reference even if SwitchInstance runs right after.
        /// </summary>
        public static ReCheckNewMsg GetInstance()
        {
            ReCheckNewMsg instance;
            lock (_lock)
            {
                if (Instance == null)
                {
                    Instance = new ReCheckNewMsgBase(new MImapStore());
                }
                instance = Instance;
            }
            return instance;
        }

        /// <summary>
        /// Callers already holding the old instance keep using it. Enabling always builds a new
        /// instance, which reloads the stored UID and starts with a zero retry count.
        /// </summary>
        internal static void SwitchInstance(bool enable)
        {
            lock (_lock)
            {
                if (enable)
                {
                    Instance = new ReCheckNewMsgBase(new MImapStore());
                }
                else
                {
                    Instance = new NullReCheckNewMsg();
                }
            }
        }

        #region 再新着チェック用再定義メソッド
        public virtual void PutSignalUid(long uid) { }
        #endregion

        #region IProtocolNotification member
        public virtual void AutoReceive(IAccount account, AutoReceiveParams param, TriggerType trigger) { }
        public void OnSessionStart(IAccount account, SessionType sessionType, TriggerType trigger) { }
        public void OnSessionProgress(IAccount account, SessionType sessionType, SessionProgress progress) { }
        public virtual void OnSessionResult(IAccount account, SessionType sessionType, ISessionResult result, TriggerType trigger) { }
        public void OnSessionInterrupt(IAccount account, SessionType sessionType, TriggerType trigger) { }
        public void OnNewMessages(IAccount account, SessionType sessionType, IFolder folder, IList<long> messageIds, TriggerType trigger) { }
        public void OnOldMessageSyncPeriodDetermined(IAccount account, SessionType sessionType, IFolder folder, DateTime determinedPeriodStart) { }
        public void OnBodyReceived(IAccount account, SessionType sessionType, IFolder folder, long messageId) { }
        public void OnBodyStructureReceived(IAccount account, SessionType sessionType, IFolder folder, TriggerType trigger) { }
        public void OnRequestBodyStructure(IAccount account, SessionType sessionType, IFolder folder, TriggerType trigger) { }
        public void OnRequestAllParts(IAccount account, SessionType sessionType, IFolder folder, TriggerType trigger) { }
        public void OnRequestCheckNewMessage(IAccount account, IList<IFolder> folders, TriggerType trigger) { }
        #endregion IProtocolNotification member
    }

    public class ReCheckNewMsgBase : ReCheckNewMsg
    {
        private const string TAG = "ReCheckNewMsg";
        private MImapStore MImapStore { get; }
        /// <summary>
        /// The highest signal UID seen, or null when none is pending. It is read and written under
        /// a lock on this instance.
        /// </summary>
        internal long? SignalUid = null;
        internal static readonly int MAX_RETRY_COUNT = 2;
        /// <summary>
        /// Counts re-checks since the last accepted UID. With MAX_RETRY_COUNT at 2, at most two
        /// extra receives run per signal.
        /// </summary>
        internal int RetryCount = 0;

        internal ReCheckNewMsgBase(MImapStore mimapStore)
        {
            if (mimapStore == null)
            {
                throw new ArgumentException();
            }

            MImapStore = mimapStore;
            SignalUid = LoadSignalUid();
        }

        internal long? LoadSignalUid()
        {
            return MImapStore.GetSignalUid();
        }

        internal void SaveSignalUid(long uid)
        {
            MImapStore.SetSignalUid(uid);
        }

        public override void PutSignalUid(long uid)
        {
            lock (this)
            {
                // long.MaxValue works as a clear marker. It drops the pending UID in memory only,
                // without saving, so the persisted value stays as it was.
                if (uid == long.MaxValue)
                {
                    SignalUid = null;
                    ResetRetryCount();
                }
                else if (!SignalUid.HasValue || SignalUid < uid)
                {
                    SignalUid = uid;
                    SaveSignalUid(uid);
                    ResetRetryCount();
                }
            }
        }

        public override void OnSessionResult(IAccount account, SessionType sessionType, ISessionResult result, TriggerType trigger)
        {
            // リモート通知実装以外(IMAP以外)は処理しない
            if (account.ProtocolType != ProtocolType.MIMAP)
            {
                return;
            }

            // The lock is held across the whole re-check, including the receive call. The inner
            // lock taken by ReStartCheckingNewMsgIfNeeded re-enters it, because Monitor locks are
            // reentrant.
            lock (this)
            {
                if (sessionType == SessionType.Normal && result.ErrorCodes == ProtocolErrorCodes.NONE)
                {
                    ReStartCheckingNewMsgIfNeeded(account, trigger);
                }
            }
        }

        internal void ResetRetryCount()
        {
            RetryCount = 0;
        }

        internal void IncrementRetryCount()
        {
            RetryCount++;
        }

        internal void ReStartCheckingNewMsgIfNeeded(IAccount account, TriggerType trigger)
        {
            // The latest UID is read outside the lock. SignalUid is copied under the lock, so a
            // concurrent PutSignalUid cannot change it mid-check.
            long latestUid = MImapStore.GetLatestUid();
            long? signalUid;
            lock (this)
            {
                signalUid = SignalUid;
            }

            if (signalUid.HasValue)
            {
                ReStartCheckingNewMsgIfNeeded(account, latestUid, signalUid.Value, trigger);
            }
        }

        internal void ReStartCheckingNewMsgIfNeeded(IAccount account, long latestUid, long signalUid, TriggerType trigger)
        {
            // Once the store has caught up there is nothing to do; for example, latest 120 with
            // signal 120 returns here.
            if (latestUid >= signalUid)
            {
                return;
            }
            if (RetryCount >= MAX_RETRY_COUNT)
            {
                return;
            }

            // The count rises before the null check, so a call with no account still uses up one
            // retry.
            IncrementRetryCount();
            if (account != null)
            {
                AutoReceiveParams param = new AutoReceiveParams
                {
                    SignalUid = signalUid
                };
                AutoReceive(account, param, trigger);
            }
        }

        /// <summary>
        /// Passes the signal UID to the sync behavior, which is resolved from the container on each
        /// call.
        /// </summary>
        public override void AutoReceive(IAccount account, AutoReceiveParams param, TriggerType trigger)
        {
            DependencyManager.Instance.Container.Resolve<ISyncBehavior>().SyncPushReceived(account, param, trigger, null);
        }
    }

    /// <summary>
    /// Used when re-checking is switched off. It ignores UIDs and session results, so no extra
    /// receives start.
    /// </summary>
    public class NullReCheckNewMsg : ReCheckNewMsg
    {
        public override void PutSignalUid(long uid) { }
        public override void AutoReceive(IAccount account, AutoReceiveParams param, TriggerType trigger) { }
        public override void OnSessionResult(IAccount account, SessionType sessionType, ISessionResult result, TriggerType trigger) { }
    }
}
