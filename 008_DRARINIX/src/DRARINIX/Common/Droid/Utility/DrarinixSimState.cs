namespace DRARINIX.Common.Droid.Utility
{
    /// <summary>
    /// The SIM state as the app sees it, with a number or subscriber change against the stored
    /// device information.
    /// </summary>
    public enum DrarinixSimState
    {
        READY,
        ABSENT,
        UNKNOWN,
        DENIED_PERMISSION,
        CHANGED_NUMBER,
        CHANGED_IMSI,
    }
}
