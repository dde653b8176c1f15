namespace BelriVo.Core.Common.DataStore
{
    /// <summary>
    /// Named outcomes of sorting a message, as the protocol side compares them.
    /// </summary>
    public static class DistributionResultType
    {
        public const DistributionResult DETAIL_OK = DistributionResult.Success;
    }
}
