namespace BelriVo.Core.Data.Models.Data
{
    /// <summary>
    /// A field condition that another folder of the account already uses, with that folder.
    /// </summary>
    public class DuplicationResultData
    {
        public FolderData Folder { get; }

        public FieldConditionData Condition { get; }

        public DuplicationResultData(FolderData folder, FieldConditionData condition)
        {
            Folder = folder;
            Condition = condition;
        }
    }
}
