/*
 * Wraps a distribution run over a set of folder ids, exposed as an observable of message and
 * result pairs. The public constructor uses FolderDistribution, and the internal one substitutes
 * another IFolderDistribution.
 */
using System.Collections.Generic;
using System.Threading;
using BelriVo.Core.Data.Models.Data;

namespace BelriVo.Core.Data.Models.Tasks
{
    public class DistributeFolderTask
    {
        private readonly IList<long> _folderIds;
        private readonly CancellationToken _cancellationToken;

        private IFolderDistribution Imp { get; } = new FolderDistribution();

        public DistributeFolderTask(IList<long> folderIds, CancellationToken cancellationToken)
        {
            // Copies the ids so that later changes to the caller's list do not affect the run.
            _folderIds = new List<long>(folderIds);
            _cancellationToken = cancellationToken;
        }

        internal DistributeFolderTask(IList<long> folderIds, CancellationToken cancellationToken, IFolderDistribution distribution) : this(folderIds, cancellationToken)
        {
            Imp = distribution;
        }

        internal System.IObservable<(MessageData, DistributionResultData)> ExecuteRx()
        {
            return Imp.ExecuteRx(_folderIds, _cancellationToken);
        }
    }
}
