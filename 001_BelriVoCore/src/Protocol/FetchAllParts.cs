/*
 * Downloads the message bodies and attachments that were not yet received for one folder, in
 * batches that are limited to the account's sync period and batch size. FetchAllPartsAsync loads
 * one batch of such messages and passes it to the shared FetchBodyStructureTemplate, which is
 * built with this object as its strategy. If the batch was full, FetchAllPartsAsync queues another
 * run through ProtocolTaskManager. FetchPartAsync pairs local rows with remote summaries by UID.
 * It starts one body download per message with no body and collects those tasks. It awaits each
 * missing attachment in turn and finally waits for all the body tasks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.Utility;
using Unity;

namespace BelriVo.Core.Protocol
{
    public class FetchAllParts : IFetchBodyStructureStrategy
    {
        /// <summary>
        /// Template created in the constructor with this strategy and the session type, and reused
        /// for every batch.
        /// </summary>
        FetchBodyStructureTemplate _template { get; }
        IAccountBehaviorResolver _accountBehaviorResolver { get; }

        public FetchAllParts(SessionType type)
        {
            // Resolved from the global container at construction time, so the container must
            // already be configured when the strategy is created.
            _accountBehaviorResolver = DependencyManager.Instance.Container.Resolve<IAccountBehaviorResolver>();
            _template = new FetchBodyStructureTemplate(this, type);

        }

        /// <summary>
        /// Only local rows whose FolderId equals this folder take part, and a row with no remote
        /// summary of the same UID is skipped.
        /// </summary>
        public async Task FetchPartAsync(IImapServiceInternal service, IProtocolNotification notification, SessionType type, IBelriVoImapClient client, CommonDataStore dataStore, IAccount account, IBelriVoMailFolder imapFolder, IFolder folder, IList<IBelriVoMessageSummary> remoteMessages, System.Collections.Generic.IEnumerable<IUidData> messages, TriggerType trigger, CancellationToken cancellationToken)
        {
            /* RDBのMessageDataを取得する */
            var localMessages = dataStore.GetMessageRx(messages.Select(arg => arg.MessageId).ToList())
                .Where(arg => arg.FolderId == folder.FolderId)
                .ToEnumerable()
                .ToList();

            // Filter conditions are read once and shared by every body download that this call
            // starts.
            var filterContainer = dataStore.GetFilterConditionContainer();
            var taskList = new System.Collections.Generic.List<Task>();

            /* BodyStructで取得できなかったBody部、Attachmentを取得する すでに取得済みの場合はファイルダウンロードしない*/
            taskList.Add(Task.FromResult(""));
            // The list above is seeded with a completed task, so taskList.Last() always exists.
            // Each body download is handed the task that was added before it. Messages are visited
            // newest first by Date.
            foreach (var message in localMessages.OrderByDescending(arg => arg.Date))
            {
                // Linear search of the remote summaries by UID for each local message.
                var remote = remoteMessages.FirstOrDefault(arg => arg.Uid == message.Uid);
                if (remote == null)
                {
                    continue;
                }

                if (!message.IsBodyReceived)
                {
                    var task = TaskUtil.SetStopwatchAsync(
                        "ImapService",
                        $"GetMessageBodyInternalAsync()",
                        service.GetMessageBodyInternalAsync(client, notification, type, dataStore, account,
                            imapFolder, folder, remote, message, filterContainer, taskList.Last(), cancellationToken));

                    // Body tasks are only collected here. They are awaited together after the
                    // loop, so one body download can still be running while the next message is
                    // handled.
                    taskList.Add(task);
                }

                // Attachments are awaited one at a time inside the loop, so the next message is
                // not visited until every missing attachment of this one has finished or thrown.
                for (int index = 0; index < message.Attachment.Count(); index++)
                {
                    if (!message.Attachment[index].IsReceived)
                    {
                        await TaskUtil.SetStopwatchAsync(
                            "ImapService",
                            $"DownloadAttachmentAsync()",
                            service.DownloadAttachmentAsync(dataStore, account, message, imapFolder, remote, index,
                                cancellationToken));
                    }
                }
            }

            // Includes the completed seed task, so this also works when no body download was
            // started.
            await Task.WhenAll(taskList);
        }

        public async Task FetchAllPartsAsync(IImapServiceInternal service, IProtocolNotification notification, CommonDataStore dataStore, IAccount account, IFolder folder, CancellationToken cancellationToken, TriggerType trigger)
        {
            // The cutoff is the local time now minus SyncPeriod(trigger) days, in Unix
            // milliseconds. For example, a period of 7 gives the instant seven days before now.
            var lastSyncTime = DateTimeUtil.ConvertDateTimeToUnixTimeMilliseconds(DateTime.Now.AddDays(-_accountBehaviorResolver.Resolve(account).SyncActionBehavior.SyncPeriod(trigger)));

            var bufferUnit = _accountBehaviorResolver.Resolve(account).SyncActionBehavior.SyncMessageUnit;

            var messages = (await dataStore.GetAllPartUnReceivedAsync(folder.FolderId, lastSyncTime, bufferUnit)).ToList();
            if (messages.Any())
            {
                await _template.FetchBodyStructureAsync(service, notification, dataStore, account, folder, messages, trigger, cancellationToken);

                // A full batch means more messages may remain, so another run is queued. With a
                // unit of 50, getting 50 messages queues a run and getting 49 does not. If exactly
                // 50 were left, the queued run finds none and stops at the Any() check.
                if (messages.Count() == bufferUnit)
                {
                    ProtocolTaskManager.FetchAllParts(account, folder, trigger);
                }

            }
        }
    }
}
