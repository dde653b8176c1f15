namespace BelriVo.Core.Protocol
{
    /// <summary>
    /// What started a transfer; UserOperation is zero, the default.
    /// </summary>
    public enum TriggerType
    {
        UserOperation,
        SmsSignal,
        ApplicationOperation,
        ApplicationOperationWithoutNotification,
        PeriodicalOperation,
        ApplicationPeriodicCheckNewMessages,
        SystemNativeOperation,
        SystemNativeRetryOperation,
        SystemNativeRadioWakeUpReception,
        SystemNativeOperationSunChasers,
        SystemNativeInternalOperation,
        Push,
        Pull,
        WifiAutoReceive,
        PeriodicAutoSync,
        SCHEDULED,
        DailySync,
        Manual,
        ByHand,
        BySystem,
        Background,
        ReceiveMail,
        OperationService,
        Api,
        Initialize,
        DRARINIX_Backup,
        Other,
        None,
    }
}
