/*
 * Maps CustomLabel's extra bindable properties onto the native TextView: line limits, ellipsizing,
 * a drawable background found by name, a computed width, and a command run when the text is
 * tapped. OnElementChanged applies each setting on first attach, or when it differs from the
 * previous element's value. OnElementPropertyChanged reapplies only the setting tied to the
 * changed property. For taps, UpdateClickCommand wraps the whole text in a CommandClickableSpan,
 * which is a TouchableSpan, and installs LinkTouchMovementMethod. That method marks the span
 * pressed while a finger is on it, so the span paints PressedBackgroundColor, and on release
 * LinkMovementMethod calls the span's OnClick, which runs the ICommand.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using CustomViews = BelriVo.Core.UI.CustomViews;
using AColor = Android.Graphics.Color;

namespace BelriVo.Core.Droid
{
    /// <summary>
    /// Custom label renderer.
    /// </summary>
    public class CustomLabelRenderer : LabelRenderer
    {
        private const string LogTag = nameof(CustomLabelRenderer);
        /// <summary>
        /// Set once by Dispose. The event overrides check it and return early so they do nothing
        /// after disposal.
        /// </summary>
        private bool _disposed { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="BelriVo.Core.Droid.CustomLabelRenderer"/> class.
        /// </summary>
        public CustomLabelRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// Dispose the specified disposing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_disposed) { return; }
            _disposed = true;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Raises the element changed event.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            if (_disposed) { return; }
            base.OnElementChanged(e);

            // Either cast is null for a plain Label, which is why the comparisons below use
            // newOne?. and the Update methods recheck Element.
            var newOne = e.NewElement as CustomViews.CustomLabel;
            var oldOne = e.OldElement as CustomViews.CustomLabel;

            // When oldOne is null (first attach) every update below runs. When an element is
            // replaced, a method is skipped if the value is equal, for example MaxLines 2 to 2.
            if (oldOne == null ||
                oldOne.MaxLines != newOne?.MaxLines)
            {
                UpdateMaxLines();
            }

            if (oldOne == null ||
                oldOne.LineBreakMode != newOne?.LineBreakMode)
            {
                UpdateLineBreakMode();
            }

            if (oldOne == null ||
                oldOne.BackgroundSource != newOne?.BackgroundSource)
            {
                UpdateBackgroundSource();
            }

            // Text is included because the clickable span is built from the current text and must
            // be rebuilt when it changes.
            if (oldOne == null ||
                oldOne.Text != newOne?.Text ||
                oldOne.ClickCommand != newOne?.ClickCommand ||
                oldOne.PressedBackgroundColor != newOne?.PressedBackgroundColor)
            {
                UpdateClickCommand();
            }

            // Width is recomputed unconditionally because it depends on text and font size, which
            // are not compared above.
            UpdateWidth();
        }

        /// <summary>
        /// Raises the element property changed event.
        /// </summary>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_disposed) { return; }
            // The base handler runs first, so the renderer's own updates below act after the base
            // has processed the change.
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == CustomViews.CustomLabel.MaxLinesProperty.PropertyName)
            {
                UpdateMaxLines();
            }

            // The property names in this else-if chain are distinct, so at most one branch runs.
            // The separate if below can also run for Text, so a Text change updates both width and
            // the click span.
            if (e.PropertyName == Label.LineBreakModeProperty.PropertyName)
            {
                UpdateLineBreakMode();
            }
            else if (e.PropertyName == CustomViews.CustomLabel.BackgroundSourceProperty.PropertyName)
            {
                UpdateBackgroundSource();
            }
            else if (e.PropertyName == CustomViews.CustomLabel.IsForceWrapContentProperty.PropertyName ||
                e.PropertyName == CustomViews.CustomLabel.MinimumWidthByCharLengthProperty.PropertyName ||
                e.PropertyName == Label.TextProperty.PropertyName)
            {
                UpdateWidth();
            }

            if (e.PropertyName == Label.TextProperty.PropertyName ||
                e.PropertyName == CustomViews.CustomLabel.ClickCommandProperty.PropertyName ||
                e.PropertyName == CustomViews.CustomLabel.PressedBackgroundColorProperty.PropertyName)
            {
                UpdateClickCommand();
            }
        }

        /// <summary>
        /// A configuration change can change the system font scale, which UpdateAdditionalWidth
        /// uses, so the width is recomputed.
        /// </summary>
        protected override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            if (_disposed) { return; }

            base.OnConfigurationChanged(newConfig);
            UpdateWidth();
        }

        private void UpdateMaxLines()
        {
            var newOne = Element as CustomViews.CustomLabel;

            if (newOne != null)
            {
                var maxLines = newOne.MaxLines;

                // MaxLines 1 switches the view to single-line mode, and any other value turns
                // single-line mode off before the line count is set.
                Control.SetSingleLine(maxLines == 1);
                Control.SetMaxLines(maxLines);
            }
        }

        private void UpdateLineBreakMode()
        {
            var newOne = Element as CustomViews.CustomLabel;
            var control = Control;

            if (newOne == null || control == null) { return; }
            // Other modes, such as NoWrap or WordWrap, leave Ellipsize at its current value.
            switch (newOne.LineBreakMode)
            {
                case LineBreakMode.HeadTruncation:
                    control.Ellipsize = Android.Text.TextUtils.TruncateAt.Start;
                    break;
                case LineBreakMode.MiddleTruncation:
                    control.Ellipsize = Android.Text.TextUtils.TruncateAt.Middle;
                    break;
                case LineBreakMode.TailTruncation:
                    control.Ellipsize = Android.Text.TextUtils.TruncateAt.End;
                    break;
            }
        }

        private void UpdateBackgroundSource()
        {
            var newOne = Element as CustomViews.CustomLabel;

            if (newOne == null || newOne.BackgroundSource == null) { return; }

            // GetIdentifier returns 0 when no drawable with that name exists, and in that case the
            // background is left as it is.
            int resId = Resources.GetIdentifier(newOne.BackgroundSource.File, "drawable", Context.PackageName);
            if (resId == 0) { return; }

            Drawable drawable = Context.GetDrawable(resId);

            Control.SetBackground(drawable);
            // Shifts the text up by one dp, converted to pixels and truncated toward zero. For
            // example, density 3.0 gives -3 px and density 1.5 gives -1 px.
            Control.SetPadding(0, (int)(-1.0f * Android.Content.Res.Resources.System.DisplayMetrics.Density), 0, 0);
        }

        private void UpdateWidth()
        {
            var newOne = Element as CustomViews.CustomLabel;
            var control = Control;

            // Width is only set when there is text and either IsForceWrapContent is on or a
            // minimum character length is given, where -1 means none.
            if (control == null || newOne == null ||
                String.IsNullOrEmpty(newOne.Text) ||
                (!newOne.IsForceWrapContent && newOne.MinimumWidthByCharLength == -1))
            { return; }

            double calculatedWidth;
            // Text no longer than the minimum is sized to that many sample characters. For
            // example, a minimum of 4 with text "12" measures "8888". Longer text, or force-wrap
            // with a minimum of -1, is measured natively.
            if (newOne.Text.Length <= newOne.MinimumWidthByCharLength)
            {
                calculatedWidth = GetMinimumMeasuredWidth();
            }
            else
            {
                // A measure spec of 0 is UNSPECIFIED mode, so MeasuredWidth is the text's natural
                // width in pixels.
                control.Measure(0, 0);
                calculatedWidth = control.MeasuredWidth;
            }
            // Converts pixels to the density-independent units that WidthRequest uses. For
            // example, 120 px at density 3.0 becomes 40.
            calculatedWidth /= Android.Content.Res.Resources.System.DisplayMetrics.Density;

            // Setting both the requested and minimum width makes the layout keep the label at
            // exactly this width.
            newOne.WidthRequest = calculatedWidth;
            newOne.MinimumWidthRequest = calculatedWidth ;

            UpdateAdditionalWidth();
        }

        /// <summary>
        /// Returns a width in pixels, because the paint uses the control's pixel text size. The
        /// sample character is a wide one for the label's CharType, and 0 is returned when no
        /// CharType matches.
        /// </summary>
        internal double GetMinimumMeasuredWidth()
        {
            var control = Control;
            var newOne = Element as CustomViews.CustomLabel;

            char c;
            switch (newOne?.CharType)
            {
                case CustomViews.CustomLabel.CharacterType.Number:
                    c = '8';
                    break;
                case CustomViews.CustomLabel.CharacterType.Alphabet:
                    c = 'W';
                    break;
                case CustomViews.CustomLabel.CharacterType.TwoByteCharacter:
                    c = 'あ';
                    break;
                default:
                    return 0;
            }

            // From UpdateWidth this is only reached when the non-empty text fits within
            // MinimumWidthByCharLength, so the count is at least 1.
            string str = new string(c, newOne.MinimumWidthByCharLength);

            // The Paint only measures and is disposed right after. It copies the control's text
            // size, so the sample matches the label's rendered size.
            using (var paint = new Android.Graphics.Paint(Android.Graphics.PaintFlags.AntiAlias))
            {
                paint.TextSize = control.TextSize;
                return paint.MeasureText(str);
            }
        }

        private void UpdateAdditionalWidth()
        {
            var newOne = Element as CustomViews.CustomLabel;

            // An AdditionalWidth of 0 means there is nothing to add.
            if (newOne == null || newOne.AdditionalWidth == 0) { return; }

            // The extra width grows with the user's font scale. For example, AdditionalWidth 10 at
            // FontScale 1.3 adds 13 to both width requests, which are already in dp at this point.
            float chkAddW = newOne.AdditionalWidth * Android.Content.Res.Resources.System.Configuration.FontScale;
            newOne.WidthRequest += chkAddW;
            newOne.MinimumWidthRequest += chkAddW;
        }

        private void UpdateClickCommand()
        {
            var control = Control;
            CustomViews.CustomLabel newOne = null;

            // Without a command or text there is nothing to make clickable, and any command span
            // set before is removed.
            if (control == null || (newOne = Element as CustomViews.CustomLabel) == null ||
                newOne.ClickCommand == null || String.IsNullOrEmpty(newOne.Text))
            {
                // Cleanup only removes CommandClickableSpan spans and leaves the text in place. If
                // Control is null, the condition stops before newOne is assigned, so no cleanup is
                // attempted.
                if (newOne != null && control?.TextFormatted is ISpannable spannable)
                {
                    foreach (var span in spannable.GetSpans(0, spannable.Length(), Java.Lang.Class.FromType(typeof(CommandClickableSpan))))
                    {
                        spannable.RemoveSpan(span);
                    }
                }
                return;
            }

            // リンクの色を Label.TextColor にする　SetLinkTextColor(xx) で色を変えても ClickCommand = null で Element を作成した時は `灰色` で表示される?
            control.SetLinkTextColor(new Android.Content.Res.ColorStateList(new[] { new int[] { } }, new[] { (int)newOne.TextColor.ToAndroid() }));

            Android.Graphics.Color pressedBgColor = newOne.PressedBackgroundColor.ToAndroid();

            // リンクを設置
            SpannableString spanString = CreateCommandSpannable(newOne.ClickCommand, newOne.ClickCommandParameter, pressedBgColor);
            // Replaces the displayed text with the spanned copy of Element.Text.
            control.TextFormatted = spanString;

            // リンク部分がクリックできるようにリンクmovementを設定する必要がある
            control.MovementMethod = new LinkTouchMovementMethod();
        }

        /// <summary>
        /// Builds a SpannableString of Element.Text with a single CommandClickableSpan covering the
        /// whole text.
        /// </summary>
        private SpannableString CreateCommandSpannable(System.Windows.Input.ICommand command, object commandParameter, Android.Graphics.Color pressedBgColor)
        {
            // Text内容をクリックできるようにしたSpannableを作成
            SpannableString s = new SpannableString(Element.Text);

            // Text全体をクリックできるようにする & PressedBgColor で Touch した際の背景色を設定する
            CommandClickableSpan touchableSpan = new CommandClickableSpan((int)pressedBgColor, command, commandParameter);
            // ExclusiveExclusive keeps text inserted at either edge out of the span.
            s.SetSpan(touchableSpan, 0, Element.Text.Length, SpanTypes.ExclusiveExclusive);

            return s;

        }
    }

    // TextViewのSpan に設定する ClickableSpan
    class CommandClickableSpan : TouchableSpan
    {
        /// <summary>
        /// The command and parameter are fixed when the span is built. UpdateClickCommand builds a
        /// new span when Text, ClickCommand or PressedBackgroundColor change.
        /// </summary>
        System.Windows.Input.ICommand Command;
        object CommandParameter;

        public CommandClickableSpan(int color, System.Windows.Input.ICommand action, object parameter) : base(color)
        {
            Command = action;
            CommandParameter = parameter;
        }

        /// <summary>
        /// LinkMovementMethod calls this on release over the span. The command runs only if
        /// CanExecute allows it for the stored parameter.
        /// </summary>
        public override void OnClick(Android.Views.View widget)
        {
            if (Command != null && Command.CanExecute(CommandParameter))
            {
                // コマンドを実行する
                Command.Execute(CommandParameter);
            }
        }
    }

    // リンク部の touch に対して色を付ける用の機能。Android.Text.Style.ClickableSpan を継承している
    abstract class TouchableSpan : ClickableSpan
    {
        /// <summary>
        /// Toggled by LinkTouchMovementMethod through setPressed, and read on each redraw by
        /// UpdateDrawState.
        /// </summary>
        bool IsPressed;
        int PressedBackgroundColor;

        public TouchableSpan(int pressedBackgroundColor)
        {
            PressedBackgroundColor = pressedBackgroundColor;
        }

        public void setPressed(bool isSelected)
        {
            IsPressed = isSelected;
        }

        /// <summary>
        /// The base call applies the link color and underline. The background is then set to the
        /// pressed color or transparent, and the underline is removed.
        /// </summary>
        public override void UpdateDrawState(TextPaint ds)
        {
            base.UpdateDrawState(ds);
            ds.BgColor = this.IsPressed ? PressedBackgroundColor : AColor.Transparent.ToArgb();
            ds.UnderlineText = false;
        }
    }

    // Xamarin.Forms.Label でリンク部をクリックすると背景色を付ける
    class LinkTouchMovementMethod : LinkMovementMethod
    {
        /// <summary>
        /// These fields hold the state of one touch gesture: the span under the initial touch and
        /// the widget's bounds in its parent's coordinates.
        /// </summary>
        TouchableSpan PressedSpan;
        Android.Graphics.Rect Rect;

        public override bool OnTouchEvent(TextView widget, ISpannable buffer, MotionEvent e)
        {
            // タッチした際の処理
            if (e.Action == MotionEventActions.Down)
            {
                //========================
                // 文字列に触れた時
                //========================

                // 領域確保しておく
                Rect = new Android.Graphics.Rect(widget.Left, widget.Top, widget.Right, widget.Bottom);

                // PressedSpanを取得する
                PressedSpan = GetPressedSpan(widget, buffer, e);

                // 選択状態にする
                if (PressedSpan != null)
                {
                    // PressedSpanの選択をスタート状態に変更
                    PressedSpan.setPressed(true);

                    // PressedSpanをスタート状態にする
                    Selection.SetSelection(buffer, buffer.GetSpanStart(PressedSpan), buffer.GetSpanEnd(PressedSpan));
                }
            }
            else if (e.Action == MotionEventActions.Move &&
                Rect != null && Rect.Contains(widget.Left + (int)e.GetX(), widget.Top + (int)e.GetY()))
            {
                //========================
                // 文字列をタッチして移動中
                //========================
                TouchableSpan NewSpan = GetPressedSpan(widget, buffer, e);
                // Sliding onto a different span, or off any span, while still inside the bounds
                // cancels the press, so a later release runs no command.
                if (PressedSpan != null && NewSpan != PressedSpan)
                {
                    PressedSpan.setPressed(false);
                    PressedSpan = null;
                    Selection.RemoveSelection(buffer);
                }
            }
            else
            {
                //========================
                // 文字列を離した
                //========================
                if (PressedSpan != null)
                {
                    // Any other event, including Up, Cancel, or a Move outside the saved bounds,
                    // ends the gesture. The press is cleared and the event goes to
                    // LinkMovementMethod only when a span was still pressed, which is how a
                    // release triggers OnClick.
                    PressedSpan.setPressed(false);
                    base.OnTouchEvent(widget, buffer, e);
                }
                // State is reset for the next gesture whether or not a span was pressed.
                PressedSpan = null;
                Rect = null;
                Selection.RemoveSelection(buffer);
            }
            // Returning true consumes every event, so the TextView's default touch handling never
            // sees them.
            return true;
        }

        /// <summary>
        /// Converts the touch point to text-layout coordinates before finding the character offset.
        /// For example, x 50 with TotalPaddingLeft 10 and ScrollX 0 gives 40. The first
        /// TouchableSpan covering that offset is returned, or null if none covers it.
        /// </summary>
        private TouchableSpan GetPressedSpan(TextView widget, ISpannable buffer, MotionEvent e)
        {
            int x = (int)e.GetX();
            int y = (int)e.GetY();

            x -= widget.TotalPaddingLeft;
            y -= widget.TotalPaddingTop;

            x += widget.ScrollX;
            y += widget.ScrollY;

            var layout = widget.Layout;
            int line = layout.GetLineForVertical(y);
            int off = layout.GetOffsetForHorizontal(line, x);

            Java.Lang.Object[] link = buffer.GetSpans(off, off, Java.Lang.Class.FromType(typeof(TouchableSpan)));
            TouchableSpan touchedSpan = null;
            if (link != null && link.Length > 0)
            {
                touchedSpan = link.ElementAt(0) as TouchableSpan;
            }
            return touchedSpan;
        }
    }
}
