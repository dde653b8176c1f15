/*
 * Extends the Xamarin.Forms Entry with four separate nullable padding values, one per side, each
 * kept as a bindable property so it can be set from XAML, styles or bindings. The class itself
 * only stores and returns these values; nothing here applies them to the layout.
 */
using Xamarin.Forms;

namespace BelriVo.Core.UI.CustomViews
{
    public class CustomEntry : Entry
    {
        /// <summary>
        /// A null default lets a consumer tell an unset side from an explicit 0; OneWay means a
        /// bound source value flows into the view, not back out of it.
        /// </summary>
        public static BindableProperty PaddingLeftProperty = BindableProperty.Create(
            propertyName: "PaddingLeft",
            returnType: typeof(int?),
            declaringType: typeof(CustomEntry),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay
        );

        /// <summary>
        /// The cast to int? holds because the registered return type and default are both int?.
        /// </summary>
        public int? PaddingLeft
        {
            get => (int?)GetValue(PaddingLeftProperty);
            set => SetValue(PaddingLeftProperty, value);
        }

        /// <summary>
        /// Same pattern as the left side: null until set, one-way from a binding.
        /// </summary>
        public static BindableProperty PaddingTopProperty = BindableProperty.Create(
            propertyName: "PaddingTop",
            returnType: typeof(int?),
            declaringType: typeof(CustomEntry),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay
        );

        public int? PaddingTop
        {
            get => (int?)GetValue(PaddingTopProperty);
            set => SetValue(PaddingTopProperty, value);
        }

        public static BindableProperty PaddingRightProperty = BindableProperty.Create(
            propertyName: "PaddingRight",
            returnType: typeof(int?),
            declaringType: typeof(CustomEntry),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay
        );

        public int? PaddingRight
        {
            get => (int?)GetValue(PaddingRightProperty);
            set => SetValue(PaddingRightProperty, value);
        }

        public static BindableProperty PaddingBottomProperty = BindableProperty.Create(
                   propertyName: "PaddingBottom",
                   returnType: typeof(int?),
                   declaringType: typeof(CustomEntry),
                   defaultValue: null,
                   defaultBindingMode: BindingMode.OneWay
               );

        public int? PaddingBottom
        {
            get => (int?)GetValue(PaddingBottomProperty);
            set => SetValue(PaddingBottomProperty, value);
        }
    }
}
