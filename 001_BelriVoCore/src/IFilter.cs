/*
 * A mail filter: id, name, group-mode and editable flags, an operate condition, and conversion to
 * FilterData.
 */
using BelriVo.Core.Data;
using BelriVo.Core.DataStore;

namespace BelriVo.Core {
	public interface IFilter {
		int FilterId { get; }
		string FilterName { get; }

		/// <returns>メールグループ型フィルターならtrue</returns>
		bool IsMailGroupMode { get; }

		/// <returns>独自フィルターならtrue</returns>
		bool Editable { get; }

		IOperateCondition OperateCondition { get; }

		FilterData ToFilterData();
	}
}
