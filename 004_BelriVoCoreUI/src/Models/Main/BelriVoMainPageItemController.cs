/*
 * Manages the groups on the main page. Each operator owns one MainPageGroupModel and keeps its
 * items in sorted order as folders or filters are added, changed or removed. BaseOperator holds
 * the group's reactive properties and passes them to the group model in every subclass
 * constructor, so a title, level, collapse state or visibility set on the operator reaches the
 * group. PrepareCollapsedValue loads the stored collapse flag, and after that each change to it is
 * saved to the account or to system info. CreateDisplayItemModels turns a group into the items to
 * display and returns none when the group or its parent group is collapsed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BelriVo.Core.Common.DataStore;
using BelriVo.Core.DataStore;
using BelriVo.Core.Protocol;
using BelriVo.Core.UI;
using BelriVo.Core.UI.Dependency;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.Utility;
using Prism.Services;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using System.Threading.Tasks;

namespace BelriVo.Core.UI.Models.Main
{
    public class BelriVoMainPageItemController : MainPageItemController
    {
        public BelriVoMainPageItemController()
        {
        }
    }
}

namespace BelriVo.Core.UI.Models.Main
{
    /// <summary>
    /// Shared logic for a single main page group. Subclasses supply the sort order, the stored
    /// collapse flag, the success code and the title. The item operations all return Failed when
    /// Target is null.
    /// </summary>
    public abstract class BaseOperator : IItemOperation, IDisposable
    {
#region loggingTag

        private const string LOG_TAG = "BaseOperator";

        protected virtual string GetLogTag()
        {
            return LOG_TAG;
        }

#endregion

        /// <summary>
        /// Each subclass constructor assigns the group model. The item operations depend on its
        /// current order being the same order that GetOrderByList produces.
        /// </summary>
        public virtual MainPageGroupModel Target { get; protected set; }
        protected IFolderDisplayResolver FolderDisplayResolver { get; private set; }
        protected IFilterDisplayResolver FilterDisplayResolver { get; private set; }
        public IAccount Account { get; protected set; }
        protected CommonDataStore DataStore { get; set; }

        public ReactiveProperty<string> Title { get; } = new ReactiveProperty<string>();
        public ReactiveProperty<bool> Collapsed { get; } = new ReactiveProperty<bool>();
        public ReactiveProperty<string> SettingsButtonTitle { get; } = new ReactiveProperty<string>();
        public ReactiveProperty<bool> CollapsedVisibility { get; } = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> SeparatorVisibility { get; } = new ReactiveProperty<bool>();
        /// <summary>
        /// New subscribers receive the current level straight away, and setting the level it
        /// already has raises nothing.
        /// </summary>
        public ReactiveProperty<MainPageGroupLevel> GroupLevel { get; } = new ReactiveProperty<MainPageGroupLevel>(MainPageGroupLevel.Default, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);

        protected CompositeDisposable _disposable = new CompositeDisposable();

        #region Constructor

        protected BaseOperator(CommonDataStore dataStore, IAccount account,
            IFolderDisplayResolver folderDisplayResolver, IFilterDisplayResolver filterDisplayResolver)
        {
            DataStore = dataStore;
            Account = account;
            FolderDisplayResolver = folderDisplayResolver;
            FilterDisplayResolver = filterDisplayResolver;
        }

        #endregion;
        #region Abstract Methods

        /// <summary>
        /// Returns a sorted copy of the given items. AddItem and UpdateItem use the index of an
        /// item in this copy as its target position in Target.
        /// </summary>
        protected abstract List<MainPageItemModel> GetOrderByList(List<MainPageItemModel> list);

        #endregion
        #region Public Methods

        public virtual void Init()
        {
            // Both visibilities default to true. Subclasses that need other values call this first
            // and then override them.
            CollapsedVisibility.Value = true;
            SeparatorVisibility.Value = true;
        }

        public async Task PrepareCollapsedValue()
        {
            // The stored value is assigned before the subscription exists, so loading it does not
            // write it straight back. Later changes call SaveCollapsedValue, and the subscription
            // ends when the operator is disposed.
            Collapsed.Value = await InitialCollapsedValue();
            
            Collapsed.PropertyChangedAsObservable()
                .Subscribe(arg => { SaveCollapsedValue(Collapsed.Value); })
                .AddTo(_disposable);
        }

        public virtual void UpdateTitle()
        {
        }

        public virtual void ClearTitle()
        {
            Title.Value = "";
        }

        protected virtual Task<bool> InitialCollapsedValue()
        {
            return Task.FromResult(false);
        }

        protected virtual void SaveCollapsedValue(bool value)
        {
        }

        public virtual IList<MainPageItemModel> CreateDisplayItemModels(IList<MainPageGroupModel> allGroupModels)
        {
            List<MainPageItemModel> result = new List<MainPageItemModel>();

            // A hidden group returns an empty list rather than null, so callers can append to the
            // result.
            if (NeedToHideItems(allGroupModels))
            {
                return result;
            }

            // Every displayed item has its Archived flag overwritten from the group's protocol
            // type. This runs each time the display list is built, not only when an item is
            // created.
            var archived = Target.AccountProtocolType == ProtocolType.ARCHIVED;
            foreach (var itemModel in Target)
            {
                itemModel.Archived = archived;
                result.Add(itemModel);
            }
            
            return result;
        }

        protected bool NeedToHideItems(IEnumerable<MainPageGroupModel> allGroupModels)
        {
            if (Collapsed.Value)
            {
                return true;
            }

            // The group's own collapse state wins. Otherwise its items are hidden when a parent
            // group hides them.
            return NeedToHideTitle(allGroupModels);
        }
        
        private bool NeedToHideTitle(IEnumerable<MainPageGroupModel> allGroupModels)
        {
            // A group with no parent identifier is never hidden by a parent.
            if (!Target.ParentIdentifier.HasValue)
            {
                return false;
            }

            // The parent is found by matching Identifier in the full list of groups. If no group
            // matches, the static overload receives null and the items stay visible.
            return NeedToHideTitle(allGroupModels.FirstOrDefault(arg => arg.Identifier == Target.ParentIdentifier));
        }

        public static bool NeedToHideTitle(MainPageGroupModel parent)
        {
            if (parent == null)
            {
                return false;
            }

            // A collapsed parent hides its children only if the parent has a title. A collapsed
            // parent with an empty title, for example after ClearTitle, leaves them shown.
            return parent.Collapsed.Value && !string.IsNullOrEmpty(parent.Title.Value);
        }

        private MainPageItemModel CreateItemModel(IFolder folder)
        {
            // The display name depends on the account, so Account must be set before folders are
            // added or updated.
            var displayName = FolderDisplayResolver.GetDisplayName(Account, folder);

            var archived = Target.AccountProtocolType == ProtocolType.ARCHIVED;

            return MainPageItemModel.FromFolder(folder, displayName, FolderDisplayResolver, archived);
        }

        public virtual OperationResult AddItem(IFolder addFolder)
        {
            if (Target == null)
            {
                return OperationResult.Failed;
            }

            var item = CreateItemModel(addFolder);

            // To place the new item, the current items are copied, the new item is appended, the
            // copy is sorted, and the item is inserted at its index in the sorted copy. For
            // example, with titles [A, C] and new item B, the sorted copy is [A, B, C], so B is
            // inserted at index 1.
            if (0 < Target.Count)
            {
                var newItems = Target.ToList();
                newItems.Add(item);

                var indexedValue = GetOrderByList(newItems).Select((value, index) => new { value, index }).FirstOrDefault(arg => arg.value.Equals(item));
                // If the item cannot be found in the sorted copy, nothing is inserted, but the
                // operation still reports success.
                if (indexedValue != null)
                {
                    Target.Insert(indexedValue.index, indexedValue.value);
                }
            }
            else
            {
                Target.Add(item);
            }

            return ReturnSuccess();
        }

        public virtual OperationResult UpdateItem(IFolder updatedFolder)
        {
            if (Target == null)
            {
                return OperationResult.Failed;
            }

            // The folder's current position is found by FolderId. An unknown folder returns Failed
            // without changing anything.
            var indexedValue = Target.Select((value, index) => new {value, index})
                .FirstOrDefault(arg => arg.value.Folder.FolderId == updatedFolder.FolderId);
            if (indexedValue == null)
            {
                return OperationResult.Failed;
            }

            // The updated model replaces the old one in the same place first, and then the list is
            // sorted again to find where it now belongs.
            Target[indexedValue.index] = CreateItemModel(updatedFolder);

            var afterItems = GetOrderByList(Target.ToList());

            var indexedAfterItem = afterItems.Select((value, index) => new {value, index})
                .FirstOrDefault(arg => arg.value.Folder.FolderId == updatedFolder.FolderId);
            if (indexedAfterItem == null || indexedAfterItem.index == indexedValue.index)
            {
                return ReturnSuccess();
            }

            // For example, with [A, B, C] and B renamed to D, the list becomes [A, D, C] and sorts
            // to [A, C, D]. D therefore moves from index 1 to index 2. A move is used instead of
            // removing and re-inserting the item.
            Target.Move(indexedValue.index, indexedAfterItem.index);
            
            return ReturnSuccess();
        }

        public virtual OperationResult DeleteItem(long removeFolderId)
        {
            if (Target == null)
            {
                return OperationResult.Failed;
            }

            // Only the first item with the matching FolderId is removed. An id that is not found
            // returns Failed.
            var indexedValue = Target.FirstOrDefault(arg => arg.Folder.FolderId == removeFolderId);
            if (indexedValue != null)
            {
                Target.Remove(indexedValue);
                return ReturnSuccess();
            }
            
            return OperationResult.Failed;
        }

        /// <summary>
        /// Subclasses return their own success code so callers can tell which kind of group
        /// changed.
        /// </summary>
        protected virtual OperationResult ReturnSuccess()
        {
            return OperationResult.Success;
        }

        public bool HasItemById(long itemId)
        {
            if (Target == null)
            {
                return false;
            }

            var item = Target.FirstOrDefault(arg => arg.Folder.FolderId == itemId);
            if (item == null)
            {
                return false;
            }
            
            return true;
        }

        public void ClearItem()
        {
            // Does nothing when Target has not been assigned.
            Target?.Clear();
        }

        #endregion
        #region disposable

        public void Dispose()
        {
            _disposable.Dispose();
        }
        #endregion
    }
}

namespace BelriVo.Core.UI.Models.Main
{
    /// <summary>
    /// Operator for an account's header group. Its collapse state is stored on the account itself.
    /// </summary>
    public class AccountHeaderOperator : BaseOperator
    {
        private AccountManager _accountManager;

        public AccountHeaderOperator(CommonDataStore dataStore, AccountManager accountManager, IAccount account,
            IFolderDisplayResolver folderDisplayResolver, IFilterDisplayResolver filterDisplayResolver) : base(dataStore, account, folderDisplayResolver, filterDisplayResolver)
        {
            _accountManager = accountManager;
            // The header group is built with the account and without a parent group type.
            Target = new MainPageGroupModel(MainPageGroupType.AccountHeader, GroupLevel, Title, Collapsed,
                SettingsButtonTitle, CollapsedVisibility, SeparatorVisibility, account);
        }

        protected override List<MainPageItemModel> GetOrderByList(List<MainPageItemModel> list)
        {
            // Always returns an empty list. As a result, AddItem inserts nothing into a header
            // group that already has items, and UpdateItem leaves a replaced item where it was.
            return new List<MainPageItemModel>();
        }

        public override void UpdateTitle()
        {
            Title.Value = Account.AccountName;
            // Account headers are parent-level groups.
            GroupLevel.Value = MainPageGroupLevel.Parent;
        }

        protected override void SaveCollapsedValue(bool value)
        {
            // The change is saved through an editable copy of the account, with only the main page
            // collapse flag changed.
            var editableAccount = new EditableAccount(Account);
            editableAccount.MainPageGroupCollapsed = value;

            _accountManager.UpdateAccountAsync(editableAccount);
        }

        protected override OperationResult ReturnSuccess()
        {
            return OperationResult.SuccessAccountHeader;
        }

        protected override Task<bool> InitialCollapsedValue()
        {
            return Task.FromResult(Account.MainPageGroupCollapsed);
        }

        /// <summary>
        /// Archived flags are refreshed only when the new account uses the BelriVo protocol.
        /// Otherwise the flags already set are left as they were.
        /// </summary>
        public void UpdateAccount(IAccount account)
        {
            // The account is replaced first so that the title taken in UpdateTitle reflects the
            // new account. The group's archived state is refreshed only when the new account's
            // protocol type is ARCHIVED.
            Account = account;

            if (Account.ProtocolType == ProtocolType.ARCHIVED)
            {
                Target.UpdateArchived();
            }

            UpdateTitle();
        }
    }
}

namespace BelriVo.Core.UI.Models.Main
{
    /// <summary>
    /// Operator for an account's system folders. These are always shown expanded and are sorted by
    /// a resolver-supplied key.
    /// </summary>
    public class SystemFolderOperator : BaseOperator
    {
        #region loggingTag

        private const string LOG_TAG = nameof(SystemFolderOperator);

        protected override string GetLogTag()
        {
            return LOG_TAG;
        }

        #endregion;
        #region Constructor

        public SystemFolderOperator(CommonDataStore dataStore, IAccount account,
            IFolderDisplayResolver folderDisplayResolver, IFilterDisplayResolver filterDisplayResolver, MainPageGroupType? parentGroupType = null)
            : base(dataStore, account, folderDisplayResolver, filterDisplayResolver)
        {
            Target = new MainPageGroupModel(MainPageGroupType.SystemFolder, GroupLevel, Title, Collapsed,
                SettingsButtonTitle, CollapsedVisibility, SeparatorVisibility, account, parentGroupType);
        }

        #endregion;
        #region Public Methods

        public override void Init()
        {
            base.Init();
            // The collapse control and the separator are hidden for this group.
            CollapsedVisibility.Value = false;
            SeparatorVisibility.Value = false;
        }

        public override void UpdateTitle()
        {
            Title.Value = AppResources.SystemFolderLabel;
            GroupLevel.Value = MainPageGroupLevel.Child;
        }

        protected override Task<bool> InitialCollapsedValue()
        {
            // The collapse state is not stored, so the group always starts expanded.
            return Task.FromResult(false);
        }

        protected override OperationResult ReturnSuccess()
        {
            return OperationResult.SuccessSystemFolder;
        }

        protected override List<MainPageItemModel> GetOrderByList(List<MainPageItemModel> list)
        {
            if (list == null)
            {
                return null;
            }

            // Folders are sorted by the system folder order key from FolderDisplayResolver, and
            // folders with the same key are sorted by title. A null list gives null.
            return list.OrderBy(f => GetSystemFolderOrderKey(f.Folder)).ThenBy(f => f.Title).ToList();
        }

        #endregion
        #region Private Methods

        private int GetSystemFolderOrderKey(IFolder folder)
        {
            return FolderDisplayResolver.GetSystemFolderOrderKey(Account, folder);
        }
        
        public void UpdateAccount(IAccount account)
        {
            Account = account;

            // The group's archived state is refreshed only when the new account's protocol type is
            // ARCHIVED. Titles are not changed here.
            if (Account.ProtocolType == ProtocolType.ARCHIVED)
            {
                Target.UpdateArchived();
            }
        }

        #endregion
    }
}

namespace BelriVo.Core.UI.Models.Main
{
    /// <summary>
    /// Operator for an account's user-created folders. Items are sorted by title, their collapse
    /// state is stored on the account, and a create-folder entry is added to the display list.
    /// </summary>
    public class UserFolderOperator : BaseOperator
    {
        #region protected variables

        protected AccountManager AccountManager { get; }

        #endregion;
        #region Constructor

        public UserFolderOperator(CommonDataStore dataStore, AccountManager accountManager, IAccount account,
            IFolderDisplayResolver folderDisplayResolver, IFilterDisplayResolver filterDisplayResolver, MainPageGroupType? parentGroupType = null)
            : base(dataStore, account, folderDisplayResolver, filterDisplayResolver)
        {
            AccountManager = accountManager;

            Target = new MainPageGroupModel(MainPageGroupType.UserFolder, GroupLevel, Title, Collapsed,
                SettingsButtonTitle, CollapsedVisibility, SeparatorVisibility, account, parentGroupType);
        }

        #endregion
        #region Overrides of BaseOperator

        public override void Init()
        {
            base.Init();
            SeparatorVisibility.Value = false;
            // The separator is hidden, the collapse control stays visible, and the settings button
            // uses the folder settings label.
            SettingsButtonTitle.Value = AppResources.FolderSettingsButton;
        }

        public override void UpdateTitle()
        {
            Title.Value = AppResources.UserFolderLabel;
            GroupLevel.Value = MainPageGroupLevel.Child;
        }

        protected override List<MainPageItemModel> GetOrderByList(List<MainPageItemModel> list)
        {
            // Items are sorted by title only, and a null list gives null.
            return list?.OrderBy(f => f.Title).ToList();
        }

        protected override OperationResult ReturnSuccess()
        {
            return OperationResult.SuccessUserFolder;
        }

        protected override void SaveCollapsedValue(bool value)
        {
            // Saves the account's UserFolderCollapsed flag, which is kept separate from the
            // header's MainPageGroupCollapsed.
            var editableAccount = new EditableAccount(Account);
            editableAccount.UserFolderCollapsed = value;

            AccountManager.UpdateAccountAsync(editableAccount);
        }

        protected override Task<bool> InitialCollapsedValue()
        {
            return Task.FromResult(Account.UserFolderCollapsed);
        }

        #endregion;
        #region public methods

        public virtual void UpdateAccount(IAccount account)
        {
            Account = account;

            if (Account.ProtocolType == ProtocolType.ARCHIVED)
            {
                Target.UpdateArchived();
            }
        }
        
        public override IList<MainPageItemModel> CreateDisplayItemModels(IList<MainPageGroupModel> allGroupModels)
        {
            // The base method returns a new list, so appending to it leaves Target unchanged.
            var result = base.CreateDisplayItemModels(allGroupModels);

            if (NeedToAddCreateFolder(allGroupModels))
            {
                // The create-folder entry comes after all folder items and appears only when the
                // folder items are visible. An empty but expanded group still shows it.
                result.Add(new CreateFolderItemModel(Account));
            }
            
            return result;
        }
        
        protected virtual bool NeedToAddCreateFolder(IEnumerable<MainPageGroupModel> allGroupModels)
        {
            return !NeedToHideItems(allGroupModels);
        }

        #endregion
    }
}

namespace BelriVo.Core.UI.Models.Main
{
    /// <summary>
    /// Operator for the filter group. It has no account, stores its collapse state in system info,
    /// and adds its items from filters rather than folders.
    /// </summary>
    public class FilterOperator : BaseOperator
    {
        #region loggingTag
        
        private const string LOG_TAG = nameof(FilterOperator);

        protected override string GetLogTag()
        {
            return LOG_TAG;
        }

        #endregion
        #region Constructor

        public FilterOperator(CommonDataStore dataStore,
            IFolderDisplayResolver folderDisplayResolver, IFilterDisplayResolver filterDisplayResolver)
            : base(dataStore, null, folderDisplayResolver, filterDisplayResolver)
        {
            // Passes a null account, so this group is not tied to any account.
            Target = new MainPageGroupModel(MainPageGroupType.Filter, GroupLevel, Title, Collapsed,
                SettingsButtonTitle, CollapsedVisibility, SeparatorVisibility, null);
        }

        #endregion;
        #region Overrides of BaseOperator

        public override void Init()
        {
            base.Init();
            SettingsButtonTitle.Value = AppResources.FilterSettingsButton;
        }

        public override void UpdateTitle()
        {
            Title.Value = AppResources.FilterLabel;
            // The filter group is a parent-level group.
            GroupLevel.Value = MainPageGroupLevel.Parent;
        }

        protected override async Task<bool> InitialCollapsedValue()
        {
            var systemInfoData = await DataStore.GetSystemInfoDataAsync();
            return systemInfoData.MainPageFilterGroupCollapsed;
        }

        protected override void SaveCollapsedValue(bool value)
        {
            // The new system info container is built with only this group's collapse flag set.
            var newSystemInfoData = new SystemInfoContainerBuilder().MainPageFilterGroupCollapsed(value).Build();
            DataStore.UpdateSystemInfoDataAsync(newSystemInfoData);
        }

        protected override OperationResult ReturnSuccess()
        {
            return OperationResult.SuccessFilter;
        }

        protected override List<MainPageItemModel> GetOrderByList(List<MainPageItemModel> list)
        {
            if (list == null)
            {
                return null;
            }

            // Filters are sorted by the resolver's default filter order key, and filters with the
            // same key are sorted by title.
            return list.OrderBy(f => GetDefaultFilterOrderKey(f.Filter)).ThenBy(f => f.Title).ToList();
        }

        #endregion
        #region Private methods

        protected virtual int GetDefaultFilterOrderKey(IFilter filter)
        {
            return FilterDisplayResolver.GetDefaultFilterOrderKey(filter);
        }

        public OperationResult AddFilterItem(IFilter filter)
        {
            if (Target == null)
            {
                return OperationResult.Failed;
            }

            // Uses the same placement as AddItem: the new item goes at its index in a sorted copy
            // that includes it. Here the item is built from the filter instead of a folder.
            var item = CreateItemModelFromFilter(filter);

            if (0 < Target.Count)
            {
                var newItems = Target.ToList();
                newItems.Add(item);

                var indexedValue = GetOrderByList(newItems).Select((value, index) => new { value, index }).FirstOrDefault(arg => arg.value.Equals(item));
                if (indexedValue != null)
                {
                    Target.Insert(indexedValue.index, indexedValue.value);
                }
            }
            else
            {
                Target.Add(item);
            }

            return ReturnSuccess();
        }

        private MainPageItemModel CreateItemModelFromFilter(IFilter filter)
        {
            var displayName = FilterDisplayResolver.GetDisplayName(filter);

            return MainPageItemModel.FromFilter(filter, displayName);
        }

        #endregion
    }
}

namespace BelriVo.Core.UI.Models.Main
{
    /// <summary>
    /// Operator for the local box group. It has no account and stores its collapse state in system
    /// info.
    /// </summary>
    public class LocalBoxOperator : BaseOperator
    {
        #region loggingTag

        private const string LOG_TAG = nameof(LocalBoxOperator);

        protected override string GetLogTag()
        {
            return LOG_TAG;
        }

        #endregion;
        #region Constructor

        public LocalBoxOperator(CommonDataStore dataStore,
            IFolderDisplayResolver folderDisplayResolver, IFilterDisplayResolver filterDisplayResolver)
            : base(dataStore, null, folderDisplayResolver, filterDisplayResolver)
        {
            Target = new MainPageGroupModel(MainPageGroupType.LocalBox, GroupLevel, Title, Collapsed,
                SettingsButtonTitle, CollapsedVisibility, SeparatorVisibility, null);
        }

        #endregion;
        #region Overrides of BaseOperator

        public override void UpdateTitle()
        {
            Title.Value = AppResources.LocalBoxLabel;
            GroupLevel.Value = MainPageGroupLevel.Parent;
        }

        public override OperationResult AddItem(IFolder addFolder)
        {
            // Once the group holds any item, further adds are ignored but still report success.
            // Through AddItem, the group therefore holds at most one item.
            if (Target?.Any() == true)
            {
                return ReturnSuccess();
            }

            // This is reached only when the group is empty, so the base method simply appends the
            // item.
            return base.AddItem(addFolder);
        }

        protected override async Task<bool> InitialCollapsedValue()
        {
            var systemInfoData = await DataStore.GetSystemInfoDataAsync();
            return systemInfoData.MainPageLocalBoxGroupCollapsed;
        }

        protected override void SaveCollapsedValue(bool value)
        {
            var newSystemInfoData = new SystemInfoContainerBuilder().MainPageLocalBoxGroupCollapsed(value).Build();
            DataStore.UpdateSystemInfoDataAsync(newSystemInfoData);
        }

        protected override OperationResult ReturnSuccess()
        {
            return OperationResult.SuccessLocalBox;
        }

        protected override List<MainPageItemModel> GetOrderByList(List<MainPageItemModel> list)
        {
            // Keeps the existing order, so no sorting is applied. A null list is not accepted
            // here, unlike the other operators.
            return list.ToList();
        }

        #endregion
    }
}
