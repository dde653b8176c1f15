/*
 * Exposes the state and commands of a mail address field (a label, typed entry text, a collection
 * of address tags, a validator, auto-complete candidates, and focus, remove and contact-picking
 * commands) as bindable properties on a TemplatedView, so that a control template and a view model
 * can both read and write them. The class holds no logic of its own: each property getter casts
 * the result of GetValue and each setter calls SetValue on a static BindableProperty. Data moves
 * only through bindings, and every property except ProfileIcon is declared two-way, so values
 * changed by the template flow back to the bound source. No call order is needed, because the
 * constructor does nothing and each property keeps its declared default until it is bound or set.
 */
using Xamarin.Forms;
using Prism.Services;

namespace BelriVo.Core.UI.CustomViews
{
    using System.Windows.Input;
    using BelriVo.Core.UI.ViewModels;
    using Models;
    using Reactive.Bindings;
    using BelriVo.Core.Common.AutoComplete;
    using System.Collections.Generic;

    /// <summary>
    /// Derives from TemplatedView, so all visible content comes from whatever ControlTemplate is
    /// applied; this class only supplies the values that the template binds to.
    /// </summary>
    public class MailComposerDestinationView : TemplatedView
    {
        /// <summary>
        /// Defaults to null, so code reading TagEntryText before anything has been typed or bound
        /// must handle a null string rather than an empty one.
        /// </summary>
        public static readonly BindableProperty TagEntryTextProperty =
            BindableProperty.Create(
                "TagEntryText",
                typeof(string),
                typeof(MailComposerDestinationView),
                null,
                BindingMode.TwoWay);

        public string TagEntryText
        {
            get { return (string)GetValue(TagEntryTextProperty); }
            set { SetValue(TagEntryTextProperty, value); }
        }

        /// <summary>
        /// Holds a reference to the bound collection itself, so items the template or view model
        /// add or remove show up on both sides without reassigning the property; the default is
        /// null until a collection is bound.
        /// </summary>
        public static readonly BindableProperty TagItemsProperty =
            BindableProperty.Create(
                "TagItems",
                typeof(ReactiveCollection<AddressModel>),
                typeof(MailComposerDestinationView),
                null,
                BindingMode.TwoWay);

        public ReactiveCollection<AddressModel> TagItems
        {
            get { return (ReactiveCollection<AddressModel>)GetValue(TagItemsProperty); }
            set { SetValue(TagItemsProperty, value); }
        }

        /// <summary>
        /// The validator is not called anywhere in this class; it is only handed through to the
        /// template, which decides when to apply it to tags.
        /// </summary>
        public static readonly BindableProperty TagValidatorProperty =
            BindableProperty.Create(
                "TagValidator",
                typeof(DelegateValidator),
                typeof(MailComposerDestinationView),
                null,
                BindingMode.TwoWay);

        public DelegateValidator TagValidator
        {
            get { return (DelegateValidator)GetValue(TagValidatorProperty); }
            set { SetValue(TagValidatorProperty, value); }
        }

        /// <summary>
        /// Label, like the other string and object properties here, defaults to null, so a template
        /// binding to it shows nothing until a value is supplied.
        /// </summary>
        public static readonly BindableProperty LabelProperty =
            BindableProperty.Create(
                "Label",
                typeof(string),
                typeof(MailComposerDestinationView),
                null,
                BindingMode.TwoWay);

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        /// <summary>
        /// IsInputEnabled and IsEditable are separate flags, both defaulting to true, so the field
        /// accepts input unless one of them is explicitly set to false.
        /// </summary>
        public static readonly BindableProperty IsInputEnabledProperty =
            BindableProperty.Create(
                "IsInputEnabled",
                typeof(bool),
                typeof(MailComposerDestinationView),
                true,
                BindingMode.TwoWay);

        public bool IsInputEnabled
        {
            get { return (bool)GetValue(IsInputEnabledProperty); }
            set { SetValue(IsInputEnabledProperty, value); }
        }

        public static readonly BindableProperty IsEditableProperty =
            BindableProperty.Create("IsEditable",
                typeof(bool),
                typeof(MailComposerDestinationView),
                true,
                BindingMode.TwoWay);

        public bool IsEditable
        {
            get { return (bool)GetValue(IsEditableProperty); }
            set { SetValue(IsEditableProperty, value); }
        }

