/*
 * Forwards Prism's destroy and navigate-up calls to the page's binding context, so the view model
 * handles both; a null binding context makes them no-ops.
 */
using BelriVo.Core.UI.CustomViews;
using BelriVo.Core.UI.Helpers;
using BelriVo.Core.UI.Views;
using DRARINIX.ViewModels;
using Prism.Navigation;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRARINIX.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MailDetailCarouselPage : ContentPage, IDestructible, BelriVo.Core.UI.Views.INavigateUpHandler
    {
        public MailDetailCarouselPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A non-null binding context lacking IDestructible makes this cast throw.
        /// </summary>
        void IDestructible.Destroy()
        {
            ((IDestructible)BindingContext)?.Destroy();
        }

        /// <summary>
        /// The binding context must implement INavigateUpHandler or be null.
        /// </summary>
        void INavigateUpHandler.OnNavigateUp()
        {
            ((INavigateUpHandler)BindingContext)?.OnNavigateUp();
        }
    }
}
