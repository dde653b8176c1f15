/*
 * Holds the editable state of a mail filter: three boolean toggles plus a list of keyword rows,
 * each tied to a category from the category model. Adding a row without a category uses the
 * default category. Removing by index or clearing refills the list so that it is not left empty.
 * RestoreConditions resets everything and then loads the toggles and string-field conditions from
 * an IFilter through FilterUtil. Rows are disposed when they are removed, and the remaining rows
 * are disposed with the model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using BelriVo.Core.Common.DataStore.LocalStore;
using BelriVo.Core.DataStore;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Unity;

namespace BelriVo.Core.UI.Models
{
    public class MailFilterConditionSettingPageModel : IMailFilterConditionSettingPageModel, IDisposable
    {
        private const string LogTag = nameof(MailFilterConditionSettingPageModel);

        private readonly CompositeDisposable _disposable = new CompositeDisposable();

        private bool _disposed;
        private ICategoryModel _categoryModel;

        /// <summary>
        /// Created lazily on first access; because it is virtual, a subclass can supply a different
        /// category model.
        /// </summary>
        public virtual ICategoryModel CategoryModel => _categoryModel ?? (_categoryModel = new FilterCategoryModel());

        public ReactiveProperty<bool> Flagged { get; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> Unread { get; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> HasAttachment { get; } = new ReactiveProperty<bool>();
        public ReactiveCollection<KeywordItemModel> KeywordItems { get; } = new ReactiveCollection<KeywordItemModel>();

        public MailFilterConditionSettingPageModel()
        {
            // Replaces the initializer instances: subscribers receive the current value as soon as
            // they subscribe, and assigning an unchanged value raises nothing.
            Flagged = new ReactiveProperty<bool>(false, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            Unread = new ReactiveProperty<bool>(false, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            HasAttachment = new ReactiveProperty<bool>(false, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);

            KeywordItems.AddTo(_disposable);
        }

        public void AddKeywordItem()
        {
            AddKeywordItem(string.Empty);
        }

        public void AddKeywordItem(string initKeyword)
        {
            // Uses the Type of the category model's current default category.
            AddKeywordItem(initKeyword, CategoryModel.Default.Value.Type);
        }

        public void AddKeywordItem(string initKeyword, CategoryType type)
        {
            // If no category in All has that type, the row is created with a null category.
            var category = CategoryModel.All.FirstOrDefault(arg => arg.Type == type);
            KeywordItems.Add(new KeywordItemModel(category, initKeyword));
        }

        public void RemoveKeywordItem(int index)
        {
            // An out-of-range index removes nothing, but the empty check below still runs. The row
            // is taken out of the collection before it is disposed.
            if (index >= 0 && KeywordItems.Count > index)
            {
                var item = KeywordItems[index];
                KeywordItems.RemoveAt(index);
                item.Dispose();
            }
            // Keeps at least one row; removing the last row puts back a blank one in the default
            // category.
            if (!KeywordItems.Any())
            {
                AddKeywordItem();
            }
        }

        internal void RemoveAllKeywordItem()
        {
            // Removes and disposes from the front until the collection is empty.
            while (KeywordItems.Any())
            {
                var item = KeywordItems.FirstOrDefault();
                KeywordItems.Remove(item);
                item?.Dispose();
            }
        }

        public void ClearConditions()
        {
            Flagged.Value = false;
            Unread.Value = false;
            HasAttachment.Value = false;
            RemoveAllKeywordItem();
            // Leaves exactly one blank row after clearing.
            AddKeywordItem();
        }

        public void RestoreConditions(IFilter iFilter)
        {
            // Resets first, so toggles and rows that the filter does not set end up false or as a
            // single blank row.
            ClearConditions();
            Flagged.Value = FilterUtil.IsEnableFlagCondition(iFilter);
            Unread.Value = FilterUtil.IsEnableUnreadCondition(iFilter);
            HasAttachment.Value = FilterUtil.IsEnableAttachmentCondition(iFilter);

            var conditions = FilterUtil.GetStringValueFieldConditions(iFilter);
            // A null list counts as zero; when there are no conditions, the blank row from
            // ClearConditions stays.
            if (Enumerable.Range(0, conditions?.Count ?? 0).Any())
            {
                // Drops the blank row so that only restored conditions are shown. Fields other
                // than the three handled below are skipped, which can leave the list empty.
                KeywordItems.Clear();
                foreach (StringValueFieldCondition condition in conditions)
                {
                    switch (condition.FieldTypeValue)
                    {
                        case FieldType.Keyword:
                            AddKeywordItem(condition.Value, CategoryType.All);
                            break;
                        case FieldType.FromAddress:
                            AddKeywordItem(condition.Value, CategoryType.Contact);
                            break;
                        case FieldType.Subject:
                            AddKeywordItem(condition.Value, CategoryType.Subject);
                            break;
                    }
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            _disposed = true;

            // Rows still in KeywordItems are disposed here, matching the disposal that removal
            // performs for single rows.
            if (disposing)
            {
                _disposable.Dispose();
                foreach (var keywordItem in KeywordItems)
                {
                    keywordItem.Dispose();
                }
            }
        }

        ~MailFilterConditionSettingPageModel()
        {
            Dispose(false);
        }
    }
}
