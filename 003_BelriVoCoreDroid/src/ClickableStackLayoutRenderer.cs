/*
 * Renders a Xamarin.Forms StackLayout on Android so that a tap runs a command and the view shows a
 * touch ripple, when its element is a ClickableStackLayout with a command and clicking enabled.
 * Touch events go from the view's touch listener into a GestureDetector. A single tap calls
 * PerformClick, which reaches OnClick, which checks CanExecute and then runs ClickCommand with
 * ClickCommandParameter. Element and property changes re-run UpdateClickCommand and
 * UpdateBackgroundColor, which attach or detach the listeners and pick either a ripple drawable or
 * a solid color. A _disposed flag set in Dispose makes later callbacks return early.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using BelriVo.Core.UI.CustomViews;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using View = Android.Views.View;

namespace BelriVo.Core.Droid
	{
	public class ClickableStackLayoutRenderer
		: VisualElementRenderer<StackLayout>, View.IOnClickListener, View.IOnTouchListener,
		  GestureDetector.IOnGestureListener
		{
		#region Constant

		private const string LogTag = "ClickableStackLayoutRenderer";

		#endregion

		#region private Property

		/// <summary>
		/// Created in the context constructor with this renderer as its listener; OnTouch feeds
		/// every touch event to it.
		/// </summary>
		GestureDetector _gestureDetector;

		/// <summary>
		/// Set once by Dispose and checked first by the callbacks, so they do nothing after
		/// disposal.
		/// </summary>
		bool _disposed { get; set; }

		#endregion

		#region Constructor

		public ClickableStackLayoutRenderer(Context context) : base(context)
			{
			_gestureDetector = new GestureDetector(Context, this);
			}

		public ClickableStackLayoutRenderer(IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
			{
			}

		#endregion

		#region Override

		[System.Security.SecuritySafeCritical]
		protected override void OnElementChanged(ElementChangedEventArgs<StackLayout> e)
			{
			if (_disposed)
				{
				return;
				}

			base.OnElementChanged(e);

			UpdateClickCommand();
			UpdateBackgroundColor();
			}

		[System.Security.SecuritySafeCritical]
		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
			{
			if (_disposed)
				{
				return;
				}

			// Only these three properties are handled here. A change to IsClickEnabled or
			// ClickCommand can switch the view between clickable and not clickable, and
			// UpdateClickCommand re-applies the background for either case.
			if ((e.PropertyName == ClickableStackLayout.IsClickEnabledProperty.PropertyName) ||
				(e.PropertyName == ClickableStackLayout.ClickCommandProperty.PropertyName))
				{
				UpdateClickCommand();
				}
			else if (e.PropertyName == VisualElement.BackgroundColorProperty.PropertyName)
				{
				UpdateBackgroundColor();
				}

			base.OnElementPropertyChanged(sender, e);
			}

		#endregion

		#region private Method

		[System.Security.SecuritySafeCritical]
		private void UpdateClickCommand()
			{
			var clickableStackLayout = Element as ClickableStackLayout;
			if (clickableStackLayout == null)
				{
				return;
				}

			// The view is clickable only when a command is set and IsClickEnabled is true. For
			// example, a command with IsClickEnabled false goes to the else branch, which removes
			// both listeners and paints the plain background color with no ripple.
			if ((clickableStackLayout.ClickCommand != null) && (clickableStackLayout.IsClickEnabled))
				{
				Clickable = true;
				this.SetOnClickListener(this);
				this.SetOnTouchListener(this);
				UpdateBackgroundColor();
				}
			else
				{
				Clickable = false;
				this.SetOnClickListener(null);
				this.SetOnTouchListener(null);
				this.SetBackgroundColor(clickableStackLayout.BackgroundColor.ToAndroid());
				}
			}

		[System.Security.SecuritySafeCritical]
		private void UpdateBackgroundColor()
			{
			if (_disposed)
				{
				return;
				}

			// Default or Transparent means no color was chosen, so the theme ripple or the
			// rounded-corner ripple drawable becomes the background. Any other color replaces the
			// ripple with that solid color, so a colored layout shows no ripple.
			if ((Element.BackgroundColor == Color.Default) || (Element.BackgroundColor == Color.Transparent))
				{
				TypedValue outValue = new TypedValue();
				// A null cast result or any other ripple value falls to default and leaves the
				// current background unchanged.
				switch ((Element as ClickableStackLayout)?.AndroidRippleEffect)
					{
					case ClickableStackLayout.AndroidRipple.Normal:
						// With resolveRefs true, ResolveAttribute fills outValue.ResourceId with
						// the drawable that the current theme uses for selectableItemBackground.
						Context.Theme.ResolveAttribute(Android.Resource.Attribute.SelectableItemBackground, outValue, true);
						this.SetBackgroundResource(outValue.ResourceId);
						break;
					case ClickableStackLayout.AndroidRipple.Borderless:
						Context.Theme.ResolveAttribute(Android.Resource.Attribute.SelectableItemBackgroundBorderless, outValue, true);
						this.SetBackgroundResource(outValue.ResourceId);
						break;
					case ClickableStackLayout.AndroidRipple.CornersRounded:
						this.SetBackgroundResource(Resource.Drawable.ripple_corners_rounded_btn_bg);
						break;
					default:
						break;
					}
				}
			else
				{
				this.SetBackgroundColor(Element.BackgroundColor.ToAndroid());
				}
			}

		#endregion

		#region IDisposable

		[System.Security.SecuritySafeCritical]
		protected override void Dispose(bool disposing)
			{
			if (_disposed)
				{
				return;
				}

			_disposed = true;

			// Listeners are cleared only on explicit disposal; the finalizer passes false and
			// makes no calls on the native view.
			if (disposing)
				{
				this.SetOnClickListener(null);
				this.SetOnTouchListener(null);
				}

			base.Dispose(disposing);
			}

		~ClickableStackLayoutRenderer()
			{
			Dispose(false);
			}

		#endregion

		#region Interface Member

		// View.IOnClickListener

		[System.Security.SecuritySafeCritical]
		public void OnClick(View v)
			{
			if (_disposed)
				{
				return;
				}

			var clickableStackLayout = Element as ClickableStackLayout;
			if (clickableStackLayout?.ClickCommand == null)
				{
				return;
				}
			// CanExecute receives the same parameter that Execute gets, so a command that refuses
			// the parameter is skipped without notice.
			if (clickableStackLayout.ClickCommand.CanExecute(clickableStackLayout.ClickCommandParameter))
				{
				clickableStackLayout.ClickCommand.Execute(clickableStackLayout.ClickCommandParameter);
				}
			}

		// View.IOnTouchListener

		[System.Security.SecuritySafeCritical]
		public bool OnTouch(View v, MotionEvent e)
			{
			// The detector's return value tells Android whether this listener consumed the event.
			return _gestureDetector.OnTouchEvent(e);
			}

		// GestureDetector.IOnGestureListener

		[System.Security.SecuritySafeCritical]
		public bool OnDown(MotionEvent e)
			{
			//GestureDetector return to false so View's OnTouchEvent return to false and View will not be used.
			return true;
			}

		/// <summary>
		/// Flings and scrolls are reported as handled but do nothing; only a single tap leads to a
		/// click.
		/// </summary>
		[System.Security.SecuritySafeCritical]
		public bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
			{
			return true;
			}

		[System.Security.SecuritySafeCritical]
		public void OnLongPress(MotionEvent e)
			{
			}

		[System.Security.SecuritySafeCritical]
		public bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
			{
			return true;
			}

		[System.Security.SecuritySafeCritical]
		public void OnShowPress(MotionEvent e)
			{
			}

		[System.Security.SecuritySafeCritical]
		public bool OnSingleTapUp(MotionEvent e)
			{
			// After disposal a tap is still reported as handled, but no click is performed.
			if (_disposed)
				{
				return true;
				}

			// PerformClick calls the OnClickListener set in UpdateClickCommand, which is OnClick,
			// and returns true when a listener ran.
			return PerformClick();
			}

		#endregion
		}
	}
