/*
 * Wraps a MailDetailItemModel as one bindable row of the mail detail page, passing through the
 * model's reactive properties and exposing two commands. Selecting an attachment starts receiving
 * it if it has not been received. Once it has been received, selecting it shows an action sheet to
 * open or save it, and saving first asks for storage permission and then shows a toast with the
 * outcome. The page view model and dialog service are held only weakly, so actions quietly do
 * nothing once either has been collected.
 */
using System;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using BelriVo.Core.Dependency;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.UI.Utility;
using Prism;
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Unity;
using Xamarin.Forms;

namespace BelriVo.Core.UI.ViewModels
{
    public class MailDetailItem : IDisposable
    {
        /// <summary>
        /// Weak references keep this row from holding the page view model or dialog service alive.
        /// Each use goes through TryGetTarget.
        /// </summary>
        WeakReference<MailDetailPageViewModel> _viewModel = null;
        WeakReference<IPageDialogService> _pageDialogService = null;

        public MailDetailItemModel Model { get; }
        public DataTemplateSelector.MailDetailDataTemplateType DataTemplateType => Model.DataTemplateType;
        /// <summary>
        /// Each read adds the model's property to _disposable, so disposing this row also disposes
        /// the model's property.
        /// </summary>
        public ReactiveProperty<string> StringLabel => Model.Label.AddTo(_disposable);
        public ReactiveProperty<bool> IsVisibleCell => Model.IsVisibleCell.AddTo(_disposable);
        public ReactiveProperty<string> Thumbnail => Model.Thumbnail.AddTo(_disposable);
        public ReactiveProperty<int> Rotation => Model.Rotation.AddTo(_disposable);
        public ReactiveProperty<bool> AttachmentLoading => Model.AttachmentLoading.AddTo(_disposable);
        public AsyncReactiveCommand SelectAttachmentCommand { get; private set; }
        public System.Windows.Input.ICommand AttachThumbnailErrorCommand { get; }

        /// <summary>
        /// Also read by AttachmentSelectedAction, so a command that fires after disposal does
        /// nothing.
        /// </summary>
        private bool _disposed { get; set; }
        CompositeDisposable _disposable { get; } = new CompositeDisposable();

        public MailDetailItem(MailDetailItemModel model, MailDetailPageViewModel viewModel, IPageDialogService pageDialogService)
        {
            Model = model;
            _viewModel = new WeakReference<MailDetailPageViewModel>(viewModel);
            _pageDialogService = new WeakReference<IPageDialogService>(pageDialogService);

            SelectAttachmentCommand = new AsyncReactiveCommand();
            // An AsyncReactiveCommand cannot execute while its handler is still awaiting, so
            // repeated taps during a receive or dialog are not run.
            SelectAttachmentCommand.Subscribe(async _ =>
            {
                await AttachmentSelectedAction();
            }).AddTo(_disposable);

            AttachThumbnailErrorCommand = new Command(AttachThumbnailError);
        }

        async Task AttachmentSelectedAction()
        {
            if (_disposed)
            {
                return;
            }

            // Not-yet-received attachments go to ReceiveAttachment. Only received ones get the
            // open/save menu.
            if (Model.IsAttachmentReceived())
            {
                IPageDialogService pageDialogService;
                // If the dialog service has been collected, no menu is shown.
                if (_pageDialogService.TryGetTarget(out pageDialogService))
                {
                    var openAttachment = ActionSheetButton.CreateButton(AppResources.OpenAttachment, async () =>
                    {
                        await Model.OpenAttachment();
                    });
                    var saveAttachment = ActionSheetButton.CreateButton(AppResources.SaveAttachment, () =>
                    {
                        // Runs on the thread pool, so the action sheet callback returns at once
                        // while the permission request and save continue in the background.
                        Task.Run(async () =>
                        {
                            if (!await RequestStoragePermission())
                            {
                                return;
                            }

                            MailDetailPageViewModel vm;
                            // The view model is only checked for being alive. If the page is gone,
                            // the save and its toast are skipped.
                            if (_viewModel.TryGetTarget(out vm))
                            {
                                if (await SaveAttachment())
                                {
                                    QLMessage.Show(AppResources.SaveAttachmentSuccess);
                                }
                                else
                                {
                                    QLMessage.Show(AppResources.SaveAttachmentFail);
                                }
                            }
                        });
                    });
                    var cancel = ActionSheetButton.CreateCancelButton(AppResources.Cancel, new Prism.Commands.DelegateCommand(() => { }));

                    // Shown with an empty title. Cancel is a no-op, so dismissing leaves
                    // everything unchanged.
                    await pageDialogService.DisplayActionSheetAsync(string.Empty, openAttachment, saveAttachment, cancel);
                }
            }
            else
            {
                // Only starts the receive. The open/save menu appears on a later selection once
                // IsAttachmentReceived is true.
                await Model.ReceiveAttachment();
            }
        }

        /// <summary>
        /// Resolves IPermissionChecker from the container on every call. A denial shows a toast and
        /// returns false, which stops the save.
        /// </summary>
        internal virtual async Task<bool> RequestStoragePermission()
        {
            return await Task.Run(async () =>
            {
                var permissionChecker = DependencyManager.Instance.Container.Resolve<IPermissionChecker>();
                if (false == await permissionChecker.RequestPermissionAsync(Plugin.Permissions.Abstractions.Permission.Storage))
                {
                    QLMessage.Show(AppResources.PermissionDeniedForStorage);
                    return false;
                }

                return true;
            });
        }

        internal virtual async Task<bool> SaveAttachment()
        {
            return await Model.SaveAttachment();
        }

        /// <summary>
        /// Bound to thumbnail load failures. It swaps the model to its error thumbnail.
        /// </summary>
        private void AttachThumbnailError()
        {
            Model.SetErrorThumbnail();
        }

        #region IDisposable Support

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs once because of the _disposed guard. The finalizer path only sets the flag and does
        /// not touch the managed subscriptions.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;

            if (disposing)
            {
                _disposable.Dispose();
            }
        }

        ~MailDetailItem()
        {
            Dispose(false);
        }
        #endregion
    }
}
