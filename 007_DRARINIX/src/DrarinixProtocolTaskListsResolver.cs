/*
 * Maps an account's protocol type to its task-list set, with Drarinix-specific sets for the two
 * Drarinix protocols.
 */
using BelriVo.Core;
using BelriVo.Core.Protocol;

namespace DRARINIX
{
    public class DrarinixProtocolTaskListsResolver : DefaultProtocolTaskListsResolver
    {
        /// <summary>
        /// Pop3MgImapm maps to MImapTask, and Drarinix4Imaps maps to DrarinixImap4Tasks.
        /// </summary>
        public override IProtocolTaskLists GetOperations(IAccount account)
        {
            switch (account.ProtocolType)
            {
                case ProtocolType.Pop3MgImapm:
                    return new MImapTask();
                case ProtocolType.Drarinix4Imaps:
                    return new DrarinixImap4Tasks();
                default:
                    // Every other protocol keeps the base resolver's default task lists.
                    return base.GetOperations(account);
            }
        }
    }
}
