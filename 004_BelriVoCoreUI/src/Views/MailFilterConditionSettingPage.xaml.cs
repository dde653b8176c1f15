/*
 * Tears the page down through a dispose pattern: Prism's Destroy and Dispose both dispose the
 * binding context, at most once, while the finalizer only sets the flag.
 */
using System;
using BelriVo.Core.UI.CustomViews;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriVo.Core.UI.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MailFilterConditionSettingPage : IDestructible
	{
		public void Destroy()
		{
			Dispose();
		}

		~MailFilterConditionSettingPage()
		{
			Dispose(false);
		}



		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private bool _disposed { get; set; }

		protected virtual void Dispose(bool disposing)
		{
			if (_disposed)
			{
				return;
			}
			// Set before disposing so repeated calls return early.
			_disposed = true;
			// False only from the finalizer, where other managed objects must not be touched.
			if (disposing)
			{
				(BindingContext as IDisposable)?.Dispose();
			}
		}

		public MailFilterConditionSettingPage()
		{
			InitializeComponent();
		}

	}
}
