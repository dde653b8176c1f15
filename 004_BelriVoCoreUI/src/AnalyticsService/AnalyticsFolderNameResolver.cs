using BelriVo.Core.DataStore;

namespace BelriVo.Core.UI.AnalyticsService
{
    /// <summary>
    /// Gives the folder and filter names that analytics screen names are built from.
    /// </summary>
    public interface IAnalyticsFolderNameResolver
    {
        string ResolvFolderName(IFolder folder);

        string ResolveFilterName(IFilter filter);
    }

    /// <summary>
    /// System folders are named by their type, so the name does not depend on the language or on
    /// what the user called a folder; user folders and filters share one name each.
    /// </summary>
    public class AnalyticsFolderNameResolver : IAnalyticsFolderNameResolver
    {
        public virtual string ResolvFolderName(IFolder folder)
        {
            switch (folder.FolderType)
            {
                case FolderType.Inbox:
                    return "受信箱";
                case FolderType.Sent:
                    return "送信済み";
                case FolderType.Drafts:
                    return "下書き";
                case FolderType.Trash:
                    return "ゴミ箱";
                default:
                    return "ユーザーフォルダ";
            }
        }

        public virtual string ResolveFilterName(IFilter filter)
        {
            return "フィルタ";
        }
    }
}
