/*
 * Renders the custom SwipeView on Android so that its last child can be dragged left to ask for
 * removal of the row. Touches go to both a GestureDetector and a ViewDragHelper: the detector's
 * OnScroll captures the child once movement is mostly horizontal, the nested callback limits the
 * drag, and on release the child either slides off-screen or slides back. When the slide settles,
 * the callback either asks the element to remove the row or resets the child. A shared ViewState
 * makes the renderer swallow touches until the row is alive again. During a drag, the parent
 * ListView's pull-to-refresh is turned off, and it is restored afterwards.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Views;
using AndroidX.Core.Widget;
using AndroidX.CustomView.Widget;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using BelriVo.Core.Logging;
using BelriVo.Core.UI.CustomViews;
using BelriVo.Core.UI.Extensions;
using SwipeView = BelriVo.Core.UI.CustomViews.SwipeView;
using ListView = Xamarin.Forms.ListView;

namespace BelriVo.Core.Droid.Renderers
{
    public class SwipeViewRenderer : VisualElementRenderer<SwipeView>, GestureDetector.IOnGestureListener
    {
        private bool _disposed { get; set; } = false;

        /// <summary>
        /// Share of the renderer's width that the child must pass, when released, to be swiped out.
        /// </summary>
        private const float SwipeOutFactor = 0.5f;
        /// <summary>
        /// Release velocity, converted from device-independent units to pixels per second, at or
        /// above which a swipe-out is cancelled. Leftward velocities are negative and never reach
        /// it.
        /// </summary>
        private const float CancelSwipeVelocity = 400f;
        /// <summary>
        /// Share of movement that survives when the child is at or right of its start; the
        /// remainder is subtracted.
        /// </summary>
        private const float ReverseDragWeight = 0.15f;
        private const string LogTag = nameof(SwipeViewRenderer);

        private DragHelperCallback _callback;
        private ViewDragHelper _dragHelper;
        private GestureDetector _gestureDetector;
        private ViewState _viewState;
        /// <summary>
        /// Whether a drag turned off the parent ListView's pull-to-refresh. Null means there is
        /// nothing to restore.
        /// </summary>
        private bool? _isParentPullToRefreshEnabled;

        [System.Security.SecuritySafeCritical]
        public SwipeViewRenderer(Context context) : base(context)
        {
            // The drag helper works on this view's children and reports to the callback; the
            // gesture detector reports to this renderer's IOnGestureListener methods.
            _callback = new DragHelperCallback(this);
            _dragHelper = ViewDragHelper.Create(this, _callback);
            _gestureDetector = new GestureDetector(Context, this);
            SetViewState(ViewState.Alive);
        }

        [Obsolete]
        public SwipeViewRenderer(IntPtr handle, JniHandleOwnership transfer)
        {
        }

        [System.Security.SecuritySafeCritical]
        protected override void OnElementChanged(ElementChangedEventArgs<SwipeView> e)
        {
            if (_disposed)
            {
                return;
            }

            base.OnElementChanged(e);

            // Moves the binding-context handler from the old element to the new one, so only the
            // current element can reset the state.
            if (e.OldElement != null)
            {
                e.OldElement.BindingContextChanged -= this.OnBindingContextChanged;
            }
            if (e.NewElement != null)
            {
                e.NewElement.BindingContextChanged += this.OnBindingContextChanged;
            }
        }

        private void OnBindingContextChanged(object sender, EventArgs e)
        {
            // A new binding context makes the row Alive again, even if it was collapsing or had
            // been removed.
            this.SetViewState(ViewState.Alive);
        }

        private void SetViewState(ViewState state)
        {
            _viewState = state;
        }

        [System.Security.SecuritySafeCritical]
        public override bool OnInterceptTouchEvent(MotionEvent e)
        {
            // With swiping off, or after disposal has nulled the helper, normal touch handling
            // applies.
            if (!Element.IsSwipeEnabled || _dragHelper == null)
            {
                return base.OnInterceptTouchEvent(e);
            }

            // With swiping enabled, while the row is settling out, collapsing or removed, every
            // touch is intercepted here and then consumed in OnTouchEvent, so the row cannot be
            // touched or dragged.
            if (_viewState != ViewState.Alive)
            {
                return true;
            }

            // TryCaptureView refuses every child, so interception depends on a view that OnScroll
            // has captured.
            return _dragHelper.ShouldInterceptTouchEvent(e);
        }

        [System.Security.SecuritySafeCritical]
        public override bool OnTouchEvent(MotionEvent e)
        {
            if (!Element.IsSwipeEnabled || _dragHelper == null)
            {
                return base.OnTouchEvent(e);
            }

            if (_viewState != ViewState.Alive)
            {
                return true;
            }

            // The detector runs first, so a capture made in OnScroll is already in place when the
            // helper processes the same event.
            _gestureDetector?.OnTouchEvent(e);
            _dragHelper.ProcessTouchEvent(e);

            var isDragging = _dragHelper.ViewDragState == ViewDragHelper.StateDragging;

            var requestDisallowInterceptTouchEvent = false;
            // Only a Move during an active drag blocks the parent. Every other event sends false,
            // which lets the parent intercept again.
            switch (e.Action)
            {
                case MotionEventActions.Move:
                    if (isDragging)
                    {
                        requestDisallowInterceptTouchEvent = true;
                    }
                    break;
            }

            Parent?.RequestDisallowInterceptTouchEvent(requestDisallowInterceptTouchEvent);

            // Return true anyway so that the parent ListView will not intercept the event.
            return base.OnTouchEvent(e) || isDragging || e.Action == MotionEventActions.Down;
        }

        public override void ComputeScroll()
        {
            if (_disposed)
            {
                return;
            }

            base.ComputeScroll();

            // ContinueSettling advances a slide started by SmoothSlideViewTo. While it returns
            // true, invalidating schedules another frame and another call here. Passing true
            // defers the idle-state callback to a later post.
            if (_dragHelper?.ContinueSettling(true) == true)
            {
                Invalidate();
            }
        }

        private Android.Views.View GetChildView()
        {
            // The dragged view is the last child; null when there are no children.
            if (ChildCount < 1)
            {
                return null;
            }

            return GetChildAt(ChildCount - 1);
        }

        internal void ResetChildViewPosition()
        {
            var childView = GetChildView();

            if (childView != null)
            {
                // Slides back to the padding offset, the child's resting position, rather than to
                // zero.
                _dragHelper?.SmoothSlideViewTo(childView, PaddingLeftInPixels, PaddingTopInPixels);
                Invalidate();
            }
        }

        #region IOnGestureListener

        public bool OnDown(MotionEvent e)
        {
            return false;
        }

        public bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
        {
            return false;
        }

        public void OnLongPress(MotionEvent e)
        {
        }

        public bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
        {
            // A drag starts only from idle; while dragging or settling, the helper already owns
            // the view.
            if (_dragHelper?.ViewDragState != ViewDragHelper.StateIdle)
            {
                return false;
            }

            // Totals are measured from the down event, not per scroll step. Example: 30 px right
            // and 10 px down captures the child, while 10 px right and 10 px down does not,
            // because ties go to vertical.
            var deltaX = e2.GetX() - e1.GetX();
            var deltaY = e2.GetY() - e1.GetY();

            if (Math.Abs(deltaX) <= Math.Abs(deltaY))
            {
                return false;
            }

            var childView = GetChildView();

            if (childView != null)
            {
                // Captures with the first pointer of the current event. This is the only way a
                // drag starts, since TryCaptureView refuses all children.
                _dragHelper.CaptureChildView(childView, e2.GetPointerId(0));
            }

            // Returns true even when there is no child to capture.
            return true;
        }

        public void OnShowPress(MotionEvent e)
        {
        }

        [System.Security.SecuritySafeCritical]
        public bool OnSingleTapUp(MotionEvent e)
        {
            // Taps are forwarded to the element; returning false reports the tap as not consumed.
            Element.PerformTap();

            return false;
        }

        #endregion

        /// <summary>
        /// Asks the element whether the row may be removed and passes a callback: true marks the
        /// view Removed, while false slides the child back and makes it Alive. After QueryRemove
        /// returns, the state is set to Collapsing.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        private void QueryRemove()
        {
            Element.QueryRemove((removed) =>
            {
                if (removed)
                {
                    SetViewState(ViewState.Removed);
                }
                else
                {
                    RestoreRemovedCellIfNeeded();
                }
            });

            SetViewState(ViewState.Collapsing);
        }

        private int PaddingLeftInPixels
        {
            // Padding in device-independent units, converted to pixels and truncated to int; this
            // is the child's resting offset inside the renderer.
            [System.Security.SecuritySafeCritical]
            get => (int)Context.ToPixels(Element.Padding.Left);
        }

        private int PaddingTopInPixels
        {
            [System.Security.SecuritySafeCritical]
            get => (int)Context.ToPixels(Element.Padding.Top);
        }

        [System.Security.SecuritySafeCritical]
        private void DisableParentPullToResresh()
        {
            // Finds a ListView among the element's ancestors.
            var parentListView = Element.FindAncestor((a) => a is ListView) as ListView;

            // Only an enabled refresh is remembered and turned off, so a ListView that had it
            // disabled is left alone and nothing is restored for it.
            if (parentListView != null && parentListView.IsPullToRefreshEnabled)
            {
                _isParentPullToRefreshEnabled = true;
                parentListView.IsPullToRefreshEnabled = false;
            }
        }

        [System.Security.SecuritySafeCritical]
        private void RestoreParentPullToRefresh()
        {
            var parentListView = Element.FindAncestor((a) => a is ListView) as ListView;

            // Restores only what was turned off, then clears the stored value so a second idle
            // state changes nothing.
            if (parentListView != null && _isParentPullToRefreshEnabled.HasValue)
            {
                parentListView.IsPullToRefreshEnabled = _isParentPullToRefreshEnabled.Value;
                _isParentPullToRefreshEnabled = null;
            }
        }

        private void RestoreRemovedCellIfNeeded()
        {
            // Slides the child back before marking it Alive; used both after a release short of
            // swipe-out and when removal is declined.
            ResetChildViewPosition();
            SetViewState(ViewState.Alive);
        }

        [System.Security.SecuritySafeCritical]
        protected override void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;

            // Only on explicit disposal: unhooks the element and releases the helper objects.
            // Nulling _dragHelper makes later touches fall back to base handling.
            if (disposing)
            {
                if (Element != null)
                {
                    Element.BindingContextChanged -= this.OnBindingContextChanged;
                }

                _callback?.Dispose();
                _callback = null;

                _gestureDetector?.Dispose();
                _gestureDetector = null;

                _dragHelper?.Dispose();
                _dragHelper = null;
            }

            base.Dispose(disposing);
        }

        ~SwipeViewRenderer()
        {
            Dispose(false);
        }

        #region DragHelperCallback

        /// <summary>
        /// Row lifecycle: Alive takes touches; SettlingOut follows a release past the swipe-out
        /// point; Collapsing lasts while the element decides on removal; Removed means it agreed.
        /// Any state other than Alive swallows touches.
        /// </summary>
        private enum ViewState
        {
            Alive,
            SettlingOut,
            Collapsing,
            Removed
        }

        /// <summary>
        /// Nested drag callback that holds the renderer so it can read its size and padding, drive
        /// slides and update its state.
        /// </summary>
        private class DragHelperCallback : ViewDragHelper.Callback
        {
            private bool _disposed { get; set; } = false;

            private SwipeViewRenderer _parent;

            public DragHelperCallback(SwipeViewRenderer parent)
            {
                _parent = parent;
            }

            public override bool TryCaptureView(Android.Views.View child, int pointerId)
            {
                // Refuses every capture by the helper itself; dragging starts only through
                // CaptureChildView in OnScroll.
                return false;
            }

            //Restrict the motion of dragged child view along the horizontal axis
            public override int ClampViewPositionHorizontal(Android.Views.View child, int left, int dx)
            {
                // left is the proposed position, the current one plus dx. At or right of the start
                // only 15% of dx is kept. Example: from 0, dx = 20 gives left 20, which returns 20
                // - 17 = 3. Left of the start the position passes through unchanged.
                const int leftBound = 0;
                if (left >= leftBound)
                {
                    return (int)(left - dx * (1 - ReverseDragWeight));
                }
                else
                {
                    return left;
                }
            }

            //Restrict the motion of dragged child view along the vertical axis
            public override int ClampViewPositionVertical(Android.Views.View child, int top, int dy)
            {
                // Pins the child to the top padding, so vertical movement is ignored.
                return _parent.PaddingTopInPixels;
            }


            public override int GetViewHorizontalDragRange(Android.Views.View child)
            {
                // A nonzero horizontal range lets the helper treat horizontal motion as a drag;
                // the maximum value sets no limit.
                return int.MaxValue;
            }

            public override int GetViewVerticalDragRange(Android.Views.View child)
            {
                return  0; // 0 means the view cannot be dragged vertically
            }

            public override void OnViewReleased(Android.Views.View releasedChild, float xvel, float yvel)
            {
                var cancelSwipeVelocity = _parent.Context.ToPixels(CancelSwipeVelocity);

                // Example: width 1000 px and child released at left -600 gives 600 > 500. A
                // leftward or slow release then slides it to -1200, past the left edge, and marks
                // it SettlingOut. Released at -400, or with a fast rightward release, it slides
                // back to the padding offset.
                if (Math.Abs(releasedChild.Left) > _parent.Width * SwipeOutFactor && xvel < cancelSwipeVelocity)
                {
                    _parent._dragHelper?.SmoothSlideViewTo(releasedChild, (int)(-_parent.Width * 1.2f), _parent.PaddingTopInPixels);
                    _parent.SetViewState(ViewState.SettlingOut);
                }
                else
                {
                    _parent._dragHelper?.SmoothSlideViewTo(releasedChild, _parent.PaddingLeftInPixels, _parent.PaddingTopInPixels);
                }

                // Invalidating starts the ComputeScroll loop that drives the slide.
                _parent.Invalidate();
            }

            public override void OnViewDragStateChanged(int state)
            {
                switch (state)
                {
                    case ViewDragHelper.StateIdle:
                        ActionOnIdleState();
                        break;
                    case ViewDragHelper.StateDragging:
                        ActionOnDraggingState();
                        break;
                }
            }

            protected override void Dispose(bool disposing)
            {
                if (_disposed)
                {
                    return;
                }

                _disposed = true;

                if (disposing)
                {
                    // Drops the back reference to the renderer on explicit disposal.
                    _parent = null;
                }

                base.Dispose(disposing);
            }

            private void ActionOnDraggingState()
            {
                _parent.DisableParentPullToResresh();
            }

            private void ActionOnIdleState()
            {
                // Pull-to-refresh comes back on every idle state. A finished swipe-out then
                // triggers the removal query, and any other settle resets the child and the state.
                _parent.RestoreParentPullToRefresh();

                if (_parent._viewState == ViewState.SettlingOut)
                {
                    _parent.QueryRemove();
                }
                else
                {
                    _parent.RestoreRemovedCellIfNeeded();
                }
            }

            ~DragHelperCallback()
            {
                Dispose(false);
            }
        }

        #endregion
    }
}
