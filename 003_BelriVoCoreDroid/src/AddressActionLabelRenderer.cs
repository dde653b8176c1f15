/*
 * Renders an AddressActionLabel on Android by turning parts of its text into tappable spans.
 * Attaching the element, or changing one of its four action properties, makes UpdateAddressAction
 * rebuild the styled text. CreateActionSpannable finds every occurrence of each entry's display
 * text, covers it with a command span and colors the address inside it, using the positions that
 * GetMatchedStringIndexAll supplies.
 */
using BelriVo.Core.UI.CustomViews;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace BelriVo.Core.Droid
{
	public class AddressActionLabelRenderer : CustomLabelRenderer
	{
		private const string LogTag = "AddressActionLabelRenderer";

		public AddressActionLabelRenderer(Context context) : base(context)
		{
		}

		[global::System.Security.SecuritySafeCritical]
		protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
		{
			base.OnElementChanged(e);

			AddressActionLabel oldLabel = e.OldElement as AddressActionLabel;
			AddressActionLabel newLabel = e.NewElement as AddressActionLabel;

			// The rebuild is skipped only when an old element exists and shares ActionData
			// (compared with Equals), the command and both colors with the new one. A first
			// attach, which has no old element, always rebuilds.
			if (oldLabel != null && (
				Equals(oldLabel.ActionData, newLabel?.ActionData) &&
				oldLabel.ActionCommand == newLabel?.ActionCommand &&
				oldLabel.ActionAddressTextColor == newLabel?.ActionAddressTextColor &&
				oldLabel.ActionPressedBackgroundColor == newLabel.ActionPressedBackgroundColor
				))
			{
				return;
			}
			UpdateAddressAction();
		}

		[global::System.Security.SecuritySafeCritical]
		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged(sender, e);

			if (e.PropertyName == AddressActionLabel.ActionDataProperty.PropertyName ||
					e.PropertyName == AddressActionLabel.ActionCommandProperty.PropertyName ||
					e.PropertyName == AddressActionLabel.ActionAddressTextColorProperty.PropertyName ||
					e.PropertyName == AddressActionLabel.ActionPressedBackgroundColorProperty.PropertyName)
			{
				UpdateAddressAction();
			}
		}

		[global::System.Security.SecuritySafeCritical]
		private void UpdateAddressAction()
		{
			TextView control = Control;
			AddressActionLabel addressActionLabel = Element as AddressActionLabel;
			// Nothing is styled until the native view, the label, a non-empty ActionData, a
			// command and non-empty text are all present. A later property change tries again.
			if (control is null ||
				addressActionLabel is null ||
				addressActionLabel.ActionData is null ||
				!addressActionLabel.ActionData.Any() ||
				addressActionLabel.ActionCommand is null ||
				string.IsNullOrEmpty(addressActionLabel.Text))
			{
				return;
			}

			// A single empty state set matches every view state, so link text keeps the label's
			// own TextColor instead of the platform link color.
			int[][] states = { new int[] { } };
			int[] colors = { addressActionLabel.TextColor.ToAndroid() };
			ColorStateList textColor = new ColorStateList(states, colors);

			control.SetLinkTextColor(textColor);

			var bgColor = addressActionLabel.ActionPressedBackgroundColor.ToAndroid();
			var addressTextColor = addressActionLabel.ActionAddressTextColor.ToAndroid();
			var spannable = CreateActionSpannable(
				addressActionLabel.Text,
				addressActionLabel.ActionData,
				addressActionLabel.ActionCommand,
				bgColor,
				addressTextColor);
			control.TextFormatted = spannable;
			// Clickable spans only react to taps when the TextView has a movement method.
			control.MovementMethod = new LinkTouchMovementMethod();
		}

		[global::System.Security.SecuritySafeCritical]
		internal SpannableString CreateActionSpannable(string text, IEnumerable<AddressActionData> data, ICommand command, Android.Graphics.Color pressedBgColor, Android.Graphics.Color addressTextColor)
		{
			var spannable = new SpannableString(text);
			// Entries are grouped by display text and only the first entry of each group is kept,
			// so a display text that is listed twice gets a single address.
			data.GroupBy(arg => arg.DisplayText).Select(
				arg =>
				{
					return arg.FirstOrDefault();
				})
				.Where(a => a?.Address != null)
				.ForEach(
				arg =>
				{
					GetMatchedStringIndexAll(text, arg.DisplayText).ForEach(
						index =>
						{
							var mailAddress = arg.Address.Address;
							if (string.IsNullOrEmpty(mailAddress))
							{
								return;
							}

							var clickableSpan = new CommandClickableSpan(pressedBgColor, command, arg.Address);
							spannable.SetSpan(clickableSpan, index, index + arg.DisplayText.Length, SpanTypes.ExclusiveExclusive);

							var displayAddress = text.Substring(index, arg.DisplayText.Length);
							if (string.IsNullOrEmpty(displayAddress))
							{
								return;
							}
							var addressOffset = index + displayAddress.LastIndexOf(mailAddress, global::System.StringComparison.Ordinal);
							if (addressOffset < 0 || text.Length < addressOffset + mailAddress.Length)
							{
								return;
							}

							var foreColorSpan = new ForegroundColorSpan(addressTextColor);
							spannable.SetSpan(foreColorSpan, addressOffset, addressOffset + mailAddress.Length, SpanTypes.ExclusiveExclusive);
						}
					);
				});
			return spannable;
		}

		/// <summary>
		/// Yields each start index of data in text, using ordinal comparison. Each search starts
		/// one past the previous hit, so overlapping matches count: "aa" in "aaa" yields 0 and 1.
		/// </summary>
		private IEnumerable<int> GetMatchedStringIndexAll(string text, string data)
		{
			var index = -1;
			while (true)
			{
				index = text.IndexOf(data, index + 1, global::System.StringComparison.Ordinal);
				if (index < 0)
				{
					break;
				}
				if (text.Length - data.Length < index)
				{
					yield return 0;
					break;
				}
				yield return index;
			}
		}
	}
}
