using System;
using Android.Content;
using AndroidX.Work;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.Protocol;
using Unity;

namespace BelriVo.Core.Droid.JobScheduler
{
    /// <summary>
    /// Runs once the network is connected: hands the account's local changes to the server by
    /// dispatching its client-to-server task.
    /// </summary>
    public class ClientToServerStartWorker : Worker
    {
        private const string Tag = nameof(ClientToServerStartWorker);

        public ClientToServerStartWorker(Context context, WorkerParameters workerParams) : base(context, workerParams)
        {
        }

        public override Result DoWork()
        {
            try
            {
                var accountId = InputData.GetInt(ProtocolJobSchedulerConstant.AccountId, 0);
                var account = new CommonDataStore().GetAccountAsync(accountId).GetAwaiter().GetResult();
                if (account == null)
                {
                    return Result.InvokeFailure();
                }

                var manager = DependencyManager.Instance.Container.Resolve<IProtocolTaskManager>();
                manager.Dispatch(account, manager.GetOperations(account).ClientToServer(account, TriggerType.ApplicationOperation));
                return Result.InvokeSuccess();
            }
            catch (Exception e)
            {
                Logging.Logging.Error(Tag, "DoWork failed", e);
                return Result.InvokeFailure();
            }
        }
    }
}
