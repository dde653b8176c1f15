/*
 * Renders the custom ComposerEditor on Android by copying its background color, placeholder text
 * and placeholder color onto the native edit control. All three are applied when an element is
 * attached, and afterwards each is reapplied only when its own property changes. The control's
 * original hint colors are captured before the first custom placeholder color is set, so a later
 * default color can restore them.
 */
using Android.Content;
using Android.Content.Res;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using BelriVo.Core.UI.CustomViews;

namespace BelriVo.Core.Droid.Renderers
{
    public class ComposerEditorRenderer : EditorRenderer
    {
        public ComposerEditorRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// The native control's original hint colors, captured on the first non-default placeholder
        /// color. Null means the hint colors have never been replaced.
        /// </summary>
        ColorStateList _hintTextColorDefault;

        [System.Security.SecuritySafeCritical]
        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);

            UpdateBackgroundColor();
            UpdatePlaceholder();
            UpdatePlaceholderColor();
        }

        [System.Security.SecuritySafeCritical]
        protected override void OnElementPropertyChanged(object sender,
                                                         System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == VisualElement.BackgroundColorProperty.PropertyName)
            {
                UpdateBackgroundColor();
            }

            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == ComposerEditor.PlaceholderProperty.PropertyName)
            {
                UpdatePlaceholder();
            }
            else if (e.PropertyName == ComposerEditor.PlaceholderColorProperty.PropertyName)
            {
                UpdatePlaceholderColor();
            }
        }

        [System.Security.SecuritySafeCritical]
        void UpdateBackgroundColor()
        {
            Control.SetBackgroundColor(Element.BackgroundColor.ToAndroid());
        }

        [System.Security.SecuritySafeCritical]
        void UpdatePlaceholder()
        {
            // Element is cast with as, so this needs the element to be a ComposerEditor.
            Control.Hint = (Element as ComposerEditor).Placeholder;
        }

        [System.Security.SecuritySafeCritical]
        void UpdatePlaceholderColor()
        {
            var color = (Element as ComposerEditor).PlaceholderColor;

            // A default color means go back to the native hint colors.
            if (color.IsDefault)
            {
                // Nothing was captured, so the hint colors were never replaced and there is
                // nothing to restore.
                if (_hintTextColorDefault == null)
                {
                    return;
                }

                Control.SetHintTextColor(_hintTextColorDefault);

                return;
            }

            // Captured only once, before the first override, so a custom color is never saved as
            // the default.
            if (_hintTextColorDefault == null)
            {
                _hintTextColorDefault = Control.HintTextColors;
            }

            // The captured list supplies the disabled-state entry, so only the normal hint color
            // changes.
            Control.SetHintTextColor(color.ToAndroidPreserveDisabled(_hintTextColorDefault));
        }

        [System.Security.SecuritySafeCritical]
        protected override void Dispose(bool disposing)
        {
            // Drops the captured color list before the base disposal runs.
            _hintTextColorDefault = null;

            base.Dispose(disposing);
        }
    }
}
