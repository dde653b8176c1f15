/*
 * Declares bindable commands and flags for a confirmation view built from a control template. The
 * class stores these values and reacts to none of them itself, so any effect comes from whatever
 * binds to them. Each getter casts the stored value directly; an unset command returns null.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace BelriVo.Core.UI.CustomViews
{
    public class ConfirmationView : TemplatedView
    {
        /// <summary>
        /// Has no default value, so AgreeCommand reads as null until bound.
        /// </summary>
        public static readonly BindableProperty AgreeCommandProperty = BindableProperty.Create(
            "AgreeCommand",
            typeof(ICommand),
            typeof(ConfirmationView));

        public static readonly BindableProperty DisagreeCommandProperty = BindableProperty.Create(
			"DisagreeCommand",
			typeof(ICommand),
			typeof(ConfirmationView));

        public static readonly BindableProperty CloseCommandProperty = BindableProperty.Create(
            "CloseCommand",
            typeof(ICommand),
            typeof(ConfirmationView));

        /// <summary>
        /// Defaults to false.
        /// </summary>
        public static readonly BindableProperty IsReadOnlyModeProperty = BindableProperty.Create(
            "IsReadOnlyMode",
            typeof(bool),
            typeof(ConfirmationView),
            false);

        /// <summary>
        /// Defaults to an empty string rather than null, so reading AssetsFileName before it is set
        /// does not return null.
        /// </summary>
        public static readonly BindableProperty AssetsFileNameProperty = BindableProperty.Create(
            "AssetsFileName",
            typeof(string),
            typeof(ConfirmationView),
            "");

        /// <summary>
        /// Defaults to false. The class never changes it, so it changes only when set directly or
        /// through a binding.
        /// </summary>
        public static readonly BindableProperty IsReadCompleteProperty = BindableProperty.Create(
            "IsReadComplete",
            typeof(bool),
            typeof(ConfirmationView),
            false);

        /// <summary>
        /// Stored beside IsReadComplete, but nothing in this class runs it or links the two.
        /// </summary>
        public static readonly BindableProperty ReadCompleteCommandProperty = BindableProperty.Create(
			"ReadCompleteCommand",
			typeof(ICommand),
			typeof(ConfirmationView));

		public ICommand AgreeCommand
		{
			get => (ICommand)GetValue(AgreeCommandProperty);
            set => SetValue(AgreeCommandProperty, value);
		}

        public ICommand DisagreeCommand
		{
			get => (ICommand)GetValue(DisagreeCommandProperty);
			set => SetValue(DisagreeCommandProperty, value);
		}

        public ICommand CloseCommand
        {
            get => (ICommand)GetValue(CloseCommandProperty);
            set => SetValue(CloseCommandProperty, value);
        }

        public bool IsReadOnlyMode {
            get => (bool)GetValue(IsReadOnlyModeProperty);
            set => SetValue(IsReadOnlyModeProperty, value);
        }

        public string AssetsFileName {
            get => (string)GetValue(AssetsFileNameProperty);
            set => SetValue(AssetsFileNameProperty, value);
        }

        public bool IsReadComplete
        {
            get => (bool)GetValue(IsReadCompleteProperty);
            set => SetValue(IsReadCompleteProperty, value);
        }

        public ICommand ReadCompleteCommand
        {
            get => (ICommand)GetValue(ReadCompleteCommandProperty);
			set => SetValue(ReadCompleteCommandProperty, value);
        }
        

        public ConfirmationView()
        {
        }
    }
}
