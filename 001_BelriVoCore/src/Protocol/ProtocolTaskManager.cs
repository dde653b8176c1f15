/*
 * Runs protocol tasks one at a time per account, in priority order, on a background loop. Dispatch
 * puts a task into the account's queue for its priority and starts ExecuteAsync when no loop is
 * running. The loop peeks the highest-priority head, runs it through the executor, then dequeues
 * it unless it was interrupted. All per-account state lives in _protocolTasks and is touched only
 * under _lock. The cancel methods mark tasks cancelled and keep the loop going so the wait event
 * gets set, and each static helper resolves the manager, builds a task from the account's task
 * list and dispatches it.
 */
using BelriVo.Core.Logging;
using BelriVo.Core.Notification;
using BelriVo.Core.Utility;
using BelriVo.Core.Dependency;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BelriVo.Core.DataStore;
using Unity;

namespace BelriVo.Core.Protocol
{
    /// <summary>
    /// プロトコルタスクマネージャクラス
    /// </summary>
    public class ProtocolTaskManager : IProtocolTaskManager
    {
        private const string TAG = nameof(ProtocolTaskManager);

        /// <summary>
        /// プロトコルタスクに対応したリストを解決するリゾルバ
        /// </summary>
        internal readonly IProtocolTaskListsResolver ProtocolTaskListsResolver;

        /// <summary>
        /// Resolved from the container in the constructor. ExecuteAsync awaits the first item of
        /// the tuple it returns for each task.
        /// </summary>
        private IProtocolTaskExecutor _protocolTaskExecutor;

        /// <summary>
        /// Keyed by AccountId. Dispatch, CancelAndFreeze or CancelSession create an entry on first
        /// use, and nothing here removes one. The private helpers index it directly and throw if
        /// the entry is missing.
        /// </summary>
        private Dictionary<int, ProtocolTaskManager.TaskQueueHolder> _protocolTasks { get; } = new Dictionary<int, ProtocolTaskManager.TaskQueueHolder>();

        /// <summary>
        /// Guards _protocolTasks and every holder inside it. Monitor locks are reentrant, so the
        /// private helpers can take it again while Dispatch or a cancel method already holds it.
        /// </summary>
        private object _lock { get; } = new object();

        /// <summary>
        /// EnQueue hands this to each task's PrepareNotification, and the static Subscribe and
        /// Unsubscribe add and remove listeners here.
        /// </summary>
        public CompositeProtocolNotification Notification { get; } = new CompositeProtocolNotification();

        public ProtocolErrorNotification ProtocolErrorNotification { get; } = new ProtocolErrorNotification();

        public ProtocolTaskManager(IProtocolTaskListsResolver protocolTaskListsResolver)
        {
            this.ProtocolTaskListsResolver = protocolTaskListsResolver;
            this._protocolTaskExecutor = DependencyManager.Instance.Container.Resolve<IProtocolTaskExecutor>();
        }

        /// <summary>
        /// Every static helper goes through this, so they act on whatever IProtocolTaskManager the
        /// container returns.
        /// </summary>
        internal static IProtocolTaskManager GetInstance()
        {
            return DependencyManager.Instance.Container.Resolve<IProtocolTaskManager>();
        }

