// Stand-in for Prism (Prism.Forms, Prism.Mvvm): not the real library; the AutowireViewModel attached property of the XAML pages.
using Xamarin.Forms;

namespace Prism.Mvvm
{
    public static class ViewModelLocator
    {
        public static readonly BindableProperty AutowireViewModelProperty =
            BindableProperty.CreateAttached("AutowireViewModel", typeof(bool?), typeof(ViewModelLocator), null, propertyChanged: OnAutowireViewModelChanged);

        public static bool? GetAutowireViewModel(BindableObject bindable) => (bool?)bindable.GetValue(AutowireViewModelProperty);

        public static void SetAutowireViewModel(BindableObject bindable, bool? value) => bindable.SetValue(AutowireViewModelProperty, value);

        /// <summary>Setting it true gives the view the view model the locator finds for it, as its BindingContext.</summary>
        private static void OnAutowireViewModelChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if ((bool?)newValue == true)
            {
                ViewModelLocationProvider.AutoWireViewModelChanged(bindable, (view, viewModel) => ((BindableObject)view).BindingContext = viewModel);
            }
        }
    }
}
