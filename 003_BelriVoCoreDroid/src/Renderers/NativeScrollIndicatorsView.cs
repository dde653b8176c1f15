/*
 * Android view that exists to draw scroll bars, taking every range, offset and extent from the
 * ScrollIndicatorsView element reached through a weakly held renderer. After disposal, or once the
 * renderer has been collected, each value is 0.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Views;
using Java.Interop;
using BelriVo.Core.UI.CustomViews;

namespace BelriVo.Core.Droid.Renderers
{
	internal class NativeScrollIndicatorsView : View, INativeScrollIndicatorsView
	{
		#region Private fields

		private const string LogTag = "NativeScrollIndicatorsView";

		/// <summary>
		/// Held weakly so this view does not keep its renderer alive.
		/// </summary>
		private readonly WeakReference<ScrollIndicatorsViewRenderer> _rendererRef;

		#endregion

		private bool _disposed { get; set; }

		protected override void Dispose(bool disposing)
		{
			if (_disposed)
			{
				return;
			}

			_disposed = true;
			base.Dispose(disposing);
		}

		[System.Security.SecuritySafeCritical]
		internal NativeScrollIndicatorsView(Context context, ScrollIndicatorsViewRenderer renderer)
			: base(context)
		{
			((ScrollIndicatorsView)renderer.Element!).SetNativeView(this);
			_rendererRef = new WeakReference<ScrollIndicatorsViewRenderer>(renderer);

			// OutsideOverlay draws the bars over the content at the view's edges.
			ScrollBarStyle = ScrollbarStyles.OutsideOverlay;
			VerticalScrollBarEnabled = true;
			HorizontalScrollBarEnabled = true;
			ScrollbarFadingEnabled = true;

			// The view is built in code with no XML attributes, so scroll bar drawing is set up
			// here from defaults.
			InitializeScrollbars(null);
		}

		#region INativeScrollIndicatorsView

		[System.Security.SecuritySafeCritical]
		protected override int ComputeVerticalScrollRange()
		{
			// Zero range means no bar is drawn.
			return GetFormsView()?.ComputeVerticalScrollRange() ?? 0;
		}

		[System.Security.SecuritySafeCritical]
		protected override int ComputeVerticalScrollOffset()
		{
			return GetFormsView()?.ComputeVerticalScrollOffset() ?? 0;
		}

		[System.Security.SecuritySafeCritical]
		protected override int ComputeVerticalScrollExtent()
		{
			return GetFormsView()?.ComputeVerticalScrollExtent() ?? 0;
		}

		[System.Security.SecuritySafeCritical]
		protected override int ComputeHorizontalScrollRange()
		{
			return GetFormsView()?.ComputeHorizontalScrollRange() ?? 0;
		}

		[System.Security.SecuritySafeCritical]
		protected override int ComputeHorizontalScrollOffset()
		{
			return GetFormsView()?.ComputeHorizontalScrollOffset() ?? 0;
		}

		[System.Security.SecuritySafeCritical]
		protected override int ComputeHorizontalScrollExtent()
		{
			return GetFormsView()?.ComputeHorizontalScrollExtent() ?? 0;
		}

		bool INativeScrollIndicatorsView.AwakenScrollBars()
		{
			// Exposes the protected AwakenScrollBars; the result says whether the bars were shown.
			return AwakenScrollBars();
		}

		#endregion
		[System.Security.SecuritySafeCritical]
		private ScrollIndicatorsView? GetFormsView()
		{
			// Once disposed, no element is reported, so every Compute method returns 0.
			if (_disposed)
			{
				return null;
			}

			if (_rendererRef.TryGetTarget(out var renderer))
			{
				return (ScrollIndicatorsView?)renderer.Element;
			}

			return null;
		}
	}
}
