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
    }
}
