using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using BelriVo.Core.UI.CustomViews;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Color = Android.Graphics.Color;

namespace BelriVo.Core.Droid
{
    /// <summary>
    /// Platform-dependent CustomEntryRenderer 
    /// </summary>
    public class CustomEntryRenderer : EntryRenderer
    {
        const string LogTag = nameof(CustomEntryRenderer);

        /// <summary>
        /// Called when [element changed].
        /// </summary>
        /// <param name="e">The e.</param>
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            // Element and Control can be null while the renderer is being torn down or not yet
            // attached, so padding is applied only when both exist.
            base.OnElementChanged(e);

            if (Element == null || Control == null)
            {
                return;
            }

            SetPaddingLeft();
            SetPaddingTop();
            SetPaddingRight();
            SetPaddingBottom();
        }

        /// <summary>
        /// Called when [element property changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Each padding property is handled on its own; the other three sides are kept at their
            // current values.
            if (e.PropertyName == CustomEntry.PaddingLeftProperty.PropertyName)
            {
                SetPaddingLeft();
                return;
            }
            if (e.PropertyName == CustomEntry.PaddingTopProperty.PropertyName)
            {
                SetPaddingTop();
                return;
            }
            if (e.PropertyName == CustomEntry.PaddingRightProperty.PropertyName)
            {
                SetPaddingRight();
                return;
            }
            if (e.PropertyName == CustomEntry.PaddingBottomProperty.PropertyName)
            {
                SetPaddingBottom();
                return;
            }
        }

        /// <summary>
        /// Always returns false, so this entry never takes focus through a focus request.
        /// </summary>
        public override bool RequestFocus(FocusSearchDirection direction, Android.Graphics.Rect previouslyFocusedRect)
        {
            // # 760 Entry item focus obstraction hack ;)
            // maybe have issue when disable the focus request.
            //  - corsolidated account setting dialog
            //    entry item cursor can't move , that make enable to input something.
            //    requestfocus make cursor active. may transfer requestfocus to embedded activity.
            return false;
        }

        /// <summary>
        /// Sets the left of the padding.
        /// </summary>
        private void SetPaddingLeft()
        {
            var paddingLeft = ((CustomEntry)Element).PaddingLeft;
            if (paddingLeft != null)
            {
                // Converts the value from device-independent units to pixels and truncates: 10 at
                // density 2.75 gives 27 px.
                var left = (int)(paddingLeft * Android.Content.Res.Resources.System.DisplayMetrics.Density);
                // Only the left side is replaced; a null value leaves the current padding
                // unchanged.
                Control.SetPadding(left, Control.PaddingTop, Control.PaddingRight, Control.PaddingBottom);
            }
        }

        /// <summary>
        /// Sets the top of the padding.
        /// </summary>
        private void SetPaddingTop()
        {
            var paddingTop = ((CustomEntry)Element).PaddingTop;
            if (paddingTop != null)
            {
                // Converts dp to px with truncation, as for the left side.
                var top = (int)(paddingTop * Android.Content.Res.Resources.System.DisplayMetrics.Density);
                Control.SetPadding(Control.PaddingLeft, top, Control.PaddingRight, Control.PaddingBottom);
            }
        }

        /// <summary>
        /// Sets the right of the padding.
        /// </summary>
        private void SetPaddingRight()
        {
            var paddingRight = ((CustomEntry)Element).PaddingRight;
            if (paddingRight != null)
            {
                // Converts dp to px with truncation, as for the left side.
                var right = (int)(paddingRight * Android.Content.Res.Resources.System.DisplayMetrics.Density);
                Control.SetPadding(Control.PaddingLeft, Control.PaddingTop, right, Control.PaddingBottom);
            }
        }

        /// <summary>
        /// Sets the bottom of the padding.
        /// </summary>
        private void SetPaddingBottom()
        {
            var paddingBottom = ((CustomEntry)Element).PaddingBottom;
            if (paddingBottom != null)
            {
                // Converts dp to px with truncation, as for the left side.
                var bottom = (int)(paddingBottom * Android.Content.Res.Resources.System.DisplayMetrics.Density);
                Control.SetPadding(Control.PaddingLeft, Control.PaddingTop, Control.PaddingRight, bottom);
            }
        }
    }
}
