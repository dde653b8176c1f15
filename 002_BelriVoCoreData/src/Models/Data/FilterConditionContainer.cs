using System.Collections.Generic;

namespace BelriVo.Core.Data.Models.Data
{
    /// <summary>
    /// Shared inputs of filtering and search: the target folders, the addresses registered in
    /// contacts and the info (sender) addresses.
    /// </summary>
    public class FilterConditionContainer
    {
        public IEnumerable<long> SearchTargetFolderIds { get; set; }

        public IEnumerable<string> RegisterdAddresses { get; set; }

        public IEnumerable<string> FromAddresses { get; set; }
    }
}
