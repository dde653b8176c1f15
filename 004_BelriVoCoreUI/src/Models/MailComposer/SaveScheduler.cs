/*
 * Debounces save requests so that a burst of them raises OnSave once. Each call cancels any
 * pending deferred save. An immediate request then raises OnSave at once, while a deferred one
 * waits out the delay in the background and raises OnSave on the captured synchronization context
 * with its own forceSyncRemote flag. Dispose cancels the pending wait and drops all handlers.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Unity;

namespace BelriVo.Core.UI.Models.MailComposer
{
    /// <summary>
    /// 保存処理のスケジュール管理.
    /// </summary>
    /// <remarks>
    /// 短い時間に複数の保存要求があった場合、それらを一つにまとめて最後に通知する。
    /// 即時保存の要求の場合は、遅延せずに即通知する。
    /// </remarks>
    public class SaveScheduler : ISaveScheduler, IDisposable
    {
        /// <summary>
        /// The context is captured at construction, so the scheduler must be created on the thread
        /// that should run OnSave handlers.
        /// </summary>
        private TaskFactory _taskFactory { get; } = new TaskFactory(TaskScheduler.FromCurrentSynchronizationContext());
        private CancellationTokenSource _tokenSource { get; set; }
        private TimeSpan _delay;

        public event Action<bool> OnSave;

        [InjectionConstructor]
        public SaveScheduler()
        {
            _delay = TimeSpan.FromSeconds(10);
        }

        public SaveScheduler(TimeSpan delay)
        {
            _delay = delay;
        }

        public void ScheduleSave(SaveRequest request, bool forceSyncRemote)
        {
            // Cancelling first means an immediate request also discards a pending deferred one, so
            // a deferred request at 0s followed by an immediate one at 3s gives one notification.
            _tokenSource?.Cancel();
            _tokenSource?.Dispose();
            _tokenSource = null;

            if (request == SaveRequest.Immediate)
            {
                OnSave?.Invoke(forceSyncRemote);
                return;
            }

            _tokenSource = new CancellationTokenSource();
            var token = _tokenSource.Token;

            Task.Run(async () =>
            {
                await Task.Delay(_delay);
                if (token.IsCancellationRequested) return;
                await _taskFactory.StartNew(() =>
                {
                    // This is checked again because a newer call can cancel while this callback is
                    // still queued on the context.
                    if (token.IsCancellationRequested) return;
                    _tokenSource.Dispose();
                    _tokenSource = null;
                    OnSave?.Invoke(forceSyncRemote);
                });
            }, token);
        }

        public void Dispose()
        {
            _tokenSource?.Cancel();
            _tokenSource?.Dispose();
            _tokenSource = null;
            OnSave = null;
        }
    }
}
