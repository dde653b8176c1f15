/*
 * Backs a menu screen with two groups, backup and restore, each holding one item whose command
 * navigates to the matching page. The list is built once in the constructor. The item commands
 * read _hasLaunchType only when tapped, so they see the value OnNavigatingTo set later. When that
 * flag is true, the target page receives a launch type of "backup" or "restore". Dispose releases
 * the collection through _diposable.
 */
using Prism.Commands;
using System;
using Prism.Navigation;
using BelriVo.Core.UI.ViewModels;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Xamarin.Forms;
using System.Reactive.Disposables;
using BelriVo.Core.UI.Utility;
using DRARINIX.Extensions;
using DRARINIX.Resources;

namespace DRARINIX.ViewModels
{
    /// <summary>
    /// バックアップ・リストア画面ViewModelクラス
    /// </summary>
    public class DrarinixBackupRestorePageViewModel : CustomNavigationViewModelBase, INavigationAware, INavigatedAware, INavigatingAware, IDisposable
    {
        #region Properties
        /// <summary>
        /// Holds BackupRestoreGroups so that Dispose releases it.
        /// </summary>
        private CompositeDisposable _diposable { get; } = new CompositeDisposable();
        private readonly INavigationService _navigationService;
        /// <summary>
        /// Set on each navigation to this page; true when the parameters carried a launch type,
        /// which is then forwarded to the chosen page.
        /// </summary>
        private bool _hasLaunchType { get; set; }

        public ReactiveCollection<BackupRestoreGroupModel> BackupRestoreGroups { get; }
        public Command<BackupRestoreGroupItem> ExecuteItemCommand { get; }
        #endregion

        #region Dispose pattern

        private bool _disposed { get; set; }

        #endregion

        #region Constructor
        /// <summary>
        /// バックアップ・リストア画面ViewModelクラスのコンストラクタ
        /// </summary>
        /// <param name="navigationService">NavigationService（DI対象引数）</param>
        public DrarinixBackupRestorePageViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            _navigationService = navigationService;
            BackupRestoreGroups = new ReactiveCollection<BackupRestoreGroupModel>().AddTo(_diposable);
            // List taps go through Execute, which runs the tapped item's own command.
            ExecuteItemCommand = new Command<BackupRestoreGroupItem>(Execute);
            InitItems();
        }
        #endregion

        #region Logic

        /// <summary>
        /// リストのアイテム初期化
        /// </summary>
        private void InitItems()
        {
            //バックアップ
            var backupGroup = new BackupRestoreGroupModel(DrarinixResources.BackupTitle)
            {
                new BackupRestoreGroupItem(DrarinixResources.BackupItem, new DelegateCommand(() =>
                {
                    var navigationParameters = new NavigationParameters();
                    // The lambda reads the field at tap time, not when InitItems ran.
                    if (_hasLaunchType)
                    {
                        navigationParameters.SetLaunchType("backup");
                    }
                    // The navigation task is not awaited, so the command returns at once.
                    _navigationService.NavigateAsync("DrarinixBackupPage", navigationParameters);
                })),
            };
            BackupRestoreGroups.Add(backupGroup);

            //リストア
            var restoreGroup = new BackupRestoreGroupModel(DrarinixResources.RestoreTitle)
            {
                new BackupRestoreGroupItem(DrarinixResources.RestoreItem, new DelegateCommand(() =>
                {
                    var navigationParameters = new NavigationParameters();
                    if (_hasLaunchType)
                    {
                        navigationParameters.SetLaunchType("restore");
                    }
                    _navigationService.NavigateAsync("DrarinixRestorePage", navigationParameters);
                }))
            };
            BackupRestoreGroups.Add(restoreGroup);
        }

        /// <summary>
        /// クリックリスナ
        /// </summary>
        /// <param name="item"></param>
        public void Execute(BackupRestoreGroupItem item)
        {
            // Runs the command built in InitItems; a null item throws on the Command access.
            item.Command.Execute();
        }

        #endregion

        #region View Model Event

        public void OnNavigatedFrom(NavigationParameters parameters)
        {

        }

        public void OnNavigatedTo(NavigationParameters parameters)
        {

        }

        public void OnNavigatingTo(NavigationParameters parameters)
        {
            // Runs before the page appears, so the flag is current before any item can be tapped.
            _hasLaunchType = parameters.HasLaunchType();
        }

        #endregion

        #region Dispose pattern
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The guard makes a second Dispose call do nothing.
            if (_disposed) return;

            _disposed = true;

            // When called from the finalizer (disposing is false), the collection is not touched.
            if (disposing)
            {
                _diposable.Dispose();
            }
        }

        ~DrarinixBackupRestorePageViewModel()
        {
            Dispose(false);
        }
        #endregion
    }
}
