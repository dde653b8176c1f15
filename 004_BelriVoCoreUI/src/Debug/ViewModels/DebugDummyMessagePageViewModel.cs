/*
 * Drives the debug page that creates dummy messages. Every input field is a property owned by the
 * model and exposed here. The three commands pass account selection, folder selection and message
 * creation on to that model. The model is initialized with a new CommonDataStore in the
 * constructor, before any command can run.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Disposables;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Debug.Models;

namespace BelriVo.Core.UI.Debug.ViewModels
{
    public class DebugDummyMessagePageViewModel : INavigationAware, IDisposable
    {
        bool disposedValue = false;

        /// <summary>
        /// Each read of this getter adds the model's property to _disposable, so those properties
        /// are disposed along with this view model; the other model-backed properties work the same
        /// way.
        /// </summary>
        public ReactiveProperty<string> Account => _model.Account.AddTo(_disposable);
        public DelegateCommand AccountSelectCommand { get; }

        public ReactiveProperty<string> Folder => _model.Folder.AddTo(_disposable);
        public DelegateCommand FolderSelectCommand { get; }

        public DelegateCommand AddDummyMessageCommand { get; }
        public ReactiveProperty<int> Count => _model.Count.AddTo(_disposable);

        public ReactiveProperty<string> Body => _model.Body.AddTo(_disposable);

        public ReactiveProperty<int> BodyRepeat => _model.BodyRepeat.AddTo(_disposable);

        public ReactiveProperty<bool> IsHtml => _model.IsHtml.AddTo(_disposable);

        public ReactiveProperty<bool> RandomFrom => _model.RandomFrom.AddTo(_disposable);

        public ReactiveProperty<bool> SyncRemote => _model.SyncRemote.AddTo(_disposable);

        IDebugDummyMessagePageModel _model { get; }

        private CompositeDisposable _disposable = new CompositeDisposable();

        public DebugDummyMessagePageViewModel(
            INavigationService navigationService,
            IPageDialogService pageDialogService,
            IDebugDummyMessagePageModel model)
        {
            _model = model;
            _model.Initialize(new CommonDataStore());

            // The dialog service is passed to the model so it can show the account choices itself;
            // the folder command does the same.
            AccountSelectCommand = new DelegateCommand(() =>
            {
                _model.SelectAccount(pageDialogService);
            });

            FolderSelectCommand = new DelegateCommand(() =>
            {
                _model.SelectFolder(pageDialogService);
            });

            AddDummyMessageCommand = new DelegateCommand(() =>
            {
                _model.AddDummyMessage();
            });
        }

        public void OnNavigatedFrom(NavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(NavigationParameters parameters)
        {
        }

        public void OnNavigatingTo(NavigationParameters parameters)
        {
        }

        protected virtual void Dispose(bool disposing)
        {
            // disposedValue turns a second Dispose into a no-op. A call with disposing set to
            // false only marks the object as disposed and leaves _disposable untouched.
            if (!disposedValue)
            {
                if (disposing)
                {
                    _disposable.Dispose();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // このコードを変更しないでください。クリーンアップ コードを上の Dispose(bool disposing) に記述します。
            Dispose(true);
        }
    }
}
