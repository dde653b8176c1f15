/*
 * An AutoCompleteEntry that turns its focus, unfocus and delete-key events into bindable commands,
 * each executed with a null parameter. The constructor subscribes three handlers and Dispose
 * removes the same three. Focus is refused, by calling Unfocus at once, when the entry is not
 * editable or has no ScrollView among its ancestors. Setting RequestFocus to true while enabled
 * moves focus into the entry, and each text change invalidates its measure.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace BelriVo.Core.UI.CustomViews
{
    public class ComposerEntry : AutoCompleteEntry, IDisposable
    {
        public static BindableProperty EntryFocusedCommandProperty = BindableProperty.Create(
            "EntryFocusedCommand",
            typeof(ICommand),
            typeof(ComposerEntry));

        public static BindableProperty EntryUnfocusedCommandProperty = BindableProperty.Create(
			"EntryUnfocusedCommand",
            typeof(ICommand),
			typeof(ComposerEntry));

        public static BindableProperty EntryRemoveKeyHandleCommandProperty = BindableProperty.Create(
			"EntryRemoveKeyHandleCommand",
            typeof(ICommand),
            typeof(AddressEntryView));

		/// <summary>
		/// Defaults to false; see OnPropertyChanged for how a change to true moves focus into the
		/// entry.
		/// </summary>
		public static BindableProperty RequestFocusProperty = BindableProperty.Create(
			nameof(RequestFocus),
            typeof(bool),
			typeof(ComposerEntry),
			false);

		/// <summary>
		/// Defaults to true; when false, the focus handler removes focus as soon as it arrives.
		/// </summary>
		public static BindableProperty IsEditableProperty = BindableProperty.Create(
			nameof(IsEditable),
			typeof(bool),
			typeof(ComposerEntry),
			true);

        /// <summary>
        /// Defaults to true; nothing in this class reads it, so it only carries a bound value.
        /// </summary>
        public static BindableProperty HorizontallyScrollingProperty = BindableProperty.Create(
            nameof(HorizontallyScrolling),
            typeof(bool),
            typeof(ComposerEntry),
            true
        );

        // Declare the delegate (if using non-generic pattern).
        public delegate void BackspaceEventHandler(object sender, EventArgs e);

        // Declare the event.
        public event BackspaceEventHandler DeleteKeyDown;

        /// <summary>
        /// Public, so code outside the class can raise DeleteKeyDown through it; it passes null
        /// sender and args, and does nothing when no handler is attached.
        /// </summary>
        public void OnDeleteKeyDown()
        {
            if (DeleteKeyDown != null)
                DeleteKeyDown(null, null);
        }


		/// <summary>
		/// These subscriptions stay until Dispose runs, which removes the same three handlers.
		/// </summary>
		public ComposerEntry() {
            Focused += ComposerEntry_Focused;
			Unfocused += ComposerEntry_Unfocused;

            this.DeleteKeyDown += ComposerEntry_DeleteKeyPressed;
		}

		public ICommand EntryFocusedCommand
		{
			get => GetValue(EntryFocusedCommandProperty) as ICommand;
			set => SetValue(EntryFocusedCommandProperty, value);
		}

		public ICommand EntryUnfocusedCommand
		{
			get => GetValue(EntryUnfocusedCommandProperty) as ICommand;
			set => SetValue(EntryUnfocusedCommandProperty, value);
        }

        public ICommand EntryRemoveKeyHandleCommand
		{
			get => GetValue(EntryRemoveKeyHandleCommandProperty) as ICommand;
			set => SetValue(EntryRemoveKeyHandleCommandProperty, value);
        }

		public bool RequestFocus {
			get => (bool)GetValue(RequestFocusProperty);
			set => SetValue(RequestFocusProperty, value);
		}

		public bool IsEditable {
			get => (bool)GetValue(IsEditableProperty);
			set => SetValue(IsEditableProperty, value);
		}

        public bool HorizontallyScrolling {
            get => (bool)GetValue(HorizontallyScrollingProperty);
            set {
                SetValue(HorizontallyScrollingProperty, value);
            }
        }

        /// <summary>
        /// After this, focus, unfocus and delete-key events no longer reach the bound commands.
        /// </summary>
        public void Dispose(){
            Focused -= ComposerEntry_Focused;
            Unfocused -= ComposerEntry_Unfocused;

            this.DeleteKeyDown -= ComposerEntry_DeleteKeyPressed;
        }

		/// <summary>
		/// Example: with IsEditable true but no ScrollView ancestor, focus is dropped at once and
		/// EntryFocusedCommand does not run.
		/// </summary>
		void ComposerEntry_Focused(object sender, FocusEventArgs e)
		{
            if(!IsEditable || !IsAttachingOnScrollView()){
                Unfocus();
				return;
			}
			
			EntryFocusedCommand?.Execute(null);
		}

        void ComposerEntry_Unfocused(object sender, FocusEventArgs e)
		{
            EntryUnfocusedCommand?.Execute(null);
		}

        /// <summary>
        /// With a command bound, it runs the command and then focuses the entry again; with none,
        /// the key press has no effect here.
        /// </summary>
        void ComposerEntry_DeleteKeyPressed(object sender, System.EventArgs e){
			if (EntryRemoveKeyHandleCommand != null) {
                EntryRemoveKeyHandleCommand.Execute(null);
                Focus();
				return;
			}
        }

        /// <summary>
        /// Walks up the Parent chain to the root and returns true at the first ScrollView at any
        /// depth, ComposerScrollView included; it returns false once the chain runs out.
        /// </summary>
        private bool IsAttachingOnScrollView(){
            Element e = this.Parent;

			while (e != null) {
				if (e is ScrollView) {
					return true;
				}

				e = e.Parent;
			}

            return false;
        }

		protected override void OnPropertyChanged(string propertyName = null)
		{
            base.OnPropertyChanged(propertyName);

			// The string literal matches nameof(RequestFocus). Focus happens only when the value
			// changes to true, so a second request needs a reset to false first.
			if ("RequestFocus".Equals(propertyName)) {
                if(IsEnabled && RequestFocus){
                    Focus();
                }
			} else if (TextProperty.PropertyName.Equals(propertyName)) {
                // A text change invalidates the measure so the layout recomputes the entry's size
                // for the new text.
                ForceMeasure();
            }
		}

        public void ForceMeasure(){
            this.InvalidateMeasure();
        }
	}
}
