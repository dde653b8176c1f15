/*
 * View model for the mail filter page. It has three switches (flagged, unread, has attachment) and
 * a list of keyword rows, each with a category, all backed by
 * IMailFilterConditionSettingPageModel. The model's keyword list is mirrored by index into
 * KeywordItems, and each KeywordItemModel is wrapped in a FilterKeywordItem that points weakly
 * back here for removal and categories. A search turns the switches into an AND group and the
 * non-empty keywords into an OR group. It ANDs the two groups, scopes the result to the target
 * folders of all accounts and opens the result page. A Filter passed in on navigation is restored
 * into the model and switches the result page to a filter-edit accessor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Reactive.Disposables;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Prism.Commands;
using Prism.Services;
using Prism.Mvvm;
using Prism.Ioc;
using Prism.Events;
using Xamarin.Forms;
using Prism.Navigation;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.Common.AutoComplete;
using BelriVo.Core.Utility;
using BelriVo.Core.Dependency;
using BelriVo.Core.DataStore;
using BelriVo.Core.Common.DataStore.LocalStore;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Utility;
using BelriVo.Core.UI.Models.MailSearchResult;

namespace BelriVo.Core.UI.ViewModels
{
    public class MailFilterConditionSettingPageViewModel : CustomNavigationViewModelBase, INavigationAware, IDisposable
    {
        const string LogTag = "MailFilterConditionSettingPageViewModel";

        bool _disposed = false;
        readonly IPageDialogService _pageDialogService;
        readonly IMailFilterConditionSettingPageModel _model;

        /// <summary>
        /// Set only in OnNavigatedTo. Null means a plain search rather than editing an existing
        /// filter.
        /// </summary>
        IFilter Filter { get; set; }
        public ReadOnlyReactiveCollection<CategoryItemModel> AllCategoryModels => _model.CategoryModel.All;
        /// <summary>
        /// Filled only by the mirror subscription in the constructor. Row changes should go through
        /// the model.
        /// </summary>
        public ReactiveCollection<FilterKeywordItem> KeywordItems { get; set; } = new ReactiveCollection<FilterKeywordItem>();
        public DelegateCommand ToggleFlaggedCommand { get; set; }
        public ReactiveProperty<bool> Flagged { get; }
        public DelegateCommand ToggleUnreadCommand { get; set; }
        public ReactiveProperty<bool> Unread { get; }
        public DelegateCommand ToggleHasAttachmentCommand { get; set; }
        public ReactiveProperty<bool> HasAttachment { get; }
        public ReactiveCommand NavigateToSearchResultPageCommand { get; }
        public ReactiveCommand AddKeywordItemCommand { get; }
        public System.Windows.Input.ICommand FilterHelpCommand { get; }
        readonly CompositeDisposable _disposable = new CompositeDisposable();
        
        public MailFilterConditionSettingPageViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IMailFilterConditionSettingPageModel model)
            : base(navigationService)
        {
            _pageDialogService = pageDialogService;
            _model = model;
            _disposable.Add(_model);

            KeywordItems.AddTo(_disposable);

            // These are the model's own ReactiveProperty instances, so toggles write straight into
            // the model.
            Flagged = _model.Flagged;
            Unread = _model.Unread;
            HasAttachment = _model.HasAttachment;

            // Only Add, Remove and Reset are mirrored. Index alignment between the two lists
            // relies on the model making no other kind of change.
            _model.KeywordItems.ToCollectionChanged().Subscribe(changed =>
            {
                if (_disposed)
                {
                    return;
                }

                switch (changed.Action)
                {
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                        // For example, a model insert at index 2 becomes a wrapper inserted at
                        // index 2, posted through the collection's scheduler.
                        KeywordItems.InsertOnScheduler(changed.Index, new FilterKeywordItem(this, changed.Value));
                        break;
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                        KeywordItems.RemoveAtOnScheduler(changed.Index);
                        break;
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                        KeywordItems.ClearOnScheduler();
                        break;
                }
            }).AddTo(_disposable);

            NavigateToSearchResultPageCommand = new ReactiveCommand();
            NavigateToSearchResultPageCommand
                .Subscribe(async _ =>
                {
                    // A new AccountManager and CommonDataStore are created for each execution.
                    // They are passed in as parameters rather than created inside
                    // NavigateToSearchResultPage.
                    await NavigateToSearchResultPage(new AccountManager(), new CommonDataStore());
                })
                .AddTo(_disposable);

            AddKeywordItemCommand = new ReactiveCommand();
            AddKeywordItemCommand
                .Subscribe(_ =>
                {
                    AddKeywordItem();
                })
                .AddTo(_disposable);

            FilterHelpCommand = new Command(async() =>
            {
                await ShowHelpFilterContent();
            });

            ToggleFlaggedCommand = new DelegateCommand(() => { ToggleFlagged(); });
            ToggleUnreadCommand = new DelegateCommand(() => { ToggleUnread(); });
            ToggleHasAttachmentCommand = new DelegateCommand(() => { ToggleHasAttachment(); });

            // Adds the initial empty keyword row through the model. This must follow the
            // subscription above, or the row would not reach KeywordItems.
            AddKeywordItem();
        }

        public void AddKeywordItem()
        {
            _model.AddKeywordItem();
        }

        /// <summary>
        /// Asks for confirmation first. The row's position in KeywordItems is used as the model
        /// index, which depends on the two lists staying aligned.
        /// </summary>
        public async Task RemoveKeywordItem(FilterKeywordItem item)
        {
            if (await _pageDialogService.DisplayAlertAsync(null, ResourceUtil.GetString("RemoveFilterConfirmAlertMessage"), AppResources.Delete, AppResources.Cancel))
            {
                _model.RemoveKeywordItem(this.KeywordItems.IndexOf(item));
            }
        }

        /// <summary>
        /// Example: Flagged and Unread on, and rows ("abc", All) and ("", Subject) give
        /// [And(IsFlagged, IsUnread), Or(Keyword "abc")]. With nothing on and no keywords, the list
        /// is empty.
        /// </summary>
        public List<IOperateCondition> CreateSearchConditions()
        {
            List<IOperateCondition> rootOperates = new List<IOperateCondition>();

            // 有効な条件(フラグ、未読、添付ファイル付き)切り替えスイッチになっているかを確認し、有効な条件はandOperateCondition に入れる
            List<IFieldCondition> andOperates = new List<IFieldCondition>();
            if (Flagged.Value)
            {
                andOperates.Add(new LocalIsFlaggedFieldCondition());
            }

            // 未読の場合のみ条件を追加
            if (Unread.Value)
            {
                andOperates.Add(new LocalIsUnreadFieldCondition());
            }

            // 添付ファイル付きメールの場合のみ条件を追加
            if (HasAttachment.Value)
            {
                andOperates.Add(new LocalHasAttachFieldCondition());
            }

            // 1つでも条件が追加されていればOperateに条件を追加
            if (andOperates.Count > 0)
            {
                rootOperates.Add(new LocalAndOperateCondition(andOperates));
            }

            // 絞込みキーワードの数だけ条件を追加
            List<IFieldCondition> orOperates = new List<IFieldCondition>();
            foreach (FilterKeywordItem item in this.KeywordItems)
            {
                // Blank rows, such as the initial empty one, add no condition.
                if (string.IsNullOrEmpty(item.Keyword.Value))
                {
                    continue;
                }

                // A category type other than All, Contact or Subject adds nothing for that row.
                switch (item.Category.Value.Type)
                {
                    case CategoryType.All:
                        orOperates.Add(new LocalKeywordFieldCondition(item.Keyword.Value));
                        break;
                    case CategoryType.Contact:
                        orOperates.Add(new LocalContactFieldCondition(item.Keyword.Value));
                        break;
                    case CategoryType.Subject:
                        orOperates.Add(new LocalSubjectFieldCondition(item.Keyword.Value));
                        break;
                }
            }

            // 絞込みキーワードが1つ以上あればOperateに条件を追加
            if (orOperates.Count > 0)
            {
                rootOperates.Add(new LocalOrOperateCondition(orOperates));
            }
            
            return rootOperates;
        }

        /// <summary>
        /// Also called through ToggleFlaggedCommand. Unread and HasAttachment follow the same
        /// pattern.
        /// </summary>
        public void ToggleFlagged()
        {
            Flagged.Value = !Flagged.Value;
        }

        public void ToggleUnread()
        {
            Unread.Value = !Unread.Value;
        }

        public void ToggleHasAttachment()
        {
            HasAttachment.Value = !HasAttachment.Value;
        }

        /// <summary>
        /// Joins three resource strings with a blank line between each and shows them in one alert.
        /// </summary>
        async Task ShowHelpFilterContent()
        {
            var title = AppResources.Help;
            var messageBuilder = new StringBuilder();
            messageBuilder.AppendLine(ResourceUtil.GetString("FilterHelpKeyWordNumberOnField"));
            messageBuilder.AppendLine("");
            messageBuilder.AppendLine(ResourceUtil.GetString("FilterHelpMailUsing"));
            messageBuilder.AppendLine("");
            messageBuilder.AppendLine(ResourceUtil.GetString("FilterHelpSearchActor"));
            await _pageDialogService.DisplayAlertAsync(title, messageBuilder.ToString(), AppResources.Close);
        }

        public async Task NavigateToSearchResultPage(AccountManager accountManager, CommonDataStore dataStore)
        {
            // 検索条件作成
            var rootOperates = CreateSearchConditions();
            // Nothing to search for, so no accounts are loaded and no navigation happens.
            if (rootOperates.Count <= 0)
            {
                // 条件がない場合はトーストメッセージを表示して処理止める
                QLMessage.Show(AppResources.NoSearchConditionsToastMessage);
                return;
            }

            // アカウント一覧を取得
            var fullAccounts = await accountManager.GetAllAccountAsync();
            var query = await new LocalSearchConditionBuilder().TargetFoldersAsync(dataStore, fullAccounts);
            // The root groups are ANDed, so with both groups present a mail must meet every switch
            // and at least one keyword.
            ISearchCondition searchConditions = query.OperateCondition(new LocalAndOperateCondition(rootOperates)).Build();

            // 検索条件にヒットした結果を表示
            var parameters = new NavigationParameters();
            AbstractSearchResultMailListPageModelAccessor model;
            // Editing an existing filter hands it on with the new conditions. Otherwise a plain
            // search-result accessor is used.
            if (Filter != null)
            {
                model = new FilterEditSearchResultPageModelAccessor(Filter, searchConditions);
            }
            else
            {
                model = new SearchResultMailListPageModelAccessor(searchConditions);
            }
            parameters.SetMailSearchResultPageModelAccessor(model);
            await NavigationService.NavigateAsync("MailSearchResultPage", parameters);
        }

        #region INavigationAware members.

        public void OnNavigatedFrom(NavigationParameters parameters)
        {
        }

        /// <summary>
        /// RestoreConditions writes into the model, and restored keywords reach KeywordItems
        /// through the mirror subscription.
        /// </summary>
        public void OnNavigatedTo(NavigationParameters parameters)
        {
            if (parameters?.GetFilter() != null)
            {
                Filter = parameters.GetFilter();
                _model.RestoreConditions(Filter);
            }
        }

        public void OnNavigatingTo(NavigationParameters parameters)
        {
        }

        #endregion

        #region IDisposable Support

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) { return; }
            _disposed = true;

            // The subscriptions and the model are released before the rows, so no further mirror
            // updates arrive while the rows are disposed.
            if (disposing)
            {
                _disposable.Dispose();  // _modelもこれでDisposeされる
                // Each row releases the properties it registered in its own CompositeDisposable.
                foreach (FilterKeywordItem item in this.KeywordItems)
                {
                    item.Dispose();
                }
            }
        }

        /// <summary>
        /// Only marks the object as disposed. Managed resources are left to the finalizer of each
        /// object.
        /// </summary>
        ~MailFilterConditionSettingPageViewModel()
        {
            Dispose(false);
        }
        #endregion
    }

    /// <summary>
    /// One keyword row of the filter page. It pairs a KeywordItemModel with a remove command that
    /// goes through the page view model.
    /// </summary>
    public class FilterKeywordItem : IDisposable
    {
        private bool _disposed { get; set; }
        /// <summary>
        /// Held weakly so a row never keeps the page view model alive.
        /// </summary>
        WeakReference<MailFilterConditionSettingPageViewModel> _parent { get; }
        public KeywordItemModel ItemModel { get; }
        public System.Windows.Input.ICommand RemoveKeywordCommand { get; }
        /// <summary>
        /// Each read adds the model's property to this row's _disposable.
        /// </summary>
        public ReactiveProperty<string> Keyword => ItemModel.Keyword.AddTo(_disposable);
        /// <summary>
        /// Falls back to a new empty read-only collection once the parent has been collected, so
        /// bindings still get a valid list.
        /// </summary>
        public ReadOnlyReactiveCollection<CategoryItemModel> Categories
        {
            get
            {
                MailFilterConditionSettingPageViewModel vm;
                if (_parent.TryGetTarget(out vm))
                {
                    return vm.AllCategoryModels.AddTo(_disposable);
                }

                return new ReactiveCollection<CategoryItemModel>().ToReadOnlyReactiveCollection().AddTo(_disposable);
            }
        }
        public ReactiveProperty<CategoryItemModel> Category => ItemModel.Category;
        public ReactiveProperty<IList<IAutoCompleteItem>> AutoCompleteSet => ItemModel.AutoCompleteSet.AddTo(_disposable);
        CompositeDisposable _disposable = new CompositeDisposable();

        public FilterKeywordItem(MailFilterConditionSettingPageViewModel viewModel, KeywordItemModel itemModel)
        {
            _parent = new WeakReference<MailFilterConditionSettingPageViewModel>(viewModel);
            ItemModel = itemModel;

            // Removal goes through the parent, which asks the user to confirm. If the parent has
            // been collected, the tap does nothing.
            RemoveKeywordCommand = new Command(async () =>
            {
                MailFilterConditionSettingPageViewModel vm;
                if (_parent.TryGetTarget(out vm))
                {
                    await vm.RemoveKeywordItem(this);
                }
            });
        }

        #region IDisposable Support

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs once because of the _disposed guard. Only the disposing path releases the collected
        /// properties.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) { return; }
            _disposed = true;

            if (disposing)
            {
                _disposable.Dispose();
            }
        }

        ~FilterKeywordItem()
        {
            Dispose(false);
        }
        #endregion
    }
}
