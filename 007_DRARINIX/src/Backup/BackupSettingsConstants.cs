/*
 * Numeric codes shared by backup export and import: folder and distribution types, size check
 * outcomes, dialog kinds, and export error and result codes.
 */
namespace DRARINIX.Backup
{
    public static class BackupSettingsConstants
    {
        public const int UserMadeFolderType = 4;
        public const int DomainDistributionType = 2;
        public const int SubjectDistributionType = 3;

        public const int MailAddressDistributionType = 1;

        public const string AccountNameSettingDefaultValue = "no_fix";
    }

    public enum CheckVMessageSizeResult
    {
        OK,
        StorageFull,
        ZipFileTooLarge,
        /// <summary>
        /// The two aliases share values with earlier members: LIMIT_EXCEEDED_LARGE_SIZE equals
        /// ZipFileTooLarge (1) and LIMIT_EXCEEDED_SMALL_SIZE equals StorageFull (1)? No —
        /// ZipFileTooLarge is 2 and StorageFull is 1. A switch cannot list both names of a pair as
        /// separate cases.
        /// </summary>
        CannotGetSize, LIMIT_EXCEEDED_LARGE_SIZE = ZipFileTooLarge, LIMIT_EXCEEDED_SMALL_SIZE = StorageFull,
    }
    public enum DialogType
    {
        NotConfirm = 1,
        OK = 2,
        OKCance = 3,
    }
    /// <summary>
    /// Values are explicit and sparse, so an int such as 2 casts to an unnamed member.
    /// </summary>
    public enum ExportErrorCode
    {
        StorageFull = 1,

        MemoryFull = 3,

        CannotWriteToFolder = 7,

        NoMail = 8,

        SendingOrReceiving = 10,

        /// <summary>
        /// cancel
        /// 12
        /// </summary>
        Cancel = 12,

        ZipFileTooLarge = 14,
    }

    public enum ExportResultValue
    {
        Success = 1,
        Fail = 3,
    }
}
