/*
 * Pairs a message id with its uid parsed to uint; BaseOperation.GetUintUids builds these.
 */
namespace BelriVo.Core.Data.Models.SyncOperation
{
    public class LongUidData
    {
        public long MessageId { get; set; }

        public uint Uid { get; set; }
    }
}
