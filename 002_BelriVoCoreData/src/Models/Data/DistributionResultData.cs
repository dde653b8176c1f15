namespace BelriVo.Core.Data.Models.Data
{
    /// <summary>
    /// Outcome of distributing one message; Folder is the destination, null unless Result is Success.
    /// </summary>
    public class DistributionResultData
    {
        public FolderData Folder { get; }

        public DistributionResultValue Result { get; }

        public DistributionResultData(FolderData folder, DistributionResultValue result)
        {
            Folder = folder;
            Result = result;
        }
    }
}