        /// <summary>
        /// Gets or sets if to request focus after being attached
        /// </summary>
        /// <value><c>true</c> if request focus; otherwise, <c>false</c> .</value>
        public static readonly BindableProperty RequestFocusProperty =
            BindableProperty.Create(
                "RequestFocus",
                typeof(bool),
                typeof(MailComposerDestinationView),
                true,
                BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets if to request focus after being attached
        /// </summary>
        /// <value><c>true</c> if request focus; otherwise, <c>false</c> .</value>
        public bool RequestFocus
        {
            get { return (bool)GetValue(RequestFocusProperty); }
            set { SetValue(RequestFocusProperty, value); }
        }

        /// <summary>
        /// The property type is the concrete Command rather than ICommand, so the getter's cast
        /// only succeeds for a Command or a subclass of it; any other ICommand bound here would
        /// make the getter throw.
        /// </summary>
        public static readonly BindableProperty EntryFocusedCommandProperty =
            BindableProperty.Create(
                "EntryFocusedCommand",
                typeof(Command),
                typeof(MailComposerDestinationView),
                null,
                BindingMode.TwoWay);

        public Command EntryFocusedCommand
        {
            get { return (Command)GetValue(EntryFocusedCommandProperty); }
            set { SetValue(EntryFocusedCommandProperty, value); }
        }

        public static readonly BindableProperty EntryUnfocusedCommandProperty =
            BindableProperty.Create(
                "EntryUnfocusedCommand",
                typeof(Command),
                typeof(MailComposerDestinationView),
                null,
                BindingMode.TwoWay);

        public Command EntryUnfocusedCommand
        {
            get { return (Command)GetValue(EntryUnfocusedCommandProperty); }
            set { SetValue(EntryUnfocusedCommandProperty, value); }
        }

        /// <summary>
        /// Typed as Command like the focus commands, so the same cast rule applies to whatever is
        /// bound to it.
        /// </summary>
        public static readonly BindableProperty EntryRemoveKeyHandleCommandProperty = BindableProperty.Create(
            "EntryRemoveKeyHandleCommand",
            typeof(Command),
            typeof(MailComposerDestinationView),
            null,
            BindingMode.TwoWay);

        public Command EntryRemoveKeyHandleCommand
        {
            get { return (Command)GetValue(EntryRemoveKeyHandleCommandProperty); }
            set { SetValue(EntryRemoveKeyHandleCommandProperty, value); }
        }

        /// <summary>
        /// Unlike the other command properties, this one is typed as ICommand, so any ICommand
        /// implementation can be bound here without a cast failure.
        /// </summary>
        public static readonly BindableProperty PickContactCommandProperty =
            BindableProperty.Create(
                "PickContactCommand",
                typeof(ICommand),
                typeof(MailComposerDestinationView),
                null,
                BindingMode.TwoWay);

        public ICommand PickContactCommand
        {
            get { return (ICommand)GetValue(PickContactCommandProperty); }
            set { SetValue(PickContactCommandProperty, value); }
        }

        /// <summary>
        /// The add address button visible property;
        /// in detail, to select contact or show in address book 
        /// on mail composer destination view
        /// </summary>
        public static readonly BindableProperty AddAddressButtonVisibleProperty =
            BindableProperty.Create(
                "AddAddressButtonVisible",
                typeof(bool),
                typeof(MailComposerDestinationView),
                false,
                BindingMode.TwoWay);

        /// <summary>
        /// To hide, to select contact or to show address book list
        /// on mail composer destination view
        /// </summary>
        /// <value><c>true</c> if to select contact or show in address book; otherwise, <c>false</c> .</value>
        public bool AddAddressButtonVisible
        {
            get { return (bool)GetValue(AddAddressButtonVisibleProperty); }
            set { SetValue(AddAddressButtonVisibleProperty, value); }
        }

        /// <summary>
        /// Another concrete Command property, defaulting to null; a template invoking it must
        /// handle the unbound case.
        /// </summary>
        public static readonly BindableProperty AddressRemoveCommandProperty =
            BindableProperty.Create(
                "AddressRemoveCommand",
                typeof(Command),
                typeof(MailComposerDestinationView),
                null,
                BindingMode.TwoWay);

        public Command AddressRemoveCommand
        {
            get { return (Command)GetValue(AddressRemoveCommandProperty); }
            set { SetValue(AddressRemoveCommandProperty, value); }
        }

        public static readonly BindableProperty ProfileIconProperty =
            BindableProperty.Create(
                "ProfileIcon",
                typeof(ImageSource),
                typeof(MailDetailHeaderView),
                null,
                BindingMode.OneWay);

        /// <summary>
        /// ProfileIcon is the only property declared one-way, so an image set on the view from the
        /// template side is not written back to the binding source.
        /// </summary>
        public ImageSource ProfileIcon
        {
            get { return (ImageSource)GetValue(ProfileIconProperty); }
            set { SetValue(ProfileIconProperty, value); }
        }

        /// <summary>
        /// Defaults to null; a template that enumerates the candidates before a list is bound would
        /// receive null rather than an empty list.
        /// </summary>
        public static readonly BindableProperty AutoCompleteSetProperty =
            BindableProperty.Create(
                "AutoCompleteSet",
                typeof(IList<IAutoCompleteItem>),
                typeof(MailComposerDestinationView),
                null,
                BindingMode.TwoWay);

        public IList<IAutoCompleteItem> AutoCompleteSet
        {
            get { return (IList<IAutoCompleteItem>)GetValue(AutoCompleteSetProperty); }
            set { SetValue(AutoCompleteSetProperty, value); }
        }

        /// <summary>
        /// The constructor is empty because all setup happens through the BindableProperty defaults
        /// and the applied control template.
        /// </summary>
        public MailComposerDestinationView()
        {
        }
    }
}
