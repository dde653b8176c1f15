namespace DRARINIX.Backup {
	using System;
	using System.Threading.Tasks;

	using BelriVo.Core.Common.Utility;
	using BelriVo.Core.DataStore;
	using BelriVo.Core.Dependency;
	using BelriVo.Core.Notification;

	using static ContentUriHelper;

	/// <summary>
	/// Vmessageのバックアップ
	/// </summary>
	public class VMessageExport : IVMessageExport, IDisposable {
		/// <summary>
		/// エクスポート処理を実行するインスタンス
		/// テンプレートメソッドパターンで構成されている
		/// </summary>
		private IVMessageExportTemplate _imp { get; }

		/// <summary>
		/// Vmessageのバックアップ
		/// </summary>
		/// <param name="source">Source.</param>
		/// <param name="observer">Observer.</param>
		/// <param name="checker">Checker.</param>
		/// <param name="fileManager">File manager.</param>
		/// <param name="operation">Operation.</param>
		/// <param name="notificationManager"> notification manager. (for UX2019) </param>
		/// <param name="writer"> ContentUri Helper. </param>
		internal VMessageExport(
			ExportSource source,
			IVMessageObserver observer,
			INetworkChecker checker,
			IVMessageFileManager fileManager,
			IVMessageExportOperation operation,
			IProgressNotification notificationManager,
			IWriter writer) {
			_imp = new VMessageExportImp(
				source,
				observer,
				checker,
				fileManager,
				operation,
				notificationManager,
				writer
			);
		}

		#region for UX2019
		/// <summary>
		/// Vmessage Export.
		/// </summary>
		/// <param name="source">Export source data.</param>
		/// <param name="observer">Observer.</param>
		/// <param name="checker"> network checker.</param>
		/// <param name="fileManager"> File manager.</param>
		/// <param name="operation">Operation.</param>
		/// <param name="store">Store.</param>
		/// <param name="notification">Notification.</param>
		/// <param name="writer"> ContentUri Helper. </param>
		internal VMessageExport(
			ExportSource source,
			IVMessageObserver observer,
			INetworkChecker checker,
			IVMessageFileManager fileManager,
			IVMessageExportOperation operation,
			CommonDataStore store,
			IProgressNotification notification,
			IWriter writer) {
			_imp = new VMessageExportImp(
				source,
				observer,
				checker,
				fileManager,
				operation,
				store,
				notification,
				writer
			);
		}
		#endregion for UX2019

		/// <summary>
		/// Vmessageのバックアップ
		/// </summary>
		/// <param name="source">Source.</param>
		/// <param name="observer">Observer.</param>
		public VMessageExport(
			ExportSource source,
			IVMessageObserver observer,
			IVMessageFileManager fileManager,
			IProgressNotification notification,
			IWriter writer) : this(
				source,
				observer,
				new DefaultNetworkChecker(),
				fileManager,
				new VMessageExportOperationImp(),
				notification,
				writer
		) {
		}

		/// <summary>
		/// backup message
		/// </summary>
		/// <returns>result.</returns>
		public Task<int> ExportMessageAsync() {
			return Task.Run(async () => {
				try {

					// validate export path.
					int result = await PrepareExportMessageInternalAsync();
					// Any non-zero result from preparation is returned before the screen
					// restriction is applied.
					if (result != 0) {
						return result;
					}
					var task =
						new Action(() => {
							// The async export runs synchronously inside the locked action, so its
							// result is written into result before the lock is released.
							result = TaskUtil.GetResult<int>(() => {
								return ExportMessageInternalAsync();
							});
						});
					// Screen use is restricted before the lock attempt, and the finally block
					// always resets it to None, including on early return or exception.
					DrarinixOperationRestrictManager.OperationRestrictState = RestrictState.RestrictDisplayAppScreen;
					// TryLock runs the export action only when the lock is free; if another export
					// holds it, the cancel-start notification is sent and -1 is returned.
					if (!_imp.TryLock(task)) {
						// as processing
						_imp.NotifyStartCancel();
						return -1;
					}

					return result;
				} catch (Exception e) {
					// Every failure removes all work files and then reports the exception, and the
					// method returns -1 instead of throwing.
					await _imp.CleanUpAllAsync();
					_imp.NotifyError(e);
					return -1;
				} finally {
					DrarinixOperationRestrictManager.OperationRestrictState = RestrictState.None;
				}
			});
		}

		// バックアップ処理のパス検査、クリーニング部分を抽出したメソッド
		internal async Task<int> PrepareExportMessageInternalAsync() {
			// validate path.
			if (!await _imp.ValidatePathAsync()) {
				_imp.NotifyInvalidPath();
				return -1;
			}

			// clean up work file.
			await _imp.CleanUpAllAsync();

			return 0;
		}

		internal async Task<int> ExportMessageInternalAsync() {
			// check ext vmsg size.
			var result = await _imp.CheckVMessageSizeAsync();
			// Either size limit stops the export before any messages are exported, so no zip is
			// built.
			if (result == CheckVMessageSizeResult.LIMIT_EXCEEDED_LARGE_SIZE ||
				result == CheckVMessageSizeResult.LIMIT_EXCEEDED_SMALL_SIZE) {
				_imp.NotifyError(result);
				return -1;
			}

			// export message.
			await _imp.ExportMessageAsync();

			// create zip file.
			await _imp.CreateZipAsync();

			// check zip file size.
			await _imp.CheckZipSizeAsync();

			// move file.
			await _imp.MoveFileAsync();

			// clean up
			await _imp.CleanUpAsync();

			// notify complete message
			_imp.NotifyComplete();

			return 0;
		}

		/// <summary>
		/// 途中でキャンセルする
		/// </summary>
		public void Cancel() {
			_imp.Cancel();
		}

		/// <summary>
		/// キャンセル遷移時の通知処理
		/// </summary>
		/// <param name="value">ZIP名</param>
		public void NotifyStartCancel(string value = null) {
			_imp.NotifyStartCancel(value);
		}

		public void Dispose() {
			_imp.Dispose();
		}
	}
}