        /// <summary>
        /// The caller must hold _lock, and the account entry must already exist; Dispatch creates
        /// it first.
        /// </summary>
        private void EnQueue(IAccount account, ProtocolTask task)
        {
            lock (_lock)
            {
                var taskHolder = _protocolTasks[account.AccountId];

                var priority = task.GetTaskPriority();

                task.PrepareNotification(Notification, ProtocolErrorNotification);

                // Looks for a running task that is interruptible and cancellable and whose
                // priority is a lower enum value than the new task's. Only one loop runs per
                // account, so at most one holder has a RunningTask. Example: a task running at
                // value 1 is cancelled when one at value 2 arrives, while a new task at value 1 or
                // 0 leaves it running.
                var runningTaskHolder = taskHolder.PrioritizedHolders.Values
                    .FirstOrDefault(h => (h.RunningTask?.Interruptible ?? false)
                                         && (h.RunningTask?.Cancellable ?? false)
                                         && h.Priority < priority
                    );

                // The task is cancelled with interrupt: true. SetRunningTaskFinished keeps a task
                // at the head of its queue while its Interrupted flag is set, so PeekTask can
                // return it again after the higher-priority work.
                runningTaskHolder?.RunningTask.Cancel(interrupt: true);

                // This lookup cannot miss for a defined priority, because TaskQueueHolder creates
                // a queue for every enum value.
                taskHolder.PrioritizedHolders[priority].TaskQueue.Enqueue(task);
            }
        }

        /// <summary>
        /// Returns the holder whose head task should run next, or null when every queue of the
        /// account is empty.
        /// </summary>
        private ProtocolTaskManager.PrioritizedTaskQueueHolder PeekTask(IAccount account)
        {
            lock (_lock)
            {
                var taskHolder = _protocolTasks[account.AccountId];

                // Enum.GetValues returns values sorted by their underlying value, so Reverse tries
                // the largest first. A larger value is therefore served first, which matches the
                // comparison in EnQueue.
                foreach (var priority in Enum.GetValues(typeof(ProtocolTaskPriority)).Cast<ProtocolTaskPriority>().Reverse())
                {
                    var holder = taskHolder.PrioritizedHolders[priority];
                    if (holder.TaskQueue.Count <= 0)
                        continue;

                    // The task is peeked, not dequeued, so it stays in the queue while it runs.
                    // The send-task scan and the cancel loops still see it, and an interrupted
                    // task keeps its place.
                    var task = holder.TaskQueue.Peek();
                    task.Running = true;
                    holder.RunningTask = task;
                    return holder;
                }

                // The loop is marked finished in the same locked section as the emptiness check. A
                // racing Dispatch then either enqueues before the check and is picked up, or comes
                // after it, sees no loop and starts a new one.
                SetAsyncFinished(account);

                return null;
            }
        }

        private bool IsAsyncExecuting(IAccount account)
        {
            lock (_lock)
            {
                return _protocolTasks[account.AccountId].IsAsyncExecuting;
            }
        }

        /// <summary>
        /// The reset makes WaitWhileExecutingAsync callers block until PeekTask finds nothing left
        /// and calls SetAsyncFinished.
        /// </summary>
        private void SetAsyncExecuting(IAccount account)
        {
            lock (_lock)
            {
                var taskHolder = _protocolTasks[account.AccountId];
                taskHolder.IsAsyncExecuting = true;
                taskHolder.WaitAsyncExecutingEvent.Reset();
            }
        }

        private void SetAsyncFinished(IAccount account)
        {
            lock (_lock)
            {
                var taskHolder = _protocolTasks[account.AccountId];
                taskHolder.IsAsyncExecuting = false;
                taskHolder.WaitAsyncExecutingEvent.Set();
            }
        }

        private void SetRunningTaskFinished(ProtocolTaskManager.PrioritizedTaskQueueHolder runningTaskHolder)
        {
            lock (_lock)
            {
                // A finished or failed task is removed and disposed, and an interrupted one stays
                // to run again. Dequeue removes exactly the peeked task, because new tasks only
                // join the tail.
                if (!runningTaskHolder.RunningTask.Interrupted)
                {
                    runningTaskHolder.TaskQueue.Dequeue().Dispose();
                }

                runningTaskHolder.RunningTask.Running = false;
                runningTaskHolder.RunningTask = null;
            }
        }

