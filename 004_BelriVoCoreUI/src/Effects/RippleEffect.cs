using System.Linq;
using Xamarin.Forms;

namespace BelriVo.Core.UI.Effects
{
    /// <summary>
    /// Attached flag that puts the platform's touch ripple on a view.
    /// </summary>
    public static class RippleEffect
    {
        public static readonly BindableProperty IsRippleEnabledProperty =
            BindableProperty.CreateAttached("IsRippleEnabled", typeof(bool), typeof(RippleEffect), false,
                propertyChanged: OnIsRippleEnabledChanged);

        public static bool GetIsRippleEnabled(BindableObject view)
        {
            return (bool)view.GetValue(IsRippleEnabledProperty);
        }

        public static void SetIsRippleEnabled(BindableObject view, bool value)
        {
            view.SetValue(IsRippleEnabledProperty, value);
        }

        public static readonly BindableProperty RippleColorProperty =
            BindableProperty.CreateAttached("RippleColor", typeof(Color), typeof(RippleEffect), Color.Default);

        public static Color GetRippleColor(BindableObject view)
        {
            return (Color)view.GetValue(RippleColorProperty);
        }

        private static void OnIsRippleEnabledChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bindable is View view))
            {
                return;
            }

            var effect = view.Effects.OfType<Ripple>().FirstOrDefault();
            if ((bool)newValue && effect == null)
            {
                view.Effects.Add(new Ripple());
            }
            else if (!(bool)newValue && effect != null)
            {
                view.Effects.Remove(effect);
            }
        }

        /// <summary>
        /// Resolved by the platform as "BelriVo.RippleEffect".
        /// </summary>
        public class Ripple : RoutingEffect
        {
            public Ripple() : base("BelriVo.RippleEffect")
            {
            }
        }
    }
}
