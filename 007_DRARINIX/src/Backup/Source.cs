using System;

namespace DRARINIX.Backup {
	/// <summary>
	/// 発送元端末特有情報用のサポートクラス
	/// </summary>
	public abstract class Source {
		/// <summary>
		/// Version.Sdk22 >　Version.Sdk10 >　Android OSv9 の 3つに対応
		/// </summary>
		/// <value><c>true</c> if this instance is target sdk29 if; otherwise, <c>false</c>.</value>
		public abstract bool IsTargetSdk29If { get; }
	}
}
