/*
 * Runs a ProtocolTask and returns its Task paired with a string.
 */
using System;
using System.Threading.Tasks;

namespace BelriVo.Core.Protocol {
	public interface IProtocolTaskExecutor {
		Tuple<Task, string> ExecuteAsync(ProtocolTask protocolTask);
	}
}
