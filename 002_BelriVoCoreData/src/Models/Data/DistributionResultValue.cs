/*
 * Outcomes of distributing a message: success, error, no target folder, or no message.
 */
namespace BelriVo.Core.Data.Models.Data
{
	public enum DistributionResultValue
	{
		Success,
		Error,
		NoTargetFolder,
		NoMessage,
	}
}
