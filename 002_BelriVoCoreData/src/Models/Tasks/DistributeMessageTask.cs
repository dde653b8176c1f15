/*
 * Runs distribution for one message id on a worker thread through an IFolderDistribution, which is
 * FolderDistribution unless the internal constructor supplies another.
 */
using System;
using System.Threading.Tasks;
using BelriVo.Core.Data.Models.Data;

namespace BelriVo.Core.Data.Models.Tasks
{
    public class DistributeMessageTask
    {
        private long MessageId { get; }
        private IFolderDistribution Imp { get; } = new FolderDistribution();

        public DistributeMessageTask(long messageId)
        {
            MessageId = messageId;
        }

        internal DistributeMessageTask(long messageId, IFolderDistribution distribution)
        {
            MessageId = messageId;
            Imp = distribution;
        }

        internal async Task<DistributionResultData> ExecuteAsync()
        {
            return await Task.Run(() => Execute());
        }

        private DistributionResultData Execute()
        {
            try
            {
                return Imp.Execute(MessageId);
            }
            catch (Exception)
            {
                // Any exception becomes a result with a null first value and
                // DistributionResultValue.Error, so callers receive a result rather than a faulted
                // task.
                return new DistributionResultData(null, DistributionResultValue.Error);
            }
        }
    }
}
