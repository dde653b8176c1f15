/*
 * Supplies protocol tasks for accounts of the ARCHIVED protocol type. Each IProtocolTaskLists
 * method ignores its folders, message ids, periods, params and priority. It returns an
 * ArchivedProtocolTask that carries only the account, the trigger and the SessionType matching the
 * request. Running such a task raises a session start and then an OK session result, so callers
 * see an immediate success without any server work.
 */
#region using Directives
using BelriVo.Core.DataStore;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
#endregion

namespace BelriVo.Core.Protocol
{
    public class ArchivedTasks : IProtocolTaskLists
    {
        /// <summary>
        /// Uses RECEIVE_NEW_MESSAGE, the same session type as ReceiveNewMessage, so listeners can't
        /// tell the two requests apart by session type alone.
        /// </summary>
        public ProtocolTask AutoReceive(IAccount account, AutoReceiveParams param, TriggerType trigger)
        {
            return new ArchivedProtocolTask(account, SessionType.RECEIVE_NEW_MESSAGE, trigger);
        }

        public ProtocolTask ClientToServer(IAccount account, TriggerType trigger)
        {
            return new ArchivedProtocolTask(account, SessionType.CLIENT_TO_SERVER, trigger);
        }

        public ProtocolTask FetchAllParts(IAccount account, IFolder folder, TriggerType trigger)
        {
            return new ArchivedProtocolTask(account, SessionType.FETCH_ALL_PARTS, trigger);
        }

        public ProtocolTask FetchBodyStructure(IAccount account, ReceiveBodyStructureParams param, TriggerType trigger, ProtocolTaskPriority? priority)
        {
            return new ArchivedProtocolTask(account, SessionType.FETCH_BODY_STRUCTURE, trigger);
        }

        public ProtocolTask GetMessageBody(IAccount account, IFolder folder, long messageId, TriggerType trigger, ProtocolTaskPriority? priority)
        {
            return new ArchivedProtocolTask(account, SessionType.RECEIVE_BODY, trigger);
        }

        public ProtocolTask ReceiveAttachment(IAccount account, ReceiveAttachmentParams param, TriggerType trigger, ProtocolTaskPriority? priority)
        {
            return new ArchivedProtocolTask(account, SessionType.RECEIVE_ATTACHMENT, trigger);
        }

        public ProtocolTask ReceiveNewMessage(IAccount account, IList<IFolder> folders, TriggerType trigger)
        {
            return new ArchivedProtocolTask(account, SessionType.RECEIVE_NEW_MESSAGE, trigger);
        }

        public ProtocolTask ReceiveOldMessage(IAccount account, IList<IFolder> folders, DateTime periodStartRequest
            , DateTime periodEndRequest, TriggerType trigger)
        {
            return new ArchivedProtocolTask(account, SessionType.RECEIVE_OLD_MESSAGE, trigger);
        }

        public ProtocolTask ReportJunkMessages(IAccount account, long[] messageIds, TriggerType trigger)
        {
            return new ArchivedProtocolTask(account, SessionType.REPORT_JUNK_MESSAGE, trigger);
        }

        public ProtocolTask SendMessage(IAccount account, long messageId, TriggerType trigger, ProtocolTaskPriority? priority)
        {
            return new ArchivedProtocolTask(account, SessionType.SEND_MESSAGE, trigger);
        }

        public ProtocolTask ServerToClient(IAccount account, IList<IFolder> folders, TriggerType trigger)
        {
            return new ArchivedProtocolTask(account, SessionType.SERVER_TO_CLIENT, trigger);
        }

        public ProtocolTask SyncFolder(IAccount account, TriggerType trigger)
        {
            return new ArchivedProtocolTask(account, SessionType.SYNC_FOLDERS, trigger);
        }

        #region Inner classes
        internal class ArchivedProtocolTask : ProtocolTask
        {
            /// <summary>
            /// Passes false and null for the base constructor's extra arguments. Throws
            /// ArgumentException when the account's ProtocolType is anything other than ARCHIVED,
            /// so these tasks can't be built for accounts of any other protocol type.
            /// </summary>
            internal ArchivedProtocolTask(IAccount account, SessionType sessionType, TriggerType trigger) : base(account, sessionType, trigger, false, null)
            {
                if (account.ProtocolType != ProtocolType.ARCHIVED)
                {
                    throw new ArgumentException();
                }
            }

            /// <summary>
            /// Runs on the thread pool via Task.Run and completes once both notifications return.
            /// The start notification always comes before the result, and the result is a new
            /// SessionResult whose only field assigned here is ErrorCodes.
            /// </summary>
            public override Task ExecuteAsyncImpl()
            {
                return Task.Run(() =>
                {
                    this.Notification.OnSessionStart(this.Account, this.SessionType, Trigger);

                    SessionResult result = new SessionResult();
                    // OK is the only outcome this body reports. An exception could come only from
                    // a notification handler, and it would fault the returned Task rather than
                    // throw to the caller.
                    result.ErrorCodes = ProtocolErrorCodes.OK;
                    this.Notification.OnSessionResult(this.Account, this.SessionType, result, Trigger);
                });
            }
        }
        #endregion
    }
}
