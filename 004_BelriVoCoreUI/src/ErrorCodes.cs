namespace BelriVo.Core.UI
{
    /// <summary>
    /// Results of checking what the user typed; the number is the tail of the error code shown.
    /// </summary>
    public enum GeneralInputErrorCode
    {
        OK = 0,
        EntryEmpty = 1,
        EntryOverlapping = 2,
        EntryProhibitedCharacters = 3,
        EntryNotComplete = 4,
    }

    /// <summary>
    /// Results of storing data from the pages; the number is the tail of the error code shown.
    /// </summary>
    public enum DataStoreErrorCode
    {
        OK = 0,
        SaveFilterFailure = 1,
        UnExpectedError = 999,
    }
}
