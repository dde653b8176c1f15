namespace BelriVo.Core.Connectivity
{
    /// <summary>
    /// 通信スケジュールするサービス。
    /// </summary>
    public interface IConnectivityService
    {
        /// <summary>
        /// 指定したアカウントに対して、送受信スケジュールを登録を行う。
        /// </summary>
        void ScheduleClientToServer(IAccount account);

        /// <summary>
        /// 指定したアカウントに登録されている、送受信スケジュールを解除を行う。
        /// </summary>
        void StopScheduleClientToServer(IAccount account);
    }
}
