/*
 * A search made of an operate condition, target folders and a string form.
 */
using System.Collections.Generic;

using BelriVo.Core.DataStore;

namespace BelriVo.Core {
	public interface ISearchCondition
	{
		IOperateCondition OperateCondition { get; }
		IList<IFolder> TargetFolders { get; }

		string ToSearchConditionString();
	}
}
