/*
 * XAML markup extension that looks up Text as a key in AppResources using AppResources.Culture,
 * and returns the literal "Error" when the key is empty or no string is found.
 */
using System;
using System.Resources;
using System.Text;
using BelriVo.Core.UI.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriVo.Core.UI.Views
{
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (string.IsNullOrEmpty(Text))
            {
                return "Error";
            }

            return AppResources.ResourceManager.GetString(Text, AppResources.Culture) ?? "Error";
        }
    }
}
