namespace DRARINIX.Common.Droid
{
    /// <summary>
    /// Sent in the size_over_type extra as an int.
    /// </summary>
    public enum BackupSizeOverType
    {
        MustReduceMailDataSize,
        ShouldReduceMailDataSize,
    }
}
