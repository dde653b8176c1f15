/*
 * Presents one compose attachment slot for binding, passing the model's label, rotation, thumbnail
 * and loading state straight through. The provide command forwards to the model, while the delete
 * command asks for confirmation through the dialog service and deletes only on acceptance.
 * Subscriptions and the model's properties read here share one CompositeDisposable, released with
 * the model on Dispose.
 */
using BelriVo.Core.UI.Resources;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.ProfileIcon;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Prism.Services;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace BelriVo.Core.UI.ViewModels
{
    public class ComposeItemViewModel : IDisposable
    {
        private ComposeItemModel _model { get; }
        private IPageDialogService _pageDialogService { get; }
        private bool _disposed { get; set; }

        public string Label => _model.Label;

        /// <summary>
        /// Each read registers the model's property with Disposable, so disposing this view model
        /// disposes it as well.
        /// </summary>
        public ReactiveProperty<int> Rotation =>
            _model.Rotation.AddTo(Disposable);

        public ReactiveCommand ProvideAttachmentCommand { get; private set; }
        public ReactiveCommand DeleteAttachCommand { get; private set; }

        public ReactiveProperty<string> Thumbnail =>
            _model.Thumbnail.AddTo(Disposable);

        public ReactiveProperty<bool> AttachmentLoading =>
            _model.AttachmentLoading.AddTo(Disposable);

        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        public ComposeItemViewModel(
            ComposeItemModel model,
            IProfileIconProvider provider,
            IPageDialogService pageDialogService
        )
        {
            _model = model;
            _pageDialogService = pageDialogService;

            ProvideAttachmentCommand = new ReactiveCommand();
            ProvideAttachmentCommand
                .Subscribe(async _ => await ProvideAttachmentAsync())
                .AddTo(Disposable);

            DeleteAttachCommand = new ReactiveCommand();
            DeleteAttachCommand.ObserveOnUIDispatcher();
            DeleteAttachCommand
                .Subscribe(async _ => await ShowDeleteAttachDialog())
                .AddTo(Disposable);
        }

        /// <summary>
        /// Leaves _pageDialogService null, so the delete command returns without prompting or
        /// deleting.
        /// </summary>
        internal ComposeItemViewModel(
            ComposeItemModel model
        )
        {
            _model = model;

            ProvideAttachmentCommand = new ReactiveCommand();
            ProvideAttachmentCommand
                .Subscribe(async _ => await ProvideAttachmentAsync())
                .AddTo(Disposable);

            DeleteAttachCommand = new ReactiveCommand();
            DeleteAttachCommand
                .Subscribe(async _ => await ShowDeleteAttachDialog())
                .AddTo(Disposable);
        }

        private async Task ProvideAttachmentAsync()
        {
            await _model.ProvideAttachmentAsync();
        }

        private async Task ShowDeleteAttachDialog()
        {
            // Without a dialog service the deletion cannot be confirmed, so nothing is deleted.
            if (_pageDialogService == null) return;

            // The null title shows only the message; the result is true for the accept (OK) button
            // and false for Cancel.
            var result =
                await _pageDialogService.DisplayAlertAsync(
                    null,
                    AppResources.MailComposerDeleteAttachmentAlertDialog,
                    AppResources.OK,
                    AppResources.Cancel
                );

            if (result)
            {
                // Deleted Self!
                await _model.DeleteAttachmentSelfAsync();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The _disposed flag turns repeated calls into no-ops. Called from the finalizer
        /// (disposing false), managed objects may already be finalized, so only the flag is set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            _disposed = true;

            if (disposing)
            {
                // Free any other managed objects here.
                _model.Dispose();
                // Ends both command subscriptions, so later executions no longer reach the model.
                Disposable.Dispose();
            }
        }

        ~ComposeItemViewModel()
        {
            Dispose(false);
        }
    }
}
