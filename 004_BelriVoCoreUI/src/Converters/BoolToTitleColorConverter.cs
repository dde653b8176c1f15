/*
 * Picks a title color from the application resources. True gives the ColorTextDisabled resource
 * and false gives ColorTextPrimary.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace BelriVo.Core.UI.Converters
{
    /// <summary>
    /// 未開封かどうか
    /// </summary>
    public class BoolToTitleColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-bool value throws on this unboxing cast.
            if ((bool)value)
            {
                return Application.Current.Resources["ColorTextDisabled"];
            }
            else
            {
                return Application.Current.Resources["ColorTextPrimary"];
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
