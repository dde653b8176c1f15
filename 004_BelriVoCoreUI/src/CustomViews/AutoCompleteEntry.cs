/*
 * An entry that adds two bindable settings for auto-completion: a switch that is on by default and
 * the list of items to offer.
 */
using System.Collections.Generic;
using BelriVo.Core.Common.AutoComplete;
using Xamarin.Forms;

namespace BelriVo.Core.UI.CustomViews
{
    public class AutoCompleteEntry : CustomEntry
    {
        public static BindableProperty EnableAutoCompleteProperty = BindableProperty.Create("EnableAutoComplete", typeof(bool), typeof(AutoCompleteEntry), true);
        /// <summary>
        /// The default is one empty array shared as the default value, so a list has to be assigned
        /// before items can be added.
        /// </summary>
        public static BindableProperty AutoCompleteSetProperty = BindableProperty.Create("AutoCompleteSet", typeof(IList<IAutoCompleteItem>), typeof(AutoCompleteEntry), new IAutoCompleteItem[] { });

        public bool EnableAutoComplete
        {
            get { return (bool)GetValue(EnableAutoCompleteProperty); }
            set { SetValue(EnableAutoCompleteProperty, value); }
        }

        public IList<IAutoCompleteItem> AutoCompleteSet
        {
            get { return (IList<IAutoCompleteItem>)GetValue(AutoCompleteSetProperty); }
            set { SetValue(AutoCompleteSetProperty, value); }
        }
    }
}
