/*
 * Pairs a stored folder, wrapped as a LocalFolder, with the field condition record that came with
 * it, which is kept as is.
 */
using BelriVo.Core.DataStore;
using BelriVo.Core.Data;

namespace BelriVo.Core.Common.DataStore.LocalStore
{
    public class LocalDuplicationResult : IDuplicationResult
    {
        public IFolder Folder { get; }
        public FieldConditionData Condition { get;}

        public LocalDuplicationResult(FolderData folderData, FieldConditionData conditioinData)
        {
            Folder = new LocalFolder(folderData);
            Condition = conditioinData;
        }
    }
}
