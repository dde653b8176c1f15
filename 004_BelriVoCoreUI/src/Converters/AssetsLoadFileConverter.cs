/*
 * Rewrites an asset file name for the current culture by inserting a suffix just before its
 * extension. For ja or ja-JP the suffix is _ja. For any other culture it is empty, so the name
 * comes back unchanged.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace BelriVo.Core.UI.Converters
{
    /// <summary>
    /// Assets内のファイルを読み込む場合に使われるコンバーター
    /// </summary>
    public class AssetsLoadFileConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (String.IsNullOrEmpty((string)value))
            {
                return value;
            }

            // A null culture skips the rewrite and returns the name as given.
            if (culture != null)
            {
                string language = "";
                if (culture.Name == "ja" || culture.Name == "ja-JP")
                {
                    // 日本語の場合はsingle_line_edit.png => single_line_edit_ja.pngのようにする
                    language = "_ja";
                }
                return AdjustValue((string)value, language);
            }

            return value;
        }

        private string AdjustValue(string value, string language)
        {
            // 拡張子を除いたファイル名の後部に任意の文字を足す
            int extensionIndex = value.LastIndexOf(".", StringComparison.Ordinal);
            // A name with no dot has no extension, so it is returned as is. For example, icon
            // stays icon.
            if (extensionIndex == -1)
            {
                return value;
            }

            string extension = value.Substring(extensionIndex);
            value = value.Substring(0, extensionIndex);

            // ファイル名に「_ja」等を含んでいたら含ませない
            int languageIndex = value.LastIndexOf(language, StringComparison.Ordinal);
            if (languageIndex == -1)
            {
                value = value + language;
            }

            return value + extension;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
