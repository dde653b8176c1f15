/*
 * Runs an auto-send request from another app as background work. Start converts the request Intent
 * into WorkManager Data and enqueues it. DoWork then runs RequestSendMessage on the thread pool
 * and blocks until it finishes. RequestSendMessage takes the primary account and checks that a SIM
 * can send, unless the account's service type is Debug. It finds the Drafts folder, saves a draft
 * built from the extras and checks it with the account's input-check behavior. Then it records
 * resend info, sends through ProtocolTaskManager and blocks on MyProtocolNotification for the
 * result. Each outcome is reported through AutoSendMsgMgr.NotifyResult, or is handed to
 * ResendMsgWorker for retry when the send type is 0.
 */
using AndroidX.Work;
using BelriVo.Core;
using BelriVo.Core.Common.Behavior;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Data;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.Droid.Utility;
using BelriVo.Core.Logging;
using BelriVo.Core.Protocol;
using BelriVo.Core.Utility;
using IFile = Plugin.NetStandardStorage.Abstractions.Interfaces.IFile;
using Plugin.NetStandardStorage.Abstractions.Types;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Net;
using DRARINIX.Common.Account;
using DRARINIX.Common.Droid.AutoSend.Info;
using DRARINIX.Common.Droid.Utility;
using Unity;

namespace DRARINIX.Common.Droid.AutoSend
{
    /// <summary>
    /// メールアプリへメールを送信依頼する時に使用されるリクエストから送信処理を実装するクラスです。
    /// </summary>
    public class AutoSendMsgWorkerImp : IWorker
    {
        private const string TAG = nameof(AutoSendMsgWorkerImp);

        /// <summary>
        /// Turns the asynchronous protocol callback into a blocking wait. Only OnSessionResult for
        /// the chosen session type does anything; every other callback is ignored.
        /// </summary>
        internal class MyProtocolNotification : IProtocolNotification
        {
            private SessionType _sessionType;
            private ISessionResult _result;
            /// <summary>
            /// Starts at count 1, so the first matching session result is enough to release
            /// GetResult.
            /// </summary>
            private CountdownEvent _latch = new CountdownEvent(1);

            public MyProtocolNotification(SessionType sessionType)
            {
                _sessionType = sessionType;
            }

            /// <summary>
            /// Blocks with no timeout until OnSessionResult signals. It then disposes the latch, so
            /// a single call per instance is what the code supports.
            /// </summary>
            public ISessionResult GetResult()
            {
                _latch.Wait();
                _latch.Dispose();
                return _result;
            }

