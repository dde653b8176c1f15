/*
 * Wraps one keyword condition row on the folder condition page. It passes the model's keyword,
 * category, candidate categories and auto-complete set through to bindings. Its pick-contact and
 * remove commands go back to the page view model through a weak reference. Reactive objects read
 * from the model are collected in _disposable, which Dispose releases.
 */
using System;
using System.Windows.Input;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using BelriVo.Core.UI.Models;
using System.Reactive.Linq;
using System.Collections.Generic;
using DLToolkit.Forms.Controls;
using BelriVo.Core.Common.AutoComplete;
using BelriVo.Core.Dependency;
using BelriVo.Core.UI.Resources;

namespace BelriVo.Core.UI.ViewModels
{
    public class FolderKeywordItem : IDisposable
    {
        private bool _disposed { get; set; } = false;
        public KeywordItemModel ItemModel { get; }
        /// <summary>
        /// Each read adds the model's own Keyword property to _disposable, so once this property is
        /// bound, disposing this row also disposes that model property.
        /// </summary>
        public ReactiveProperty<string> Keyword => this.ItemModel.Keyword.AddTo(_disposable);
        public ICommand RemoveKeywordCommand { get; }
        /// <summary>
        /// Uses the parent's shared category list while the parent is alive, else an empty one.
        /// Only the empty one is added to _disposable; the parent's shared list is left to the parent.
        /// </summary>
        public ReadOnlyReactiveCollection<CategoryItemModel> Categories 
            => _parent.TryGetTarget(out var target) 
                ? target.AllCategoryModels 
                : new ReactiveCollection<CategoryItemModel>().ToReadOnlyReactiveCollection().AddTo(_disposable);
        public ReactiveProperty<CategoryItemModel> Category => ItemModel.Category;
        public ReactiveProperty<IList<IAutoCompleteItem>> AutoCompleteSet => ItemModel.AutoCompleteSet.AddTo(_disposable);
        public AsyncReactiveCommand PickContactCommand { get; private set; } 
        /// <summary>
        /// Receives Keyword, AutoCompleteSet and the fallback category list as they are read.
        /// Category is never added, so it is not disposed here.
        /// </summary>
        private readonly System.Reactive.Disposables.CompositeDisposable _disposable = new System.Reactive.Disposables.CompositeDisposable();
        private WeakReference<MailFolderConditionSettingPageViewModel> _parent { get; } 
                        = new WeakReference<MailFolderConditionSettingPageViewModel>(null);
        public ReactiveProperty<string> Placeholder { get; } = new ReactiveProperty<string>();
        public FolderKeywordItem(MailFolderConditionSettingPageViewModel viewModel, ConditionalKeywordItemModel itemModel)
        {
            this._parent.SetTarget(viewModel);

            this.ItemModel = itemModel;

            this.PickContactCommand = new AsyncReactiveCommand();
            // If the page view model has been collected, the command finishes without doing
            // anything.
            this.PickContactCommand.Subscribe(async () =>
            {
                if (this._parent.TryGetTarget(out var target))
                {
                    await target.PickContactAsync(this);
                }
            });

            // The page asks for confirmation and then removes the row by its position in its
            // KeywordItems, so this row must still be in that list.
            this.RemoveKeywordCommand = new Xamarin.Forms.Command(async () =>
            {
                if (this._parent.TryGetTarget(out var target))
                {
                    await target.RemoveKeywordItem(this);
                }
            });
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only _disposable is released, and only once; the finalizer path skips it.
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

        ~FolderKeywordItem()
        {
            Dispose(false);
        }

    }
}
