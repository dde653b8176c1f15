/*
 * Retries a failed auto-send through delayed WorkManager work. Start records the resend info in
 * the shared static ResendInfoMgr and schedules a ResendMsgWorker 30 seconds later, carrying the
 * account id, message id, send number, send type and retry count in its Data. DoWork reads these
 * back, refreshes the record and sends the message, blocking on a semaphore until
 * MyProtocolNotification handles the first matching result. On success it broadcasts Success and
 * removes the record. On failure it reschedules with one fewer retry, and when no retries are left
 * it broadcasts Failed and removes the record.
 */
using AndroidX.Work;
using BelriVo.Core;
using BelriVo.Core.DataStore;
using BelriVo.Core.Droid.Utility;
using BelriVo.Core.Protocol;
using Java.Util.Concurrent;
using DRARINIX.Common.Droid.AutoSend.Info;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace DRARINIX.Common.Droid.AutoSend
{
    /// <summary>
    /// 再送登録をする時に使用されるリクエストから再送処理を実装するクラスです。
    /// </summary>
    public class ResendMsgWorkerImp : IWorker
    {
        private const string TAG = nameof(ResendMsgWorkerImp);

        internal class MyProtocolNotification : IProtocolNotification
        {
            /// <summary>
            /// Guards one-shot handling: only the first matching session result is acted on.
            /// </summary>
            private bool _done;

            private readonly SessionType _sessionType;
            private readonly Data _data;
            private readonly int _accountId;
            private readonly long _msgid;
            private readonly string _sendNo;
            private readonly int _sendType;
            private readonly int _retryCount;

            private readonly Android.Content.Context _context;
            private readonly SemaphoreSlim _semaphore;

            public MyProtocolNotification(SessionType sessionType, Data data, int accountId, long msgid, string sendNo, int sendType, int retryCount, Android.Content.Context context, SemaphoreSlim semaphore)
            {
                _done = false;
                _sessionType = sessionType;
                _data = data;
                _accountId = accountId;
                _msgid = msgid;
                _sendNo = sendNo;
                _sendType = sendType;
                _retryCount = retryCount;
                // Keeps the application context, which the callback uses for broadcasts and
                // scheduling after the worker's own call has returned control to the protocol
                // layer.
                _context = context.ApplicationContext;
                _semaphore = semaphore;
            }
            
            public void OnSessionInterrupt(IAccount account, SessionType sessionType, TriggerType trigger)
            {
            }

            public void OnNewMessages(IAccount account, SessionType sessionType, IFolder folder, IList<long> messageIds, TriggerType trigger)
            {
            }

            public void OnOldMessageSyncPeriodDetermined(IAccount account, SessionType sessionType, IFolder folder, System.DateTime determinedPeriodStart)
            {
            }

            public void OnSessionProgress(IAccount account, SessionType sessionType, SessionProgress progress)
            {
            }

            public void OnSessionResult(IAccount account, SessionType sessionType, ISessionResult result, TriggerType trigger)
            {
                // The lock together with _done makes HandleOnSessionResult run at most once, even
                // if results arrive on several threads.
                lock (this)
                {
                    if (sessionType != _sessionType)
                    {
                        return;
                    }
                    if (_done)
                    {
                        return;
                    }
                    _done = true;

                    HandleOnSessionResult(account, sessionType, result, trigger);
                }
            }

            /// <summary>
            /// With the default retry count of 10, failures reschedule with 9, 8, down to 1, and a
            /// failure at 1 broadcasts Failed. That gives 10 resend attempts in total. The
            /// semaphore is released on every path, which lets SendMsg finish.
            /// </summary>
            protected virtual void HandleOnSessionResult(IAccount account, SessionType sessionType, ISessionResult result, TriggerType trigger)
            {
                AutoSendInfo autoSendInfo = _data.CreateAutoSendInfo();
                if (result.ErrorCodes == ProtocolErrorCodes.OK)
                {
                    AutoSendMsgMgr.NotifyResult(_context, AutoSendResult.Success, _sendNo, autoSendInfo);
                    ResendMsgWorkerImp.Stop(autoSendInfo, _context, _accountId, _msgid, _sendNo, _sendType, 0);
                }
                else
                {
                    if (_retryCount > 1)
                    {
                        // 失敗したのでリトライ回数を1減らして再送を登録
                        ResendMsgWorkerImp.ResetAlarmTime(autoSendInfo, _context, _accountId, _msgid, _sendNo, _sendType, _retryCount - 1);
                    }
                    else
                    {
                        AutoSendMsgMgr.NotifyResult(_context, AutoSendResult.Failed, _sendNo, autoSendInfo);
                        ResendMsgWorkerImp.Stop(autoSendInfo, _context, _accountId, _msgid, _sendNo, _sendType, 0);
                    }
                }
                _semaphore.Release();
            }

            public void OnSessionStart(IAccount account, SessionType sessionType, TriggerType trigger)
            {
            }

            public void OnBodyReceived(IAccount account, SessionType sessionType, IFolder folder, long messageId)
            {
            }

            public void OnBodyStructureReceived(IAccount account, SessionType sessionType, IFolder folder, TriggerType trigger)
            {
            }

            public void OnRequestBodyStructure(IAccount account, SessionType sessionType, IFolder folder, TriggerType trigger)
            {
            }

            public void OnRequestAllParts(IAccount account, SessionType sessionType, IFolder folder, TriggerType trigger)
            {
            }

            public void OnRequestCheckNewMessage(IAccount account, IList<IFolder> folders, TriggerType trigger)
            {
            }
        }

        /// <summary>
        /// 再送間隔です.
        /// 極力、守ること.
        /// </summary>
        private const int IntervalOfResend = 30 * 1000;

        /// <summary>
        /// Default retry count given to Start, Stop and ResetAlarmTime.
        /// </summary>
        internal const int RetryCount = 10;

        /// <summary>
        /// Static, so AutoSendMsgWorkerImp and every resend worker in the process share the same
        /// resend records.
        /// </summary>
        internal static ResendInfoMgr _resendInfoMgr = new ResendInfoMgr();

        /// <summary>
        /// 再送の開始を登録します。
        /// </summary>
        /// <param name="info">メッセージ定義</param>
        /// <param name="context">コンテキスト</param>
        /// <param name="accountId">UniqueMailId</param>
        /// <param name="msgId">メッセージID</param>
        /// <param name="sendNumber">処理番号</param>
        /// <param name="sendType">送信種別</param>
        /// <param name="retryCount">リトライカウント</param>
        public static void Start(AutoSendInfo info, Android.Content.Context context, int accountId, long msgId, string sendNumber, int sendType, int retryCount = RetryCount)
        {
            // The record is written before the work is scheduled, so it already exists when the
            // delayed DoWork runs.
            _resendInfoMgr.UpdateResendInfo(msgId, retryCount, sendNumber, sendType);
            ResetAlarmTime(info, context, accountId, msgId, sendNumber, sendType, retryCount);
        }

        /// <summary>
        /// 再送タスクを停止を登録します。
        /// </summary>
        /// <param name="info">メッセージ定義</param>
        /// <param name="context">コンテキスト</param>
        /// <param name="accountId">UniqueMailId</param>
        /// <param name="msgId">メッセージID</param>
        /// <param name="sendNumber">処理番号</param>
        /// <param name="sendType">送信種別</param>
        /// <param name="retryCount">リトライカウント</param>
        public static void Stop(AutoSendInfo info, Android.Content.Context context, int accountId, long msgId, string sendNumber, int sendType, int retryCount = RetryCount)
        {
            _resendInfoMgr.DeleteResendInfo(msgId);
            // With isStop set, ResetAlarmTime builds the Data but enqueues nothing, so stopping
            // amounts to deleting the record.
            ResetAlarmTime(info, context, accountId, msgId, sendNumber, sendType, retryCount, true);
        }
        
        private static void ResetAlarmTime(AutoSendInfo info, Android.Content.Context context, int accountId, long msgId, string sendNumber, int sendType, int retryCount = RetryCount, bool isStop = false)
        {
            // Every value DoWork needs is packed into the Data, because the delayed worker only
            // receives this input.
            var builder = info.MakeDataBuilder(new Data.Builder());
            builder.PutAccountId(accountId);
            builder.PutSentMsgId(msgId);
            builder.PutSendNumber(sendNumber);
            builder.PutSendType(sendType);
            builder.PutRetryCount(retryCount);
            builder.SetAction(info.Action);
            Data data = builder.Build();

            if (!isStop)
            {
                // The request waits IntervalOfResend before running. Under the unique name
                // "ReSendMsg" with AppendOrReplace, it is chained after any pending resend work.
                OneTimeWorkRequest workRequest = (OneTimeWorkRequest.Builder.From<ResendMsgWorker>())
                    .SetInputData(data)
                    .SetInitialDelay(IntervalOfResend, TimeUnit.Milliseconds)
                    .Build() as OneTimeWorkRequest;

                WorkManager.GetInstance(context)
                    .EnqueueUniqueWork("ReSendMsg", ExistingWorkPolicy.AppendOrReplace, workRequest);
            }
        }

        /// <summary>
        /// バックグラウンド処理を実装してください。
        /// </summary>
        /// <returns>成功</returns>
        public ListenableWorker.Result DoWork(Android.Content.Context context, Data data)
        {
            var autoSendInfo = data.CreateAutoSendInfo();
            var helper = autoSendInfo.MakeDataHelper(data);
            // The account id, message id and retry count fall back to -1 when their keys are
            // missing from the Data.
            var accountId = helper.GetAccountId(-1);
            var msgId = helper.GetSentMessageId(-1L);
            var sendNumber = helper.SendNumber;
            var sendType = helper.SendType;
            var retryCount = helper.GetRetryCount(-1);
            
            // Refreshes the record with the retry count this attempt carries, since ResetAlarmTime
            // itself does not update it.
            _resendInfoMgr.UpdateResendInfo(msgId, retryCount, sendNumber, sendType);
            
            // Blocks the worker thread until the notification releases the semaphore. It always
            // returns Success, because retries come from the notification rescheduling, not from a
            // WorkManager retry result.
            SendMsg(context, data, accountId, msgId, sendNumber, sendType, retryCount).Wait();
            return ListenableWorker.Result.InvokeSuccess();
        }

        private async Task SendMsg(Android.Content.Context context, Data data, int accountId, long msgid, string sendNo, int sendType, int retryCount)
        {
            var account = await new AccountManager().GetAccount(accountId);
            // Initial count 0 and maximum 1, so WaitAsync waits until the single Release in
            // HandleOnSessionResult. The semaphore is disposed only after that wait returns.
            using var semaphore = new SemaphoreSlim(0, 1);
            var notification = new MyProtocolNotification(SessionType.SendMessage, data, accountId, msgid, sendNo, sendType, retryCount, context, semaphore); 
            ProtocolTaskManager.SendMessage(account, msgid, notification, TriggerType.Api, ProtocolTaskPriority.High);
            await semaphore.WaitAsync();
        }
    }
}
