using System;

namespace DRARINIX.Backup {
	/// <summary>
	/// VMessage用の発送元端末特有の情報データ群
	/// </summary>
	public class ExportSource : Source {
		/// <summary> テンプレートのパッケージ名 </summary>
		public string PackageName { get; set; }

		/// <summary> テンプレートのクラス名 </summary>
		public string ClassName { get; set; }

		/// <summary>Android OS v9以前のときに使用する変数</summary>
		/// <value>The target path.</value>
		public string TargetPath { get; set; } // ext

		/// <summary> 作業用のテンポラリフォルダパス </summary>
		public string WorkPath { get; set; }

		/// <summary> ZIPファイル名 </summary>
		public string ZipFileName { get; set; }

		/// <summary>
		/// Android OS v10以上の時に使用する変数
		/// Android OS v9以前はnull
		/// </summary>
		/// <value>The target URI.</value>
		public Uri TargetUri { get; set; }

		/// <summary>
		/// targetSdk29 かどうか
		/// </summary>
		/// <value><c>true</c> if this instance is target sdk29 if; otherwise, <c>false</c>.</value>
		public override bool IsTargetSdk29If {
			get {
				return TargetUri != null ? true : false;
			}
		}

		/// <summary>
		/// In-app backup or not.
		/// </summary>
		public bool IsInAppBackup { get; set; }
	}
}
