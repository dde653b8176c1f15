/*
 * Three enumerable search inputs plus conversion to FilterConditionContainer. That model shares
 * this interface's short name but lives in another namespace.
 */
using System.Collections.Generic;
using BelriVo.Core.Data.Models.Data;

namespace BelriVo.Core {
	public interface IFilterConditionContainer {
		/// <summary>
		/// 検索対象のフォルダーID一覧
		/// </summary>
		IEnumerable<long> SearchTargetFolderIds { get; }

		/// <summary>
		/// 登録済みアドレス一覧
		/// </summary>
		IEnumerable<string> RegisterdAddresses { get; }

		/// <summary>
		/// 差出人アドレス一覧
		/// </summary>
		IEnumerable<string> FromAddresses { get; }

		FilterConditionContainer ToFilterConditionContainer();
	}
}
