/*
 * Requests a folder's body structure through the account's sync action behavior, and tracks the
 * request with the per-message loading flag from AbstractReceiverBehavior.
 */
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.Protocol;
using Unity;

namespace BelriVo.Core.Common.Behavior
{
    public class ReceiveBodyStructureBehavior : AbstractReceiverBehavior, IReceiveBodyStructureBehavior
    {
        #region IReceiveBodyStructureBehavior Impl
        public void ReceiveBodyStructure(IAccount account, IFolder folder, IMessage message, ProtocolTaskPriority? priority)
        {
            ReceiveTemplate(account, folder, message, priority);
        }

        /// <summary>
        /// Only the folder goes into the parameters. The message serves only as the key for the
        /// loading flag, and value.Notification ends the tracking when the session result arrives.
        /// </summary>
        protected override void DoReceive(IAccount account, IFolder folder, IMessage message, ReceiveFinishValue value, ProtocolTaskPriority? priority)
        {
            var parameter = new ReceiveBodyStructureParams()
            {
                Folder = folder,
            };
            var behaviorResolver = DependencyManager.Instance.Container.Resolve<IAccountBehaviorResolver>();
            var actionBehavior = behaviorResolver.Resolve(account).SyncActionBehavior;
            actionBehavior.FetchBodyStructure(account, parameter, value.Notification, priority);
        }
        #endregion
    }
}
