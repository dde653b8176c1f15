using BelriVo.Core.DataStore;

namespace BelriVo.Core.Common.Notification
{
    /// <summary>
    /// Notification settings of one folder. GroupId links the setting to an account, so
    /// DeleteGroupAsync can remove all of them at once.
    /// </summary>
    public interface IFolderNotification
    {
        /// <summary>
        /// アカウント識別子
        /// </summary>
        string GroupId { get; }

        /// <summary>
        /// フォルダ識別子
        /// </summary>
        string Id { get; }

        /// <summary>
        /// フォルダ
        /// </summary>
        IFolder Folder { get; }

    }
}
