/*
 * Converts a stored distribution result into its IDistributionResult form. The folder record, if
 * there is one, is wrapped as a LocalFolder, and the stored result value is mapped one-to-one onto
 * DistributionResult by the extension below.
 */
using BelriVo.Core.DataStore;
using BelriVo.Core.Data.Models.Data;
using System;

namespace BelriVo.Core.Common.DataStore.LocalStore {
    public class LocalDistributionResult: IDistributionResult
    {
        public IFolder Folder { get; }
        public DistributionResult DistributionResult { get; }

        internal LocalDistributionResult(DistributionResultData data) {
            // Folder stays null when the record has no folder.
            if(!(data.Folder is null)) {
                Folder = new LocalFolder(data.Folder);
            }
            DistributionResult = data.Result.FromDataStore();
        }
    }

    static class DistributionResultValueExtension {
        internal static DistributionResult FromDataStore(this DistributionResultValue result) {
            switch(result) {
                case DistributionResultValue.Success:
                    return DistributionResult.Success;
                case DistributionResultValue.Error:
                    return DistributionResult.Error;
                case DistributionResultValue.NoTargetFolder:
                    return DistributionResult.NoTargetFolder;
                case DistributionResultValue.NoMessage:
                    return DistributionResult.NoMessage;
                default:
                    // Any value outside the four mapped ones throws, so constructing
                    // LocalDistributionResult from such a record fails as well.
                    throw new ArgumentException();
            }
        }
    }
}
