namespace BelriVo.Core.UI.Models
{
    /// <summary>
    /// ドロアーメニューの初期化情報グループを保持する機能のインターフェース。
    /// </summary>
    public interface IDrawerItemProvider
    {
        /// <summary>
        /// 初期化時に使用する、グループ情報を提供します。
        /// </summary>
        /// <returns>ドロアーメニューのグループ情報。</returns>
        DrawerItemGroupInfo[] GetInitialDrawerItemGroups();

        /// <summary>
        /// 指定されたIDのグループ情報を取得します。
        /// </summary>
        /// <param name="groupId">ドロアーメニューのグループID。</param>
        /// <returns>ドロアーメニューのグループ情報。</returns>
        DrawerItemGroupInfo GetDrawerItemGroup(string groupId);
    }
}
