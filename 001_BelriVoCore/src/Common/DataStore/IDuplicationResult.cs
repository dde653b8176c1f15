/*
 * Pairs a folder with one FieldConditionData condition.
 */
using BelriVo.Core.DataStore;
using BelriVo.Core.Data;

namespace BelriVo.Core.Common.DataStore {
	public interface IDuplicationResult {
		IFolder Folder{ get; }
		FieldConditionData Condition { get; }
	}
}
