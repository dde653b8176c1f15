/*
 * Pairs a folder with a DistributionResult outcome.
 */
using BelriVo.Core.DataStore;

namespace BelriVo.Core.Common.DataStore {
	public interface IDistributionResult {
		IFolder Folder { get; }
		DistributionResult DistributionResult { get; }

	}
}
