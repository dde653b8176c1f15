/*
 * Code-behind for the web auth page; when Prism destroys the page, it disposes the binding context
 * if that context implements IDisposable, releasing the view model with it.
 */
using DRARINIX.ViewModels;
using DRARINIX.CustomViews;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;

namespace DRARINIX.Views
{
    public partial class SimpleWebAuthPage : ContentPage, IDestructible
    {
        public SimpleWebAuthPage()
        {
            InitializeComponent();
        }
        
        /// <inheritdoc/>
        public void Destroy()
        {
            (BindingContext as IDisposable)?.Dispose();
        }
    }
}
