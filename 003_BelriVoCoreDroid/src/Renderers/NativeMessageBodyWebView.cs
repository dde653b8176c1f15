using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Webkit;
using Java.Interop;
using Java.Lang;
using BelriVo.Core.UI.CustomViews;

namespace BelriVo.Core.Droid.Renderers
{
	/// <summary>
	/// Adapts a plain action to the Java callback; the received value is ignored.
	/// </summary>
	internal class ValueCallback : Java.Lang.Object, IValueCallback
	{
		private readonly System.Action? _action;
		internal ValueCallback(System.Action? action)
		{
			this._action = action;
		}
		public void OnReceiveValue(Java.Lang.Object? o)
		{
			_action?.Invoke();
		}
	}

	internal class NativeMessageBodyWebView : WebView, INativeMessageBodyWebView
	{
		#region Private fields

		private int _cachedScrollTop;

		private bool _handlingTouch;
		private bool _ignoringTouch;

		private double _oldHeaderHeight;
		private double _oldFooterHeight;
		private double? _initialScale;
		#endregion
		#region Internal properties

		/// <summary>
		/// The renderer is held weakly so this view does not keep it alive; each callback treats a
		/// missing renderer as "do nothing".
		/// </summary>
		protected virtual WeakReference<MessageBodyWebViewRenderer> _rendererRef { get; }

		private bool _disposed { get; set; }

		#endregion

		#region Private properties

		public object? SearchTag
		{
			get => _searchTag;
		}
		#endregion

		#region Internal fields

		private readonly Java.Lang.Object _searchTag = new Java.Lang.String("");

		#endregion

		#region Internal properties

		public bool IsLoading
		{
			[System.Security.SecuritySafeCritical]
			get
			{
				var view = GetRenderer()?.Element;
				return view != null && ((MessageBodyWebView)view).IsLoading;
			}

			[System.Security.SecuritySafeCritical]
			set
			{
				var view = GetRenderer()?.Element;
				if (view != null)
				{
					((MessageBodyWebView)view).IsLoading = value;
				}

				// This might be important, to clear last drawn result
				if (!value)
				{
					// Redrawing on load end replaces the white fill from OnDraw with the real
					// content.
					Invalidate();
				}
			}
		}
		#endregion

		internal NativeMessageBodyWebView(Context context, MessageBodyWebViewRenderer renderer)
				: base(context)
		{
			((MessageBodyWebView)renderer.Element!).SetNativeView(this);
			_rendererRef = new WeakReference<MessageBodyWebViewRenderer>(renderer);
			// The fixed tag object lets this view be found by tag through SearchTag.
			Tag = _searchTag;
		}

		private NativeMessageBodyWebView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
			// Views created from a Java handle have no renderer, so GetRenderer returns null and
			// the guarded callbacks do nothing.
			_rendererRef = new WeakReference<MessageBodyWebViewRenderer>(null!);
		}

		public void SetInitialScale()
		{
			_initialScale = Scale;
		}

		internal MessageBodyWebViewRenderer? GetRenderer()
		{
			if (_rendererRef.TryGetTarget(out var renderer))
			{
				return renderer;
			}

			return null;
		}

		internal void OnScaleChanged(float oldScale, float newScale)
		{
			OnContentHeightChanged();
		}

		protected override void OnScrollChanged(int l, int t, int oldl, int oldt)
		{
			if (_disposed || GetRenderer() == null)
			{
				return;
			}

			base.OnScrollChanged(l, t, oldl, oldt);

			// The cached top is reused when the scale or padding changes without a scroll.
			_cachedScrollTop = t;
			OnContentHeightChanged(t);
		}

		internal void OnContentHeightChanged()
		{
			if (_disposed || GetRenderer() == null)
			{
				return;
			}

			OnContentHeightChanged(_cachedScrollTop);
		}

		[System.Security.SecuritySafeCritical]
		private void OnContentHeightChanged(int scrollTop)
		{
			((MessageBodyWebView?)GetRenderer()?.Element)?.OnScrollChanged(
				ConvertDevicePixelToFormsValue(scrollTop),
				ConvertDevicePixelToFormsValue(GetContentHeight()));
		}

		private double GetContentHeight()
		{
			return ComputeVerticalScrollRange();
		}

		private double ConvertDevicePixelToFormsValue(double devicePixel)
		{
			var metrics = Context!.Resources!.DisplayMetrics;
			// Pixels are divided by density. For example, 300 px at density 2.0 gives 150.
			return devicePixel / metrics!.Density;
		}

		#region INativeMessageBodyWebView

		int INativeMessageBodyWebView.ComputeVerticalScrollRange()
		{
			return ComputeVerticalScrollRange();
		}

		int INativeMessageBodyWebView.ComputeVerticalScrollOffset()
		{
			return ComputeVerticalScrollOffset();
		}

		int INativeMessageBodyWebView.ComputeVerticalScrollExtent()
		{
			return ComputeVerticalScrollExtent();
		}

		int INativeMessageBodyWebView.ComputeHorizontalScrollRange()
		{
			return ComputeHorizontalScrollRange();
		}

		int INativeMessageBodyWebView.ComputeHorizontalScrollOffset()
		{
			return ComputeHorizontalScrollOffset();
		}

