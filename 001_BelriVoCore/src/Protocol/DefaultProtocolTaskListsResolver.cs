/*
 * Picks the protocol task list implementation for an account from its ProtocolType. IMAP_SMTP,
 * NULL and ARCHIVED each get a new instance, and every other type throws NotSupportedException.
 */
using System;

namespace BelriVo.Core.Protocol
{
    public class DefaultProtocolTaskListsResolver : IProtocolTaskListsResolver
    {
        public virtual IProtocolTaskLists GetOperations(IAccount account)
        {
            switch (account.ProtocolType)
            {
                case ProtocolType.IMAP_SMTP:
                    // A new task list is built on each call, and nothing is cached between
                    // accounts or calls.
                    return new Imap4Tasks();
                case ProtocolType.NULL:
                    return new NullProtocolTasks();
                case ProtocolType.ARCHIVED:
                    return new ArchivedTasks();
                // These listed types end the same way as default, so callers get an exception for
                // them and never a null task list.
                case ProtocolType.MIMAP:
                case ProtocolType.POP3_SMTP:
                case ProtocolType.EXCHANGE:
                case ProtocolType.MMS:
                case ProtocolType.SMS:
                    throw new NotSupportedException();
                default:
                    throw new NotSupportedException();
            }
        }
    }
}
