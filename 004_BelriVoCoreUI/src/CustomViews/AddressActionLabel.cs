/*
 * Declares a label that carries, as bindable properties, a list of address entries, a command and
 * two colors. Code that renders or handles the label reads these values; the label itself adds no
 * behavior. AddressActionData pairs the text to show with the address it stands for.
 */
using System.Collections.Generic;
using BelriVo.Core.DataStore;
using Xamarin.Forms;

namespace BelriVo.Core.UI.CustomViews
{
    public class AddressActionLabel : CustomLabel
    {
        /// <summary>
        /// ActionData and ActionCommand have no default and stay null until set; both colors
        /// default to Color.Default.
        /// </summary>
        public static readonly BindableProperty ActionDataProperty =  BindableProperty.Create(nameof(ActionData), typeof(System.Collections.Generic.IEnumerable<AddressActionData>), typeof(CustomLabel));
        public static readonly BindableProperty ActionCommandProperty = BindableProperty.Create(nameof(ActionCommand), typeof(System.Windows.Input.ICommand), typeof(CustomLabel));
        public static readonly BindableProperty ActionAddressTextColorProperty = BindableProperty.Create(nameof(ActionAddressTextColor), typeof(Color), typeof(CustomLabel), Color.Default);
        public static readonly BindableProperty ActionPressedBackgroundColorProperty = BindableProperty.Create(nameof(ActionPressedBackgroundColor), typeof(Color), typeof(CustomLabel), Color.Default);


        public  IEnumerable<AddressActionData> ActionData
        {
            get { return (IEnumerable<AddressActionData>)GetValue(ActionDataProperty); }
            set { SetValue(ActionDataProperty, value); }
        }

        public  System.Windows.Input.ICommand ActionCommand
        {
            get { return (System.Windows.Input.ICommand)GetValue(ActionCommandProperty); }
            set { SetValue(ActionCommandProperty, value); }
        }


        public  Color ActionAddressTextColor
        {
            get { return (Color)GetValue(ActionAddressTextColorProperty); }
            set { SetValue(ActionAddressTextColorProperty, value); }
        }

        public  Color ActionPressedBackgroundColor
        {
            get { return (Color)GetValue(ActionPressedBackgroundColorProperty); }
            set { SetValue(ActionPressedBackgroundColorProperty, value); }
        }
    }

    /// <summary>
    /// One entry of ActionData: DisplayText is what is shown and Address is the address it refers
    /// to.
    /// </summary>
    public class AddressActionData
    {
        public string DisplayText { get; set; }
        public IAddress Address { get; set; }
    }
}
