/*
 * Contract for MIME type lookup from a file name's extension, and inference from a name and a
 * type.
 */
namespace BelriVo.Core.Common.Utility
{
    public interface IMimeUtils
    {
        string GetMimeTypeByExtension(string fineName);

        string inferMimeType(string fileName, string mimeType);
    }
}
