/*
 * Contract to put a string on the clipboard, optionally titled, and read one back.
 */
namespace BelriVo.Core.Services
{
public interface IClipboardService
    {
        void CopyToClipboardString(string stringToCopy, string title = null);

        string StringFromClipboard();
    }
}
