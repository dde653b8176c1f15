using System;
using Android.Content;
using Xamarin.Forms.Platform.Android;
using BelriVo.Core.Droid.Renderers;
using BelriVo.Core.UI.CustomViews;
using Xamarin.Forms;
using Android.Views;
using Java.Lang;
using Android.OS;

[assembly: ExportRenderer(typeof(SynchronizedScrollContainer),
    typeof(SynchronizedScrollContainerRenderer))]

namespace BelriVo.Core.Droid.Renderers
{
    /// <summary>
    /// Synchronized scroll container renderer.
    /// </summary>
    public class SynchronizedScrollContainerRenderer : ViewRenderer
    {
        /// <summary>
        /// A value that represents the threshold from where the view
        /// should scroll.
        /// </summary>
        private readonly int _touchSlop;

        /// <summary>
        /// A value for the last distance of motion when
        /// the view was touched.
        /// </summary>
        private float _lastMotionY;

        /// <summary>
        /// A value that represents the identifier for the
        /// touch that should be able to scroll the view.
        /// </summary>
        private int _activePointerId;

        /// <summary>
        /// A value that indicates if the user is touching
        /// the view.
        /// </summary>
        private bool _touchIsDown;

        /// <summary>
        /// The missed pointer down.
        /// </summary>
        private bool _missedPointerDown;

        /// <summary>
        /// The web view.
        /// </summary>
        private NativeMessageBodyWebView _webView;

        /// <summary>
        /// The log tag.
        /// </summary>
        private const string LogTag = nameof(SynchronizedScrollContainerRenderer);

        /// <summary>
        /// Gets or sets the disposed flag.
        /// </summary>
        /// <value><c>true</c> if disposed; otherwise, <c>false</c>.</value>
        private bool _disposed { get; set; }

        /// <summary>
        /// Release the resources acquired by this instance.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Guards against a second Dispose unsubscribing twice or disposing the base twice.
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            // Unsubscribing only when disposing is true keeps the finalizer path away from managed
            // objects.
            if (disposing && Element != null)
            {
                Element.BindingContextChanged -= Element_BindingContextChanged;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SynchronizedScrollContainerRenderer"/> class.
        /// </summary>
        /// <param name="context"></param>
        public SynchronizedScrollContainerRenderer(Context context) : base(context)
        {
            // Touch slop is the platform's distance in pixels a finger must travel before a move
            // counts as a scroll; it is read once per context.
            _touchSlop = ViewConfiguration.Get(Context).ScaledTouchSlop;
        }

        /// <summary>
        /// Raises the element changed event.
        /// </summary>
        /// <param name="e">E.</param>
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.View> e)
        {
            if (_disposed)
            {
                return;
            }

            base.OnElementChanged(e);

            if (e.OldElement != null)
            {
                e.OldElement.BindingContextChanged -= Element_BindingContextChanged;
            }

            // A new binding context means a new message, so the cached web view lookup has to be
            // dropped.
            if (e.NewElement != null)
            {
                e.NewElement.BindingContextChanged += Element_BindingContextChanged;
            }
        }

        private void Element_BindingContextChanged(object sender, EventArgs e)
        {
            _webView = null;
        }

        /// <summary>
        /// Lazy lookup: the web view is searched for by tag on first use and cached until the
        /// binding context changes or a child is added.
        /// </summary>
        private NativeMessageBodyWebView NativeWebView
        {
            get
            {
                if (_webView == null)
                {
                    _webView = FindWebView();
                }

                return _webView;
            }
        }

        private NativeMessageBodyWebView FindWebView()
        {
            if (_disposed)
            {
                return null;
            }

            object searchTag = ((SynchronizedScrollContainer)Element).GetBodyWebView()?.SearchTag;
            // Only a Java object can serve as a view tag; any other search tag, or none, yields
            // null rather than a failed cast.
            return (searchTag as Java.Lang.Object == null) ? null : (NativeMessageBodyWebView)FindViewWithTag((Java.Lang.Object)searchTag);
        }

