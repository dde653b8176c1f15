/*
 * Contract for opening the platform's storage management screen.
 */
namespace BelriVo.Core.Common.Settings
{
    public interface IStorageSettings
    {
        /// <summary>
        /// ストレージ管理画面に遷移する
        /// </summary>
        void OpenStorageSettings();
    }
}
