/*
 * Limits a folder name to a width of 16 units, where each code point counts 1 or 2. GetSjisSize
 * walks the string one code point at a time using Java string APIs, and IsSingleByteCode decides
 * which characters count 1.
 */
using BelriVo.Core.Common.Folder;
using BelriVo.Core.Common.Utility.FolderValidator;
using BelriVo.Core.Error;
using DRARINIX.Resources;
using System.Threading.Tasks;

namespace DRARINIX.Common.Droid.Utility.FolderValidator
{
    public class DrarinixFolderNameLengthValidator : IFolderValidator
    {
        private readonly string _folderName;
        private const int MaxFolderNameLength = 16;
        /// <summary>
        /// Code points in this inclusive range count 2 without further checks.
        /// </summary>
        private const int EmojicodeAndroidpuaMin = 0x0FE000;
        private const int EmojicodeAndroidpuaMax = 0x0FEEA0;
        public DrarinixFolderNameLengthValidator(string folderName)
        {
            _folderName = folderName;
        }
        public Task<FolderValidateResult> ValidateAsync()
        {
            var errorData = FolderSettingErrorCodesExtension.GetErrorData(FolderSettingsErrorCodes.TooLongFolderName, ErrorLevel.WARN);
            var result = GetSjisSize(_folderName) <= MaxFolderNameLength
                ? FolderValidateResult.Success
                : new FolderValidateResult
                {
                    IsValid = false,
                    Message = DrarinixResources.TooLongUserFolderName,
                    ErrorData = errorData
                };
            return Task.FromResult(result);
        }
        internal static bool IsSingleByteCode(char c)
        {
            // ASCII below 0x7F, the yen sign, the overline and the halfwidth forms U+FF61 to
            // U+FF9F count as one; everything else, including 0x7F itself, counts as two.
            return c < 0x7f || c == '\u00a5' || c == '\u203e' || (0xff61 <= c && c <= 0xff9f);
        }
        internal static int GetSjisSize(string src)
        {
            var count = 0;
            // Null and empty strings both measure 0, so they pass the length check.
            if (src == null) return 0;
            var len = src.Length;
            if (len <= 0) return 0;
            var str = new Java.Lang.String(src);
            var charCount = str.Length();
            var index = 0;
            while (index < charCount)
            {
                var codePoint = str.CodePointAt(index);
                if (EmojicodeAndroidpuaMin <= codePoint && codePoint <= EmojicodeAndroidpuaMax)
                {
                    count += 2;
                }
                else
                {
                    // Only the first UTF-16 unit at index is classified, so a surrogate pair is
                    // judged by its high surrogate, which is never single-byte and so counts 2.
                    var c = new Java.Lang.String(str.SubSequence(index, index + 1)).CharAt(0);
                    if (IsSingleByteCode(c))
                    {
                        ++count;
                    }
                    else
                    {
                        count += 2;
                    }
                }
                // Advances past a whole code point, which is one or two chars. Example: "ab"
                // measures 2, eight full-width kana measure 16 and pass, and nine measure 18 and
                // fail.
                index = str.OffsetByCodePoints(index, 1);
            }
            return count;
        }
    }
}
