/*
 * Wraps an existing IFolder and forwards each member, ToFolderData included, to it unchanged; a
 * subclass can read the wrapped folder through the protected _folder and replace IsSyncEnabled,
 * the only virtual member.
 */
using BelriVo.Core.Data;

namespace BelriVo.Core.DataStore
{
  public class ContainerFolder : IFolder
  {
    protected IFolder _folder { get; }

    public long FolderId => _folder.FolderId;

    public string FolderName => _folder.FolderName;

    public FolderType FolderType => _folder.FolderType;

    public int RemoteUnreadCount => _folder.RemoteUnreadCount;

    public int AccountId => _folder.AccountId;

    public long UidValidity => _folder.UidValidity;

    public bool IsMailGroupMode => _folder.IsMailGroupMode;

    public virtual bool IsSyncEnabled => _folder.IsSyncEnabled;

    public ContainerFolder(IFolder folder)
    {
      _folder = folder;
    }

    public FolderData ToFolderData()
    {
      return _folder.ToFolderData();
    }
  }
}
