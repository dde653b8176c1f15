using System;
using System.Globalization;
using Xamarin.Forms;

namespace DRARINIX.Debug.Converters
{
    /// <summary>
    /// Shows a SIM value read from the device; an empty one is shown as such.
    /// </summary>
    public class StringToDeviceSimValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = value?.ToString();
            return string.IsNullOrEmpty(text) ? "(none)" : text;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