        /// <summary>
        /// A null account or task is ignored. The static helpers pass through whatever the task
        /// list returns, null included.
        /// </summary>
        public void Dispatch(IAccount account, ProtocolTask task)
        {
            if (account == null || task == null)
            {
                return;
            }

            lock (_lock)
            {
                if (!_protocolTasks.TryGetValue(account.AccountId, out var taskHolder))
                {
                    taskHolder = new ProtocolTaskManager.TaskQueueHolder();
                    _protocolTasks[account.AccountId] = taskHolder;
                }

                // A frozen account drops new tasks silently, and nothing in this class sets Frozen
                // back to false.
                if (taskHolder.Frozen)
                {
                    return;
                }

                EnQueue(account, task);

                // This runs while the lock is still held, so the check and set of IsAsyncExecuting
                // cannot interleave with another Dispatch and start a second loop for the account.
                StartExecTasks(account);
            }
        }

        /// <summary>
        /// Every caller holds _lock. The loop started here ends by itself once PeekTask returns
        /// null.
        /// </summary>
        private void StartExecTasks(IAccount account)
        {
            if (!IsAsyncExecuting(account))
            {
                SetAsyncExecuting(account);
                Task.Run(() => ExecuteAsync(account));
            }
        }

        /// <summary>
        /// Runs on the thread pool until every queue of the account is empty, one task at a time.
        /// </summary>
        private async Task ExecuteAsync(IAccount account)
        {
            ProtocolTaskManager.PrioritizedTaskQueueHolder runningTaskHolder;
            while ((runningTaskHolder = PeekTask(account)) != null)
            {
                new CustomStopwatch(TAG, runningTaskHolder.RunningTask.GetType().FullName + ".ExecuteAsync()");

                try
                {
                    await _protocolTaskExecutor.ExecuteAsync(runningTaskHolder.RunningTask).Item1;
                }
                catch (Exception e)
                {
                    // Errors are logged and not rethrown, so one failing task does not stop the
                    // loop from reaching the next.
                    Logging.Logging.Error(TAG, $"ExecuteAsync: accountId={account.AccountId}", e);
                }
                finally
                {
                    // This always runs, so a task that threw is still dequeued and disposed unless
                    // its Interrupted flag is set.
                    SetRunningTaskFinished(runningTaskHolder);
                }
            }
        }

        public void CancelAndFreeze(IAccount account)
        {
            if (account == null)
            {
                return;
            }

            lock (_lock)
            {
                if (!_protocolTasks.TryGetValue(account.AccountId, out var taskHolder))
                {
                    // An entry is created even for an unknown account, so WaitWhileExecutingAsync
                    // has an event that this call's loop will set.
                    taskHolder = new ProtocolTaskManager.TaskQueueHolder();
                    _protocolTasks[account.AccountId] = taskHolder;
                }

                taskHolder.Frozen = true;

                // The running task is cancelled without interrupt. Once it returns,
                // SetRunningTaskFinished removes it unless Interrupted is already set.
                taskHolder.PrioritizedHolders.Values.Select(h => h.RunningTask).FirstOrDefault(t => t != null)?.Cancel(interrupt: false);

                foreach (var holder in taskHolder.PrioritizedHolders.Values)
                {
                    // Queued tasks are only marked cancelled and stay in place. The loop still
                    // peeks each one, passes it to the executor and dequeues it.
                    foreach (var task in holder.TaskQueue)
                    {
                        task.Cancel(interrupt: false);
                    }
                }

                // This keeps a loop running even when nothing is queued. A new entry's event
                // starts unset, and only PeekTask finding empty queues sets it, so a waiter would
                // otherwise never be released.
                StartExecTasks(account);
            }
        }

