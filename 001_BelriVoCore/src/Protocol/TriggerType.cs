/*
 * Names what set off an operation, and several aliases share one underlying value, so differently
 * named triggers can compare equal.
 */
namespace BelriVo.Core.Protocol
{
    public enum TriggerType
    {
        UserOperation,
        SmsSignal,
        ApplicationOperation,
        ApplicationOperationWithoutNotification,
        PeriodicalOperation,
        ApplicationPeriodicCheckNewMessages = PeriodicalOperation,
        SystemNativeOperation,
        SystemNativeRetryOperation,
        SystemNativeRadioWakeUpReception,
        SystemNativeOperationSunChasers,
        SystemNativeInternalOperation,
        Push = SmsSignal,
        Pull = SmsSignal,
        /// <summary>
        /// A member with no initializer takes the previous value plus one, so after Pull (1)
        /// WifiAutoReceive is 2, the same as ApplicationOperation.
        /// </summary>
        WifiAutoReceive,
        PeriodicAutoSync = PeriodicalOperation,
        SCHEDULED,
        DailySync,
        Manual = UserOperation,
        ByHand = UserOperation,
        BySystem = ApplicationOperation,
        Background = SmsSignal,
        ReceiveMail = SmsSignal,
        /// <summary>
        /// After ReceiveMail (1), OperationService restarts at 2, so it through None take 2 to 7
        /// and overlap earlier members; any reordering shifts them.
        /// </summary>
        OperationService,
        Api,
        Initialize,
        DRARINIX_Backup,
        Other,
        None,
    }
}
