namespace DRARINIX.Backup {
	/// <summary>
	/// Null Vmessage observer.
	/// </summary>
	public class NullVMessageObserver : IVMessageObserver {
		/// <summary>
		/// Notifies the export result.
		/// </summary>
		/// <param name="result">result.</param>
		public void NotifyExportResult(VMessageExportResult result) {
		}

		/// <summary>
		/// Notifies the import result.
		/// </summary>
		/// <param name="result">result.</param>
		public void NotifyImportResult(VMessageImportResult result) {
		}
	}
}
