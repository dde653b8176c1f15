using System.Collections.Generic;

namespace BelriVo.Core.Data
{
    /// <summary>
    /// A folder's distribution rules: the field conditions that route messages into it.
    /// </summary>
    public class DistributionData
    {
        public long FolderId { get; }

        public IList<FieldConditionData> FieldConditionList { get; }

        public DistributionData(long folderId, IList<FieldConditionData> fieldConditionList)
        {
            FolderId = folderId;
            FieldConditionList = fieldConditionList;
        }
    }
}
