/*
 * Starts a message-body download through the account's sync action behavior, and tracks it with
 * the loading flag inherited from AbstractReceiverBehavior.
 */
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.Protocol;
using Unity;

namespace BelriVo.Core.Common.Behavior
{
    public class GetMessageBodyBehavior : AbstractReceiverBehavior, IGetMessageBodyBehavior
    {
        #region IGetMessageBodyBehavior Impl
        public void GetMessageBody(IAccount account, IFolder folder, IMessage message, ProtocolTaskPriority? priority)
        {
            ReceiveTemplate(account, folder, message, priority);
        }

        /// <summary>
        /// Called by ReceiveTemplate under its lock. Passing value.Notification lets the protocol's
        /// session result clear the loading flag for this message id.
        /// </summary>
        protected override void DoReceive(IAccount account, IFolder folder, IMessage message, ReceiveFinishValue value, ProtocolTaskPriority? priority)
        {

            var behaviorResolver = DependencyManager.Instance.Container.Resolve<IAccountBehaviorResolver>();
            var actionBehavior = behaviorResolver.Resolve(account).SyncActionBehavior;
            actionBehavior.GetMessageBody(account, folder, message.MessageId, value.Notification, priority);
        }
        #endregion
    }
}
