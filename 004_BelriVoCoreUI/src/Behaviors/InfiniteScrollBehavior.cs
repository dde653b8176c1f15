using System.Collections;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace BelriVo.Core.UI.Behaviors
{
    /// <summary>
    /// Runs LoadMoreCommand when the last item of the list appears.
    /// </summary>
    public class InfiniteScrollBehavior : BindableBehavior<ListView>
    {
        public static readonly BindableProperty LoadMoreCommandProperty =
            BindableProperty.Create(nameof(LoadMoreCommand), typeof(ICommand), typeof(InfiniteScrollBehavior));

        public ICommand LoadMoreCommand
        {
            get => (ICommand)GetValue(LoadMoreCommandProperty);
            set => SetValue(LoadMoreCommandProperty, value);
        }

        protected override void OnAttachedTo(ListView bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.ItemAppearing += OnItemAppearing;
        }

        protected override void OnDetachingFrom(ListView bindable)
        {
            bindable.ItemAppearing -= OnItemAppearing;
            base.OnDetachingFrom(bindable);
        }

        private void OnItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var items = AssociatedObject?.ItemsSource as IEnumerable;
            var last = items?.Cast<object>().LastOrDefault();
            if (last != null && Equals(last, e.Item) && (LoadMoreCommand?.CanExecute(null) ?? false))
            {
                LoadMoreCommand.Execute(null);
            }
        }
    }
}
