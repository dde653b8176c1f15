using Android.Content;
using Android.Widget;
using Java.Lang;
using BelriVo.Core.Droid.Renderers;
using BelriVo.Core.UI.CustomViews;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
[assembly: ExportRenderer(typeof(UnscrollableListView), typeof(UnscrollableListViewRenderer))]

namespace BelriVo.Core.Droid.Renderers
{
    using Android.OS;
    using Android.Runtime;
    using AndroidApp = Android.App.Application;
    
    /// <summary>
    /// Unscrollable list view renderer.
    /// </summary>
    public class UnscrollableListViewRenderer : ListViewRenderer
    {
        /// <summary>
        /// Log tag.
        /// </summary>
        private const string LogTag = nameof(UnscrollableListViewRenderer);

        /// <summary>
        /// Gets or sets the disposed flag.
        /// </summary>
        /// <value><c>true</c> if disposed; otherwise, <c>false</c>.</value>
        private bool _disposed { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnscrollableListViewRenderer" /> class.
        /// </summary>
        /// <param name="context">Context.</param>
        public UnscrollableListViewRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// Dispose the specified disposing.
        /// </summary>
        /// <param name="disposing">If set to <c>true</c> disposing.</param>
        protected override void Dispose(bool disposing)
        {
            // Dispose can run more than once, so the flag makes every call after the first return
            // without touching the base renderer again.
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            if (Element is UnscrollableListView listView)
            {
                listView.ReloadDataEvent -= ReloadData;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the native control.
        /// </summary>
        /// <returns>The native control.</returns>
        protected override Android.Widget.ListView CreateNativeControl()
        {
            // Swapping in the native subclass is what makes the list ignore touches; the Forms
            // base would otherwise create a normal scrolling list.
            return new NativeUnscrollableListView(Context);
        }

        /// <summary>
        /// Raises the element changed event.
        /// </summary>
        /// <param name="e">E.</param>
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.ListView> e)
        {
            // A renderer that has already been disposed must not rebuild its control when the
            // element changes late.
            if (_disposed)
            {
                return;
            }

            base.OnElementChanged(e);

            if (e.OldElement is UnscrollableListView oldListView)
            {
                oldListView.ReloadDataEvent -= ReloadData;
            }

            if (e.NewElement is UnscrollableListView customListView)
            {
                // Removing before adding keeps exactly one subscription if the same element is
                // handed to this renderer again.
                customListView.ReloadDataEvent -= ReloadData;
                customListView.ReloadDataEvent += ReloadData;
            }
        }

        /// <summary>
        /// Reloads the data.
        /// </summary>
        internal void ReloadData()
        {
            (Control.Adapter as BaseAdapter
             ?? (Control.Adapter as HeaderViewListAdapter)?.WrappedAdapter as BaseAdapter)
                ?.NotifyDataSetChanged();
        }
    }

    /// <summary>
    /// Native unscrollable list view.
    /// </summary>
    /// <seealso cref="Android.Widget.ListView"/>
    internal class NativeUnscrollableListView : Android.Widget.ListView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NativeUnscrollableListView" /> class.
        /// </summary>
        /// <param name="context">Context.</param>
        public NativeUnscrollableListView(Context context) : base(context)
        {
            // With scrolling blocked there is nothing to show progress for, so scroll bars and
            // fading edges are turned off.
            VerticalScrollBarEnabled = false;
            HorizontalScrollBarEnabled = false;
            SetFadingEdgeLength(0);
        }

        /// <summary>
        /// Raises the intercept touch event event.
        /// </summary>
        /// <param name="ev">Ev.</param>
        public override bool OnInterceptTouchEvent(Android.Views.MotionEvent ev)
        {
            // Returning false from both touch methods leaves every gesture to the parent, so an
            // outer scroll container moves the page instead of this list.
            return false;
        }

        /// <summary>
        /// Raises the touch event event.
        /// </summary>
        /// <returns><c>true</c>, if touch event was oned, <c>false</c> otherwise.</returns>
        /// <param name="e">E.</param>
        public override bool OnTouchEvent(Android.Views.MotionEvent e)
        {
            return false;
        }
    }
}
