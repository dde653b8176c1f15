/*
 * Runs an action under one static lock only when it is free at that moment; a caller that finds it
 * held gets false without waiting.
 */
using System;
using System.Threading;

namespace DRARINIX
{
    public class MailCoreOperation
    {
        private static object _lockObject = new object();

        public static bool TryLock(Action action)
        {
            if (Monitor.TryEnter(_lockObject))
            {
                // If the action throws, the finally block still releases the lock and the
                // exception propagates instead of returning true.
                try
                {
                    action();
                    return true;
                }
                finally { Monitor.Exit(_lockObject); }
            }
            else
            {
                return false;
            }
        }
    }
}