        /// <summary>
        /// Works like CancelAndFreeze but only on tasks whose SessionType matches. The account is
        /// not frozen, so tasks dispatched later still run.
        /// </summary>
        public void CancelSession(IAccount account, SessionType type)
        {
            if (account == null)
            {
                return;
            }

            lock (_lock)
            {
                if (!_protocolTasks.TryGetValue(account.AccountId, out var taskHolder))
                {
                    taskHolder = new ProtocolTaskManager.TaskQueueHolder();
                    _protocolTasks[account.AccountId] = taskHolder;
                }

                var target = taskHolder.PrioritizedHolders.Values.Select(h => h.RunningTask).FirstOrDefault(t => t != null);
                if (target?.SessionType == type)
                {
                    target?.Cancel(interrupt: false);
                }

                foreach (var holder in taskHolder.PrioritizedHolders.Values)
                {
                    foreach (var task in holder.TaskQueue)
                    {
                        if (task.SessionType == type)
                        {
                            task.Cancel(interrupt: false);
                        }
                    }
                }

                // A loop is started for the same reason as in CancelAndFreeze: it lets the wait
                // event be set even when no matching task was queued.
                StartExecTasks(account);
            }
        }

        public static Task CancelAndFreezeAsync(IAccount account)
        {
            var mgr = GetInstance();

            mgr.CancelAndFreeze(account);

            return mgr.WaitWhileExecutingAsync(account);
        }

        /// <summary>
        /// Tasks of other session types, and ones dispatched after this call, keep the loop
        /// running, so the returned wait can outlast the cancelled session.
        /// </summary>
        public static Task CancelSessionAsync(IAccount account, SessionType type)
        {
            var mgr = GetInstance();

            mgr.CancelSession(account, type);

            return mgr.WaitWhileExecutingAsync(account);
        }

        public Task WaitWhileExecutingAsync(IAccount account)
        {
            // The wait happens on a pool thread, so the caller's thread is never blocked by it.
            return Task.Run(() =>
            {
                if (account == null)
                {
                    return;
                }

                ManualResetEventSlim waitEvent;
                // Only the event is fetched under the lock. Waiting inside the lock would keep
                // PeekTask from taking it to set the event, and the wait would never end.
                lock (_lock)
                {
                    // An account that never had an entry has no loop, so the wait completes at
                    // once.
                    if (!_protocolTasks.TryGetValue(account.AccountId, out var taskHolder))
                    {
                        return;
                    }

                    waitEvent = taskHolder.WaitAsyncExecutingEvent;
                }

                waitEvent.Wait();
            });
        }

        public bool IsSendMessageTaskInQueueOrExecuting(IEnumerable<long> messageIds)
        {
            lock (_lock)
            {
                // Scans every account and every priority queue. A running task is still at the
                // head of its queue, so executing sends are covered by the same scan.
                return _protocolTasks.Values.Any(holder =>
                    holder.PrioritizedHolders.Values.Any(prioritizedHolder =>
                        prioritizedHolder.TaskQueue.Any(task =>
                            task is ISendMessageProtocolTask sendTask && messageIds.Contains(sendTask.MessageId))));
            }
        }

        public IProtocolTaskLists GetOperations(IAccount account)
        {
            return ProtocolTaskListsResolver.GetOperations(account);
        }

        public static void ReceiveNewMessage(
                IAccount account,
                IList<IFolder> folders,
                IProtocolNotification notification = null,
                TriggerType trigger = TriggerType.UserOperation)
        {
            // The receive, server-to-client and folder sync helpers first dispatch a
            // ClientToServer task for the same account, so it is queued before the requested task.
            // The caller's notification is subscribed only to the requested task.
            ClientToServer(account, notification: null, trigger: trigger);

            var mgr = GetInstance();

            // GetOperations throws NotSupportedException for protocol types the resolver does not
            // handle. A null task from the list is dropped later by Dispatch.
            var task = mgr.GetOperations(account).ReceiveNewMessage(account, folders, trigger: trigger);

            if (notification != null)
            {
                task?.Subscribe(notification);
            }

            mgr.Dispatch(account, task);
        }

