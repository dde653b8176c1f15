/*
 * Puts IProtocolTaskManager in front of a ProtocolTaskManager that is built on first use. Every
 * member passes its call straight to that single instance, so the first call of any kind,
 * including reading Notification, creates it from the resolver given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BelriVo.Core.Protocol
{
    public class ProtocolTaskManagerWrapper : IProtocolTaskManager
    {
        /// <summary>
        /// Lazy's default mode is ExecutionAndPublication, so even concurrent first callers get one
        /// ProtocolTaskManager, built once.
        /// </summary>
        private readonly Lazy<ProtocolTaskManager> _instance;
        public ProtocolTaskManager Instance => _instance.Value;

        public ProtocolTaskManagerWrapper(IProtocolTaskListsResolver resolver)
        {
            // The resolver is captured here but not used until the first access to Instance.
            _instance = new Lazy<ProtocolTaskManager>(() => new ProtocolTaskManager(resolver));
        }

        public CompositeProtocolNotification Notification => Instance.Notification;

        public IProtocolTaskLists GetOperations(IAccount account)
        {
            return Instance.GetOperations(account);
        }

        public void Dispatch(IAccount account, ProtocolTask task)
        {
            Instance.Dispatch(account, task);
        }

        public void CancelAndFreeze(IAccount account)
        {
            Instance.CancelAndFreeze(account);
        }

        public void CancelSession(IAccount account, SessionType type)
        {
            Instance.CancelSession(account, type);
        }

        public Task WaitWhileExecutingAsync(IAccount account)
        {
            return Instance.WaitWhileExecutingAsync(account);
        }

        public bool IsSendMessageTaskInQueueOrExecuting(IEnumerable<long> messageIds)
        {
            return Instance.IsSendMessageTaskInQueueOrExecuting(messageIds);
        }
    }
}
