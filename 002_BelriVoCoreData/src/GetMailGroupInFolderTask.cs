/*
 * Groups messages by AddressHash into MailGroupData: each group's latest message and whether any
 * of its messages is unread. CreateMailGroupDataList expects its input already sorted newest first
 * and chooses one of two scans depending on the message count. GetMailGroupInFolderTask feeds it a
 * folder's messages, and the filter variant feeds it a filter's messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using BelriVo.Core.Data.Models;

namespace BelriVo.Core.Data
{
    internal static class MailGroupTaskUtil
    {
        /// <summary>
        /// Default message count above which the quicker scan is used, when the caller passes no
        /// threshold.
        /// </summary>
        private const int PerformanceThresholdMailNum = 5000;

        /// <summary>
        /// Input order does not matter here: the latest message is found by comparing dates, and a
        /// tie keeps the message seen first. An empty input returns null instead of a group.
        /// </summary>
        internal static MailGroupData CreateMailGroupData(IEnumerable<MessageObject> list)
        {
            var unreadCount = 0;
            MessageObject latestMessage = null;

            foreach (var message in list)
            {
                if (latestMessage == null)
                {
                    latestMessage = message;
                }
                else
                {
                    latestMessage = message.Date > latestMessage.Date ? message : latestMessage;
                }

                if (!message.Read)
                {
                    unreadCount++;
                }
            }

            if (latestMessage == null)
            {
                return null;
            }

            var mailGroup = new MailGroupData
            {
                LatestMessage = latestMessage.ToMessageData(),
                HasUnreadMessage = unreadCount > 0
            };
            return mailGroup;
        }


        /// <summary>
        /// Each group's LatestMessage is the first message met for its hash, which is only the
        /// newest if messageObjects is sorted by date descending. At most limit groups are created.
        /// </summary>
        internal static IEnumerable<MailGroupData> CreateMailGroupDataList(IEnumerable<MessageObject> messageObjects, int limit, int? performanceThresholdMailNum)
        {
            var latestMailDictionary = new Dictionary<string, MailGroupData>();

            int performanceThreshold = performanceThresholdMailNum ?? PerformanceThresholdMailNum;
            
            // The input is materialized once, so the count and the scans below do not re-run the
            // query.
            var sortedMessageObjects = messageObjects.ToList(); // read once
            
            // With the default threshold, 6000 messages take this path. Unread state comes from a
            // set built over all messages, so each group's flag is exact even though the scan
            // stops once limit groups exist.
            if (sortedMessageObjects.Count() > performanceThreshold)
            {
                // in this case,
                // sort is done easily by simple order process

                var unreadGroupInHash = new HashSet<string>(sortedMessageObjects
                    .Where(arg => !arg.Read)
                    .Select(arg => arg.AddressHash).Distinct());

                foreach (var obj in sortedMessageObjects)
                {
                    if (!latestMailDictionary.ContainsKey(obj.AddressHash))
                    {
                        var mailGroup = new MailGroupData
                        {
                            LatestMessage = obj.ToMessageData(),
                            HasUnreadMessage = unreadGroupInHash.Contains(obj.AddressHash)
                        };
                        latestMailDictionary.Add(obj.AddressHash, mailGroup);

                        // The loop stops only when the count equals limit exactly, so a limit
                        // below 1 never stops it.
                        if (latestMailDictionary.Count() == limit)
                        {
                            break;
                        }
                    }
                }
            }
            else
            {
                // Once limit groups exist, new hashes are skipped, but later messages of existing
                // groups are still checked for unread. For example, with limit 1 and messages A,
                // B, A(unread), group A is created, B is skipped and the third message marks A
                // unread.
                foreach (var obj in sortedMessageObjects)
                {
                    // if already added, set "latest" of the group
                    if (!latestMailDictionary.TryGetValue(obj.AddressHash, out var mailGroup))
                    {
                        // not added yet
                        if (latestMailDictionary.Count() == limit)
                        {
                            // if limit, do not add new group
                            continue;
                        }

                        mailGroup = new MailGroupData()
                        {
                            LatestMessage = obj.ToMessageData(),
                            HasUnreadMessage = false
                        };
                        latestMailDictionary.Add(obj.AddressHash, mailGroup);
                    }

                    if (!mailGroup.HasUnreadMessage && !obj.Read)
                    {
                        // set unread flag
                        mailGroup.HasUnreadMessage = true;
                        // The scan can end early only when the groups are full and every one is
                        // already unread, since no later message can change anything.
                        if (latestMailDictionary.Count() == limit)
                        {
                            if (latestMailDictionary.Values.All(arg => arg.HasUnreadMessage))
                            {
                                // if collection is full and all group will be unread, exit loop
                                break;
                            }
                        }
                    }
                }
            }
            
            // Groups are returned newest latest message first, whichever path built them.
            return latestMailDictionary.Values.OrderByDescending(arg => arg.LatestMessage.Date);

        }
    }

    internal class GetMailGroupInFolderTask
    {
        private long _folderId { get; }

        private int _num { get; }

        private int? _performanceThresholdMailNum { get; }

        private long _olderTo { get; }

        /// <summary>
        /// インスタンスを初期化する
        /// </summary>
        /// <param name="folderId">取得するメールグループがあるフォルダID</param>
        /// <param name="num">条件を満たす新しい方から取得する件数</param>
        /// <param name="performanceThresholdMailNum">メール取得の件数がこの件数を超えたらパフォーマンスが下がるので簡易処理を使う、nullの時はデフォルト値</param>
        /// <param name="olderTo">この時刻より前のメールが一致する場合取得しない</param>
        internal GetMailGroupInFolderTask(long folderId, int num, int? performanceThresholdMailNum = null, long olderTo = 0)
        {
            _folderId = folderId;
            _num = num;
            _performanceThresholdMailNum = performanceThresholdMailNum;
            _olderTo = olderTo;
        }

        internal IObservable<MailGroupData> ExecuteRx() =>
            Observable.Defer(() =>
            {
                using (var realm = new DefaultRealmFactory().GetInstance())
                {
                    var folderObj = realm.Find<FolderObject>(_folderId);
                    if (folderObj == null)
                    {
                        return new List<MailGroupData>().ToObservable();
                    }

                    // Realm is opened on subscription, messages dated before _olderTo are
                    // excluded, and ToList finishes all conversion before the realm is disposed. A
                    // missing folder gives an empty sequence.
                    return MailGroupTaskUtil.CreateMailGroupDataList(
                        folderObj.Messages.Where(arg => _olderTo <= arg.Date).OrderByDescending(arg => arg.Date), _num, _performanceThresholdMailNum)
                        .ToList()
                        .ToObservable();
                }
            });
    }
}
