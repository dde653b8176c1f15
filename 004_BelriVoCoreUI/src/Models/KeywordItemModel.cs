using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using BelriVo.Core.Common.AutoComplete;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace BelriVo.Core.UI.Models
{
    /// <summary>
    /// One keyword row of a condition: its category, its text and the completion candidates.
    /// </summary>
    public class KeywordItemModel : IDisposable
    {
        private readonly CompositeDisposable _disposable = new CompositeDisposable();
        private readonly IAutoCompleteModel _completeModel;

        public ReactiveProperty<string> Keyword { get; }
        public ReactiveProperty<CategoryItemModel> Category { get; }
        public ReactiveProperty<IList<IAutoCompleteItem>> AutoCompleteSet { get; }

        public KeywordItemModel(CategoryItemModel category, string initKeyword = "")
            : this(category, initKeyword, new ContactAutoCompleteModel())
        {
        }

        internal KeywordItemModel(CategoryItemModel category, string initKeyword, IAutoCompleteModel completeModel)
        {
            Keyword = new ReactiveProperty<string>(initKeyword).AddTo(_disposable);
            Category = new ReactiveProperty<CategoryItemModel>(category).AddTo(_disposable);
            AutoCompleteSet = new ReactiveProperty<IList<IAutoCompleteItem>>(new List<IAutoCompleteItem>()).AddTo(_disposable);
            _completeModel = completeModel;
            if (_completeModel != null)
            {
                _completeModel.AddTo(_disposable);
                _completeModel.UpdateAutoCompleteItemsAction = () => LoadAutoCompleteItems();
                LoadAutoCompleteItems();
            }
        }

        private async void LoadAutoCompleteItems()
        {
            AutoCompleteSet.Value = await _completeModel.GetAllAutoCompleteItemsAsync();
        }

        public void Dispose()
        {
            _disposable.Dispose();
        }
    }
}
