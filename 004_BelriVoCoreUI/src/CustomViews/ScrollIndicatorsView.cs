/*
 * Shows native scroll bars for the layout it sits in. When its parent implements
 * IScrollParametersProvider, it subscribes to that parent's scroll events, and on each one it asks
 * the registered native view to wake its scroll bars. The extent, offset and range queries are
 * forwarded to the same parent and give 0 when the parent is not a provider. The native view is
 * supplied from outside through SetNativeView.
 */
using System;
using Xamarin.Forms;

namespace BelriVo.Core.UI.CustomViews
{
    /// <summary>
    /// Scrollbar表示View
    /// </summary>
    public class ScrollIndicatorsView : View
    {
        /// <summary>
        /// Held as a weak reference so that this view does not keep the native view alive. It
        /// starts with no target, so wake-ups are ignored until SetNativeView is called.
        /// </summary>
        private readonly WeakReference<INativeScrollIndicatorsView> _nativeViewRef = new WeakReference<INativeScrollIndicatorsView>(null);

        protected override void OnParentSet()
        {
            base.OnParentSet();

            IScrollParametersProvider provider = GetParent();
            if (provider != null)
            {
                provider.ScrollChangedEvent += OnScrollChanged;
            }
        }

        public int ComputeHorizontalScrollExtent()
        {
            return GetParent()?.ComputeHorizontalScrollExtent() ?? 0;
        }

        public int ComputeHorizontalScrollOffset()
        {
            return GetParent()?.ComputeHorizontalScrollOffset() ?? 0;
        }

        public int ComputeHorizontalScrollRange()
        {
            return GetParent()?.ComputeHorizontalScrollRange() ?? 0;
        }

        public int ComputeVerticalScrollExtent()
        {
            return GetParent()?.ComputeVerticalScrollExtent() ?? 0;
        }

        public int ComputeVerticalScrollOffset()
        {
            return GetParent()?.ComputeVerticalScrollOffset() ?? 0;
        }

        public int ComputeVerticalScrollRange()
        {
            return GetParent()?.ComputeVerticalScrollRange() ?? 0;
        }

        public void SetNativeView(INativeScrollIndicatorsView nativeView)
        {
            _nativeViewRef.SetTarget(nativeView);
        }

        private INativeScrollIndicatorsView GetNativeView()
        {
            // A collected or never-set target gives null, and callers skip the call.
            if (_nativeViewRef.TryGetTarget(out INativeScrollIndicatorsView result))
            {
                return result;
            }

            return null;
        }

        /// <summary>
        /// The scroll top and content height are not used; only the fact that a scroll happened
        /// matters here.
        /// </summary>
        private void OnScrollChanged(double top, double contentHeight)
        {
            GetNativeView()?.AwakenScrollBars();
        }

        private IScrollParametersProvider GetParent()
        {
            if (Parent is IScrollParametersProvider)
            {
                return (IScrollParametersProvider)Parent;
            }

            return null;
        }
    }
}
