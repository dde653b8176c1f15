/*
 * Renders Xamarin.Forms buttons on Android with their text in its own casing and with a background
 * chosen from the element's color. A default or transparent BackgroundColor swaps in a ripple
 * drawable picked by CustomBackgroundButton.AndroidRippleEffect, and any other color is painted
 * solid. The background is applied when an element is attached and again each time BackgroundColor
 * changes. After Dispose, a flag stops every override from touching the native control.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.Util;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using CustomViews = BelriVo.Core.UI.CustomViews;

namespace BelriVo.Core.Droid
{
    /// <summary>
    /// Custom background button renderer.
    /// </summary>
    public class CustomBackgroundButtonRenderer : ButtonRenderer
    {
        private const string LogTag = nameof(CustomBackgroundButtonRenderer);
        /// <summary>
        /// Set once by Dispose and checked first in every override and in UpdateBackgroundColor.
        /// </summary>
        private bool _disposed { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="BelriVo.Core.Droid.CustomBackgroundButtonRenderer"/> class.
        /// </summary>
        public CustomBackgroundButtonRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// Dispose the specified disposing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Repeated Dispose calls return here, so base.Dispose runs only once.
            if (_disposed) { return; }
            _disposed = true;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Raises the element changed event.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            if (_disposed) { return; }

            // The base call creates and attaches Control, and the two calls below need it.
            base.OnElementChanged(e);

            // Turns off upper-casing so the label shows the Text exactly as given.
            Control.SetAllCaps(false);
            UpdateBackgroundColor();
        }

        /// <summary>
        /// Raises the element property changed event.
        /// </summary>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_disposed) { return; }

            // Only BackgroundColor changes reach UpdateBackgroundColor. This runs before the base
            // handler, so the base still processes the same change afterward.
            if (e.PropertyName == VisualElement.BackgroundColorProperty.PropertyName)
            {
                UpdateBackgroundColor();
            }

            base.OnElementPropertyChanged(sender, e);
        }

        private void UpdateBackgroundColor()
        {
            if (_disposed) { return; }

            // Default and Transparent both count as no color set, and this selects the ripple path
            // instead of a solid fill.
            if (Element.BackgroundColor == Color.Default ||
                Element.BackgroundColor == Color.Transparent)
            {
                var typedValue = new TypedValue();
                // For a plain Button the cast gives null and control falls to default, so the
                // native background stays as it is.
                switch ((Element as CustomViews.CustomBackgroundButton)?.AndroidRippleEffect)
                {
                    case CustomViews.CustomBackgroundButton.AndroidRipple.Borderless:
                        // With resolveRefs true, ResolveAttribute follows the theme attribute to a
                        // drawable, and its ResourceId is then set as the background.
                        Context.Theme.ResolveAttribute(Resource.Attribute.selectableItemBackgroundBorderless, typedValue, true);
                        Control.SetBackgroundResource(typedValue.ResourceId);
                        break;
                    case CustomViews.CustomBackgroundButton.AndroidRipple.Normal:
                        Context.Theme.ResolveAttribute(Resource.Attribute.selectableItemBackground, typedValue, true);
                        Control.SetBackgroundResource(typedValue.ResourceId);
                        break;
                    case CustomViews.CustomBackgroundButton.AndroidRipple.CornersRounded:
                        Control.SetBackgroundResource(Resource.Drawable.ripple_corners_rounded_btn_bg);
                        break;
                    default:
                        break;
                }
                // Returning here keeps the transparent or default color from being painted over
                // the ripple background.
                return;
            }

            Control.SetBackgroundColor(Element.BackgroundColor.ToAndroid());
        }
    }
}