        public static void ReceiveOldMessage(
                IAccount account,
                IList<IFolder> folders,
                DateTime periodStartRequest,
                DateTime periodEndRequest,
                IProtocolNotification notification = null,
                TriggerType trigger = TriggerType.UserOperation)
        {
            ClientToServer(account, notification: null, trigger: trigger);

            var mgr = GetInstance();

            var task = mgr.GetOperations(account).ReceiveOldMessage(account, folders, periodStartRequest, periodEndRequest, trigger: trigger);

            if (notification != null)
            {
                task?.Subscribe(notification);
            }

            mgr.Dispatch(account, task);
        }

        public static void ServerToClient(
                IAccount account,
                IList<IFolder> folders,
                IProtocolNotification notification = null,
                TriggerType trigger = TriggerType.UserOperation)
        {
            ClientToServer(account, notification: null, trigger: trigger);

            var mgr = GetInstance();

            var task = mgr.GetOperations(account).ServerToClient(account, folders, trigger: trigger);

            if (notification != null)
            {
                task?.Subscribe(notification);
            }

            mgr.Dispatch(account, task);
        }

        public static void SyncFolder(
                IAccount account,
                IProtocolNotification notification = null,
                TriggerType trigger = TriggerType.UserOperation)
        {
            ClientToServer(account, notification: null, trigger: trigger);

            var mgr = GetInstance();

            var task = mgr.GetOperations(account).SyncFolder(account, trigger);

            if (notification != null)
            {
                task?.Subscribe(notification);
            }

            mgr.Dispatch(account, task);
        }

        public static void AutoReceive(
                IAccount account,
                AutoReceiveParams param,
                IProtocolNotification notification = null,
                TriggerType trigger = TriggerType.UserOperation)
        {
            // Unlike the receive helpers, this dispatches no ClientToServer task first. The same
            // holds for the attachment, body, body structure, send and junk report helpers below.
            var mgr = GetInstance();

            var task = mgr.GetOperations(account).AutoReceive(account, param, trigger: trigger);

            if (notification != null)
            {
                task?.Subscribe(notification);
            }

            mgr.Dispatch(account, task);
        }

        public static void ReceiveAttachment(
                IAccount account,
                ReceiveAttachmentParams param,
                IProtocolNotification notification = null,
                TriggerType trigger = TriggerType.UserOperation,
                ProtocolTaskPriority? priority = null)
        {
            var mgr = GetInstance();

            // The optional priority is passed to the task list unchanged, null included.
            var task = mgr.GetOperations(account).ReceiveAttachment(account, param, trigger: trigger, priority: priority);

            if (notification != null)
            {
                task?.Subscribe(notification);
            }

            mgr.Dispatch(account, task);
        }

        public static void GetMessageBody(
                IAccount account,
                IFolder folder, long messageId,
                IProtocolNotification notification = null,
                TriggerType trigger = TriggerType.UserOperation,
                ProtocolTaskPriority? priority = null)
        {
            var mgr = GetInstance();

            var task = mgr.GetOperations(account).GetMessageBody(account, folder, messageId, trigger: trigger, priority: priority);

            if (notification != null)
            {
                task?.Subscribe(notification);
            }

            mgr.Dispatch(account, task);
        }

        public static void FetchBodyStructure(
                IAccount account,
                ReceiveBodyStructureParams param,
                IProtocolNotification notification = null,
                TriggerType trigger = TriggerType.UserOperation,
                ProtocolTaskPriority? priority = null)
        {
            var mgr = GetInstance();

            var task = mgr.GetOperations(account).FetchBodyStructure(account, param, trigger: trigger, priority: priority);

            if (notification != null)
            {
                task?.Subscribe(notification);
            }

            mgr.Dispatch(account, task);
        }

        public static void FetchAllParts(
                IAccount account,
                IFolder folder,
                TriggerType trigger = TriggerType.UserOperation)
        {
            var mgr = GetInstance();

            // This task is dispatched without any notification subscription.
            mgr.Dispatch(account, mgr.GetOperations(account).FetchAllParts(account, folder, trigger: trigger));
        }