		int INativeMessageBodyWebView.ComputeHorizontalScrollExtent()
		{
			return ComputeHorizontalScrollExtent();
		}

		public void SetHeaderAndFooterPadding(System.Action? callback)
		{
			SetHeaderAndFooterPadding(_oldHeaderHeight, _oldFooterHeight, callback);
		}

		[System.Security.SecuritySafeCritical]
		public void SetHeaderAndFooterPadding(double headerHeight, double footerHeight, System.Action? callback)
		{
			_oldHeaderHeight = headerHeight;
			_oldFooterHeight = footerHeight;

			// This might be happening when this method is called without calling
			//   SetInitialScale.
			if (_initialScale == null)
			{
				// The heights are still remembered, so the overload without arguments can apply
				// them once a scale exists.
				callback?.Invoke();
				return;
			}

			// Changing padding does not change zoom scale on the page. However, in fact, it changes the scale.
			// Actually the scale is still 1, but it is on the other scale factor. So we need to calculate the scale factor
			// and add it to the padding.
			var density = Context!.Resources!.DisplayMetrics!.Density;
			// For example, density 3 and an initial scale of 1.5 give a factor of 2, so a 40
			// header is sent as 80.
			var factor = density / _initialScale!.Value;
			var cmd = MessageBodyWebView.GetSetHeaderAndFooterPaddingScript(
				headerHeight * factor,
				footerHeight * factor);
			EvaluateJavascript(
				cmd,
				new ValueCallback(
				() =>
				{
					if (_disposed || GetRenderer() == null)
					{
						return;
					}

					// Post with 10ms delay to update we added the size of the header/footer
					PostDelayed(
						() =>
						{
							if (_disposed || GetRenderer() == null)
							{
								return;
							}

							OnContentHeightChanged();
						},
						10);
					// The callback runs right after the delayed update is scheduled, not after it
					// has run.
					callback?.Invoke();
				}));
		}

		internal void OnPageStarted()
		{
			// During the loading of the page, some resources, such as image files, take an additional
			// time to display, so a delay of time for the page to be completed will be needed
			// 250 ms is specified by manual testing

			// Call AdjustScale again to ensure the scale is correct because WebView sometimes does not scale rendered
			// contents when navigation is occurred, for example, when the back button(to Inbox) is hit.
			// For this hack, we need to call the AdjustScale twice in order to apply correct scale correctly.
			// If we only call `AwakenScrollBars`, this does not apply correct scale.
			this.AdjustScale(
				() =>
				{
					// Loading ends only once the padding script has completed, at least 250 ms
					// after the page starts.
					IsLoading = false;
				}, 250);
		}

		internal void OnPageFinished()
		{
			// Seems AdjustScale is not called similarly to OnPageStarted()
			this.AdjustScale(null, 80);
		}

		internal void AdjustScale(System.Action? finishedAction, long delayMilliSeconds)
		{
			PostDelayed(
				() =>
				{
					if (_disposed || GetRenderer() == null)
					{
						return;
					}

					// ZoomOut is repeated until it reports no change, and the resulting smallest
					// scale becomes the initial scale.
					while (ZoomOut())
					{
					}

					SetInitialScale();
					SetHeaderAndFooterPadding(finishedAction);
				}, delayMilliSeconds);
		}

		protected override void OnConfigurationChanged(Configuration newConfig)
		{
			if (_disposed || GetRenderer() == null)
			{
				return;
			}

			base.OnConfigurationChanged(newConfig);

			// A configuration change reloads the whole message content.
			GetRenderer()?.LoadFromSource();
		}

		protected override void OnDraw(Canvas? canvas)
		{
			if (_disposed || GetRenderer() == null)
			{
				return;
			}

			// Need to hide content initially. Otherwise, we will see severe flickering
			if (IsLoading)
			{
				// The content is painted white while loading.
				canvas!.DrawColor(Color.White);
			}
			else
			{
				base.OnDraw(canvas);
			}
		}

		public override bool OnTouchEvent(MotionEvent? e)
		{
			if (_disposed || GetRenderer() == null)
			{
				return false;
			}

			switch (e!.ActionMasked)
			{
				case MotionEventActions.Down:
					_handlingTouch = true;
					break;

				case MotionEventActions.PointerDown:
					// With a second finger down, parents may not intercept, so pinch zoom reaches
					// the WebView.
					this.RequestDisallowInterceptTouchEvent(true);
					break;

				case MotionEventActions.Up:
				case MotionEventActions.Cancel:
					_handlingTouch = false;
					_ignoringTouch = false;
					break;
			}

			var handled = _ignoringTouch || base.OnTouchEvent(e);
			return handled;
		}

		public bool isHandlingTouch()
		{
			return _handlingTouch;
		}

		internal void ClearCachedScrollPosition()
		{
			// Reports the top position with the new content height after each finished page.
			_cachedScrollTop = 0;
			OnContentHeightChanged();
		}

		#endregion
		protected override void Dispose(bool disposing)
		{
			if (_disposed)
			{
				return;
			}

			_disposed = true;
			base.Dispose(disposing);
		}

		~NativeMessageBodyWebView()
		{
			Dispose(false);
		}
	}
}
