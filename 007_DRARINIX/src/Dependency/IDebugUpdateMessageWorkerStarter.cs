/*
 * Starts a debug update-message worker, taking the delay as a long.
 */
namespace DRARINIX.Dependency
{
    public interface IDebugUpdateMessageWorkerStarter
    {
        void StartWorker(long delay);
    }
}
