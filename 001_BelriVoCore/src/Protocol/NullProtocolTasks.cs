/*
 * A do-nothing IProtocolTaskLists in which every factory method ignores its arguments and returns
 * the default value of ProtocolTask. Nothing is checked, so a null account or folder list is
 * accepted. Code given this object receives that default from every request, whether to send,
 * receive, sync or report, and has to handle it.
 */
using System;
using System.Collections.Generic;
using BelriVo.Core.DataStore;

namespace BelriVo.Core.Protocol
{
    public class NullProtocolTasks : IProtocolTaskLists
    {
        /// <summary>
        /// Public, so it can be called directly on a NullProtocolTasks variable. The priority
        /// argument has no effect.
        /// </summary>
        public ProtocolTask SendMessage(IAccount account, long messageId, TriggerType trigger,
            ProtocolTaskPriority? priority)
        {
            return default;
        }

        /// <summary>
        /// AutoReceive through SyncFolder are explicit interface implementations. They can only be
        /// reached through an IProtocolTaskLists reference, not through a NullProtocolTasks
        /// variable.
        /// </summary>
        ProtocolTask IProtocolTaskLists.AutoReceive(IAccount account, AutoReceiveParams param, TriggerType trigger)
        {
            return default;
        }

        ProtocolTask IProtocolTaskLists.ClientToServer(IAccount account, TriggerType trigger)
        {
            return default;
        }

        ProtocolTask IProtocolTaskLists.FetchAllParts(IAccount account, IFolder folder, TriggerType trigger)
        {
            return default;
        }

        ProtocolTask IProtocolTaskLists.GetMessageBody(IAccount account, IFolder folder, long messageId,
            TriggerType trigger, ProtocolTaskPriority? priority)
        {
            return default;
        }

        ProtocolTask IProtocolTaskLists.ReceiveAttachment(IAccount account, ReceiveAttachmentParams param,
            TriggerType trigger, ProtocolTaskPriority? priority)
        {
            return default;
        }

        ProtocolTask IProtocolTaskLists.ReceiveNewMessage(IAccount account, IList<IFolder> folders, TriggerType trigger)
        {
            return default;
        }

        ProtocolTask IProtocolTaskLists.ReceiveOldMessage(IAccount account, IList<IFolder> folders,
            DateTime periodStartRequest, DateTime periodEndRequest, TriggerType trigger)
        {
            return default;
        }


        ProtocolTask IProtocolTaskLists.SyncFolder(IAccount account, TriggerType trigger)
        {
            return default;
        }

        /// <summary>
        /// Public again, like FetchBodyStructure and ServerToClient, so these members can be called
        /// without casting to the interface.
        /// </summary>
        public ProtocolTask ReportJunkMessages(IAccount account, long[] messageIds, TriggerType trigger)
        {
            return default;
        }

        public ProtocolTask FetchBodyStructure(IAccount account, ReceiveBodyStructureParams param, TriggerType trigger,
            ProtocolTaskPriority? priority)
        {
            return default;
        }

        public ProtocolTask ServerToClient(IAccount account, IList<IFolder> folders, TriggerType trigger)
        {
            return default;
        }
    }
}
