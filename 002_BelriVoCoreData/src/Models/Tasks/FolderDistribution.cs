/*
 * Picks a destination folder for mail messages by matching each message's lowercased addresses,
 * domains and subject against the field conditions stored on folders of the same account. Execute
 * handles one message by id and returns a single DistributionResultData, while ExecuteRx streams
 * results for all messages in a set of folders. In the streaming path, a background task reads
 * Realm in batches into a BlockingCollection. The subscriber's thread drains that collection,
 * matches each batch in parallel and reports only successful outcomes. Both paths rank matches
 * with FolderDistributionMatchResult and choose a winner in CheckResult, breaking ties by the
 * folder's Date.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using BelriVo.Core.Data.Models.Data;
using Realms;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace BelriVo.Core.Data.Models.Tasks
{
    public class FolderDistribution : IFolderDistribution
    {
        /// <summary>
        /// Precomputed rules of one candidate folder, built once per read and shared by every
        /// queued message so conditions are not re-extracted per message. Execute fills only Folder
        /// and Date, which are all that CheckResult reads.
        /// </summary>
        internal class FolderDistributionRuleHolder
        {
            /// <summary>
            /// Lowercased, deduplicated values of MailAddress conditions; empty when the folder has
            /// none.
            /// </summary>
            internal HashSet<string> AddressRules { get; set; }

            internal string[] DomainRules { get; set; }
            internal string[] SubjectRules { get; set; }

            internal FolderData Folder { get; set; }

            /// <summary>
            /// Tie-breaker in CheckResult: among folders with the same match rank, the larger Date
            /// wins.
            /// </summary>
            internal long Date { get; set; }
        }

        /// <summary>
        /// Message snapshot in the form the matchers need, with addresses lowercased once up front
        /// to line up with the rule values, which are lowercased too.
        /// </summary>
        internal class MessageDataHolder
        {
            internal MessageData Data { get; }

            internal int MessageKind => Data.MessageKind;

            internal string[] To { get; }

            internal string[] Cc { get; }

            internal string[] Bcc { get; }

            internal string[] From { get; }

            internal string Subject => Data.Subject;

            internal MessageDataHolder(MessageObject self, MessageLoadOptionData optionData = null)
            {
                this.Data = self.ToMessageData(optionData);
                // Null entries and entries without a FormattedAddress are dropped, so To, Cc and
                // Bcc never contain null.
                To = this.Data.To.Where(arg => arg != null).Where(arg => arg.FormattedAddress != null).Select(arg => arg.FormattedAddress.ToLowerInvariant()).ToArray();
                Cc = this.Data.Cc.Where(arg => arg != null).Where(arg => arg.FormattedAddress != null).Select(arg => arg.FormattedAddress.ToLowerInvariant()).ToArray();
                Bcc = this.Data.Bcc.Where(arg => arg != null).Where(arg => arg.FormattedAddress != null).Select(arg => arg.FormattedAddress.ToLowerInvariant()).ToArray();
                // The single sender is wrapped in an array so it can use the same array-based
                // matchers as the recipient lists; a null sender or address yields an empty array.
                From = new[] { this.Data.From }.Where(arg => arg?.FormattedAddress != null).Select(arg => arg.FormattedAddress.ToLowerInvariant()).ToArray();
            }
        }

        /// <summary>
        /// Rank of a match, where the higher value wins in CheckResult: address beats domain beats
        /// subject. For example, a sent message whose Bcc address matches one folder (6) goes there
        /// rather than to a folder matching only a To domain (4).
        /// </summary>
        public enum FolderDistributionMatchResult
        {
            AddressTo = 8,
            AddressCc = 7,
            AddressBcc = 6,
            AddressFrom = 5,
            DomainTo = 4,
            DomainCc = 3,
            DomainBcc = 2,
            DomainFrom = 1,
            Subject = 0,
            NotMatch = -1
        }

        /// <summary>
        /// Materializes the folder's conditions once and extracts the three rule sets; a folder
        /// whose sets are all empty can never match.
        /// </summary>
        internal static FolderDistributionRuleHolder CreateFolderDistributionRuleHolder(FolderObject item)
        {
            var fieldConditions = item.FieldConditionList.ToList();
            return new FolderDistributionRuleHolder
            {
                AddressRules = GetMatchAddress(fieldConditions),
                DomainRules = GetMatchDomains(fieldConditions),
                SubjectRules = GetSubjectRules(fieldConditions),
                Folder = item.ToFolderData(),
                Date = item.Date
            };
        }

        /// <summary>
        /// Producer for one source folder: gathers the rules of every other folder in the same
        /// account, then queues the folder's messages in batches, each message paired with the
        /// shared rules array.
        /// </summary>
        private void ReadDistributionDataInFolder(RealmWrapper realm,
            BlockingCollection<IList<(FolderDistributionRuleHolder[], MessageDataHolder)>> queue, long folderId,
            int unit, CancellationToken cancellationToken)
        {
            var folderObj = realm.Find<FolderObject>(folderId);
            // Nothing is queued when the folder is missing or holds no messages.
            if (folderObj?.Messages.FirstOrDefault() == null)
            {
                return;
            }

            var listFolders =
                new List<FolderDistributionRuleHolder>();
            // The source folder itself is excluded, so its messages are never offered back to it.
            foreach (var item in realm.All<FolderObject>().Where(arg => arg.AccountId == folderObj.AccountId && arg.FolderId != folderId))
            {
                var folderDistributionRuleHolder = FolderDistribution.CreateFolderDistributionRuleHolder(item);
                // Folders without any usable rule could only yield NotMatch, so they are dropped
                // before the per-message work.
                if (!folderDistributionRuleHolder.AddressRules.Any() && !folderDistributionRuleHolder.DomainRules.Any() && !folderDistributionRuleHolder.SubjectRules.Any())
                {
                    continue;
                }

                listFolders.Add(folderDistributionRuleHolder);
            }

            if (!listFolders.Any())
            {
                return;
            }

            // This one array instance is shared by every tuple queued for this folder.
            var rules = listFolders.ToArray();

            var optionData = new MessageLoadOptionData
            {
                LimitedLoadDistributionData = true
            };
            var messages = folderObj.Messages;
            // Each batch of up to unit messages becomes one queue item; for example, 250 messages
            // with unit 100 give items of 100, 100 and 50.
            foreach (var messageBuffer in messages.Buffer(unit))
            {
                // Cancellation is checked once per batch, so a batch already being built is still
                // finished.
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }

                var holderList = new List<(FolderDistributionRuleHolder[], MessageDataHolder)>();
                foreach (var message in messageBuffer)
                {
                    try
                    {
                        // A message that fails to convert is skipped, and the rest of the batch
                        // still goes out.
                        var messageObject = new MessageDataHolder(message, optionData);
                        holderList.Add((rules, messageObject));
                    }
                    catch (Exception e)
                    {
                    }
                }

                // A batch is queued even if every conversion failed; an empty list simply produces
                // no results downstream.
                queue.Add(holderList);
            }
        }

        /// <summary>
        /// Runs on the background task: opens its own Realm instance, reads the folders in the
        /// given order, and closes the Realm after the last one.
        /// </summary>
        private void ReadDistributionData(IList<long> folderIds,
            BlockingCollection<IList<(FolderDistributionRuleHolder[], MessageDataHolder)>> queue, int unit,
            CancellationToken cancellationToken)
        {
            try
            {
                var factory = new DefaultRealmFactory();
                using (var realm = factory.GetInstance())
                {
                    foreach (var id in folderIds)
                    {
                        ReadDistributionDataInFolder(realm, queue, id, unit, cancellationToken);
                    }
                }
            }
            finally
            {
                // Done in finally so the consumer's GetConsumingEnumerable ends even when reading
                // throws or returns early; without it the subscriber would wait forever.
                queue.CompleteAdding();
            }
        }

        /// <summary>
        /// Matches one batch: each message is checked against every folder's rules, CheckResult
        /// picks the winner, and only Success outcomes reach the observer.
        /// </summary>
        private void DistributeMessages(IObserver<(MessageData, DistributionResultData)> observer,
            IList<(FolderDistributionRuleHolder[], MessageDataHolder)> items)
        {
            // PLINQ runs the matching on worker threads, but ToList finishes the whole batch
            // first, so OnNext is then called sequentially on this thread; results may come out in
            // a different order than the batch.
            foreach (var tuple in
                    items.AsParallel()
                        .Select(item =>
                                    {
                                        try
                                        {
                                            return (
                                                FolderDistribution.CheckResult(item.Item1.Select(arg =>
                                               {
                                                   // Pairs each folder's rank for this message with its
                                                   // holder, the shape CheckResult expects.
                                                   return (IsMatch(arg.AddressRules,
                                                       arg.DomainRules, arg.SubjectRules, item.Item2), arg);
                                               }).ToList()), item.Item2);
                                        }
                                        catch (Exception e)
                                        {
                                        }

                                        // A message whose matching throws becomes (null, null) and
                                        // is skipped below.
                                        return (null, null);
                                    }

                        ).ToList())
            {
                // NoTargetFolder outcomes are not reported, so the stream only carries messages
                // that have a destination.
                if (tuple.Item1 == null || tuple.Item1.Result != DistributionResultValue.Success)
                {
                    continue;
                }

                observer.OnNext((tuple.Item2.Data, tuple.Item1));
            }
        }

        public IObservable<(MessageData, DistributionResultData)> ExecuteRx(IList<long> folderIds,
            CancellationToken cancellationToken)
        {
            return ExecuteRx(folderIds, Unit, cancellationToken);
        }

        /// <summary>
        /// Batch size used by the public ExecuteRx; 100 messages per queue item unless changed.
        /// </summary>
        internal int Unit { get; set; } = 100;

        /// <summary>
        /// All work happens at subscription. The subscribe callback drains the queue itself, so
        /// Subscribe blocks until the producer completes or cancellation is seen, and OnCompleted
        /// is sent before it returns.
        /// </summary>
        internal IObservable<(MessageData, DistributionResultData)> ExecuteRx(IList<long> folderIds, int unit,
            CancellationToken cancellationToken)
        {
            return Observable.Create<(MessageData, DistributionResultData)>(observer =>
            {
                var producer = new BlockingCollection<IList<(FolderDistributionRuleHolder[], MessageDataHolder)>>();
                // The producer runs on the thread pool and is not awaited; its end is signalled
                // only through CompleteAdding.
                _ = Task.Run(() => { ReadDistributionData(folderIds, producer, unit, cancellationToken); });

                foreach (var items in producer.GetConsumingEnumerable())
                {
                    // Checked between batches; breaking out still ends the stream with OnCompleted
                    // rather than an error.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        break;
                    }

                    DistributeMessages(observer, items);
                }

                observer.OnCompleted();

                // The returned disposal action only disposes the queue, and it is handed back
                // after the stream has completed.
                return () => { producer.Dispose(); };
            });
        }

        /// <summary>
        /// Single-message path: compares the message against every folder in its account, its own
        /// folder included, and returns the best-ranked folder or a failure value.
        /// </summary>
        public DistributionResultData Execute(long messageId)
        {
            var resultList = new List<(FolderDistributionMatchResult, FolderDistributionRuleHolder)>();
            using (var realm = new DefaultRealmFactory().GetInstance())
            {
                var messageObj = realm.Find<MessageObject>(messageId);
                if (messageObj == null)
                {
                    // An unknown message id gives NoMessage.
                    return new DistributionResultData(null, DistributionResultValue.NoMessage);
                }

                var folders = realm.All<FolderObject>().Where(arg => arg.AccountId == messageObj.AccountId);
                if (!folders.Any())
                {
                    return new DistributionResultData(null, DistributionResultValue.NoTargetFolder);
                }

                foreach (var folder in folders)
                {
                    // This overload re-reads each folder's condition list for the single message
                    // instead of using prebuilt rule sets.
                    var result = IsMatch(folder.FieldConditionList.ToList(),
                        new MessageDataHolder(messageObj));
                    // Only Folder and Date are set here; the rule fields stay null because
                    // CheckResult never reads them.
                    resultList.Add((result, new FolderDistributionRuleHolder
                    {
                        Folder = folder.ToFolderData(),
                        Date = folder.Date
                    }));
                }

                return FolderDistribution.CheckResult(resultList);
            }
        }

        /// <summary>
        /// Chooses the winner: the highest rank first, then the newest Date. For example,
        /// DomainTo/Date 10, DomainTo/Date 30 and Subject/Date 50 give the DomainTo folder with
        /// Date 30. If the top entry is NotMatch, then every entry is, and NoTargetFolder is
        /// returned, as it is for an empty list.
        /// </summary>
        internal static DistributionResultData CheckResult(
            IList<(FolderDistributionMatchResult, FolderDistributionRuleHolder)> matchResult)
        {
            if (matchResult.Any())
            {
                var result = matchResult.OrderByDescending(tuple => (int) tuple.Item1)
                    .ThenByDescending(arg => arg.Item2.Date).FirstOrDefault();
                if (result.Item1 != FolderDistributionMatchResult.NotMatch)
                {
                    return new DistributionResultData(result.Item2.Folder, DistributionResultValue.Success);
                }
            }

            return new DistributionResultData(null, DistributionResultValue.NoTargetFolder);
        }

        #region Address

        internal virtual FolderDistributionMatchResult IsMatchAddress(
            IList<FieldConditionObject> fieldConditionList,
            MessageDataHolder messageObject)
        {
            var matchAddress = GetMatchAddress(fieldConditionList);
            if (!matchAddress.Any())
            {
                return FolderDistributionMatchResult.NotMatch;
            }

            return IsMatchAddressInternal(matchAddress, messageObject);
        }

        /// <summary>
        /// Keeps MailAddress conditions that have a non-empty value, lowercased and deduplicated;
        /// with none, it returns an empty set.
        /// </summary>
        private static HashSet<string> GetMatchAddress(IList<FieldConditionObject> fieldConditionList)
        {
            var addressType = RealmFieldType.MailAddress.ToInt();
            var addressObjects = fieldConditionList.Where(arg =>
                arg.FieldType == addressType && !string.IsNullOrEmpty(arg.stringValue)).ToList();
            if (!addressObjects.Any())
            {
                return new HashSet<string>();
            }

            return new HashSet<string>(addressObjects.Select(arg => arg.stringValue.ToLowerInvariant()));
        }


        /// <summary>
        /// Sent mail is matched on its recipients in To, Cc, Bcc order, and any other kind is
        /// matched on its sender. The first list that matches decides, and because this order
        /// follows the ranks, it is the best address rank available.
        /// </summary>
        private static FolderDistributionMatchResult IsMatchAddressInternal(HashSet<string> ruleAddresses,
            MessageDataHolder messageObject)
        {
            var addressSet = new List<(FolderDistributionMatchResult, string[])>();
            if (messageObject.MessageKind == MessageKindType.Sent.ToInt())
            {
                addressSet.Add((FolderDistributionMatchResult.AddressTo, messageObject.To));
                addressSet.Add((FolderDistributionMatchResult.AddressCc, messageObject.Cc));
                addressSet.Add((FolderDistributionMatchResult.AddressBcc, messageObject.Bcc));
            }
            else
            {
                addressSet.Add((FolderDistributionMatchResult.AddressFrom, messageObject.From));
            }

            foreach (var address in addressSet)
            {
                if (address.Item2.IsMatchAddress(ruleAddresses))
                {
                    return address.Item1;
                }
            }

            return FolderDistributionMatchResult.NotMatch;
        }

        #endregion

        #region Domain

        internal virtual FolderDistributionMatchResult IsMatchDomain(IList<FieldConditionObject> fieldConditionList,
            MessageDataHolder messageObject)
        {
            var matchDomain = GetMatchDomains(fieldConditionList);
            if (!matchDomain.Any())
            {
                return FolderDistributionMatchResult.NotMatch;
            }

            return IsMatchDomainInternal(matchDomain, messageObject);
        }

        /// <summary>
        /// Same filtering as GetMatchAddress, applied to Domain conditions and returned as an array
        /// after deduplication.
        /// </summary>
        private static string[] GetMatchDomains(IList<FieldConditionObject> fieldConditionList)
        {
            var addressType = RealmFieldType.Domain.ToInt();
            var addressObjects = fieldConditionList.Where(arg =>
                arg.FieldType == addressType && !string.IsNullOrEmpty(arg.stringValue)).ToList();
            if (!addressObjects.Any())
            {
                return new string[] { };
            }

            return new HashSet<string>(addressObjects.Select(arg => arg.stringValue.ToLowerInvariant())).ToArray();
        }

        /// <summary>
        /// Mirrors IsMatchAddressInternal with the domain ranks; how a full address is compared
        /// with a domain rule is left to the IsMatchDomain extension.
        /// </summary>
        private static FolderDistributionMatchResult IsMatchDomainInternal(string[] ruleAddresses,
            MessageDataHolder messageObject)
        {
            var addressSet = new List<(FolderDistributionMatchResult, string[])>();
            if (messageObject.MessageKind == MessageKindType.Sent.ToInt())
            {
                addressSet.Add((FolderDistributionMatchResult.DomainTo, messageObject.To));
                addressSet.Add((FolderDistributionMatchResult.DomainCc, messageObject.Cc));
                addressSet.Add((FolderDistributionMatchResult.DomainBcc, messageObject.Bcc));
            }
            else
            {
                addressSet.Add((FolderDistributionMatchResult.DomainFrom, messageObject.From));
            }

            foreach (var address in addressSet)
            {
                if (address.Item2.IsMatchDomain(ruleAddresses))
                {
                    return address.Item1;
                }
            }

            return FolderDistributionMatchResult.NotMatch;
        }

        #endregion

        #region Subject

        /// <summary>
        /// False for an empty subject or a folder without subject rules; otherwise true when the
        /// subject contains any rule.
        /// </summary>
        internal virtual bool IsMatchSubject(IList<FieldConditionObject> fieldConditionList, string subject)
        {
            if (string.IsNullOrEmpty(subject))
            {
                return false;
            }

            var matchSubject = GetSubjectRules(fieldConditionList);
            if (!matchSubject.Any())
            {
                return false;
            }

            return IsMatchSubjectInternal(matchSubject, subject);
        }

        /// <summary>
        /// Subject rules keep their original case, since matching ignores case; only empty values
        /// are removed, and duplicates stay.
        /// </summary>
        private static string[] GetSubjectRules(IList<FieldConditionObject> fieldConditionList)
        {
            var subjectType = RealmFieldType.Subject.ToInt();
            var addressObjects = fieldConditionList.Where(arg => arg.FieldType == subjectType).ToList();
            if (!addressObjects.Any())
            {
                return new string[] { };
            }

            return addressObjects.Select(arg => arg.stringValue).Where(arg => !string.IsNullOrEmpty(arg)).ToArray();
        }

        private static bool IsMatchSubjectInternal(string[] subjectRules, string subject)
        {
            if (string.IsNullOrEmpty(subject))
            {
                return false;
            }

            foreach (var subjectRule in subjectRules)
            {
                // A substring test ignoring case; for example, the rule "invoice" matches the
                // subject "Re: INVOICE 42".
                if (subject.Contains(subjectRule, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        #endregion
        
        /// <summary>
        /// Per-folder rank for Execute: tries address rules first, then domain, then subject, and
        /// returns at the first tier that matches. Because the tiers run in rank order, the value
        /// returned is the highest rank this folder reaches.
        /// </summary>
        internal virtual FolderDistributionMatchResult IsMatch(
            IList<FieldConditionObject> fieldConditionList,
            MessageDataHolder messageObject)
        {
            // A folder with no conditions never matches.
            if (!fieldConditionList.Any())
            {
                return FolderDistributionMatchResult.NotMatch;
            }

            var result = IsMatchAddress(fieldConditionList, messageObject);
            if (result != FolderDistributionMatchResult.NotMatch)
            {
                return result;
            }

            result = IsMatchDomain(fieldConditionList, messageObject);
            if (result != FolderDistributionMatchResult.NotMatch)
            {
                return result;
            }

            if (IsMatchSubject(fieldConditionList, messageObject.Subject))
            {
                return FolderDistributionMatchResult.Subject;
            }

            return FolderDistributionMatchResult.NotMatch;
        }

        /// <summary>
        /// Streaming counterpart working on prebuilt rule sets, with the same tier order and
        /// results as the condition-list overload but without re-extracting rules per message.
        /// </summary>
        internal virtual FolderDistributionMatchResult IsMatch(
            HashSet<string> ruleAddresses,
            string[] ruleDomains,
            string[] ruleSubject,
            MessageDataHolder messageObject)
        {
            // Each tier runs only when the folder has rules for it.
            if (ruleAddresses.Any())
            {
                var result = IsMatchAddressInternal(ruleAddresses, messageObject);
                if (result != FolderDistributionMatchResult.NotMatch)
                {
                    return result;
                }
            }

            if (ruleDomains.Any())
            {
                var result = IsMatchDomainInternal(ruleDomains, messageObject);
                if (result != FolderDistributionMatchResult.NotMatch)
                {
                    return result;
                }
            }

            if (ruleSubject.Any() && IsMatchSubjectInternal(ruleSubject, messageObject.Subject))
            {
                return FolderDistributionMatchResult.Subject;
            }

            return FolderDistributionMatchResult.NotMatch;
        }
    }
}
