/*
 * A profile icon entry: address, server URL and local file name. LastModified is a long, and the
 * entry converts to DefinedProfileIconData.
 */
using BelriVo.Core.Data.Models.Data;

namespace BelriVo.Core.Common.DataStore {
	/// <summary>
	/// DefinedProfileIcon用のドメイン層専用の入出力ポート
	/// </summary>
	public interface IDefinedProfileIcon {
		string Address { get; }
		string ServerUrl { get; }
		string LocalFileName { get; }

		// プロフィール画像取得時刻
		long LastModified { get; }

		//DBモデルへの変換
		DefinedProfileIconData ToDeinedProfileIconData();
	}
}
