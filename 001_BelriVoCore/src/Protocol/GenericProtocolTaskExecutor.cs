/*
 * Starts the protocol task and pairs the returned Task with an empty string.
 */
using System;
using System.Threading.Tasks;

namespace BelriVo.Core.Protocol
{
    public class GenericProtocolTaskExecutor : IProtocolTaskExecutor
    {
        public Tuple<Task, string> ExecuteAsync(ProtocolTask protocolTask) =>
            new Tuple<Task, string>(protocolTask.ExecuteAsync(), "");
    }
}
