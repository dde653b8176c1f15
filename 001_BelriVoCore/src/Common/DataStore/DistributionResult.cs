/*
 * The outcome of a distribution step; NoError and OK are aliases of Success, which is 0.
 */
namespace BelriVo.Core.Common.DataStore {
	public enum DistributionResult {
		Success,        // 通常分類はここで終了
		NoError = Success,
		Error,          // 例外発生
		NoTargetFolder, // 移動先なし
		NoMessage,      // グループモードに変化がなかった
		OK = Success,
	}
}
