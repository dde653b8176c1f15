/*
 * Turns a tap on the empty area below a scroll view's content into focus on the last composer
 * editor. Every touch reaching this view is fed to a gesture detector before normal dispatch, and
 * the detector's result does not affect dispatch. Of the gesture callbacks, only single-tap-up
 * does anything: it adds up the children's heights in dp, converts the total to pixels, and
 * compares it with the tap's Y. The detector is released on disposal, and a flag stops a second
 * disposal from running.
 */
using Android.Content;
using Android.Runtime;
using Android.Views;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using BelriVo.Core.Droid.Renderers;
using BelriVo.Core.UI.CustomViews;
using Application = Android.App.Application;
using View = Xamarin.Forms.View;

[assembly: ExportRenderer(typeof(ComposerScrollView), typeof(ComposerScrollViewRenderer))]

namespace BelriVo.Core.Droid.Renderers
{
    /// <summary>
    /// Composer scroll view renderer.
    /// </summary>
    public class ComposerScrollViewRenderer : ScrollViewRenderer, GestureDetector.IOnGestureListener
    {
        GestureDetector _gestureDetector;

        /// <summary>
        /// Gets or sets the disposed flag.
        /// </summary>
        /// <value><c>true</c> if disposed; otherwise, <c>false</c>.</value>
        private bool _disposed { get; set; }

        public ComposerScrollViewRenderer(Context context) : base(context) =>
            _gestureDetector = new GestureDetector(Context, this);

        public override bool DispatchTouchEvent(MotionEvent e)
        {
            _gestureDetector.OnTouchEvent(e);
            return base.DispatchTouchEvent(e);
        }

        bool GestureDetector.IOnGestureListener.OnDown(MotionEvent e) => false;
        bool GestureDetector.IOnGestureListener.OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY) => false;
        void GestureDetector.IOnGestureListener.OnLongPress(MotionEvent e)
        {
        }

        bool GestureDetector.IOnGestureListener.OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY) => false;
        void GestureDetector.IOnGestureListener.OnShowPress(MotionEvent e)
        {
        }

        bool GestureDetector.IOnGestureListener.OnSingleTapUp(MotionEvent e)
        {
            var childControls = ((this.Element as ScrollView)?.Content as Layout<View>)?.Children;

            if (childControls == null)
                return false;

            // The sum is of heights, despite the variable name. For example, children of 100 and
            // 50 dp at density 3 give 450 px, so a tap at Y = 500 lies below them all.
            var totalWidth = childControls.Sum(arg => arg.Height);
            if (DpToPx(totalWidth) <= e.GetY())
            {
                var lastSelectable = childControls.Where(arg => arg is ComposerEditor).LastOrDefault();

                // When no ComposerEditor exists, the comparison is null == false, which is false,
                // so nothing is focused. Returning true marks the tap as handled only when focus
                // was actually moved.
                if (lastSelectable?.IsFocused == false)
                {
                    lastSelectable.Focus();
                    return true;
                }
            }

            return false;
        }

        double DpToPx(double dp) => dp * Application.Context.Resources.DisplayMetrics.Density;

        protected override void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            // The finalizer passes false, so the detector is released only on an explicit dispose.
            if (disposing)
            {
                _gestureDetector?.Dispose();
                _gestureDetector = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Releases unmanaged resources when the instance is finalized.
        /// </summary>
        ~ComposerScrollViewRenderer()
        {
            Dispose(false);
        }
    }
}
