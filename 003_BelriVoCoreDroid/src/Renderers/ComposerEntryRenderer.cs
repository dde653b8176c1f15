/*
 * Reports a backspace pressed with the caret at the very start of the field to the ComposerEntry
 * through OnDeleteKeyDown. On the first attach to an element, it hooks the EditText's key events
 * and excludes the view and its descendants from autofill. Each element change, and each relevant
 * property change, then re-applies the background color and the single-line or multi-line
 * scrolling mode. A _disposed flag makes the element callbacks and the delayed text reset do
 * nothing once the renderer has been disposed.
 */
using System;
using System.Security;
using Android.Content;
using Android.Views;
using Android.Widget;
using BelriVo.Core.Droid.Support.View;
using BelriVo.Core.UI.CustomViews;
using Xamarin.Forms.Platform.Android;
using Debug = System.Diagnostics.Debug;

namespace BelriVo.Core.Droid.Renderers
{
    public class ComposerEntryRenderer : AutoCompleteEntryRenderer
    {
        private const string LogTag = nameof(ComposerEntryRenderer);

        private bool _disposed;

        public ComposerEntryRenderer(Context context) : base(context)
        {
        }

        public static void Init(Context context)
        {
            var renderer = new ComposerEntryRenderer(context);
        }

        [SecuritySafeCritical]
        protected override void OnElementChanged(ElementChangedEventArgs<AutoCompleteEntry> e)
        {
            if(_disposed)
                return;

            base.OnElementChanged(e);

            // The handler is subscribed only when an element is first attached, not when one
            // element replaces another, so it is added once per control.
            if (e.OldElement == null && e.NewElement != null)
            {
                var control = Control;
                control.KeyPress += CustomEntryRenderer_KeyPress;
                control.SetImportantForAutofill(ViewExtension.AutofillImportance.IMPORTANT_FOR_AUTOFILL_NO_EXCLUDE_DESCENDANTS);
            }

            UpdateBackgroundColor();
            UpdateHorizontallyScrolling();
        }

        [SecuritySafeCritical]
        private void CustomEntryRenderer_KeyPress(object sender, KeyEventArgs e)
        {
            // Leaving Handled false lets the EditText still process every key normally, so this
            // handler only observes.
            e.Handled = false;

            if (Control == null)
                return;

            var editText = (EditText)sender;
            int selectionStart = editText.SelectionStart;
            int selectionEnd = editText.SelectionEnd;
            // Both ends must be 0, which means a caret at the start with nothing selected. For
            // example, with text "ab" and the caret after "a", start is 1 and the key is ignored.
            if (selectionStart > 0 || selectionEnd > 0)
                return;
            
            // Only the Down action is reported, so one press with its matching Up event calls
            // OnDeleteKeyDown once.
            if (e.Event.Action != KeyEventActions.Down)
                return;
            
            if (e.KeyCode == Keycode.Del) // delete key
            {
                // The cast assumes the element is a ComposerEntry; any other element type throws
                // InvalidCastException here.
                var composerEntry = (ComposerEntry)Element;
                composerEntry?.OnDeleteKeyDown();
            }
        }

        [SecuritySafeCritical]
        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if(_disposed)
                return;

            if (e.PropertyName == ComposerEntry.BackgroundColorProperty.PropertyName)
            {
                UpdateBackgroundColor();
            }

            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == ComposerEntry.HorizontallyScrollingProperty.PropertyName)
            {
                UpdateHorizontallyScrolling();
            }
        }

        [SecuritySafeCritical]
        void UpdateBackgroundColor()
        {
            Control.SetBackgroundColor(Element.BackgroundColor.ToAndroid());
        }

        private async void UpdateHorizontallyScrolling()
        {
            if (((ComposerEntry)Element).HorizontallyScrolling)
            {
                // set control flags for horizontal scroll view
                Control.SetHorizontallyScrolling(true);
                // With horizontal scrolling on, the field is held to one line so long text scrolls
                // sideways instead of wrapping.
                Control.SetMaxLines(1);
            }
            else
            {
                Control.SetHorizontallyScrolling(false);
                // Int32.MaxValue removes the height cap so the field can grow with wrapped lines.
                Control.SetMaxHeight(Int32.MaxValue);

                // Wait briefly in order to avoid the following phenomenon.
                // 
                // When shifting from single line to multi line, if the size of the Text is small, the height of the Control changes after the change, 
                // and the far end of the Text may go out of the Control area. 
                // This prevents it.
                await System.Threading.Tasks.Task.Delay(50);
                // The renderer may have been disposed during the delay, so the flag is checked
                // again before Control is touched. The empty string is reassigned only when the
                // text is already empty.
                if (!_disposed && string.IsNullOrEmpty(Control.Text))
                {
                    Control.Text = "";
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // This guard passes only the first Dispose call on to the base.
            if (_disposed)
                return;

            _disposed = true;
            base.Dispose(disposing);
        }
    }
}
