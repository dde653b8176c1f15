using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace BelriVo.Core.UI.Converters
{
    /// <summary>
    /// Takes the ListView and the row's BindingContext: the separator is hidden on the first
    /// row of the list (or of its group) and shown on every other row.
    /// </summary>
    public class ListViewFirstItemSeparatorVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var listView = values?.Length > 0 ? values[0] as ListView : null;
            var item = values?.Length > 1 ? values[1] : null;
            var source = listView?.ItemsSource as IEnumerable;
            if (source == null || item == null)
            {
                return true;
            }

            var lists = listView.IsGroupingEnabled
                ? source.Cast<object>().OfType<IEnumerable>()
                : new[] { source };
            return !lists.Any(list => Equals(list.Cast<object>().FirstOrDefault(), item));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
