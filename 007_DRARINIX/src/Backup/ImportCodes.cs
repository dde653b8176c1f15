/*
 * Import error codes, input formats and result values, with extension methods that cast codes to
 * int.
 */
namespace DRARINIX.Backup
{
    public enum ImportErrorCode
    {
        StorageFull = 1,

        FormatError = 2,

        MemoryFull = 3,

        NoFolder = 6,

        NotProvisioning = 9,

        SendingOrReceiving = 10,

        SDCardError = 11,

        Cancel = 12,

        AccountError = 18,
    }

    public enum ImportFormat
    {
        /// <summary>
        /// Dat is an alias of VMessage, so both are 0 and cannot be told apart after a cast.
        /// </summary>
        VMessage = 0, Dat = VMessage,
        Zip = 1,
    }

    public enum ImportResultValue
    {
        Success = 1,
        PartialFail = 2,
        Fail = 3,
    }

    public static class ImportErrorCodeUtil
    {
        /// <summary>
        /// A plain cast, so ImportErrorCode.Cancel.ToInt() gives 12.
        /// </summary>
        public static int ToInt(this ImportErrorCode self)
        {
            return (int)self;
        }
    }

    public static class ImportResultValueUtil
    {
        public static int ToInt(this ImportResultValue self)
        {
            return (int)self;
        }
    }
}
