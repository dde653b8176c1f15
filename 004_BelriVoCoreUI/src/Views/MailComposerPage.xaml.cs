/*
 * Closes an open child pop-up when the back button is pressed instead of leaving the page, and
 * disposes the page's binding context once when Prism calls Destroy.
 */
using BelriVo.Core.UI.CustomViews;
using System;
using Xamarin.Forms;
using Prism.Navigation;


namespace BelriVo.Core.UI.Views
{
    public partial class MailComposerPage : ContentPage, IDestructible
    {
		private bool _disposed{ get; set; } = false;
		public MailComposerPage()
        {
            InitializeComponent();
		}

		public void Destroy()
        {
            Dispose();
        }

		public void Handle_Tapped(object sender, EventArgs e)
		{
		}

		protected override bool OnBackButtonPressed()
        {
            if(ChildPopUp != null)
            {
                if (ChildPopUp.IsPopUpAvailable())
                {
                    ChildPopUp.DismissPopup();
                    // Returning true consumes the back press, so the page stays while the pop-up
                    // closes.
                    return true;
                }
            }

            return base.OnBackButtonPressed();
        }

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			// Repeated Destroy or Dispose calls return here and do nothing.
			if (_disposed)
			{
				return;
			}

			_disposed = true;

			// The finalizer passes false, so the binding context is disposed only on an explicit
			// Dispose.
			if (disposing)
			{
				(BindingContext as IDisposable)?.Dispose();
			}
		}

		~MailComposerPage()
		{
			Dispose(false);
		}
    }
}
