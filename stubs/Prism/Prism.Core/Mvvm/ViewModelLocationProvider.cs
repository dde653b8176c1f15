// Stand-in for Prism (Prism.Core, Prism.Mvvm): not the real library; finds and builds the view model of a view.
using System;
using System.Collections.Generic;

namespace Prism.Mvvm
{
    public static class ViewModelLocationProvider
    {
        private static readonly Dictionary<Type, Type> _viewModels = new Dictionary<Type, Type>();

        private static Func<object, Type, object> _factory = (view, type) => Activator.CreateInstance(type);

        public static void SetDefaultViewModelFactory(Func<object, Type, object> viewModelFactory) => _factory = viewModelFactory;

        public static void Register<TView, TViewModel>() => _viewModels[typeof(TView)] = typeof(TViewModel);

        /// <summary>Explicit registration first, then the naming convention: Foo.Views.BarPage gives Foo.ViewModels.BarPageViewModel.</summary>
        public static void AutoWireViewModelChanged(object view, Action<object, object> setDataContext)
        {
            var viewType = view.GetType();
            if (!_viewModels.TryGetValue(viewType, out var viewModelType))
            {
                var name = viewType.FullName.Replace(".Views.", ".ViewModels.");
                var suffix = name.EndsWith("View") ? "Model" : "ViewModel";
                viewModelType = viewType.Assembly.GetType(name + suffix);
            }
            if (viewModelType != null)
            {
                setDataContext(view, _factory(view, viewModelType));
            }
        }
    }
}