            /// <summary>
            /// Returns 1 while the result is still pending and 0 once it has arrived.
            /// </summary>
            internal int CurrentCount()
            {
                return _latch.CurrentCount;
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
                // Results for other session types are dropped, so an unrelated session finishing
                // cannot wake the waiter.
                if (sessionType != _sessionType)
                {
                    return;
                }
                // The result is stored before Signal, so GetResult reads it only after it has been
                // set.
                _result = result;
                _latch.Signal();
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
        /// Returns the stream extras as URI strings. The list form is checked first and wins if
        /// present; otherwise the single-URI form is used. If neither extra exists, the result is
        /// an empty list, never null.
        /// </summary>
        internal static IList<string> GetAttachmentsList(Intent intent)
        {
            List<string> attachments = new List<string>();

            System.Collections.IList extraStreams = intent.GetParcelableArrayListExtra(Intent.ExtraStream);
            if (null != extraStreams)
            {
                foreach (Android.Net.Uri eachExtraStream in extraStreams)
                {
                    attachments.Add(eachExtraStream.ToString());
                }
                return attachments;
            }

            Android.Net.Uri extraStream = (Android.Net.Uri) intent.GetParcelableExtra(Intent.ExtraStream);
            if (null != extraStream)
            {
                attachments.Add(extraStream.ToString());
            }
            return attachments;
        }

        /// <summary>
        /// Accepts the address extra either as a string array or as a single string. For example,
        /// EXTRA_EMAIL given as "a@b" becomes ["a@b"]. If the key is absent, an empty array is
        /// returned, never null.
        /// </summary>
        internal static IList<string> GetAddressList(string key, Intent intent)
        {
            if (intent.GetStringArrayExtra(key) is { } list)
            {
                return list;
            }

            if (intent.GetStringExtra(key) is { } value)
            {
                return new[] {value};
            }

            return Array.Empty<string>();
        }

        /// <summary>
        /// 送信処理を起動します。
        /// </summary>
        /// <param name="context">コンテキスト</param>
        /// <param name="intent">インテント</param>
        public static void Start(Android.Content.Context context, Intent intent)
        {
            // WorkManager input must be Data, not an Intent, so the request extras are converted
            // here before the request is built.
            var data = AutoSendInfo.IntentHelper.ToData(intent);
            OneTimeWorkRequest workRequest = OneTimeWorkRequest.Builder.From<AutoSendMsgWorker>()
                    .SetInputData(data)
                    .Build();

            // All auto-send requests share one unique work name with AppendOrReplace. A new
            // request is chained after pending or running work of that name, so requests run one
            // at a time in order.
            WorkManager.GetInstance(context)
                .EnqueueUniqueWork("AutoSendMsgWorker", ExistingWorkPolicy.AppendOrReplace, workRequest);
        }
        
        /// <summary>
        /// Returns Success for every outcome, including an invalid action, for which nothing is
        /// reported. Task.Run(...).Wait() blocks the worker thread until the whole send, including
        /// the protocol result, has finished.
        /// </summary>
        public ListenableWorker.Result DoWork(Android.Content.Context context, Data data)
        {
            var autoSendInfo = data.CreateAutoSendInfo();
            if (autoSendInfo.MakeDataHelper(data).IsActionValid)
            {
                Task.Run(() => RequestSendMessage(context, data)).Wait();
            }
            return ListenableWorker.Result.InvokeSuccess();
        }

        private void RequestSendMessage(Android.Content.Context context, Data data)
        {
            // Both the account lookup and the SIM check block on their async calls. Either one
            // failing sends Failed before anything is stored.
            var account = TaskUtil.GetResult(() => new AccountManager().GetPrimaryAccountAsync());
            bool canSendSim = CanSendSim(context, data);
            if (account is null)
            {
                AutoSendMsgMgr.NotifyResult(context, AutoSendResult.Failed, data);
                return;
            }
            // An account of service type Debug skips the SIM requirement.
            if (!canSendSim && account.ServiceType != AccountServiceType.Debug)
            {
                AutoSendMsgMgr.NotifyResult(context, AutoSendResult.Failed, data);
                return;
            }

            var commonDataStore = new CommonDataStore();
            // The message is stored as a draft before sending, so a missing Drafts folder stops
            // the request with Failed.
            IFolder? drafts = GetDrafts(commonDataStore, account);
            if (null == drafts)
            {
                AutoSendMsgMgr.NotifyResult(context, AutoSendResult.Failed, data);
                return;
            }

            // CreateMsgData returns null when EXTRA_EMAIL is present but every entry is blank.
            // IsValidMessage returns false for a null message, so that case ends here with
            // DataError.
            IMessage? message = CreateMsgData(context, account, drafts, data);
            if (!IsValidMessage(account, message!))
            {
                AutoSendMsgMgr.NotifyResult(context, AutoSendResult.DataError, data);
                return;
            }

            {
                // Records resend info keyed by message id before the send, with a retry count of
                // 10, the same value as ResendMsgWorkerImp.RetryCount. The send type is stored in
                // the variable called sendNumber.
                var autoSendInfo = data.CreateAutoSendInfo();
                // リトライ用です.
                int sendNumber = autoSendInfo.MakeDataHelper(data).SendType;
                string? sequenceNumber = autoSendInfo.MakeDataHelper(data).SendNumber;
                sequenceNumber ??= "";
                ResendMsgWorkerImp._resendInfoMgr.UpdateResendInfo(message!.MessageId, 10, sequenceNumber, sendNumber);
            }

            // SendMessage only queues the protocol task. The notification is what lets the
            // following block wait for the send result.
            var notification = new MyProtocolNotification(SessionType.SendMessage);
            ProtocolTaskManager.SendMessage(account, message!.MessageId,
                notification, TriggerType.Api, ProtocolTaskPriority.High);

            {
                // Blocks until the SendMessage session result arrives; there is no timeout.
                ISessionResult result = notification.GetResult();
                if (result.ErrorCodes == ProtocolErrorCodes.OK)
                {
                    {
                        var autoSendInfo = data.CreateAutoSendInfo();
                        // リトライ用です.
                        int sendNumber = autoSendInfo.MakeDataHelper(data).SendType;
                        string? sequenceNumber = autoSendInfo.MakeDataHelper(data).SendNumber;
                        sequenceNumber ??= "";
                        // Stop deletes the resend record for this message. In the shown code it
                        // enqueues no new resend work.
                        ResendMsgWorker.Stop(autoSendInfo, context, account.AccountId, message.MessageId, sequenceNumber, sendNumber);
                    }

                    AutoSendMsgMgr.NotifyResult(context, AutoSendResult.Success, data);
                }
                else
                {
                    {
                        var autoSendInfo = data.CreateAutoSendInfo();
                        // リトライ用です.
                        int sendNumber = autoSendInfo.MakeDataHelper(data).SendType;
                        string? sequenceNumber = autoSendInfo.MakeDataHelper(data).SendNumber;
                        sequenceNumber ??= "";
                        // For send type 0, a failed send is handed to ResendMsgWorker, which
                        // retries after 30 seconds with a retry count of 10. No result is
                        // broadcast now; the resend worker reports later. Any other send type
                        // removes the resend record and reports Failed at once.
                        if (0 == sendNumber)
                        {
                            ResendMsgWorker.Start(autoSendInfo, context, account.AccountId, message.MessageId,
                                sequenceNumber, sendNumber);
                        }
                        else
                        {
                            ResendMsgWorker.Stop(autoSendInfo, context, account.AccountId, message.MessageId,
                                sequenceNumber, sendNumber);
                            AutoSendMsgMgr.NotifyResult(context, AutoSendResult.Failed, data);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Delegates to the overload that takes a DeviceUtil, which blocks on CanSendSimAsync.
        /// </summary>
        private bool CanSendSim(Android.Content.Context context, Data data)
        {
            return CanSendSim(new DeviceUtil(context));
        }

        internal bool CanSendSim(DeviceUtil deviceUtil)
        {
            return TaskUtil.GetResult(() => deviceUtil.CanSendSimAsync());
        }
        
        private IFolder? GetDrafts(CommonDataStore commonDataStore, IAccount account)
        {
            // Picks the first folder whose type is Draft, or null when the account has none.
            IList<IFolder> get = TaskUtil.GetResult(() => commonDataStore.GetFolderListAsync(account));
            return get.FirstOrDefault(folder => (folder.FolderType == FolderType.Draft));
        }

        /// <summary>
        /// Builds the message with the account address as From and To entries from EXTRA_EMAIL,
        /// skipping blank ones. It returns null before saving anything if EXTRA_EMAIL exists but
        /// holds only blanks; a missing EXTRA_EMAIL is left to IsValidMessage. Blank Cc and Bcc
        /// entries are skipped. Text is stored as a received body. The message is saved in Drafts,
        /// marked read, with the current time, and the extracted attachment files are moved to the
        /// saved attachments' locations.
        /// </summary>
        internal static IMessage? CreateMsgData(Android.Content.Context context, IAccount account, IFolder drafts, Data data)
        {
            bool isValid = false;
            var dataStore = new CommonDataStore();
            var messageBuilder = dataStore.GetMessageBuilder(account);
            messageBuilder.From(new MailAddressBuilder()
                .Address(account.MailAddress).AddressType(AddressType.From).Build());

            if (data.GetStringArray(Intent.ExtraEmail) is { } emails)
            {
                foreach (string each in emails)
                {
                    if (string.IsNullOrWhiteSpace(each)) continue;
                    messageBuilder.AddTo(new MailAddressBuilder().Address(each).AddressType(AddressType.To).Build());
                    isValid = true;
                }

                if (!isValid)
                {
                    return null;
                }
            }

            if (data.GetStringArray(Intent.ExtraCc) is { } ccs)
            {
                foreach (string each in ccs)
                {
                    if (string.IsNullOrWhiteSpace(each)) continue;
                    messageBuilder.AddCc(new MailAddressBuilder().Address(each).AddressType(AddressType.Cc)
                        .Build());
                }
            }

            if (data.GetStringArray(Intent.ExtraBcc) is { } bccs)
            {
                foreach (string each in bccs)
                {
                    if (string.IsNullOrWhiteSpace(each)) continue;
                    messageBuilder.AddBcc(new MailAddressBuilder().Address(each).AddressType(AddressType.Bcc)
                        .Build());
                }
            }

            if (data.GetString(Intent.ExtraSubject) is { } subject)
            {
                messageBuilder.Subject(subject);
            }

            if (data.GetString(Intent.ExtraText) is { } text)
            {
                messageBuilder.BodyData(text).IsBodyReceived(true);
            }
            var attachmentPathList = AddAttachments(context, messageBuilder, data, dataStore, account);

            messageBuilder.FolderId(drafts.FolderId)
                .Date(DateTimeUtil.ConvertDateTimeToUnixTimeMilliseconds(DateTime.Now))
                .Read(true)
                .MessageKind(MessageKind.Draft);

            // ToEnumerable().ToList() blocks until the save observable completes. The first
            // emitted message is taken as the saved copy, which carries its id and attachment
            // URLs.
            IMessage savedMessage = dataStore.AddMessageRx(account, new[] { messageBuilder.Build() }, true)
                .ToEnumerable().ToList()[0];

            var attachmentList = savedMessage.Attachment;
            // Pairs saved attachment i with temporary path i by position. This relies on the saved
            // attachments keeping the order and count in which AddAttachments added them. Each
            // temporary file is moved onto the path of the attachment's Url, replacing any
            // existing file.
            for (int i = 0; i < attachmentList.Count(); ++i)
            {
                IFile sourceFile = TaskUtil.GetResult(() => LocalStorage.GetFileAsync(attachmentList[i].Url!, true));
                IFile destFile = TaskUtil.GetResult(() => LocalStorage.GetFileFromPathAsync(attachmentPathList[i]));
                destFile.Move(sourceFile.FullPath, NameCollisionOption.ReplaceExisting);
            }
            return savedMessage;
        }

        /// <summary>
        /// Returns the temporary file paths in the same order as the attachments added to the
        /// builder. A null entry, a URI that cannot be parsed or is app-private, a failed
        /// extraction, or any exception skips only that entry and leaves the rest of the loop
        /// running.
        /// </summary>
        private static List<string> AddAttachments(Android.Content.Context context, IMessageBuilder messageBuilder,
            Data data, CommonDataStore dataStore, IAccount account)
        {
            var paths = new List<string>();

            if (data.GetStringArray(Intent.ExtraStream) is { } attachments)
            {
                foreach (var attachment in attachments)
                {
                    if (attachment is null) continue;
                    try
                    {
                        var uri = Android.Net.Uri.Parse(attachment);
                        if (uri is null || IsAppPrivateUri(context, uri))
                        {
                            Logging.Error(TAG, "Attachment not accepted: " + attachment);
                            continue;
                        }
                        var tuple = CreateAttachment(context, uri, dataStore, account);
                        if (tuple.Item1 is not null)
                        {
                            messageBuilder.AddAttachment(tuple.Item1);
                            paths.Add(tuple.Item2!);
                        }
                    }
                    catch (Exception e)
                    {
                        Logging.Error(TAG, e.Message);
                    }
                }
            }
            return paths;
        }

        /// <summary>
        /// A file URI, or one with no scheme, counts as private when its canonical path equals the
        /// app's data directory or lies under it. For example, with data directory
        /// "/data/user/0/p", the path "/data/user/0/p/files/a" is private, but "/data/user/0/p2/a"
        /// is not, because the separator is appended before the prefix test. A content URI is
        /// private when its authority resolves to a provider owned by this package. All other
        /// schemes return false.
        /// </summary>
        private static bool IsAppPrivateUri(Android.Content.Context context, Android.Net.Uri uri)
        {
            var scheme = uri.Scheme;
            if (scheme is null || string.Equals(scheme, ContentResolver.SchemeFile, StringComparison.OrdinalIgnoreCase))
            {
                var dataDirPath = context.ApplicationInfo?.DataDir;
                if (uri.Path is not { } path || dataDirPath is null) return false;
                var dataDir = new Java.IO.File(dataDirPath).CanonicalPath;
                var target = new Java.IO.File(path).CanonicalPath;
                return target == dataDir || target.StartsWith(dataDir + Java.IO.File.Separator, StringComparison.Ordinal);
            }
            if (string.Equals(scheme, ContentResolver.SchemeContent, StringComparison.OrdinalIgnoreCase) && uri.Authority is { } authority)
            {
                var provider = context.PackageManager?.ResolveContentProvider(authority, 0);
                return provider is not null && provider.PackageName == context.PackageName;
            }
            return false;
        }
        
        /// <summary>
        /// FileExtractor copies the URI content to a temporary file. The pair returned is the built
        /// attachment and that file's path. Any exception yields (null, null), which AddAttachments
        /// skips.
        /// </summary>
        private static Tuple<IAttachment?, string?> CreateAttachment(Android.Content.Context context, Android.Net.Uri uri,
            CommonDataStore dataStore, IAccount account)
        {
            try
            {
                var fileExtractor = new BelriVo.Core.Droid.Files.FileExtractor(context);
                var result = fileExtractor.ExtractFromUri(uri);
                return Tuple.Create((IAttachment?) result.ToAttachment(dataStore.GetAttachmentBuilder(account)), (string?) result.TemporaryPath);
            }
            catch (Exception)
            {
                // ignored
            }

            return Tuple.Create((IAttachment?) null, (string?)null);
        }

        /// <summary>
        /// Resolves the account's behavior set through the dependency container. The message is
        /// valid only when the sent-mail input check returns OK.
        /// </summary>
        internal bool IsValidMessage(IAccount account, IMessage message)
        {
            if (account is null || message is null)
            {
                return false;
            }

            var resolver = DependencyManager.Instance.Container.Resolve<IAccountBehaviorResolver>();
            var behaver = resolver.Resolve(account);
            ISentMailInputCheckResult result = TaskUtil.GetResult(() => behaver.SentMailInputCheckBehavior.CheckSentMailInputAsync(message));

            return result.ErrorCode == SentMailInputErrorCode.OK;
        }
    }
}
