using Xamarin.Forms;

namespace BelriVo.Core.UI.CustomViews
{
    /// <summary>
    /// Picker whose text keeps room at the right (for an icon laid over it) and at the bottom;
    /// the platform renderer applies the paddings.
    /// </summary>
    public class CustomPicker : Picker
    {
        public static readonly BindableProperty PaddingRightProperty =
            BindableProperty.Create(nameof(PaddingRight), typeof(double), typeof(CustomPicker), 0d);

        public static readonly BindableProperty PaddingBottomProperty =
            BindableProperty.Create(nameof(PaddingBottom), typeof(double), typeof(CustomPicker), 0d);

        public double PaddingRight
        {
            get => (double)GetValue(PaddingRightProperty);
            set => SetValue(PaddingRightProperty, value);
        }

        public double PaddingBottom
        {
            get => (double)GetValue(PaddingBottomProperty);
            set => SetValue(PaddingBottomProperty, value);
        }
    }
}
