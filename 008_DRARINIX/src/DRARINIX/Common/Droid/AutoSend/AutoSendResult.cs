namespace DRARINIX.Common.Droid.AutoSend
{
    /// <summary>
    /// Sent to the caller as an int, so the numbering is part of the broadcast.
    /// </summary>
    internal enum AutoSendResult
    {
        Success,
        Failed,
        DataError,
    }
}
