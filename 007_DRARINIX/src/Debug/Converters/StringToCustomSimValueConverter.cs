using System;
using System.Globalization;
using Xamarin.Forms;

namespace DRARINIX.Debug.Converters
{
    /// <summary>
    /// Shows a SIM value entered for debugging; no value means none was set.
    /// </summary>
    public class StringToCustomSimValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = value?.ToString();
            return string.IsNullOrEmpty(text) ? "(not set)" : text;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
