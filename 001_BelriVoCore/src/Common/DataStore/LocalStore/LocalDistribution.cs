using System.Collections.Generic;
using BelriVo.Core.Data;
using BelriVo.Core.Data.Models.Data;

namespace BelriVo.Core.Common.DataStore.LocalStore
{
    /// <summary>
    /// Local implementation of IDistribution.
    /// </summary>
    public class LocalDistribution : IDistribution
    {
		/// <summary>
		/// The record is held by reference, so the FolderId and FieldConditionList values read
		/// through this wrapper follow any later change made to it.
		/// </summary>
		private DistributionData Data { get; }

        /// <summary>
        /// Constructor creates the LocalDistribution
        /// </summary>
        /// <param name="distributionData"></param>
        public LocalDistribution(DistributionData distributionData) {
            Data = distributionData;
        }

		/// <summary>
		/// Gets Folder Id to distribute to.
		/// </summary>
		public long FolderId => Data.FolderId;

		/// <summary>
		/// Gets the list of Field Conditions that are considered as distribution conditions.
		/// </summary>
		public IList<FieldConditionData> FieldConditionList => Data.FieldConditionList;
	}
}
