/*
 * Renderer that gives its ScrollIndicatorsView element a NativeScrollIndicatorsView as the native
 * control; that view reads scroll numbers back through this renderer's Element.
 */
using Android.Content;
using BelriVo.Core.UI.CustomViews;
using Xamarin.Forms.Platform.Android;

namespace BelriVo.Core.Droid.Renderers
{
	public class ScrollIndicatorsViewRenderer : ViewRenderer
	{
		#region Private fields

		private const string LogTag = nameof(ScrollIndicatorsViewRenderer);

		#endregion
		#region Private properties

		/// <summary>
		/// Whether this instance is disposed
		/// </summary>
		private bool _disposed { get; set; }

		#endregion

		#region Constructor

		public ScrollIndicatorsViewRenderer(Context context)
			: base(context)
		{
		}

		#endregion

		#region Protected method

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
		protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.View> e)
		{
			if (_disposed)
			{
				return;
			}

			base.OnElementChanged(e);

			// A new native view is created on every element change, without checking the old or
			// new element.
			var nativeControl = new NativeScrollIndicatorsView(Context, this);
			SetNativeControl(nativeControl);
		}

		#endregion
	}
}
