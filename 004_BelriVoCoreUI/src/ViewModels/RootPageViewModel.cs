/*
 * Holds two bindable flags for the root page, IsPresented and IsGestureEnabled, and sets both to
 * false on construction.
 */
using Prism.Mvvm;
using Reactive.Bindings;

namespace BelriVo.Core.UI.ViewModels
{
    public class RootPageViewModel : BindableBase
    {
        public ReactiveProperty<bool> IsPresented { get; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> IsGestureEnabled { get; } = new ReactiveProperty<bool>();

        public RootPageViewModel()
        {
            this.IsPresented.Value = false;
            this.IsGestureEnabled.Value = false;
        }
    }
}
