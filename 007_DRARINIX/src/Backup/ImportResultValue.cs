namespace DRARINIX.Backup
{
    /// 入力結果値
#if false // ImportErrorCode.2.cs declares the ImportResultValue its callers use (Fail)
    public enum ImportResultValue
    {
        Success,
        Error,
    }
#endif

    public static class ImportResultValueUtil
    {
        public static int ToInt(this ImportResultValue self)
        {
            // Success is 0 and Error is 1 by declaration order.
            return (int)self;
        }
    }
}
