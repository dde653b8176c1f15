/*
 * Two-valued outcome of an import: Success or Error.
 */
namespace DRARINIX.Backup
{
    /// 入力結果値
    public enum ImportResultValue
    {
        Success,
        Error,
    }
}
