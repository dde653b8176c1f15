/*
 * Works as a XAML markup extension: it uses Text as a key into DrarinixResources under that
 * class's Culture. If Text is empty or no resource is found, it returns "Error".
 */
using DRARINIX.Resources;
using System;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRARINIX.Views
{
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (string.IsNullOrEmpty(Text)) return "Error";

            string ret = DrarinixResources.ResourceManager.GetString(Text, DrarinixResources.Culture);

            return ret ?? "Error";
        }
    }
}
