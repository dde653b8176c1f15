/*
 * Supplies one shared constant, the slash used by default to separate IMAP folder hierarchy
 * levels.
 */
namespace BelriVo.Core.Common.Protocol.Imap4
{
    public static class ImapServiceConstants
    {
        /// <summary>
        /// フォルダ階層区切り文字の規定値。
        /// 基本的にIMAPサーバーごとに異なる値を使用することはありえないため、この値を規定値とする。
        /// </summary>
        public const char DefaultFolderDelimiter = '/';
    }
}
