using System;
using System.Globalization;
using Xamarin.Forms;

namespace BelriVo.Core.UI.Converters
{
    /// <summary>
    /// フラグ状態をアイコン名にする: flagged gives the unflag action, otherwise the flag action.
    /// </summary>
    public class FlagStatusToIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool flagged && flagged ? "ic_action_unflag" : "ic_action_flag";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
