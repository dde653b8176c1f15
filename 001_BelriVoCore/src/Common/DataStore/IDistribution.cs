/*
 * Pairs a folder id with a list of FieldConditionData.
 */
using BelriVo.Core.Data;
using System.Collections.Generic;

namespace BelriVo.Core.Common.DataStore {
	public interface IDistribution {
		long FolderId { get; }

		IList<FieldConditionData> FieldConditionList { get;}
	}
}
