/*
 * Gives a Xamarin.Forms element a platform ripple background. UpdateBackground builds a
 * RippleDrawable from the current colours and sets it on the native view when the effect attaches,
 * and again whenever the element's background or its attached ripple colour changes.
 */
using System.ComponentModel;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Runtime;
using BelriVo.Core.UI.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using View = Android.Views.View;

namespace BelriVo.Core.Droid.Effects
{
	/// <summary>
	/// VisualElementに対するRippleEffectの処理を実装するネイティブクラスです。
	/// </summary>
	[Preserve(AllMembers = true)]
	public class VisualElementRippleEffect : PlatformEffect
	{
		private const string LogTag = "VisualElementRippleEffect";

		/// <inheritdoc />
		protected override void OnAttached()
		{
			UpdateBackground();
		}

		/// <inheritdoc />
		protected override void OnDetached()
		{
		}

		/// <inheritdoc />
		protected override void OnElementPropertyChanged(PropertyChangedEventArgs args)
		{
			if (args.PropertyName == VisualElement.BackgroundProperty.PropertyName ||
			    args.PropertyName == RippleEffect.RippleColorProperty.PropertyName)
			{
				UpdateBackground();
			}
		}

		/// <summary>
		/// Element の背景とリップル色を更新します。
		/// </summary>
		public void UpdateBackground()
		{
			VisualElement element = Element as VisualElement;
			if (element == null)
			{
				return;
			}

			// Falls back to the container view when Control is null; when both are null, nothing
			// is changed.
			View view = Control ?? Container;
			if (view == null)
			{
				return;
			}

			// The drawables are rebuilt on every call, so the background and ripple colours are
			// always read fresh from the element.
			ColorDrawable background = new ColorDrawable(element.BackgroundColor.ToAndroid());
			RippleDrawable rippleDrawable =
				new RippleDrawable(ColorStateList.ValueOf(RippleEffect.GetRippleColor(element).ToAndroid()), background,
					null);
			view.SetBackground(rippleDrawable);
			// ボタン上にある同期型処理を実行するインジケーターが消えるのを防止する。
			view.StateListAnimator = null;
		}
	}
}
