/*
 * Pairs a message id with its uid; both are long values.
 */
namespace BelriVo.Core.DataStore
{
    public interface IUidData
    {
        long MessageId { get; }
        long Uid { get; }
    }
}
