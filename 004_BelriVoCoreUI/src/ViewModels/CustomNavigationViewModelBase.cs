/*
 * Base view model for pages that navigate through Prism. It carries three flags about how the page
 * was reached: navigated from a notification, opened by a notification, or opened from a mail-to
 * intent. NavigateToUpperPage copies the first two flags into the navigation parameters so that
 * the target page receives them; the mail flag is only stored and read back. The setters take
 * nullable bools and treat null as false. CloseCurrentPage looks up an ICurrentPageCloser in the
 * shared container each time it is called and does not keep one.
 */
using BelriVo.Core.UI.Extensions;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Unity;
using Prism.Logging;
using BelriVo.Core.UI.Utility;
using BelriVo.Core.Dependency;
using Unity;

namespace BelriVo.Core.UI.ViewModels
{
    public class CustomNavigationViewModelBase : BindableBase, INavigationServiceProvider
    {
        private const string LogTag = "CustomNavigationViewModelBase";

        // こっからースタック制御関連
        /// <summary>
        /// 現在のページ(VM)をアクティブなページスタックから削除するかどうか
        /// </summary>
        private bool _isNavigateFromNotification;

        /// <summary>
        /// NavigateFromNotificationPageメソッドで遷移した場合に、
        /// このVMを下層のVMに指定するかどうか。
        /// trueの場合は、NavigateFromNotificationPageメソッド呼び出し時にparametersのNavigationPathプロパティに自身のVM名を設定する
        /// </summary>
        private bool _isOpenByNotification;

        /// <summary>
        /// 現在のページ(VM)がメールからアプリに遷移したかどうか
        /// </summary>
        private bool _isOpenByMailToIntent;

        public INavigationService NavigationService { get; }

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        [Preserve(Conditional = true)]
        public CustomNavigationViewModelBase()
        {
        }

        // Construct
        public CustomNavigationViewModelBase(INavigationService navigationService)
        {
            this.NavigationService = navigationService;
            // These assignments match the field defaults; after construction the flags change only
            // through the setters.
            _isNavigateFromNotification = false;
            _isOpenByNotification = false;
            _isOpenByMailToIntent = false;
        }

        /// <summary>
        /// INavigationServiceを取得する
        /// </summary>
        /// <returns>INavigationService</returns>
        public INavigationService GetNavigationService()
        {
            return this.NavigationService;
        }

        public virtual void NavigateToUpperPage(string name, NavigationParameters parameters = null)
        {
            if (parameters == null)
            {
                // A new parameter set is created when none is passed, so the two flags are always
                // attached.
                parameters = new NavigationParameters();
            }
            // The caller's parameters object is modified in place, so if it is reused for another
            // navigation it still carries these flag values.
            parameters.SetIsNavigateFromNotification(_isNavigateFromNotification);
            parameters.SetIsOpenByNotification(_isOpenByNotification);

            // The task is not awaited, so this method returns before navigation completes; passing
            // null for useModalNavigation leaves the modal choice to Prism, and true requests an
            // animated transition.
            this.NavigationService.NavigateAsync(name, parameters, null, true);
        }

        /// <summary>
        /// NavigateFromNotificationPageメソッドが呼び出しされた場合、親VM名をスタックに
        /// NavigationParametersで指定するかどうか
        /// </summary>
        /// <param name="isOpenByNotification">true: _subpagesで指定したページをNavigationPathに挿入する</param>
        /// <returns></returns>
        public virtual void SetIsNavigateFromNotification(bool? isNavigateFromNotification)
        {
            // Null becomes false, so SetIsNavigateFromNotification(null) clears the flag and does
            // not leave it unchanged.
            _isNavigateFromNotification = isNavigateFromNotification.GetValueOrDefault();
        }

        /// <summary>
        /// NavigateFromNotificationPageメソッドが呼び出しされた場合、親VM名をスタックに
        /// NavigationParametersで指定するかどうか
        /// 取得
        /// </summary>
        /// <returns>true: _subpagesで指定したページをNavigationPathに挿入する</returns>
        public virtual bool GetIsNavigateFromNotification()
        {
            return _isNavigateFromNotification;
        }

        /// <summary>
        /// NavigateFromNotificationPageメソッドが呼び出しされた場合、親VM名をスタックに
        /// NavigationParametersで指定するかどうか
        /// </summary>
        /// <param name="isOpenByNotification">true: _subpagesで指定したページをNavigationPathに挿入する</param>
        /// <returns></returns>
        public virtual void SetIsOpenByNotification(bool? isOpenByNotification)
        {
            _isOpenByNotification = isOpenByNotification.GetValueOrDefault();
        }

        /// <summary>
        /// NavigateFromNotificationPageメソッドが呼び出しされた場合、親VM名をスタックに
        /// NavigationParametersで指定するかどうか
        /// 取得
        /// </summary>
        /// <returns>true: _subpagesで指定したページをNavigationPathに挿入する</returns>
        public virtual bool GetIsOpenByNotification()
        {
            return _isOpenByNotification;
        }

        /// <summary>
        /// このページがメールから遷移したかどうか
        /// </summary>
        /// <param name="isOpenByMailIntent"></param>
        public virtual void SetIsOpenByMailToIntent(bool? isOpenByMailToIntent)
        {
            // The mail-to flag is not copied into navigation parameters by NavigateToUpperPage,
            // unlike the two notification flags.
            _isOpenByMailToIntent = isOpenByMailToIntent.GetValueOrDefault();
        }

        /// <summary>
        /// このページがメールから遷移したかどうか
        /// </summary>
        /// <returns>true: メールから開かれた</returns>
        public virtual bool GetIsOpenByMailToIntent()
        {
            return _isOpenByMailToIntent;
        }
        // ここまでースタック制御関連


        public virtual void CloseCurrentPage()
        {
            // The closer is resolved from the shared container on every call, so the page that
            // gets closed depends on the registered ICurrentPageCloser and not on this instance.
            DependencyManager.Instance.Container.Resolve<ICurrentPageCloser>().CloseCurrentPage();
        }
    }
}
