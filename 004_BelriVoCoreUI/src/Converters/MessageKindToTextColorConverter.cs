using System;
using System.Globalization;
using BelriVo.Core.DataStore;
using Xamarin.Forms;

namespace BelriVo.Core.UI.Converters
{
    /// <summary>
    /// 下書きは ColorDraftMessageText、それ以外は ColorTextSecondary. Both keys must exist in the
    /// application resources.
    /// </summary>
    public class MessageKindToTextColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is MessageKind kind && kind == MessageKind.DRAFT)
            {
                return Application.Current.Resources["ColorDraftMessageText"];
            }
            return Application.Current.Resources["ColorTextSecondary"];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
