/*
 * Applies a change to a message record, then cleans up given success.
 */
namespace BelriVo.Core.Data.Models.Tasks
{
    internal interface IMessageUpdater
    {
        void ApplyValue(RealmWrapper realm, MessageObject o, ICalculateSearchTableSize method);
        void CleanUp(bool success);
        bool ShouldUpdateFilter { get; }
    }
}
