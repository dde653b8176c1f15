/*
 * Lays out a message body web view together with header and footer views that scroll along with
 * it. Children are tagged with the attached ViewType property. FillParent children fill the whole
 * area. Header and Footer children are measured at the container width and placed from the body's
 * last reported scroll top and content height. The container listens to the body's scroll events,
 * relays them through ScrollChangedEvent, and forwards scroll metric queries to the body. Header
 * and footer heights are cached per width and sent to the body as padding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace BelriVo.Core.UI.CustomViews
{
    /// <summary>
    /// Headerと本文とFooterをスクロールに追従させるView
    /// </summary>
    public class SynchronizedScrollContainer : Layout<View>, IScrollParametersProvider
    {
        /// <summary>
        /// Read per child. A child that never sets it counts as FillParent.
        /// </summary>
        public static readonly BindableProperty ViewTypeProperty =
            BindableProperty.CreateAttached(
                "ViewType",
                typeof(ViewType),
                typeof(SynchronizedScrollContainer),
                ViewType.FillParent);

        /// <summary>
        /// Holds the measured header and footer sizes for one container width. LayoutChildren
        /// reuses it while the integer part of the width stays the same.
        /// </summary>
        private class ViewSizeCache
        {
            internal double Width { get; }
            internal Dictionary<View, SizeRequest> HeaderViewSizes { get; }
            internal Dictionary<View, SizeRequest> FooterViewSizes { get; }

            internal ViewSizeCache(double width, Dictionary<View, SizeRequest> headerViewSizes, Dictionary<View, SizeRequest> footerViewSizes)
            {
                Width = width;
                HeaderViewSizes = headerViewSizes;
                FooterViewSizes = footerViewSizes;
            }

            internal double ComputeHeaderHeight()
            {
                // The tallest header sets the header height. With no headers, DefaultIfEmpty
                // supplies 0 so that Max does not throw on an empty sequence.
                return HeaderViewSizes.Values.Select(arg => arg.Request.Height).DefaultIfEmpty(0).Max();
            }

            internal double ComputeFooterHeight()
            {
                return FooterViewSizes.Values.Select(arg => arg.Request.Height).DefaultIfEmpty(0).Max();
            }
        }

        public enum ViewType
        {
            Header,
            Footer,
            FillParent,
            /// <summary>
            /// Content has the same value as FillParent, so either name tags the same children.
            /// </summary>
            Content = FillParent,
        }

        /// <summary>
        /// Last scroll top and content height reported by the body. They are used to place headers
        /// and footers.
        /// </summary>
        private double _scrollTop;
        private double _contentHeight;

        /// <summary>
        /// Null means the sizes must be measured again. It is reset on any invalidation and rebuilt
        /// by the next LayoutChildren.
        /// </summary>
        private ViewSizeCache _viewSizeCache;

        public event Action<double, double> ScrollChangedEvent;

        public static ViewType GetViewType(BindableObject bindable)
        {
            return (ViewType)bindable.GetValue(ViewTypeProperty);
        }

        public static void SetViewType(BindableObject bindable, ViewType viewType)
        {
            bindable.SetValue(ViewTypeProperty, viewType);
        }

        private ViewSizeCache CalculateViewSizes(double width)
        {
            // Measured with unlimited height so each header and footer reports its full height.
            Dictionary<View, SizeRequest> headerViewSizes = MeasureChildren(ViewType.Header, width, double.PositiveInfinity);
            Dictionary<View, SizeRequest> footerViewSizes = MeasureChildren(ViewType.Footer, width, double.PositiveInfinity);

            return new ViewSizeCache(width, headerViewSizes, footerViewSizes);
        }

        private void UpdateViewSizeCache(ViewSizeCache viewSizeCache)
        {
            ViewSizeCache oldViewSizeCache = _viewSizeCache;
            _viewSizeCache = viewSizeCache;
            SetHeaderAndFooterPadding(oldViewSizeCache, viewSizeCache);
        }

        private void SetHeaderAndFooterPadding(ViewSizeCache oldViewSizeCache, ViewSizeCache newViewSizeCache)
        {
            double oldHeaderHeight = oldViewSizeCache?.ComputeHeaderHeight() ?? 0;
            double oldFooterHeight = oldViewSizeCache?.ComputeFooterHeight() ?? 0;

            double newHeaderHeight = newViewSizeCache?.ComputeHeaderHeight() ?? 0;
            double newFooterHeight = newViewSizeCache?.ComputeFooterHeight() ?? 0;

            // Heights are compared after truncating to int. A change from 40.2 to 40.7 sends no
            // padding, while a change from 40.7 to 41.1 does.
            if ((int)oldHeaderHeight != (int)newHeaderHeight || (int)oldFooterHeight != (int)newFooterHeight)
            {
                // When both new heights are 0, as after a reset to null, no padding call is made.
                if (newHeaderHeight > 0 || newFooterHeight > 0)
                {
                    GetBodyWebView()?.SetHeaderAndFooterPadding(newHeaderHeight, newFooterHeight);
                }
            }
        }

        private List<View> GetChildren(ViewType viewType)
        {
            return this.Children.Where(arg => GetViewType(arg) == viewType).ToList();
        }

        private Dictionary<View, SizeRequest> MeasureChildren(ViewType viewType, double widthConstraint, double heightConstraint)
        {
            Dictionary<View, SizeRequest> viewSizeRequests = new Dictionary<View, SizeRequest>();
            foreach (View child in GetChildren(viewType))
            {
                SizeRequest viewSizeRequest = child.Measure(widthConstraint, heightConstraint, MeasureFlags.None);
                viewSizeRequests.Add(child, viewSizeRequest);
            }

            return viewSizeRequests;
        }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            // Only FillParent children decide the container's size; headers and footers are left
            // out.
            Dictionary<View, SizeRequest>.ValueCollection viewSizeRequests = MeasureChildren(ViewType.FillParent, widthConstraint, heightConstraint).Values;

            double maxWidth = viewSizeRequests.Select(arg => arg.Request.Width).DefaultIfEmpty(0).Max();
            double maxHeight = viewSizeRequests.Select(arg => arg.Request.Height).DefaultIfEmpty(0).Max();

            // An unbounded constraint takes the largest child size, while a bounded one is used as
            // is. With children 300 and 350 wide, a width constraint of 320 gives 320, and an
            // infinite one gives 350.
            double width = double.IsPositiveInfinity(widthConstraint) ? maxWidth : widthConstraint;
            double height = double.IsPositiveInfinity(heightConstraint) ? maxHeight : heightConstraint;
            Size size = new Size(width, height);

            return new SizeRequest(new Size(width, height), size);
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            foreach (View child in GetChildren(ViewType.FillParent))
            {
                Rectangle viewRect = new Rectangle(x, y, width, height);
                child.Layout(viewRect);
            }

            ViewSizeCache viewSizeCache = _viewSizeCache;
            // The cache is rebuilt when it is missing or when the integer width changes, for
            // example from 320 to 375. The rebuild also updates the body's padding.
            if (viewSizeCache == null || (int)viewSizeCache.Width != (int)width)
            {
                viewSizeCache = CalculateViewSizes(width);
                UpdateViewSizeCache(viewSizeCache);
            }

            LayoutHeaderViews(viewSizeCache, width);
            LayoutFooterViews(viewSizeCache, width);
        }

        private void LayoutHeaderViews(ViewSizeCache viewSizeCache, double width)
        {
            double offsetX = 0;

            foreach (View child in GetChildren(ViewType.Header))
            {
                // The lookup needs the same view instances that were measured into the cache.
                SizeRequest viewSizeRequest = viewSizeCache.HeaderViewSizes[child];
                // Headers start at the top and move up by the scroll distance. At a scroll top of
                // 120, a header is placed at y = -120.
                double childOffsetY = -_scrollTop;
                double childHeight = viewSizeRequest.Request.Height;

                Rectangle viewRect = new Rectangle(offsetX, childOffsetY, width, childHeight);
                child.Layout(viewRect);
            }
        }

        private void LayoutFooterViews(ViewSizeCache viewSizeCache, double width)
        {
            double offsetX = 0;

            foreach (View child in GetChildren(ViewType.Footer))
            {
                SizeRequest viewSizeRequest = viewSizeCache.FooterViewSizes[child];
                // Footers end where the body content ends, shifted by the scroll. Content 2000,
                // footer 80 and scroll 500 give y = 2000 - 80 - 500 = 1420.
                double childOffsetY = _contentHeight - viewSizeRequest.Request.Height - _scrollTop;
                double childHeight = viewSizeRequest.Request.Height;

                Rectangle viewRect = new Rectangle(offsetX, childOffsetY, width, childHeight);
                child.Layout(viewRect);
            }
        }

        protected override void InvalidateLayout()
        {
            base.InvalidateLayout();
            // Drops the cache so the next LayoutChildren measures headers and footers again.
            // Because the new heights count as 0, no padding is sent at this point.
            UpdateViewSizeCache(null);
        }

        protected override void OnChildMeasureInvalidated()
        {
            base.OnChildMeasureInvalidated();
            UpdateViewSizeCache(null);
        }

        protected override void OnAdded(View view)
        {
            // The listener is detached from the current body before the child list changes and
            // attached to the resulting body afterwards. This way a replaced body no longer
            // reaches this container, and an unchanged body keeps exactly one subscription.
            UnsetScrollListener();
            base.OnAdded(view);
            SetScrollListener();
        }

        protected override void OnRemoved(View view)
        {
            UnsetScrollListener();
            base.OnRemoved(view);
            SetScrollListener();
        }

        private void OnScrollChanged(double top, double contentHeight)
        {
            ScrollChangedEvent?.Invoke(top, contentHeight);
            _scrollTop = top;
            _contentHeight = contentHeight;

            // Without a cache, sizes are measured at the current width but not stored, so every
            // scroll measures again until the next layout.
            ViewSizeCache viewSizeCache = _viewSizeCache ?? CalculateViewSizes(Width);

            LayoutHeaderViews(viewSizeCache, Width);
            LayoutFooterViews(viewSizeCache, Width);
        }

        public MessageBodyWebView GetBodyWebView()
        {
            // With several web views among the FillParent children, the last one is the body. No
            // match gives null.
            return GetChildren(ViewType.FillParent).LastOrDefault(arg => arg is MessageBodyWebView) as MessageBodyWebView;
        }

        private void SetScrollListener()
        {
            MessageBodyWebView bodyWebView = GetBodyWebView();
            if (bodyWebView != null)
            {
                bodyWebView.ScrollChangedEvent += OnScrollChanged;
            }
        }

        private void UnsetScrollListener()
        {
            MessageBodyWebView bodyWebView = GetBodyWebView();
            if (bodyWebView != null)
            {
                bodyWebView.ScrollChangedEvent -= OnScrollChanged;
            }
        }

        /// <summary>
        /// Each scroll metric query gives 0 when there is no body.
        /// </summary>
        public int ComputeHorizontalScrollExtent()
        {
            return GetBodyWebView()?.ComputeHorizontalScrollExtent() ?? 0;
        }

        public int ComputeHorizontalScrollOffset()
        {
            return GetBodyWebView()?.ComputeHorizontalScrollOffset() ?? 0;
        }

        public int ComputeHorizontalScrollRange()
        {
            return GetBodyWebView()?.ComputeHorizontalScrollRange() ?? 0;
        }

        public int ComputeVerticalScrollExtent()
        {
            return GetBodyWebView()?.ComputeVerticalScrollExtent() ?? 0;
        }

        public int ComputeVerticalScrollOffset()
        {
            return GetBodyWebView()?.ComputeVerticalScrollOffset() ?? 0;
        }

        public int ComputeVerticalScrollRange()
        {
            return GetBodyWebView()?.ComputeVerticalScrollRange() ?? 0;
        }
    }
}
