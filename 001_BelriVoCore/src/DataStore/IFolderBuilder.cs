/*
 * Chains folder settings through setters that return the builder, and Build then produces an
 * IFolder. There is no FolderId or AccountId setter.
 */
namespace BelriVo.Core.DataStore
{
    public interface IFolderBuilder
    {
        IFolderBuilder FolderName(string value);

        IFolderBuilder FolderType(FolderType value);

        IFolderBuilder RemoteUnreadCount(int value);

        IFolderBuilder UidValidity(long value);

        IFolderBuilder IsMailGroupMode(bool value);
        IFolder Build();
    }
}
