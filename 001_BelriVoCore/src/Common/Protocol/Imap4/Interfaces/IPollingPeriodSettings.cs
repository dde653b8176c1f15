/*
 * Contract for asynchronously setting the IDLE reconnection interval from an integer value.
 */
using System.Threading.Tasks;

namespace BelriVo.Core.Common.Protocol.Imap4.Interfaces
{
    public interface IPollingPeriodSettings
    {
        /// <summary>
        /// Idle接続時の再接続間隔の設定。
        /// </summary>
        Task SetPollingPeriodAsync(int value);
    }
}
