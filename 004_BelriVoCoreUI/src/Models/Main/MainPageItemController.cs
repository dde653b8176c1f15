using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core.Common.DataStore;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Dependency;

namespace BelriVo.Core.UI.Models.Main
{
    /// <summary>
    /// Builds the side menu groups from one operator per group: for each account a header, its
    /// system folders and its user folders, then the local box and the filters shared by all.
    /// Subclasses choose the operators, the order of the groups and which accounts get a user
    /// folder group.
    /// </summary>
    public abstract class MainPageItemController : IMainPageItemController
    {
        protected CommonDataStore DataStore { get; private set; }
        protected AccountManager AccountManager { get; private set; }
        protected IList<IAccount> AccountList { get; private set; }
        protected IFolderDisplayResolver FolderDisplayResolver { get; private set; }
        protected IFilterDisplayResolver FilterDisplayResolver { get; private set; }

        protected List<AccountHeaderOperator> AccountHeaderOperatorList { get; } = new List<AccountHeaderOperator>();
        protected List<SystemFolderOperator> SystemFolderOperatorList { get; } = new List<SystemFolderOperator>();
        protected List<UserFolderOperator> UserFolderOperatorList { get; } = new List<UserFolderOperator>();
        protected LocalBoxOperator LocalBoxOperator { get; private set; }
        protected FilterOperator FilterOperator { get; private set; }