        public static void ClientToServer(
                IAccount account,
                IProtocolNotification notification = null,
                TriggerType trigger = TriggerType.UserOperation)
        {
            var mgr = GetInstance();

            var task = mgr.GetOperations(account).ClientToServer(account, trigger: trigger);

            if (notification != null)
            {
                task?.Subscribe(notification);
            }

            mgr.Dispatch(account, task);
        }

        public static void SendMessage(
                IAccount account,
                long messageId,
                IProtocolNotification notification = null,
                TriggerType trigger = TriggerType.UserOperation,
                ProtocolTaskPriority priority = ProtocolTaskPriority.Immediate)
        {
            // Sending defaults to ProtocolTaskPriority.Immediate. When it is enqueued, a running
            // interruptible and cancellable task of a lower enum value is cancelled.
            var mgr = GetInstance();

            var task = mgr.GetOperations(account).SendMessage(account, messageId, trigger: trigger, priority: priority);

            if (notification != null)
            {
                task?.Subscribe(notification);
            }

            mgr.Dispatch(account, task);
        }

        public static void ReportJunkMessages(
                IAccount account,
                long[] messageIds,
                IProtocolNotification notification = null,
                TriggerType trigger = TriggerType.UserOperation
            )
        {
            var mgr = GetInstance();

            var task = mgr.GetOperations(account).ReportJunkMessages(account, messageIds, trigger: trigger);

            if (notification != null)
            {
                task?.Subscribe(notification);
            }

            mgr.Dispatch(account, task);
        }

        public static bool IsSendMessageInProgress(IEnumerable<long> messageIds) =>
            GetInstance().IsSendMessageTaskInQueueOrExecuting(messageIds);

        public static void Subscribe(IProtocolNotification notification)
        {
            // Listeners added here are on the Notification object that EnQueue passes to every
            // task's PrepareNotification.
            GetInstance().Notification.Subscribe(notification);
        }

        public static void Unsubscribe(IProtocolNotification notification)
        {
            GetInstance().Notification.Unsubscribe(notification);
        }

        /// <summary>
        /// This is the queue for one priority level. RunningTask, when set, is the task at the head
        /// of TaskQueue.
        /// </summary>
        private class PrioritizedTaskQueueHolder
        {
            public ProtocolTaskPriority Priority { get; }

            public ProtocolTask RunningTask { get; set; }

            public Queue<ProtocolTask> TaskQueue { get; } = new Queue<ProtocolTask>();

            public PrioritizedTaskQueueHolder(ProtocolTaskPriority priority)
            {
                Priority = priority;
            }
        }

        /// <summary>
        /// Holds all state for one account, and it is read and written only under the manager's
        /// _lock.
        /// </summary>
        private class TaskQueueHolder
        {
            public bool IsAsyncExecuting { get; set; }

            public bool Frozen { get; set; }

            public Dictionary<ProtocolTaskPriority, ProtocolTaskManager.PrioritizedTaskQueueHolder> PrioritizedHolders = new Dictionary<ProtocolTaskPriority, ProtocolTaskManager.PrioritizedTaskQueueHolder>();

            /// <summary>
            /// Created unset, so a wait started before any loop has finished blocks until PeekTask
            /// calls SetAsyncFinished.
            /// </summary>
            public ManualResetEventSlim WaitAsyncExecutingEvent { get; } = new ManualResetEventSlim();

            public TaskQueueHolder()
            {
                // One queue is created per enum value, so indexing PrioritizedHolders by any
                // defined priority never misses.
                foreach (var priority in Enum.GetValues(typeof(ProtocolTaskPriority)).Cast<ProtocolTaskPriority>())
                {
                    PrioritizedHolders.Add(priority, new ProtocolTaskManager.PrioritizedTaskQueueHolder(priority));
                }
            }
        }
    }
}
