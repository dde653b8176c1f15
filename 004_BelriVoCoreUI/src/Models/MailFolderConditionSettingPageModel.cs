/*
 * Edits the list of keyword conditions that decide which mail is filed into one folder, and stores
 * them for that folder. A caller first runs InitializeProperty to set the account and folder id,
 * then RestoreConditionsAsync to load saved conditions into KeywordItems, where the UI edits them.
 * Saving runs in two steps: CheckEditingValidationAsync builds the condition list from the items
 * and validates it, and UpdateFolderConditionAsync then writes that same cached list.
 * DistributeMessagesAsync can then re-sort existing mail across the inbox and user-made folders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading;
using System.Threading.Tasks;
using BelriVo.Core.Common.Contacts;
using BelriVo.Core.Common.DataStore;
using BelriVo.Core.Common.Utility.FolderValidator;
using BelriVo.Core.Data;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.UI.Extensions;
using Prism.Navigation;
using Reactive.Bindings;
using Unity;

namespace BelriVo.Core.UI.Models
{
    public class MailFolderConditionSettingPageModel : IMailFolderConditionSettingPageModel , IDisposable
    {
        private const string LogTag = nameof(MailFolderConditionSettingPageModel);

        private bool _disposed = false;

        protected CommonDataStore DataStore { get; set; }

        public ReactiveProperty<bool> IsRestoreCompleted { get; } = new ReactiveProperty<bool>();

        public ReactiveProperty<string> Title { get; } = new ReactiveProperty<string>();

        /// <summary>
        /// Each row is one condition, holding a category and a keyword; the methods below keep at
        /// least one row after removals and clean-up, so the page never shows an empty list.
        /// </summary>
        public ReactiveCollection<ConditionalKeywordItemModel> KeywordItems { get; } =
            new ReactiveCollection<ConditionalKeywordItemModel>();

        protected IAccount Account { get; set; }

        protected long FolderId { get; set; }

        /// <summary>
        /// Filled by CheckEditingValidationAsync and read by UpdateFolderConditionAsync, so the
        /// list that is saved is the one that passed validation.
        /// </summary>
        private IList<FieldConditionData> _conditions = new List<FieldConditionData>();

        private readonly CompositeDisposable _disposable = new CompositeDisposable();

        /// <summary>
        /// Lets a caller supply the data store; the public constructor below creates a new
        /// CommonDataStore instead.
        /// </summary>
        internal MailFolderConditionSettingPageModel(CommonDataStore dataStore)
        {
            DataStore = dataStore;
        }

        public MailFolderConditionSettingPageModel()
            : this(new CommonDataStore())
        {
        }

        private ICategoryModel _categoryModel;
        /// <summary>
        /// Created on first access and kept afterwards; virtual so a subclass can return a
        /// different category source.
        /// </summary>
        public virtual ICategoryModel CategoryModel => _categoryModel ?? (_categoryModel = new FolderCategoryModel());

        #region Methods

        public void AddKeywordItem()
        {
            AddKeywordItem("");
        }

        public void AddKeywordItem(string initKeyword)
        {
            AddKeywordItem(initKeyword, CategoryModel.Default.Value.Type);
        }

        /// <summary>
        /// Looks up the category whose Type matches; the new row is bound to the current Account,
        /// so InitializeProperty should run first.
        /// </summary>
        public void AddKeywordItem(string initKeyword, CategoryType type)
        {
            var category = CategoryModel.All.FirstOrDefault(t => t.Type == type);
            KeywordItems.Add(new ConditionalKeywordItemModel(Account, category, initKeyword));
        }

        /// <summary>
        /// Indexes outside the list are ignored, but the refill step below still runs, so removing
        /// the last row leaves one fresh empty row in its place.
        /// </summary>
        public void RemoveKeywordItem(int index)
        {
            if (index >= 0 && KeywordItems.Count > index)
            {
                var item = KeywordItems[index];
                KeywordItems.RemoveAt(index);
                item.Dispose();
            }

            if (!KeywordItems.Any())
            {
                AddKeywordItem();
            }
        }

        /// <summary>
        /// Removes and disposes every row without adding a blank one, so the list is briefly empty
        /// until the caller adds rows again.
        /// </summary>
        internal void RemoveAllKeywordItem()
        {
            while (KeywordItems.Any())
            {
                var item = KeywordItems.FirstOrDefault();
                KeywordItems.Remove(item);
                item?.Dispose();
            }
        }

        public void RemoveDuplicateConditions()
        {
            // Trims keywords and drops blank rows first, so "a@x " and "a@x" count as duplicates
            // below.
            FormatConditions();

            if (KeywordItems.Count < 2)
            {
                return;
            }

            for (var i = 0; i < KeywordItems.Count; i++)
            {
                for (var j = i + 1; j < KeywordItems.Count; j++)
                {
                    // Rows match only when category types are equal and keywords are equal
                    // ignoring case. For example, in [Domain "x.jp", Domain "X.JP", Subject
                    // "x.jp"] only the second row is removed, and the first occurrence is kept.
                    if (KeywordItems[i].Category.Value.Type == KeywordItems[j].Category.Value.Type &&
                        string.Equals(KeywordItems[i].Keyword.Value, KeywordItems[j].Keyword.Value,
                            StringComparison.InvariantCultureIgnoreCase))
                    {
                        var item = KeywordItems[j];
                        KeywordItems.RemoveAt(j);
                        item.Dispose();
                        // Steps back because RemoveAt shifts the next row into index j, which must
                        // be compared too.
                        j--;
                    }
                }
            }
        }

        private void FormatConditions()
        {
            for (var i = 0; i < KeywordItems.Count; i++)
            {
                KeywordItems[i].Keyword.Value = KeywordItems[i].Keyword.Value.Trim();
                if (string.IsNullOrEmpty(KeywordItems[i].Keyword.Value))
                {
                    var item = KeywordItems[i];
                    KeywordItems.RemoveAt(i);
                    item.Dispose();
                    // Steps back so the row that shifted into index i is not skipped.
                    i--;
                }
            }

            if (!KeywordItems.Any())
            {
                AddKeywordItem();
            }
        }

        public async Task PickContactAsync(int index)
        {
            // The row index is sent as the picker's key and comes back as ComposeItemKey, where
            // PickedContact parses it back to find the row.
            var pickIndex = index.ToString();

            var result =
                await DependencyManager.Instance.Container.Resolve<IContactPicker>().PickContactAsync(pickIndex);
            if (!result.IsPicked)
            {
                return;
            }

            PickedContact(result.ComposeItemKey, result.Contact);
        }

        public virtual void PickedContact(string guId, IContact pickedContact)
        {
            // Only the first mail address of the contact is used, trimmed; if the contact has no
            // address, nothing changes.
            var address = pickedContact?.MailAddresses?.FirstOrDefault()?.Trim();

            if (!string.IsNullOrEmpty(address) && int.TryParse(guId, out var i))
            {
                KeywordItems[i].Keyword.Value = address;
            }
        }

        public async Task InitializeProperty(IAccount account, long folderId)
        {
            Account = account;
            FolderId = folderId;
            var folder = await DataStore.GetFolderAsync(FolderId);
            Title.Value = folder?.FolderName;
        }

        /// <summary>
        /// If nothing is stored for the folder, the current rows are left as they are; in both
        /// cases IsRestoreCompleted is set so the UI can tell loading has finished.
        /// </summary>
        public async Task RestoreConditionsAsync()
        {
            var conditions = (await DataStore.GetDistributionListAsync(new[] {FolderId}))?.FirstOrDefault()
                ?.FieldConditionList;
            if (conditions != null && conditions.Any())
            {
                RemoveAllKeywordItem();

                foreach (var condition in conditions)
                {
                    // A null stored field type is passed on as 0 before conversion.
                    RestoreCondition(FieldTypeUtil.ToFieldType(condition.FieldType ?? 0), condition.stringValue);
                }
            }

            IsRestoreCompleted.Value = true;
        }

        /// <summary>
        /// Field types other than mail address, domain and subject add no row.
        /// </summary>
        public void RestoreCondition(FieldType type, string text)
        {
            switch (type)
            {
                case FieldType.MailAddress:
                    AddKeywordItem(text, CategoryType.MailAddress);
                    break;
                case FieldType.Domain:
                    AddKeywordItem(text, CategoryType.Domain);
                    break;
                case FieldType.Subject:
                    AddKeywordItem(text, CategoryType.Subject);
                    break;
            }
        }

        /// <summary>
        /// True if at least one row has a keyword that is not just whitespace.
        /// </summary>
        public bool HasConditions()
        {
            return KeywordItems.Any(item => !string.IsNullOrEmpty(item.Keyword.Value.Trim()));
        }

        public async Task<bool> ExistsTargetFolderAsync()
        {
            var folderList = await DataStore.GetFolderListAsync(Account);
            return folderList.Any(folder => folder.FolderId == FolderId);
        }

        /// <summary>
        /// Must run before UpdateFolderConditionAsync, since it is what rebuilds _conditions from
        /// the current rows; on failure the message is combined with the error data into display
        /// text.
        /// </summary>
        public async Task<(bool IsSuccess, string Message)> CheckEditingValidationAsync()
        {
            _conditions = GetFieldConditionData();
            var result =
                await DependencyManager.Instance.Container.Resolve<IFolderValidatorFactory>()
                    .GetFolderValidator(Account, FolderId, _conditions).ValidateAsync();
            return result.IsValid
                ? (true, "")
                : (false, result.Message.CreateErrorTextWithCode(result.ErrorData));
        }

        /// <summary>
        /// Writes _conditions, not the live rows, so edits made after validation are not saved
        /// until validation runs again.
        /// </summary>
        public async Task UpdateFolderConditionAsync()
        {
            var builder = await DataStore.GetFolderUpdateContainerBuilderAsync(FolderId);
            await DataStore.UpdateFolderAsync(new[]
            {
                builder.FieldConditions(_conditions).Build()
            });
        }

        /// <summary>
        /// Maps each row's category to the matching stored field type; rows with any other category
        /// are skipped. Keywords are copied as they are, without trimming.
        /// </summary>
        public IList<FieldConditionData> GetFieldConditionData()
        {
            var conditions = new List<FieldConditionData>();
            foreach (var item in KeywordItems)
            {
                FieldConditionData condition = null;
                switch (item.Category.Value.Type)
                {
                    case CategoryType.MailAddress:
                        condition = new FieldConditionData
                        {
                            FieldType = FieldTypeUtil.FromFieldType(FieldType.MailAddress),
                            stringValue = item.Keyword.Value,
                        };
                        break;
                    case CategoryType.Domain:
                        condition = new FieldConditionData
                        {
                            FieldType = FieldTypeUtil.FromFieldType(FieldType.Domain),
                            stringValue = item.Keyword.Value,
                        };
                        break;
                    case CategoryType.Subject:
                        condition = new FieldConditionData
                        {
                            FieldType = FieldTypeUtil.FromFieldType(FieldType.Subject),
                            stringValue = item.Keyword.Value,
                        };
                        break;
                }

                if (condition != null)
                {
                    conditions.Add(condition);
                }
            }

            return conditions;
        }

        public async Task DistributeMessagesAsync(CancellationToken cancellationToken)
        {
            //対象フォルダ：受信箱と通常メールフォルダ
            var targetFolders = (await DataStore.GetFolderListAsync(Account)).Where(f =>
                    f.FolderType == FolderType.Inbox || f.FolderType == FolderType.UserMade)
                .Select(f => f.FolderId).ToList();
            // Passes the ids of the selected folders, a fixed 100 and the token; cancellation is
            // left to the data store call.
            await DataStore.DistributeFolderAsync(Account, targetFolders, 100, cancellationToken);
        }

        #endregion

        /// <summary>
        /// Carries only the account to the next page.
        /// </summary>
        public NavigationParameters GetNavigationParameters()
        {
            return new NavigationParameters().SetAccount(Account);
        }

        /// <summary>
        /// Runs its body at most once; the finalizer path (disposing false) does not touch managed
        /// objects such as the keyword rows.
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
                foreach (var item in KeywordItems)
                {
                    item.Dispose();
                }
            }
        }

        ~MailFolderConditionSettingPageModel()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // Managed clean-up is done at this point, so the finalizer is not needed.
            GC.SuppressFinalize(this);
        }
    }
}