        public Task Init(CommonDataStore dataStore, AccountManager accountManager, IList<IAccount> accounts,
            IFolderDisplayResolver folderDisplayResolver, IFilterDisplayResolver filterDisplayResolver)
        {
            DataStore = dataStore;
            AccountManager = accountManager;
            AccountList = accounts;
            FolderDisplayResolver = folderDisplayResolver;
            FilterDisplayResolver = filterDisplayResolver;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Throws the old operators away and reads every group anew from the data store.
        /// </summary>
        public virtual async Task<IList<MainPageGroupModel>> FetchItems()
        {
            DisposeOperators();

            var groups = new List<MainPageGroupModel>();
            foreach (var account in AccountList ?? new List<IAccount>())
            {
                var header = CreateAccountHeaderOperator(account);
                AccountHeaderOperatorList.Add(header);
                groups.Add(header.Target);

                var systemFolder = CreateSystemFolderOperator(account, MainPageGroupType.AccountHeader);
                SystemFolderOperatorList.Add(systemFolder);
                groups.Add(systemFolder.Target);

                if (NeedToAddUserGroup(account, groups))
                {
                    var userFolder = CreateUserFolderOperator(account, MainPageGroupType.AccountHeader);
                    UserFolderOperatorList.Add(userFolder);
                    groups.Add(userFolder.Target);
                }
            }

            LocalBoxOperator = CreateLocalBoxOperator();
            groups.Add(LocalBoxOperator.Target);
            FilterOperator = CreateFilterOperator();
            groups.Add(FilterOperator.Target);

            foreach (var account in AccountList ?? new List<IAccount>())
            {
                foreach (var folder in await DataStore.GetFolderListAsync(account))
                {
                    FindOperator(folder)?.AddItem(folder);
                }
            }

            foreach (var filter in await DataStore.GetFilterListAsync())
            {
                FilterOperator.AddFilterItem(filter);
            }

            foreach (var op in GetAllOperators())
            {
                await op.PrepareCollapsedValue();
            }

            UpdateGroupTitle();
            return Sort(groups);
        }

        public List<MainPageGroupModel> AddItems(IList<IFolder> addItems, IList<IFilter> addFilters = null)
        {
            var changed = new List<MainPageGroupModel>();
            foreach (var folder in addItems ?? new List<IFolder>())
            {
                var op = FindOperator(folder);
                if (op != null && op.AddItem(folder) != OperationResult.Failed)
                {
                    changed.Add(op.Target);
                }
            }

            foreach (var filter in addFilters ?? new List<IFilter>())
            {
                if (FilterOperator != null && FilterOperator.AddFilterItem(filter) != OperationResult.Failed)
                {
                    changed.Add(FilterOperator.Target);
                }
            }

            return changed.Distinct().ToList();
        }

        public List<MainPageGroupModel> UpdateItemsWithSort(IList<IFolder> updateItems)
        {
            var changed = new List<MainPageGroupModel>();
            foreach (var folder in updateItems ?? new List<IFolder>())
            {
                var op = GetAllOperators().FirstOrDefault(arg => arg.HasItemById(folder.FolderId));
                if (op != null && op.UpdateItem(folder) != OperationResult.Failed)
                {
                    changed.Add(op.Target);
                }
            }

            return changed.Distinct().ToList();
        }

        /// <summary>
        /// Account groups come first, in the order of the account list, each as header, system
        /// folders, user folders; then the local box and the filters.
        /// </summary>
        public virtual List<MainPageGroupModel> Sort(IList<MainPageGroupModel> source)
        {
            return source
                .OrderBy(arg => arg.AccountId.HasValue ? 0 : 1)
                .ThenBy(arg => AccountList?.ToList().FindIndex(account => account.AccountId == arg.AccountId) ?? 0)
                .ThenBy(arg => (int)arg.GroupType)
                .ToList();
        }

        public void UpdateAccountList(IList<IAccount> accounts)
        {
            AccountList = accounts;
            foreach (var account in accounts)
            {
                AccountHeaderOperatorList.FirstOrDefault(arg => arg.Account.AccountId == account.AccountId)?.UpdateAccount(account);
                SystemFolderOperatorList.FirstOrDefault(arg => arg.Account.AccountId == account.AccountId)?.UpdateAccount(account);
                UserFolderOperatorList.FirstOrDefault(arg => arg.Account.AccountId == account.AccountId)?.UpdateAccount(account);
            }
        }

        public Dictionary<int, IList<MainPageItemModel>> CreateAllDisplayItems(IList<MainPageGroupModel> allGroupModels)
        {
            return GetAllOperators()
                .Where(arg => allGroupModels.Contains(arg.Target))
                .ToDictionary(arg => arg.Target.Identifier, arg => arg.CreateDisplayItemModels(allGroupModels));
        }

        /// <summary>
        /// The target group and the groups nested in it, since folding a parent hides its children.
        /// </summary>
        public Dictionary<int, IList<MainPageItemModel>> CreateTargetDisplayItems(int targetIdentifier, IList<MainPageGroupModel> allGroupModels)
        {
            return GetAllOperators()
                .Where(arg => allGroupModels.Contains(arg.Target))
                .Where(arg => arg.Target.Identifier == targetIdentifier || arg.Target.ParentIdentifier == targetIdentifier)
                .ToDictionary(arg => arg.Target.Identifier, arg => arg.CreateDisplayItemModels(allGroupModels));
        }

        public void UpdateGroupTitle()
        {
            foreach (var op in GetAllOperators())
            {
                op.UpdateTitle();
            }
        }

        protected virtual AccountHeaderOperator CreateAccountHeaderOperator(IAccount account)
        {
            var accountHeaderOperator = new AccountHeaderOperator(DataStore, AccountManager, account, FolderDisplayResolver, FilterDisplayResolver);
            accountHeaderOperator.Init();
            return accountHeaderOperator;
        }

        protected virtual SystemFolderOperator CreateSystemFolderOperator(IAccount account, MainPageGroupType? parentGroupType = null)
        {
            var systemFolderOperator = new SystemFolderOperator(DataStore, account, FolderDisplayResolver, FilterDisplayResolver, parentGroupType);
            systemFolderOperator.Init();
            return systemFolderOperator;
        }

        protected virtual UserFolderOperator CreateUserFolderOperator(IAccount account, MainPageGroupType? parentGroupType = null)
        {
            var userFolderOperator = new UserFolderOperator(DataStore, AccountManager, account, FolderDisplayResolver, FilterDisplayResolver, parentGroupType);
            userFolderOperator.Init();
            return userFolderOperator;
        }

        protected virtual FilterOperator CreateFilterOperator()
        {
            var filterOperator = new FilterOperator(DataStore, FolderDisplayResolver, FilterDisplayResolver);
            filterOperator.Init();
            return filterOperator;
        }

        protected virtual LocalBoxOperator CreateLocalBoxOperator()
        {
            var localBoxOperator = new LocalBoxOperator(DataStore, FolderDisplayResolver, FilterDisplayResolver);
            localBoxOperator.Init();
            return localBoxOperator;
        }

        /// <summary>
        /// One user folder group an account.
        /// </summary>
        protected virtual bool NeedToAddUserGroup(IAccount account, IEnumerable<MainPageGroupModel> items)
        {
            return !items.Any(arg => arg.GroupType == MainPageGroupType.UserFolder && arg.AccountId == account.AccountId);
        }

        /// <summary>
        /// Local box folders go to the shared local box, system folders to their account's system
        /// group, all others to its user folder group (null when the account has none).
        /// </summary>
        private BaseOperator FindOperator(IFolder folder)
        {
            if (folder.FolderType == FolderType.LocalBox)
            {
                return LocalBoxOperator;
            }

            var account = AccountList?.FirstOrDefault(arg => arg.AccountId == folder.AccountId);
            if (account == null)
            {
                return null;
            }

            if (FolderDisplayResolver.IsSystemFolder(account, folder))
            {
                return SystemFolderOperatorList.FirstOrDefault(arg => arg.Account.AccountId == account.AccountId);
            }

            return UserFolderOperatorList.FirstOrDefault(arg => arg.Account.AccountId == account.AccountId);
        }

        private IEnumerable<BaseOperator> GetAllOperators()
        {
            return AccountHeaderOperatorList.Cast<BaseOperator>()
                .Concat(SystemFolderOperatorList)
                .Concat(UserFolderOperatorList)
                .Concat(new BaseOperator[] { LocalBoxOperator, FilterOperator })
                .Where(arg => arg != null)
                .ToList();
        }

        private void DisposeOperators()
        {
            foreach (var op in GetAllOperators())
            {
                op.Dispose();
            }

            AccountHeaderOperatorList.Clear();
            SystemFolderOperatorList.Clear();
            UserFolderOperatorList.Clear();
            LocalBoxOperator = null;
            FilterOperator = null;
        }

        public void Dispose()
        {
            DisposeOperators();
        }
    }
}
