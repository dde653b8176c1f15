using Xamarin.Forms;

namespace BelriVo.Core.UI.CustomViews
{
    /// <summary>
    /// A toolbar item that leaves its page's toolbar while IsVisible is false and comes back when
    /// it turns true.
    /// </summary>
    public class HideableToolbarItem : ToolbarItem
    {
        public static readonly BindableProperty IsVisibleProperty =
            BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(HideableToolbarItem), true,
                propertyChanged: (bindable, oldValue, newValue) => ((HideableToolbarItem)bindable).UpdateVisibility());

        private Page _page;

        public bool IsVisible
        {
            get => (bool)GetValue(IsVisibleProperty);
            set => SetValue(IsVisibleProperty, value);
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            if (Parent is Page page)
            {
                _page = page;
                UpdateVisibility();
            }
        }

        private void UpdateVisibility()
        {
            if (_page == null)
            {
                return;
            }
            var items = _page.ToolbarItems;
            if (IsVisible && !items.Contains(this))
            {
                items.Add(this);
            }
            else if (!IsVisible && items.Contains(this))
            {
                items.Remove(this);
            }
        }
    }
}
