/*
 * Holds the data every queued sync operation shares: account, stored id, operation type, the
 * message tags it acts on, and string arguments whose layout each subclass defines. Subclasses set
 * Type, Tags and Args through the protected setters. The helpers turn the tags into id lists or
 * numeric uid pairs.
 */
using System.Collections.Generic;
using System.Linq;

namespace BelriVo.Core.Data.Models.SyncOperation
{
    public class BaseOperation : ISyncOperation
    {
        public SyncType Type { get; protected set; }

        public MessageTag[] Tags { get; protected set; }

        public string[] Args { get; protected set; }

        public int AccountId { get; }

        public long Id { get; }

        /// <summary>
        /// With this constructor Id stays 0 and Args stays null, so subclasses that call it assign
        /// Args themselves.
        /// </summary>
        public BaseOperation(int accountId, SyncType type, MessageTag[] tags)
        {
            AccountId = accountId;
            Type      = type;
            Tags      = tags;
        }

        public BaseOperation(int accountId, long id, SyncType type, MessageTag[] tags, string[] args) : this(accountId, type, tags)
        {
            Id   = id;
            Args = args;
        }

        /// <summary>
        /// Tags whose Uid text does not parse as a long are left out of the result.
        /// </summary>
        public IList<LongUidData> GetUintUids()
        {
            var res = new List<LongUidData>();
            foreach (var tag in Tags)
            {
                long uid;
                if (long.TryParse(tag.Uid, out uid))
                {
                    res.Add(new LongUidData { MessageId = tag.MessageId, Uid = (uint)uid });
                }
            }
            return res;
        }

        public IList<long> GetMessageIds()
        {
            return Tags.Select(tag => tag.MessageId).ToList();
        }

        /// <summary>
        /// Duplicate uid strings collapse into a single entry.
        /// </summary>
        public HashSet<string> GetUids()
        {
            var res = new HashSet<string>();
            foreach (var tag in Tags)
            {
                res.Add(tag.Uid);
            }
            return res;
        }
    }
}
