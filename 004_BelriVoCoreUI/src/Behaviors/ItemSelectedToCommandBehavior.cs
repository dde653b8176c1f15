using System.Windows.Input;
using Xamarin.Forms;

namespace BelriVo.Core.UI.Behaviors
{
    /// <summary>
    /// Runs TapCommand with the tapped item and Command with the selection, passed through
    /// Converter when one is set (so it gets the event args), or the item itself otherwise.
    /// </summary>
    public class ItemSelectedToCommandBehavior : BindableBehavior<ListView>
    {
        public static readonly BindableProperty TapCommandProperty =
            BindableProperty.Create(nameof(TapCommand), typeof(ICommand), typeof(ItemSelectedToCommandBehavior));

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(ItemSelectedToCommandBehavior));

        public static readonly BindableProperty ConverterProperty =
            BindableProperty.Create(nameof(Converter), typeof(IValueConverter), typeof(ItemSelectedToCommandBehavior));

        public ICommand TapCommand
        {
            get => (ICommand)GetValue(TapCommandProperty);
            set => SetValue(TapCommandProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public IValueConverter Converter
        {
            get => (IValueConverter)GetValue(ConverterProperty);
            set => SetValue(ConverterProperty, value);
        }

        protected override void OnAttachedTo(ListView bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.ItemTapped += OnItemTapped;
            bindable.ItemSelected += OnItemSelected;
        }

        protected override void OnDetachingFrom(ListView bindable)
        {
            bindable.ItemTapped -= OnItemTapped;
            bindable.ItemSelected -= OnItemSelected;
            base.OnDetachingFrom(bindable);
        }

        private void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var parameter = e.Item;
            if (TapCommand?.CanExecute(parameter) ?? false)
            {
                TapCommand.Execute(parameter);
            }
        }

        private void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var parameter = Converter != null ? Converter.Convert(e, typeof(object), null, null) : e.SelectedItem;
            if (Command?.CanExecute(parameter) ?? false)
            {
                Command.Execute(parameter);
            }
        }
    }
}
