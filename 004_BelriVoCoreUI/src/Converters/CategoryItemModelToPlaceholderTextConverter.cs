using System;
using System.Globalization;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.Resources;
using Xamarin.Forms;

namespace BelriVo.Core.UI.Converters
{
    /// <summary>
    /// 振り分け条件の種類に合った入力例を出力する; other kinds get no placeholder.
    /// </summary>
    public class CategoryItemModelToPlaceholderTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch ((value as CategoryItemModel)?.Type)
            {
                case CategoryType.MailAddress:
                    return AppResources.FolderDistributionMailAddressPlaceholder;
                case CategoryType.Domain:
                    return AppResources.FolderDistributionDomainPlaceholder;
                case CategoryType.Subject:
                    return AppResources.FolderDistributionSubjectPlaceholder;
                default:
                    return string.Empty;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
