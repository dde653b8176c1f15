/*
 * Base class for protocol tasks. It holds the account, session type, trigger, optional priority, a
 * cancellation source and a composite notification that passes events on to its subscribers.
 * Cancel cancels the source, and marks the task as interrupted when asked to while it is running.
 * ExecuteAsync reports an interrupt or a CANCEL result instead of running ExecuteAsyncImpl when
 * the source was already cancelled. Afterwards it replaces a cancelled source so the task can run
 * again. Dispose releases the current source and the notification.
 */
using System;
using System.Reactive.Disposables;
using System.Threading;
using System.Threading.Tasks;

namespace BelriVo.Core.Protocol
{
    public  abstract class ProtocolTask : IDisposable, ICancelInfo
    {
        protected CompositeDisposable _disposable { get; } = new CompositeDisposable();
        /// <summary>
        /// Replaced after a cancelled run. A token read before that keeps its cancelled state, so
        /// each run must read CancellationToken again.
        /// </summary>
        public CancellationTokenSource _tokenSource { get; private set; } = new CancellationTokenSource();
        private CompositeProtocolNotification _notification { get; } = new CompositeProtocolNotification();
        public IAccount Account { get; }
        public IProtocolNotification Notification => _notification;
        public SessionType SessionType { get; }
        public TriggerType Trigger { get; }
        public bool Interruptible { get; }
        /// <summary>
        /// Serialises Cancel with the replacement of the token source. Interrupted uses lock(this),
        /// which is a separate lock.
        /// </summary>
        private readonly object _lock=new object();

        public ProtocolTaskPriority? TaskPriority { get; }

        public bool Interrupted
        {
            get
            {
                lock (this)
                {
                    return _interrupted;
                }
            }
            private set
            {
                lock (this)
                {
                    _interrupted = value;
                }
            }
        }

        private bool _interrupted;
        /// <summary>
        /// Volatile because Running is set from outside and read by Cancel on another thread.
        /// </summary>
        private volatile bool _running;

        public bool Running
        {
            get => _running;
            set => _running = value;
        }

        /// <summary>
        /// Stays false from a cancel until the source is replaced at the end of a run.
        /// </summary>
        public bool Cancellable => !_tokenSource.IsCancellationRequested;

        public CancellationToken CancellationToken => _tokenSource.Token;
        
        /// <summary>
        /// Has no account and uses the RECEIVE_NEW_MESSAGE session type.
        /// </summary>
        internal ProtocolTask() : this(null, SessionType.RECEIVE_NEW_MESSAGE)
        {
        }

        public ProtocolTask(IAccount account, SessionType sessionType, TriggerType trigger = TriggerType.UserOperation, bool interruptible = false, ProtocolTaskPriority? priority = null)
        {
            Account = account;
            SessionType = sessionType;
            this.Trigger = trigger;
            this.Interruptible = interruptible;
            // Both are owned through the composite disposable, so Dispose releases them together.
            this._disposable.Add(_tokenSource);
            this._disposable.Add(_notification);
            this.TaskPriority = priority;
        }
        
        /// <summary>
        /// Interrupted is set only when the task is running. For example, Cancel(true) before the
        /// task starts leaves it false, so the next run reports a CANCEL result instead of an
        /// interrupt.
        /// </summary>
        public void Cancel(bool interrupt = false)
        {
            lock (_lock)
            {
                if (interrupt && Running)
                {
                    Interrupted = interrupt;
                }

                _tokenSource.Cancel();
            }
        }

        public async Task ExecuteAsync()
        {
            // The flag is read once and then cleared, so it affects only this run.
            var interrupted = Interrupted;

            if (Interrupted)
            {
                Interrupted = false;
            }

            try
            {
                // A source that was already cancelled skips ExecuteAsyncImpl completely. Later
                // cancellations reach the running work only through CancellationToken.
                if (_tokenSource.IsCancellationRequested)
                {
                    if (interrupted)
                    {
                        Notification.OnSessionInterrupt(Account, SessionType, Trigger);
                    }
                    else
                    {
                        var result = new SessionResult {ErrorCodes = ProtocolErrorCodes.CANCEL};
                        Notification.OnSessionResult(Account, SessionType, result, Trigger);
                    }
                }
                else
                {
                    await ExecuteAsyncImpl();
                }
            }
            finally
            {
                // Replaces a cancelled token source under the same lock as Cancel, also when the run
                // threw, so the task can be dispatched again. A cancel that arrives after this
                // point affects only the next run.
                lock (_lock)
                {
                    if (_tokenSource.IsCancellationRequested)
                    {
                        _tokenSource.Dispose();
                        _disposable.Remove(_tokenSource);
                        _tokenSource = new CancellationTokenSource();
                        _disposable.Add(_tokenSource);
                    }
                }
            }
        }

        /// <summary>
        /// The composite holds the current token source, because a replaced source is added to it
        /// again.
        /// </summary>
        public void Dispose()
        {
            this._disposable.Dispose();
        }

        public abstract Task ExecuteAsyncImpl();

        #region subscriptions
        /// <summary>
        /// The error notification is subscribed before the regular one.
        /// </summary>
        public virtual void PrepareNotification(IProtocolNotification notification, IProtocolNotification protocolErrorNotification)
        {
            Subscribe(protocolErrorNotification);
            Subscribe(notification);
        }

        public void Subscribe(IProtocolNotification notification)
        {
            _notification.Subscribe(notification);
        }

        public void Unsubscribe(IProtocolNotification notification)
        {
            _notification.Unsubscribe(notification);
        }
        #endregion

        /// <summary>
        /// An explicit priority given at construction wins, and otherwise the priority comes from
        /// the trigger.
        /// </summary>
        public ProtocolTaskPriority GetTaskPriority()
        {
            if (TaskPriority.HasValue)
            {
                return TaskPriority.Value;
            }

            return Trigger.ConvertToPriority();
        }
    }
}
