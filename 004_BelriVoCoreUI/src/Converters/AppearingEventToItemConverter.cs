/*
 * Hands a binding the Item carried by an ItemVisibilityEventArgs rather than the event arguments
 * themselves. Any other input, including null, yields null.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace BelriVo.Core.UI.Converters
{
    /// <summary>
    /// インスタンスを出力する
    /// </summary>
    public class AppearingEventToItemConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            object ret = null;
            if (value is ItemVisibilityEventArgs)
            {
                ret = (value as ItemVisibilityEventArgs).Item;
            }
            return ret;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only: converting back throws.
            throw new NotImplementedException();
        }
    }
}
