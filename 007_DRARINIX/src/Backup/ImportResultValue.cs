namespace DRARINIX.Backup
{
    /// 入力結果値
    public enum ImportResultValue
    {
        Success,
        Error,
    }

    public static class ImportResultValueUtil
    {
        public static int ToInt(this ImportResultValue self)
        {
            // Success is 0 and Error is 1 by declaration order.
            return (int)self;
        }
    }
}
