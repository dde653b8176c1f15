/*
 * Tints the checkbox button from the current theme, using colorControlActivated for the checked
 * state and colorControlNormal for every other state. The tint is reapplied whenever the
 * renderer's element changes.
 */
using Android.Content;
using Android.Content.Res;
using Android.Util;
using AndroidX.Core.Content;
using AndroidX.Core.Widget;
using BelriVo.Core.UI.CustomViews;
using Xamarin.Forms.Platform.Android;

namespace BelriVo.Core.Droid.Renderers
{
    public class CustomCheckBoxRenderer : CheckBoxRenderer
    {
        public CustomCheckBoxRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.CheckBox> e)
        {
            base.OnElementChanged(e);
            ResetControlColor();
        }

        internal void ResetControlColor()
        {
            TypedValue bgTypedValue = new TypedValue();
            // Passing true resolves references, and the resulting ResourceId goes to GetColor, so
            // these theme attributes must point to color resources.
            Context.Theme.ResolveAttribute(Android.Resource.Attribute.ColorControlActivated, bgTypedValue, true);
            int colorControlActivated = ContextCompat.GetColor(Context, bgTypedValue.ResourceId);

            TypedValue tintTypedValue = new TypedValue();
            Context.Theme.ResolveAttribute(Android.Resource.Attribute.ColorControlNormal, tintTypedValue, true);
            int colorControlNormal = ContextCompat.GetColor(Context, tintTypedValue.ResourceId);

            // States are matched in order, so the checked entry must come before the empty state
            // set, which matches any state.
            ColorStateList colors = new ColorStateList(
                new[] {new[] {Android.Resource.Attribute.StateChecked}, new int[] { }},
                new[] {colorControlActivated, colorControlNormal}
            );

            CompoundButtonCompat.SetButtonTintList(Control, colors);
        }
    }
}
