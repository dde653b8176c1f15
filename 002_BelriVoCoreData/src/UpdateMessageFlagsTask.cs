/*
 * Applies flag, status and read changes to messages and then re-runs the filters over them, all in
 * one Realm write transaction. Each FlagsContainer updates only its non-null fields. Messages
 * whose Status was given, or that carry no change at all, go through a full filter pass, while
 * messages with only Flag or Read changes go through a pass restricted to the Flag and Read
 * reasons. The updated messages are emitted as MessageData only after the commit.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core.Data.Models;
using BelriVo.Core.Data.Models.Data;
using System;  
using System.Reactive;
using System.Reactive.Linq;

namespace BelriVo.Core.Data
{
    internal class UpdateMessageFlagsTask
    {
        private IList<FlagsContainer> FlagsContainers { get; }
        private IEnumerable<long> _searchTargetFolderIds{ get; }
        private IEnumerable<string> _registerdAddresses{ get; }
        private IEnumerable<string> _fromAddresses{ get; }

        internal UpdateMessageFlagsTask(IList<FlagsContainer> flagsContainers, FilterConditionContainer filterConditionContainer)
        {
            // The constructor copies the lists, so the caller may change its own collections after
            // construction without affecting the run.
            FlagsContainers = new List<FlagsContainer>(flagsContainers);
            _searchTargetFolderIds = new List<long>(filterConditionContainer.SearchTargetFolderIds);
            _registerdAddresses = new List<string>(filterConditionContainer.RegisterdAddresses);
            _fromAddresses = new List<string>(filterConditionContainer.FromAddresses);
        }

        internal IObservable<MessageData> ExecuteRx()
        {
            // Defer delays the work until subscription, and each new subscription runs the whole
            // write again on a worker thread.
            return Observable.Defer(async () =>
            {
                return await Task.Run(() =>
                {
                    return Execute();
                });
            });
        }

        private IObservable<MessageData> Execute()
        {
            using (var realm = new DefaultRealmFactory().GetInstance())
            using (var realmTransaction = realm.BeginWrite())
            {
                List<MessageData> messageDatas = new List<MessageData>();
                List<long> toMessageIds = new List<long>();
                List<long> toStatusIds = new List<long>();
                foreach (var flagContainer in FlagsContainers)
                {
                    var messageObject = realm.Find<MessageObject>(flagContainer.MessageId);
                    // Ids with no message are skipped and produce no MessageData in the output.
                    if (messageObject == null) continue;

                    if (flagContainer.Flag != null)
                    {
                        messageObject.Flag = flagContainer.Flag.Value;
                    }
                    if (flagContainer.Status != null)
                    {
                        messageObject.Status = flagContainer.Status.Value;
                    }
                    if (flagContainer.Read != null)
                    {
                        messageObject.Read = flagContainer.Read.Value;
                    }

                    // For example, Status null with Flag true goes to the restricted pass, Status
                    // 2 with Read false goes to the full pass, and a container with all three
                    // fields null also goes to the full pass.
                    if (flagContainer.Status == null && (flagContainer.Flag != null || flagContainer.Read != null))
                    {
                        toStatusIds.Add(flagContainer.MessageId);
                    }
                    else
                    {
                        toMessageIds.Add(flagContainer.MessageId);
                    }

                    // The snapshot is taken after the field updates but before the filter passes
                    // run.
                    MessageData messageData = messageObject.ToMessageData(null);
                    messageDatas.Add(messageData);
                }

                if (toMessageIds.Any())
                {
                    // Both filter passes receive the open realm, so their changes share this
                    // transaction and commit together with the flag updates.
                    ApplyFilterTask applyFilterTask = new ApplyFilterTask(_searchTargetFolderIds, toMessageIds, _registerdAddresses, _fromAddresses);
                    applyFilterTask.Execute(realm);
                }

                if (toStatusIds.Any())
                {
                    HashSet<FilterUpdateReason> reasons = new HashSet<FilterUpdateReason> { FilterUpdateReason.Flag, FilterUpdateReason.Read };
                    ApplyFilterTask applyFilterTask = new ApplyFilterTask(_searchTargetFolderIds, toStatusIds, _registerdAddresses, _fromAddresses, reasons);
                    applyFilterTask.Execute(realm);
                }

                realmTransaction.Commit();

                // The messages are emitted in input order, after the commit has succeeded.
                return messageDatas.ToObservable();
            }
        }
    }
}
