/*
 * Binds the custom auto-complete entry to a native Android AutoCompleteTextView and keeps the two
 * in sync in both directions. The native control is created once, the first time an element is
 * attached; the renderer registers itself as that control's text watcher and editor-action
 * listener. Native typing flows back into the element's Text through OnTextChanged. Element
 * property changes flow out to the control through OnElementPropertyChanged, which calls the
 * matching Update or SetPadding helper. The helpers read both Element and the control, so they are
 * safe only after an element is attached. The two color helpers cache the control's original color
 * lists in fields on first use so the defaults can be restored later.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Java.Lang;
using BelriVo.Core.Droid.Renderers;
using BelriVo.Core.UI.CustomViews;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using KeyboardExtensions = Xamarin.Forms.Platform.Android.KeyboardExtensions;
using Color = Xamarin.Forms.Color;
using Application = Android.App.Application;
using Context = Android.Content.Context;
using View = Android.Views.View;

[assembly: ExportRenderer(typeof(AutoCompleteEntry), typeof(AutoCompleteEntryRenderer))]

namespace BelriVo.Core.Droid.Renderers
{
    /// <summary>
    /// Auto complete entry renderer.
    /// </summary>
    /// <seealso cref="Xamarin.Forms.Platform.Android.ViewRenderer{BelriVo.Core.UI.CustomViews.AutoCompleteEntry, Android.Widget.AutoCompleteTextView}"/>
    /// <seealso cref="Android.Text.ITextWatcher"/>
    /// <seealso cref="Android.Widget.TextView.IOnEditorActionListener"/>
    public class AutoCompleteEntryRenderer : ViewRenderer<AutoCompleteEntry, AutoCompleteTextView>, ITextWatcher,
    TextView.IOnEditorActionListener
    {
        /// <summary>
        /// Native hint color list, captured the first time a non-default placeholder color is
        /// applied; it stays null until then.
        /// </summary>
        ColorStateList _hintTextColorDefault;
        ColorStateList _textColorDefault;
        AutoCompleteTextView _autoCompleteTextView;

        /// <summary>
        /// Initializes a new instance of the <see cref="AutoCompleteEntryRenderer"/> class.
        /// </summary>
        /// <param name="context">Context.</param>
        public AutoCompleteEntryRenderer(Context context) : base(context)
        {
            AutoPackage = false;
        }

        /// <summary>
        /// Editors the action.
        /// </summary>
        /// <returns><c>true</c>, if action was editored, <c>false</c> otherwise.</returns>
        /// <param name="v">V.</param>
        /// <param name="actionId">Action identifier.</param>
        /// <param name="e">E.</param>
        bool TextView.IOnEditorActionListener.OnEditorAction(TextView v, [GeneratedEnum] ImeAction actionId, KeyEvent e)
        {
            // Done comes from the keyboard's action button. Enter from a hardware key arrives as
            // Unspecified with a key event, and only its key-up is handled so one press completes
            // once. Because the Done test short-circuits, e is only read in the Unspecified case.
            if (actionId == ImeAction.Done || (actionId == ImeAction.Unspecified && e.KeyCode == Keycode.Enter && e.Action == KeyEventActions.Up))
            {
                // Order matters here: focus and keyboard are dropped before the element raises
                // Completed.
                Control.ClearFocus();
                Context.HideKeyboard(v);
                ((IEntryController)Element).SendCompleted();
            }

            // Returning true for every action, not only the handled ones, tells Android the action
            // was consumed.
            return true;
        }

        /// <summary>
        /// Raises the after text changed event.
        /// </summary>
        /// <param name="s">S.</param>
        void ITextWatcher.AfterTextChanged(IEditable s)
        {
        }

        /// <summary>
        /// Raises the before text changed event.
        /// </summary>
        /// <param name="s">S.</param>
        /// <param name="start">Start.</param>
        /// <param name="count">Count.</param>
        /// <param name="after">After.</param>
        void ITextWatcher.BeforeTextChanged(ICharSequence s, int start, int count, int after)
        {
        }

        /// <summary>
        /// Provides a hint to the native framework of which view
        /// should be focused when moving in the given direction.
        /// </summary>
        /// <returns><c>true</c>, if focus was requested, <c>false</c> otherwise.</returns>
        /// <param name="direction">Direction.</param>
        /// <param name="previouslyFocusedRect">Previously focused rect.</param>
        /// <example><c>true</c>, if focus was requested, <c>false</c> otherwise.</example>
        public override bool RequestFocus(FocusSearchDirection direction, Android.Graphics.Rect previouslyFocusedRect)
        {
            // Returning false for every direction means focus searches from the framework never
            // land on this renderer view itself.
            return false;
        }

        /// <summary>
        /// Raises the text changed event.
        /// </summary>
        /// <param name="s">S.</param>
        /// <param name="start">Start.</param>
        /// <param name="before">Before.</param>
        /// <param name="count">Count.</param>
        void ITextWatcher.OnTextChanged(ICharSequence s, int start, int before, int count)
        {
            // Skips the write-back when both sides are empty, so an element whose Text is null is
            // not changed to an empty string. Without this, setting empty native text during setup
            // would raise a Text change.
            if (string.IsNullOrEmpty(Element.Text) && s.Length() == 0) return;
            ((IElementController)Element).SetValueFromRenderer(Entry.TextProperty, s.ToString());
        }

        protected override void OnElementChanged(ElementChangedEventArgs<AutoCompleteEntry> e)
        {
            // The base call must run first so that Element and Control reflect the new element
            // before the code below uses them.
            base.OnElementChanged(e);

            // The native control is built only on the first attach. Later element swaps reuse the
            // same control and listeners.
            if (e.OldElement == null && e.NewElement != null)
            {
                _autoCompleteTextView = new AutoCompleteTextView(Application.Context)
                {
                    ImeOptions = ImeAction.Done
                };

                _autoCompleteTextView.AddTextChangedListener(this);
                _autoCompleteTextView.SetOnEditorActionListener(this);

                // SetNativeControl makes this view the renderer's Control, so Control and
                // _autoCompleteTextView refer to the same instance from here on.
                SetNativeControl(_autoCompleteTextView);
            }

            if (e.NewElement != null)
            {
                UpdateAutoCompleteSet();
            }
            else
            {
                // With no new element, the updates below would dereference a null Element, so the
                // method stops here.
                return;
            }

            // Update control property.
            _autoCompleteTextView.Hint = Element.Placeholder;
            // Assigning Text fires the watcher registered above. OnTextChanged then writes the
            // same value back to the element, or skips it when both are empty.
            _autoCompleteTextView.Text = Element.Text;

            UpdateInputType();
            UpdateColor();
            UpdateAlignment();
            UpdateFont();
            UpdatePlaceholderColor();

            if (Element != null && Control != null)
            {
                SetPaddingLeft();
                SetPaddingTop();
                SetPaddingRight();
                SetPaddingBottom();
            }
        }


        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Entry.PlaceholderProperty.PropertyName)
                Control.Hint = Element.Placeholder;
            else if (e.PropertyName == Entry.IsPasswordProperty.PropertyName)
                UpdateInputType();
            else if (e.PropertyName == Entry.TextProperty.PropertyName)
            {
                // This comparison breaks the loop: setting Control.Text fires OnTextChanged, which
                // writes back to Element.Text and raises this handler again, and the second time
                // the values match.
                if (Control.Text != Element.Text)
                {
                    Control.Text = Element.Text;

                    if (Control.IsFocused)
                    {
                        // Replacing the text resets the cursor, so while the field is focused the
                        // cursor is moved to the end and the keyboard is shown again.
                        Control.SetSelection(Control.Text.Length);
                        ShowKeyBoard();
                    }
                }
            }
            else if (e.PropertyName == Entry.TextColorProperty.PropertyName)
                UpdateColor();
            else if (e.PropertyName == InputView.KeyboardProperty.PropertyName)
                UpdateInputType();
            else if (e.PropertyName == Entry.HorizontalTextAlignmentProperty.PropertyName)
                UpdateAlignment();
            else if (e.PropertyName == Entry.FontAttributesProperty.PropertyName ||
                     e.PropertyName == Entry.FontFamilyProperty.PropertyName ||
                     e.PropertyName == Entry.FontSizeProperty.PropertyName)
                UpdateFont();
            else if (e.PropertyName == Entry.PlaceholderColorProperty.PropertyName)
                UpdatePlaceholderColor();
            else if (e.PropertyName == AutoCompleteEntry.EnableAutoCompleteProperty.PropertyName ||
                     e.PropertyName == AutoCompleteEntry.AutoCompleteSetProperty.PropertyName)
                UpdateAutoCompleteSet();


            // This is a separate chain from the one above, so padding is checked even after
            // another property matched there.
            if (e.PropertyName == CustomEntry.PaddingLeftProperty.PropertyName)
                SetPaddingLeft();
            else if (e.PropertyName == CustomEntry.PaddingTopProperty.PropertyName)
                SetPaddingTop();
            else if (e.PropertyName == CustomEntry.PaddingRightProperty.PropertyName)
                SetPaddingRight();
            else if (e.PropertyName == CustomEntry.PaddingBottomProperty.PropertyName)
                SetPaddingBottom();

            // The base handler runs last, after this renderer's own updates.
            base.OnElementPropertyChanged(sender, e);
        }

        void UpdateAlignment()
        {
            if (Element.HorizontalTextAlignment == Xamarin.Forms.TextAlignment.Center)
                Control.Gravity = GravityFlags.CenterHorizontal;
            else if (Element.HorizontalTextAlignment == Xamarin.Forms.TextAlignment.End)
                Control.Gravity = GravityFlags.End;
            else
                Control.Gravity = GravityFlags.Start;
        }


        void UpdateColor()
        {
            // A default element color restores the cached native list, but only if one was cached.
            // Before the first cache, a default color takes the else branch, which captures the
            // native list first.
            if (Element.TextColor.IsDefault && _textColorDefault != null)
                Control.SetTextColor(_textColorDefault);
            else
            {
                if (_textColorDefault == null)
                    _textColorDefault = Control.TextColors;

                // The color is converted with the cached list so the disabled-state color from the
                // original list is kept.
                Control.SetTextColor(Element.TextColor.ToAndroidPreserveDisabled(_textColorDefault));
            }
        }

        void UpdateFont()
        {
            // Only FontSize is applied, in scaled pixels. Font attribute and family changes also
            // lead here, but they change nothing beyond the size.
            Control.SetTextSize(Android.Util.ComplexUnitType.Sp, (float)Element.FontSize);
        }

        void UpdateInputType()
        {
            var element = Element;
            var keyboard = element.Keyboard;
            // The base type comes from the Forms keyboard; the password variation is added on top
            // by OR-ing flags. For example, a text keyboard gives ClassText (0x1), and with
            // IsPassword set it becomes 0x1 | 0x80 = 0x81.
            _autoCompleteTextView.InputType = keyboard.ToInputType();
            if (element.IsPassword && (_autoCompleteTextView.InputType & InputTypes.ClassText) == InputTypes.ClassText)
                _autoCompleteTextView.InputType = _autoCompleteTextView.InputType | InputTypes.TextVariationPassword;

            // This test is done separately from the text test, on the type as it stands after it,
            // so a numeric keyboard gets NumberVariationPassword (0x10) in the same way.
            if (element.IsPassword && (_autoCompleteTextView.InputType & InputTypes.ClassNumber) == InputTypes.ClassNumber)
                _autoCompleteTextView.InputType = _autoCompleteTextView.InputType | InputTypes.NumberVariationPassword;
        }

        void UpdatePlaceholderColor()
        {
            Color placeholderColor = Element.PlaceholderColor;
            // Follows the same cache-and-restore pattern as UpdateColor, but for the hint color
            // list.
            if (placeholderColor.IsDefault && _hintTextColorDefault != null)
                Control.SetHintTextColor(_hintTextColorDefault);
            else
            {
                if (_hintTextColorDefault == null)
                    _hintTextColorDefault = Control.HintTextColors;

                Control.SetHintTextColor(placeholderColor.ToAndroidPreserveDisabled(_hintTextColorDefault));
            }
        }

        void UpdateAutoCompleteSet()
        {
            if (Element.EnableAutoComplete)
            {
                // Fullscreen input is switched off while suggestions are enabled and switched back
                // on otherwise, so every call sets the mode explicitly.
                RendererUtility.DisableImeFullscreen(_autoCompleteTextView);
            }
            else
            {
                RendererUtility.EnableImeFullscreen(_autoCompleteTextView);
            }

            // Set auto complete set.
            if ((Element.EnableAutoComplete) && (Element.AutoCompleteSet?.Count() > 0))
            {
                // When AutoCompleteSet is null, Count() > 0 compares null with 0, which is false,
                // so the else branch runs. ToArray takes a snapshot, so later changes to the set
                // show only after this method runs again.
                _autoCompleteTextView.Adapter = new AutoCompleteAdapter(Application.Context, Element.AutoCompleteSet.ToArray());
            }
            else
            {
                // Clearing the adapter removes any suggestion list that was set earlier.
                _autoCompleteTextView.Adapter = null;
            }
        }

        void ShowKeyBoard()
        {
            using (var inputMethodManager = (InputMethodManager)Control.Context.GetSystemService(Context.InputMethodService))
            {
                if (inputMethodManager != null)
                {
                    // Both calls use the Forced flag to bring up the keyboard for the focused
                    // control.
                    inputMethodManager.ShowSoftInput(Control, ShowFlags.Forced);
                    inputMethodManager.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
                }
            }
        }

        void SetPaddingLeft()
        {
            if (Element.PaddingLeft != null)
            {
                // A null padding leaves that side as it is. The value is scaled from dp to pixels
                // and truncated. For example, 8 at density 2.0 gives 16 px, and 5 at density 1.5
                // gives 7 px, not 7.5.
                int left = (int)(Element.PaddingLeft * Android.Content.Res.Resources.System.DisplayMetrics.Density);
                // Each side setter passes the control's current values for the other three sides,
                // so setting one side never resets the rest.
                Control.SetPadding(left, Control.PaddingTop, Control.PaddingRight, Control.PaddingBottom);
            }
        }

        void SetPaddingTop()
        {
            if (Element.PaddingTop != null)
            {
                int top = (int)(Element.PaddingTop * Android.Content.Res.Resources.System.DisplayMetrics.Density);
                Control.SetPadding(Control.PaddingLeft, top, Control.PaddingRight, Control.PaddingBottom);
            }
        }

        void SetPaddingRight()
        {
            if (Element.PaddingRight != null)
            {
                int right = (int)(Element.PaddingRight * Android.Content.Res.Resources.System.DisplayMetrics.Density);
                Control.SetPadding(Control.PaddingLeft, Control.PaddingTop, right, Control.PaddingBottom);
            }
        }

        void SetPaddingBottom()
        {
            if (Element.PaddingBottom != null)
            {
                int bottom = (int)(Element.PaddingBottom * Android.Content.Res.Resources.System.DisplayMetrics.Density);
                Control.SetPadding(Control.PaddingLeft, Control.PaddingTop, Control.PaddingRight, bottom);
            }
        }
    }
}
