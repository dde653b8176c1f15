namespace BelriVo.Core.Common.Folder
{
    /// <summary>
    /// Tells whether a folder name is reserved, so that ReservedFolderName can be reported before
    /// the name is sent to the server.
    /// </summary>
    public interface IReservedFolderNameChecker
    {
        /// <summary>
        /// フォルダが予約語かどうか
        /// </summary>
        /// <returns><c>true</c>, if reserved was ised, <c>false</c> otherwise.</returns>
        /// <param name="folderName">Folder name.</param>
        bool IsReserved(string folderName);
    }
}
