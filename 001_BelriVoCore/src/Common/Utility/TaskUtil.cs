/*
 * Helpers that join synchronous and task-based code. GetResult and Wait block on an asynchronous
 * delegate run on the thread pool. They unwrap the AggregateException this produces, so callers
 * see the original exception. RunSync turns a synchronous call into a task that has already
 * completed or faulted.
 */
using System;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using BelriVo.Core.Utility;


namespace BelriVo.Core.Common.Utility
{
    public static class TaskUtil
    {
        public static TResult GetResult<TResult>(Func<Task<TResult>> func)
        {
            try
            {
                // Task.Run starts the delegate on the thread pool before the caller blocks on
                // Result. This way, awaits inside func do not have to resume on the blocked
                // thread.
                return Task.Run(func).Result;
            }
            catch (Exception ex)
            {
                if (ex is AggregateException aex)
                {
                    var inner = aex.InnerException ?? aex.InnerExceptions?.FirstOrDefault<Exception>();
                    if (inner != null)
                    {
                        // Rethrows the first inner exception with its original stack trace kept.
                        // If there is none, the throw below rethrows the AggregateException
                        // itself.
                        ExceptionDispatchInfo.Capture(inner).Throw();
                    }
                }

                // Any exception that is not an AggregateException is also rethrown unchanged.
                throw;
            }
        }
        public static void Wait(Func<Task> func)
        {
            try
            {
                Task.Run(func).Wait();
            }
            catch (Exception ex)
            {
                if (ex is AggregateException aex)
                {
                    var inner = aex.InnerException ?? aex.InnerExceptions?.FirstOrDefault<Exception>();
                    if (inner != null)
                    {
                        ExceptionDispatchInfo.Capture(inner).Throw();
                    }
                }

                throw;
            }
        }

        public static Task<TResult> RunSync<TResult>(Func<TResult> func)
        {
            try
            {
                // An exception from func becomes a faulted task instead of being thrown. Callers
                // therefore see it when awaiting, as they would with a real async method.
                return Task.FromResult(func());
            }
            catch (Exception ex)
            {
                return Task.FromException<TResult>(ex);
            }
        }

        public static Task RunSync(Action action)
        {
            try
            {
                action();
                return Task.CompletedTask;
            }
            catch (Exception ex)
            {
                return Task.FromException(ex);
            }
        }

        public static Task<TResult> SetStopwatchAsync<TResult>(string tag, string message, Task<TResult> task)
        {
            var stopwatch = new CustomStopwatch(tag, message);
            return task;
        }

        public static Task SetStopwatchAsync(string tag, string message, Task task)
        {
            var stopwatch = new CustomStopwatch(tag, message);
            return task;
        }
    }
}
