/*
 * Distributes one message by id synchronously, or the messages of several folders as a cancellable
 * stream of message-result pairs.
 */
using BelriVo.Core.Data.Models.Data;
using System;
using System.Collections.Generic;
using System.Threading;

namespace BelriVo.Core.Data.Models.Tasks
{
	public interface IFolderDistribution
    {
		DistributionResultData Execute(long messageId);
		IObservable<(MessageData Message, DistributionResultData Result)> ExecuteRx(IList<long> folderIds, CancellationToken cancellationToken);
	}
}
