/*
 * A templated view that carries the header of a mail detail screen, such as subject, sender,
 * recipients, dates, icons, flags, address action lists and commands, as bindable properties for
 * its control template to bind to. Each CLR property is a thin wrapper that reads or writes the
 * matching BindableProperty through GetValue and SetValue. No property has a change callback, so
 * setting a value only stores it and notifies bindings. Display strings such as From, To, Cc, Bcc,
 * Date and SimpleDate arrive already formatted, because the view does no formatting itself.
 * Commands and action lists are supplied by the binding source.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BelriVo.Core.Data;
using BelriVo.Core.DataStore;
using Prism.Commands;

namespace BelriVo.Core.UI.CustomViews
{
    /// <summary>
    /// Asks the XAML compiler to compile any XAML tied to this type at build time instead of
    /// parsing it at run time.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class MailDetailHeaderView : TemplatedView
    {
        /// <summary>
        /// No default is passed for this value type, so it starts at the enum's zero value.
        /// </summary>
        public static readonly BindableProperty MessageKindProperty =
            BindableProperty.Create(nameof(MessageKind), typeof(MessageKind), typeof(MailDetailHeaderView));

        public static readonly BindableProperty ProfileIconProperty =
            BindableProperty.Create(nameof(ProfileIcon), typeof(ImageSource), typeof(MailDetailHeaderView));

        public static readonly BindableProperty SubjectProperty =
            BindableProperty.Create(nameof(Subject), typeof(string), typeof(MailDetailHeaderView));

        public static readonly BindableProperty FromDisplayNameProperty =
            BindableProperty.Create(nameof(FromDisplayName), typeof(string), typeof(MailDetailHeaderView));

        /// <summary>
        /// Unlike From and FromDisplayName, this holds the sender's address object rather than
        /// display text.
        /// </summary>
        public static readonly BindableProperty FromAddressProperty =
            BindableProperty.Create(nameof(FromAddress), typeof(IAddress), typeof(MailDetailHeaderView));

        public static readonly BindableProperty DestinationsNameProperty =
            BindableProperty.Create(nameof(DestinationsName), typeof(string), typeof(MailDetailHeaderView));

        public static readonly BindableProperty FromProperty =
            BindableProperty.Create(nameof(From), typeof(string), typeof(MailDetailHeaderView));

        public static readonly BindableProperty ToProperty =
            BindableProperty.Create(nameof(To), typeof(string), typeof(MailDetailHeaderView));

        public static readonly BindableProperty CcProperty =
            BindableProperty.Create(nameof(Cc), typeof(string), typeof(MailDetailHeaderView));

        public static readonly BindableProperty BccProperty =
            BindableProperty.Create(nameof(Bcc), typeof(string), typeof(MailDetailHeaderView));

        /// <summary>
        /// Date and SimpleDate are both plain strings, so the binding source supplies both
        /// renderings of the date.
        /// </summary>
        public static readonly BindableProperty DateProperty =
            BindableProperty.Create(nameof(Date), typeof(string), typeof(MailDetailHeaderView));

        public static readonly BindableProperty SimpleDateProperty =
            BindableProperty.Create(nameof(SimpleDate), typeof(string), typeof(MailDetailHeaderView));

        /// <summary>
        /// Nothing in this class links this command to IsAddressDetailVisible, so whichever command
        /// is bound must change that flag itself.
        /// </summary>
        public static readonly BindableProperty ToggleAddressDetailVisiblityCommandProperty =
            BindableProperty.Create(
                nameof(ToggleAddressDetailVisiblityCommand),
                typeof(DelegateCommand),
                typeof(MailDetailHeaderView));

        /// <summary>
        /// All three visibility flags default to false. They are independent: nothing here makes Cc
        /// or Bcc visibility depend on IsAddressDetailVisible.
        /// </summary>
        public static readonly BindableProperty IsAddressDetailVisibleProperty =
            BindableProperty.Create(nameof(IsAddressDetailVisible), typeof(bool), typeof(MailDetailHeaderView), false);

        public static readonly BindableProperty IsAddressDetailCcVisibleProperty =
            BindableProperty.Create(nameof(IsAddressDetailCcVisible), typeof(bool), typeof(MailDetailHeaderView), false);

        public static readonly BindableProperty IsAddressDetailBccVisibleProperty =
            BindableProperty.Create(nameof(IsAddressDetailBccVisible), typeof(bool), typeof(MailDetailHeaderView), false);

        public static readonly BindableProperty StatusIconProperty =
            BindableProperty.Create(nameof(StatusIcon), typeof(string), typeof(MailDetailHeaderView));

        public static readonly BindableProperty AttachmentIconProperty =
            BindableProperty.Create(nameof(AttachmentIcon), typeof(string), typeof(MailDetailHeaderView));

        /// <summary>
        /// Defaults to false, so the header starts unflagged unless a binding sets it.
        /// </summary>
        public static readonly BindableProperty FlaggedProperty =
            BindableProperty.Create(nameof(Flagged), typeof(bool), typeof(MailDetailHeaderView), false);

        /// <summary>
        /// The getter casts to DelegateCommand&lt;IAddress&gt;, so the bound value must be that
        /// type or derive from it, not just any ICommand.
        /// </summary>
        public static readonly BindableProperty SenderActionCommandProperty =
        BindableProperty.Create(
            nameof(SenderActionCommand),
            typeof(DelegateCommand<IAddress>),
            typeof(MailDetailHeaderView));

        /// <summary>
        /// This list holds actions for the sender address, and AddressDetailActionData below holds
        /// actions for the other addresses shown in the detail.
        /// </summary>
        public static readonly BindableProperty AddressDetailFromActionDataProperty =
        BindableProperty.Create(
            nameof(AddressDetailFromActionData),
            typeof(IEnumerable<AddressActionData>), typeof(MailDetailHeaderView));

        public static readonly BindableProperty AddressDetailActionDataProperty =
            BindableProperty.Create(
                nameof(AddressDetailActionData),
                typeof(IEnumerable<AddressActionData>), typeof(MailDetailHeaderView));

        /// <summary>
        /// Takes the IAddress the action applies to, in the same way SenderActionCommand does.
        /// </summary>
        public static readonly BindableProperty AddressActionCommandProperty =
            BindableProperty.Create(
                nameof(AddressActionCommand),
                typeof(DelegateCommand<IAddress>),
                typeof(MailDetailHeaderView));

        /// <summary>
        /// Bindings set values through SetValue directly and skip these CLR setters, so any logic
        /// added to a setter would not run for bound updates. Use a propertyChanged callback on the
        /// BindableProperty instead.
        /// </summary>
        public MessageKind MessageKind
        {
            get => (MessageKind)GetValue(MessageKindProperty);
            set => SetValue(MessageKindProperty, value);
        }

        public ImageSource ProfileIcon
        {
            get => (ImageSource)GetValue(ProfileIconProperty);
            set => SetValue(ProfileIconProperty, value);
        }

        public string Subject
        {
            get => (string)GetValue(SubjectProperty);
            set => SetValue(SubjectProperty, value);
        }

        public string FromDisplayName
        {
            get => (string)GetValue(FromDisplayNameProperty);
            set => SetValue(FromDisplayNameProperty, value);
        }

        public IAddress FromAddress
        {
            get => (IAddress)GetValue(FromAddressProperty);
            set => SetValue(FromAddressProperty, value);
        }

        public string DestinationsName
        {
            get => (string)GetValue(DestinationsNameProperty);
            set => SetValue(DestinationsNameProperty, value);
        }

        public string From
        {
            get => (string)GetValue(FromProperty);
            set => SetValue(FromProperty, value);
        }

        public string To
        {
            get => (string)GetValue(ToProperty);
            set => SetValue(ToProperty, value);
        }

        public string Cc
        {
            get => (string)GetValue(CcProperty);
            set => SetValue(CcProperty, value);
        }

        public string Bcc
        {
            get => (string)GetValue(BccProperty);
            set => SetValue(BccProperty, value);
        }

        public string Date
        {
            get => (string)GetValue(DateProperty);
            set => SetValue(DateProperty, value);
        }

        public string SimpleDate
        {
            get => (string)GetValue(SimpleDateProperty);
            set => SetValue(SimpleDateProperty, value);
        }

        public DelegateCommand ToggleAddressDetailVisiblityCommand
        {
            get => (DelegateCommand)GetValue(ToggleAddressDetailVisiblityCommandProperty);
            set => SetValue(ToggleAddressDetailVisiblityCommandProperty, value);
        }

        public bool IsAddressDetailVisible
        {
            get => (bool)GetValue(IsAddressDetailVisibleProperty);
            set => SetValue(IsAddressDetailVisibleProperty, value);
        }
        
        public bool IsAddressDetailCcVisible
        {
            get => (bool)GetValue(IsAddressDetailCcVisibleProperty);
            set => SetValue(IsAddressDetailCcVisibleProperty, value);
        }

        public bool IsAddressDetailBccVisible
        {
            get => (bool)GetValue(IsAddressDetailBccVisibleProperty);
            set => SetValue(IsAddressDetailBccVisibleProperty, value);
        }

        public string StatusIcon
        {
            get => (string)GetValue(StatusIconProperty);
            set => SetValue(StatusIconProperty, value);
        }

        public string AttachmentIcon
        {
            get => (string)GetValue(AttachmentIconProperty);
            set => SetValue(AttachmentIconProperty, value);
        }

        public bool Flagged
        {
            get => (bool)GetValue(FlaggedProperty);
            set => SetValue(FlaggedProperty, value);
        }

        public DelegateCommand<IAddress> SenderActionCommand
        {
            get => (DelegateCommand<IAddress>)GetValue(SenderActionCommandProperty);
            set => SetValue(SenderActionCommandProperty, value);
        }

        public IEnumerable<AddressActionData> AddressDetailFromActionData
        {
            get => (IEnumerable<AddressActionData>)GetValue(AddressDetailFromActionDataProperty);
            set => SetValue(AddressDetailFromActionDataProperty, value);
        }

        public IEnumerable<AddressActionData> AddressDetailActionData
        {
            get => (IEnumerable<AddressActionData>)GetValue(AddressDetailActionDataProperty);
            set => SetValue(AddressDetailActionDataProperty, value);
        }

        public DelegateCommand<IAddress> AddressActionCommand
        {
            get => (DelegateCommand<IAddress>)GetValue(AddressActionCommandProperty);
            set => SetValue(AddressActionCommandProperty, value);
        }
    }
}
