/*
 * Android list renderer that feeds native scroll state back to a CustomListView element.
 * Scroll-state events set IsTouchScrolling and IsScrolling, while scroll events and ItemsSource
 * changes recompute IsLastItemVisible. It also tints the pull-to-refresh indicator from the theme
 * accent color and keeps its spinner in step with window focus. A shared _disposed flag turns the
 * handlers into no-ops once Dispose has run, and Dispose detaches the scroll handlers that
 * OnElementChanged attached.
 */
using System;
using Android.Content;
using BelriVo.Core.UI.CustomViews;
using Xamarin.Forms.Platform.Android;

namespace BelriVo.Core.Droid.Renderers
{
	public class CustomListViewRenderer : ListViewRenderer
	{
		#region Private fields

		private const string LogTag = nameof(CustomListViewRenderer);

		#endregion

		/// <summary>
		/// Whether this instance is disposed
		/// </summary>
		private bool _disposed { get; set; }

		#region Constructor

		public CustomListViewRenderer(Context context)
			: base(context)
		{
		}

		#endregion

		#region Protected method

		[System.Security.SecuritySafeCritical]
		protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.ListView> e)
		{
			// Once disposed, the renderer must not reach the base class or the native control
			// again; the same guard repeats in the handlers below.
			if (_disposed)
			{
				return;
			}

			base.OnElementChanged(e);
			if (Control != null)
			{
				// Removing before adding keeps a single subscription when OnElementChanged runs
				// again for the same native list, so handlers never fire twice per event.
				Control.ScrollStateChanged -= OnScrollStateChanged;
				Control.ScrollStateChanged += OnScrollStateChanged;
				Control.Scroll -= OnScroll;
				Control.Scroll += OnScroll;
			}

			SetRefreshIndicatorColor();
		}

		[System.Security.SecuritySafeCritical]
		protected override void OnElementPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (_disposed)
			{
				return;
			}

			base.OnElementPropertyChanged(sender, e);
			// A new items source changes the adapter count without any scroll event, so the
			// last-item flag is recomputed here.
			if (Xamarin.Forms.ItemsView<Xamarin.Forms.Cell>.ItemsSourceProperty.PropertyName.Equals(e.PropertyName))
			{
				UpdateLastItemVisibility();
			}
		}

		[System.Security.SecuritySafeCritical]
		public override void OnWindowFocusChanged(bool hasWindowFocus)
		{
			if (_disposed)
			{
				return;
			}

			base.OnWindowFocusChanged(hasWindowFocus);

			if ((Control as Android.Views.View)?.Parent is AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout srl)
			{
				// The spinner shows only while the window has focus and the element is refreshing;
				// a null Element compares unequal to true and gives false.
				srl.Refreshing = hasWindowFocus && Element?.IsRefreshing == true;
			}
		}

		#endregion

		#region Private method

		// @Note It's hack for the native issue Xamarin cannot detect scroll end
		[System.Security.SecuritySafeCritical]
		private void OnScrollStateChanged(object? sender, Android.Widget.AbsListView.ScrollStateChangedEventArgs e)
		{
			if (_disposed)
			{
				return;
			}

			if (Element is CustomListView listView)
			{
				// IsScrolling is false only at Idle, so a fling that settles flips it back and
				// gives the element a scroll-end signal.
				listView.IsTouchScrolling = Android.Widget.ScrollState.TouchScroll.Equals(e.ScrollState);
				listView.IsScrolling = !Android.Widget.ScrollState.Idle.Equals(e.ScrollState);
			}
		}

		private void OnScroll(object? sender, Android.Widget.AbsListView.ScrollEventArgs e)
		{
			UpdateLastItemVisibility();
		}

		[System.Security.SecuritySafeCritical]
		private void UpdateLastItemVisibility()
		{
			if (_disposed)
			{
				return;
			}

			if (Element is CustomListView listView)
			{
				// You need to scroll to the bottom further because the last item is not focusable
				// If the last item is focusable, then you can simply use Android.Widget.ListView.LastVisiblePosition
				int? count = Control?.Adapter?.Count;
				// A null count (no control or adapter) or zero compares false, leaving
				// IsLastItemVisible unchanged.
				if (count > 0)
				{
					// Example: with 20 rows, count - 2 is 18, so the flag turns true once position
					// 18, the next-to-last row, is on screen.
					listView.IsLastItemVisible = Control!.LastVisiblePosition >= (count - 2);
				}
			}
		}

		[System.Security.SecuritySafeCritical]
		private void SetRefreshIndicatorColor()
		{
			var typedValue = new Android.Util.TypedValue();
			Context.Theme.ResolveAttribute(Android.Resource.Attribute.ColorAccent, typedValue, true);
			// When the accent attribute resolves to no resource id, the indicator keeps its
			// default colors.
			if (typedValue.ResourceId != 0)
			{
				// SetRefreshIndicatorColors is the not supported method by ListView SwipeRefreshLayout
				((Control as Android.Views.View)?.Parent as AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout)?.SetColorSchemeColors(Resources.GetColor(typedValue.ResourceId, Context.Theme));
			}
		}

		#endregion

		#region Dispose

		protected override void Dispose(bool disposing)
		{
			if (_disposed)
			{
				return;
			}

			// The flag is set first so any handler raised during teardown already returns early.
			_disposed = true;
			if (disposing)
			{
				if (Control != null)
				{
					Control.ScrollStateChanged -= OnScrollStateChanged;
					Control.Scroll -= OnScroll;
				}
			}

			base.Dispose(disposing);
		}

		~CustomListViewRenderer()
		{
			// The finalizer passes false, so the event handlers are not detached on this path.
			Dispose(false);
		}

		#endregion
	}
}
