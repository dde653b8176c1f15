/*
 * Draws a CustomImage through the fast image renderer and recolors it with the element's
 * TintColor. The tint is applied after each element change and again whenever TintColor or Source
 * changes. A _disposed flag makes both callbacks do nothing after disposal, and Dispose passes to
 * the base only once.
 */
using Android.Content;
using Android.Graphics;
using BelriVo.Core.UI.CustomViews;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.FastRenderers;
using Debug = Xamarin.Forms.Internals.Log;

namespace BelriVo.Core.Droid.Renderers
{
    public class CustomImageRenderer : Xamarin.Forms.Platform.Android.FastRenderers.ImageRenderer
    {
        private bool _disposed;

        public CustomImageRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Image> e)
        {
            if(_disposed)
                return;

            base.OnElementChanged(e);
            UpdateTintColor();
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if(_disposed)
                return;

            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName.Equals(CustomImage.TintColorProperty.PropertyName) ||
                e.PropertyName.Equals(CustomImage.SourceProperty.PropertyName))
            {
                UpdateTintColor();
            }
        }

        internal void UpdateTintColor()
        {
            var color = (Element as CustomImage)?.TintColor;
            // Nothing is applied when the element is not a CustomImage, TintColor is null or no
            // control exists, so any earlier filter stays in place.
            if (!color.HasValue || Control == null)
                return;
            
            var mode = PorterDuff.Mode.SrcIn;
            if (mode == null)
                return;
            
            // SrcIn keeps the image's alpha and replaces the color of every visible pixel with the
            // tint, so an icon on a transparent background becomes a single-color shape.
            Control.SetColorFilter(new PorterDuffColorFilter(color.Value.ToAndroid(), mode));
        }

        protected override void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            _disposed = true;
            base.Dispose(disposing);
        }
    }
}
