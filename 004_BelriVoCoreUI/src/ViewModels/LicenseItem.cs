/*
 * Wraps a license model for binding: name, URL, body text and the expanded flag are read through
 * from the model, and two commands either open the URL or flip the expanded state through the
 * model. The model is registered for disposal with this item, so disposing the item disposes the
 * model and then detaches it.
 */
using System;
using System.Reactive.Disposables;
using BelriVo.Core.UI.Models;
using BelriVo.Core.Utility;
using Prism.Commands;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace BelriVo.Core.UI.ViewModels
{
    public class LicenseItem
    {
        private const string LogTag = "LicenseItemModel";

        private ILicenseItemModel Model;

        public string Name => Model?.Name;
        public string Url => Model?.Url;
        public string LicenseBody => Model?.LicenseBody;
        /// <summary>
        /// Each read registers the model's property with the disposal set, so it is disposed
        /// together with the item.
        /// </summary>
        public ReactiveProperty<bool> IsExpanded => Model?.IsExpanded.AddTo(_disposable);

        public DelegateCommand OpenUrlCommand { get; }
        public DelegateCommand ToggleExpandedCommand { get;  }

        private bool _disposed { get; set; }

        private CompositeDisposable _disposable = new CompositeDisposable();

        public LicenseItem(ILicenseItemModel model)
        {
            Model = model;
            Model.AddTo(_disposable);

            OpenUrlCommand = new DelegateCommand(OpenUrl);
            ToggleExpandedCommand = new DelegateCommand(ToggleItemExpanded);
        }

        private void OpenUrl()
        {
            if (_disposed) return;

            var deviceService = new DeviceWrapper();
            // Url must be an absolute URI string, because the Uri constructor throws on null or
            // relative text.
            deviceService.OpenUri(new Uri(Url));
        }

        private void ToggleItemExpanded()
        {
            Model.ToggleItemExpanded();
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) return;
            // The flag is set before cleanup, so repeated calls do nothing.
            _disposed = true;

            if (disposing)
            {
                _disposable.Dispose();
                _disposable.Clear();

                // After this, Name, Url, LicenseBody and IsExpanded return null through the
                // null-conditional reads.
                Model = null;
            }
        }

        ~LicenseItem()
        {
            Dispose(disposing: false);
        }

    }
}
