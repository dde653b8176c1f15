/*
 * TryLock takes an action and reports the outcome as a bool.
 */
using System;

namespace DRARINIX.Backup
{
    public interface INetworkChecker
    {
        bool TryLock(Action action);
    }
}
