using System;
using System.Globalization;
using Xamarin.Forms;

namespace DRARINIX.Converters
{
    /// <summary>
    /// Gives the flag button's icon for the message's flagged state.
    /// </summary>
    public class MailDetailPageFlagButtonIconConverter : IValueConverter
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
