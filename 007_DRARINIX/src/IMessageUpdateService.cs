using System.Threading.Tasks;

namespace DRARINIX
{
    /// <summary>
    /// メッセージ取得スケジュールサービス
    /// </summary>
    public interface IMessageUpdateService
    {
        /// <summary>
        /// メールマガジン判定を日次で実施する.
        /// </summary>
        Task ScheduleDailyUpdateMessage();
    }
}
