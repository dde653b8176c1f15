/*
 * Fetches the body structure of the messages in a folder that are not yet flagged as having it,
 * one batch at a time. FetchBodyStructureAsync loads up to SyncMessageUnit such messages and
 * passes them to the shared template with this object as its strategy. It then raises
 * OnBodyStructureReceived and queues another run when the batch was full. FetchPartAsync converts
 * the remote summaries and uses them to update the attachment information of the matching local
 * rows. It then marks those rows as having their body structure.
 */
using System;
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
    public class FetchBodyStructure : IFetchBodyStructureStrategy
    {
        FetchBodyStructureTemplate _template { get; }
        IAccountBehaviorResolver _accountBehaviorResolver { get; }

        public FetchBodyStructure(SessionType type)
        {
            _accountBehaviorResolver = DependencyManager.Instance.Container.Resolve<IAccountBehaviorResolver>();
            _template = new FetchBodyStructureTemplate(this, type);

        }

        /// <summary>
        /// The work runs on the thread pool. The returned task completes only after both the
        /// attachment update and the flag update have finished.
        /// </summary>
        public Task FetchPartAsync(IImapServiceInternal service, IProtocolNotification notification, SessionType type, IBelriVoImapClient client, CommonDataStore dataStore, IAccount account, IBelriVoMailFolder imapFolder, IFolder folder, System.Collections.Generic.IList<IBelriVoMessageSummary> remoteMessages, System.Collections.Generic.IEnumerable<IUidData> messages, TriggerType trigger, CancellationToken cancellationToken)
        {
            return
                Task.Run(async () =>
                {
                    // The Rx query is read synchronously through ToEnumerable and kept to rows of
                    // this folder.
                    var localMessages = dataStore.GetMessageRx(messages.Select(arg => arg.MessageId).ToList())
                        .Where(arg => arg.FolderId == folder.FolderId)
                        .ToEnumerable()
                        .ToList();

                    await TaskUtil.SetStopwatchAsync(
                        "ImapService",
                        $"UpdateAttachmentInformationAsync()",
                        service.UpdateAttachmentInformationAsync(
                            dataStore,
                            account,
                            remoteMessages.Select(arg => service.ConvertMessageSummary(arg, dataStore, account, folder))
                                .ToList(),
                            localMessages));

                    // Runs only after the attachment update succeeds, so a failed update leaves
                    // these rows unflagged.
                    await dataStore.UpdateIsBodyStructureReceivedAsync(
                        account,
                        localMessages,
                        true
                    );
                }
                );
        }

        public async Task FetchBodyStructureAsync(IImapServiceInternal service, IProtocolNotification notification, SessionType type, CommonDataStore dataStore, IAccount account, IFolder folder, CancellationToken cancellationToken, TriggerType trigger)
        {
            // The batch size also decides whether another run is queued after this one.
            var bufferUnit = _accountBehaviorResolver.Resolve(account).SyncActionBehavior.SyncMessageUnit;

            var messages = (await dataStore.GetBodyStructureUnReceivedAsync(folder.FolderId, bufferUnit)).ToList();
            if (messages.Any())
            {
                await _template.FetchBodyStructureAsync(service, notification, dataStore, account, folder, messages, trigger, cancellationToken);

                // Raised once per processed batch, after the template has finished, and never for
                // an empty batch.
                notification.OnBodyStructureReceived(account, type, folder, trigger);

                // A full batch, for example 100 of a unit of 100, queues another run for the same
                // folder. It passes parameters that carry only the folder and null as the third
                // argument.
                if (messages.Count() == bufferUnit)
                {
                    var param = new ReceiveBodyStructureParams() { Folder = folder };
                    ProtocolTaskManager.FetchBodyStructure(account, param, null, trigger);
                }
            }
        }
    }
}