        /// <summary>
        /// Called when a view has been added to this ViewGroup.
        /// </summary>
        /// <param name="child">The view that was added.</param>
        public override void OnViewAdded(Android.Views.View child)
        {
            base.OnViewAdded(child);
            // Adding a child may put a new web view in the tree, so the cache is cleared and the
            // next access searches again.
            _webView = null;
        }

        /// <summary>
        /// Forwards the fake motion event.
        /// </summary>
        /// <param name="original">Original.</param>
        /// <param name="newAction">New action.</param>
        private void ForwardFakeMotionEvent(MotionEvent original, MotionEventActions newAction)
        {
            // The copy gets its action changed, so the event the framework still owns is left
            // untouched.
            MotionEvent motionEvent = MotionEvent.Obtain(original);
            motionEvent.Action = newAction;
            NativeWebView?.OnTouchEvent(motionEvent);
        }

        /// <summary>
        /// Implement this method to intercept all touch screen motion events.
        /// </summary>
        /// <returns><c>true</c>, if intercept touch event was oned, <c>false</c> otherwise.</returns>
        /// <param name="ev">Ev;This is the motion event being dispatched. Callers should not recycle this event if it is used with OnTouchEvent(MotionEvent) but instead should allow the view hierarchy to recycle it automatically.</param>
        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            if (_disposed)
            {
                return false;
            }

            // While the web view is consuming a gesture itself, this container steps aside and
            // lets it run.
            if (NativeWebView?.isHandlingTouch() ?? false)
            {
                return false;
            }

            var intercept = false;
            switch (ev.ActionMasked)
            {
                case MotionEventActions.Down:
                    _lastMotionY = ev.GetY();
                    _activePointerId = ev.GetPointerId(0);
                    break;

                case MotionEventActions.Move:
                {
                    // The pointer that started the gesture may have lifted; a negative index means
                    // it is gone, and nothing is intercepted.
                    int pointerIndex = ev.FindPointerIndex(_activePointerId);
                    if (pointerIndex >= 0)
                    {
                        float y = ev.GetY(pointerIndex);
                        var yDiff = (int)System.Math.Abs(y - _lastMotionY);
                        // A vertical drift of more than touch slop, for example 20 px against a
                        // slop of 16, counts as a scroll and takes over the gesture.
                        if (yDiff > _touchSlop)
                        {
                            _lastMotionY = y;
                            intercept = true;
                        }
                    }

                    break;
                }

                case MotionEventActions.PointerDown:
                {
                    // A second finger is taken at once, and the flag makes sure the web view is
                    // later given the pointer-down it never saw.
                    intercept = true;
                    _missedPointerDown = true;
                    // This also stops ancestors from stealing the rest of a multi-touch gesture.
                    this.RequestDisallowInterceptTouchEvent(true);
                    break;
                }
            }

            return intercept;
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            switch (e.ActionMasked)
            {
                case MotionEventActions.Up:
                case MotionEventActions.Cancel:
                    // The gesture has ended, so the next one must start the web view with a fresh
                    // down event.
                    _touchIsDown = false;
                    break;

                case MotionEventActions.Move:
                case MotionEventActions.PointerDown:
                    // Once interception starts mid-gesture, the web view never saw the down, so
                    // one is synthesised before the first forwarded move.
                    if (!_touchIsDown)
                    {
                        ForwardFakeMotionEvent(e, MotionEventActions.Down);
                        if (_missedPointerDown)
                        {
                            // Replays the second-finger event after the synthetic down, since the
                            // web view needs the down first.
                            ForwardFakeMotionEvent(e, MotionEventActions.PointerDown);
                            _missedPointerDown = false;
                        }

                        _touchIsDown = true;
                    }
                    break;
            }

            // Every event this container handles ends up in the web view; with no web view it is
            // reported as unhandled.
            var handled = NativeWebView?.OnTouchEvent(e) ?? false;
            return handled;
        }
    }
}
