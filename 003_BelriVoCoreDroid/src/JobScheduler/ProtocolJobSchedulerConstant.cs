namespace BelriVo.Core.Droid.JobScheduler
{
    /// <summary>
    /// Keys of the input data that the protocol workers are started with.
    /// </summary>
    public static class ProtocolJobSchedulerConstant
    {
        public const string AccountId = "AccountId";
    }
}
