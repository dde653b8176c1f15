/*
 * Checks a message asynchronously against one rule and exposes MaxValue for it.
 */
using BelriVo.Core.DataStore;
using System.Threading.Tasks;

namespace BelriVo.Core.Common.Behavior {
	public interface IInputChecker {
		int MaxValue { get; }
		Task<ISentMailInputCheckResult> CheckAsync(IMessage message);
	}
}
