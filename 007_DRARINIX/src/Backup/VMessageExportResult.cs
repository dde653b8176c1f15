using Newtonsoft.Json;
using BelriVo.Core.Utility;

namespace DRARINIX.Backup {
	using System.Diagnostics;

	/// <summary>
	/// export result.
	/// </summary>
	public static class ExportResultValueUtil {
		/// <summary>
		/// This returns the underlying numeric value of the enum, so reordering or renumbering its
		/// members changes the integers reported.
		/// </summary>
		public static int ToInt(this ExportResultValue self) {
			return (int)self;
		}
	}

	/// <summary>
	/// error code.
	/// </summary>
	public static class ExportErrorCodeUtil {
		public static int ToInt(this ExportErrorCode self) {
			return (int)self;
		}
	}

	/// <summary>
	/// dialog type.
	/// </summary>
	public static class DialogTypeUtil {
		public static int ToInt(this DialogType self) {
			return (int)self;
		}
	}

	/// <summary>
	/// Config Data of VMessage backup.
	/// </summary>
	public class VMessageExportResult {
		public string PackageName { [DebuggerStepThrough]get; internal set; }

		public string ClassName { [DebuggerStepThrough]get; internal set; }

		public string FileName { [DebuggerStepThrough]get; internal set; }

		public ExportResultValue Result { [DebuggerStepThrough]get; internal set; }

		public int SuccessCount { [DebuggerStepThrough]get; internal set; }

		public int TotalCount { [DebuggerStepThrough]get; internal set; }

		public ExportErrorCode ErrorCode { [DebuggerStepThrough]get; internal set; }

		public DialogType DialogType { [DebuggerStepThrough]get; internal set; }

		public string Wording { [DebuggerStepThrough]get; internal set; }

		/// <summary>
		/// 設定情報生成日時（ミリ秒）
		/// </summary>
		/// <value>The last modified.</value>
		public long LastModified { [DebuggerStepThrough]get; internal set; }
		/// <summary> Elapsed time.</summary>
		/// <value>The elapsed time.</value>
		public double ElapsedTime { [DebuggerStepThrough]get; set; }
	}
}
