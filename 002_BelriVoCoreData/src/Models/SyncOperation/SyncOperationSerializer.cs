/*
 * Converts a sync operation's type, message tags and string arguments to one delimited string and
 * back. Serialize writes the type code, the tag count, each message id and uid, the argument
 * count, every argument length, and then the arguments joined with no separators. The string
 * constructor runs Desirialize, which reads the same layout and cuts the arguments out by the
 * recorded lengths, so arguments may contain the delimiter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BelriVo.Core.Data.Models.SyncOperation
{
    public class SyncOperationSerializer
    {
        public SyncType Type { get; private set; }

        public MessageTag[] Tags { get; private set; }

        public string[] Args { get; private set; }

        /// <summary>
        /// The space character, which separates every token before the joined arguments.
        /// </summary>
        private static readonly char Delimiter = (char)0x20;

        public SyncOperationSerializer(SyncType type, MessageTag[] tags, string[] args)
        {
            Type     = type;
            Tags     = tags;
            Args     = args;
        }

        public SyncOperationSerializer(string operation)
        {
            Desirialize(operation);
        }

        /// <summary>
        /// Example: type code T, one tag (5, "17") and Args 3, Inbox, 2, True give "T 1 5 17 4 1 5
        /// 1 4 3Inbox2True". Args must not be null.
        /// </summary>
        public string Serialize()
        {
            var builder = new StringBuilder();

            builder.Append(SyncTypeUtil.FromSyncType(Type));
            builder.Append(Delimiter);

            builder.Append(Tags.Count());
            builder.Append(Delimiter);
            foreach (var tag in Tags)
            {
                builder.Append(tag.MessageId);
                builder.Append(Delimiter);
                builder.Append(tag.Uid);
                builder.Append(Delimiter);
            }

            builder.Append(Args.Count());
            builder.Append(Delimiter);
            foreach (var arg in Args)
            {
                builder.Append(arg.Length);
                builder.Append(Delimiter);
            }
            foreach (var arg in Args)
            {
                builder.Append(arg);
            }

            return builder.ToString();
        }

        private void Desirialize(string operation)
        {
            // Splitting also breaks apart any argument that contains a space; the loop further
            // down joins those pieces again.
            var tokens = operation.Split(Delimiter);

            int index = 0;
            int type;
            if (!int.TryParse(tokens[index++], out type))
            {
                throw new ArgumentException();
            }

            int tagCnt;
            if (!int.TryParse(tokens[index++], out tagCnt))
            {
                throw new ArgumentException();
            }

            var tags = new List<MessageTag>();
            for (int idx = 0; idx < tagCnt; ++idx)
            {
                long messageId;
                if (!long.TryParse(tokens[index++], out messageId))
                {
                    throw new ArgumentException();
                }

                tags.Add(new MessageTag(messageId, tokens[index++]));
            }

            int argCnt;
            if (!int.TryParse(tokens[index++], out argCnt))
            {
                throw new ArgumentException();
            }
            var argLengths = new List<int>();
            for (int idx = 0; idx < argCnt; ++idx)
            {
                int argLength;
                if (!int.TryParse(tokens[index++], out argLength))
                {
                    throw new ArgumentException();
                }

                argLengths.Add(argLength);
            }
            var builder = new StringBuilder();
            // Each remaining token is rejoined with a trailing delimiter, which restores spaces
            // inside arguments. For example, "My Box" splits into My and Box and comes back as "My
            // Box ", whose first six characters are the argument.
            for (int idx = index; idx < tokens.Count(); ++idx)
            {
                builder.Append(tokens[idx]);
                builder.Append(Delimiter);
            }
            var concatinatedArg = builder.ToString();
            var args = new List<string>();
            var offset = 0;
            // Arguments are cut in order by their recorded lengths, so the delimiter left after
            // the last one is ignored; a length that runs past the text throws
            // ArgumentOutOfRangeException.
            for (int idx = 0; idx < argCnt; ++idx)
            {
                var length = argLengths[idx];
                var arg    = concatinatedArg.Substring(offset, length);
                offset += length;
                args.Add(arg);
            }

            // The properties are set only after all tokens have parsed, and ToSyncType throws for
            // a type code outside 0 to 6.
            Type = SyncTypeUtil.ToSyncType(type);
            Tags = tags.ToArray();
            Args = args.ToArray();
        }
    }
}
