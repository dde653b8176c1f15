using System;
using System.Globalization;
using Xamarin.Forms;

namespace BelriVo.Core.UI.Converters
{
    /// <summary>
    /// bool を反転する
    /// </summary>
    public class InvertBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool b && b);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool b && b);
        }
    }
}
