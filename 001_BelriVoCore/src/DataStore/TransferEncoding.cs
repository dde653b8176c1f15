/*
 * Encodings are numbered implicitly, from ENCODING_UNKNOWN at 0 through ENCODING_BINHEX at 7.
 * Eight aliases ENCODING_8BIT at 3, so reordering members changes their values.
 */
namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// エンコーディング
    /// </summary>
    public enum TransferEncoding
    {
        ENCODING_UNKNOWN,
        ENCODING_BINARY,
        ENCODING_7BIT,
        ENCODING_8BIT,
        ENCODING_QUOTEDPRINTABLE,
        ENCODING_BASE64,
        ENCODING_UUENCODE,
        ENCODING_BINHEX,
        Eight = ENCODING_8BIT,
    }
}
