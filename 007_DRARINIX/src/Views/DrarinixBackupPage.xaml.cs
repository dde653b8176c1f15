/*
 * Xamarin.Forms page that handles the hardware back button. When it is the only page on the
 * navigation stack, it has its view model show an interrupt dialog and consumes the press. Prism's
 * Destroy feeds the standard dispose pattern, which disposes the binding context once.
 */
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DRARINIX.ViewModels;
using System;
using Prism.Navigation;

namespace DRARINIX.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DrarinixBackupPage : ContentPage, IDestructible
    {
        public DrarinixBackupPage()
        {
            InitializeComponent();
        }

        /// <summary>バックボタンを押下</summary>
        protected override bool OnBackButtonPressed()
            => CloseApplicationIfNeeded(BindingContext as DrarinixBackupPageViewModel, Navigation) || base.OnBackButtonPressed();

        /// <summary>本ページが最後ならアプリ終了ダイアログを表示</summary>
        public static bool CloseApplicationIfNeeded(DrarinixBackupPageViewModel viewModel, INavigation navigation)
        {
            var list = navigation.NavigationStack?.ToList();

            // A missing stack, or any depth other than one, means the base back handling should
            // run, so false is returned.
            if (list == null || list.Count != 1)
                return false;

            viewModel.ShowInterruptDialog();
            // True tells the platform the press was handled, so the app does not leave.
            return true;
        }

        #region IDisposable Support

        public void Destroy()
        {
            // Destroy reuses the dispose path.
            Dispose();
        }

        private bool _disposed { get; set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Destroy or Dispose calls do nothing, so the binding context
            // is disposed at most once.
            if (_disposed) return;
            _disposed = true;

            // The finalizer passes false, so the binding context is only disposed by an explicit
            // call.
            if (disposing)
            {
                (BindingContext as IDisposable)?.Dispose();
            }
        }

        ~DrarinixBackupPage()
        {
            Dispose(false);
        }
        #endregion
    }
}
