/*
 * Manages a page that either shows an analytics consent prompt or runs Google Drive sign-in, and
 * goes back once the sign-in round trip is over. On arrival it reads the consent status. With
 * NoConsent it hides the analytics info and starts the OAuth login; with any other status it shows
 * the info, whose command opens the analytics page. App resume and login completion are pushed
 * into one subject whose consecutive values are paired, and each pair decides whether to go back.
 * Going back disposes the subject, so later resume or login events are dropped.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using BelriVo.Core.Common.OAuth2;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Models;
using BelriVo.Core.Utility;
using DRARINIX.InAppBackup;
using Prism.AppModel;
using Prism.Commands;
using Prism.Navigation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace DRARINIX.ViewModels
{
    public class GoogleDriveAuthenticationPageViewModel : INavigationAware, IDisposable, IApplicationLifecycleAware
    {
        private const string LogTag = "GoogleDriveAuthenticationPageViewModel";
        private readonly INavigationService _navigationService;
        public DelegateCommand GoToAnalyticsPageCommand { get; }

        private bool _disposed { get; set; }
        public ReactiveProperty<string> PageTitle { get; } = new ReactiveProperty<string>();
        /// <summary>
        /// RaiseLatestValueOnSubscribe makes the constructor's subscription run at once with false,
        /// so PageTitle starts as an empty string. DistinctUntilChanged keeps repeated equal values
        /// from reaching subscribers.
        /// </summary>
        public ReactiveProperty<bool> IsVisibleAnalyticsInfo { get; } = new ReactiveProperty<bool>(false, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
        private OAuth2ResponseCode _response = OAuth2ResponseCode.Unknown;

        /// <summary>
        /// Each member is a separate bit, so two events can be OR-ed into one value. None is a bit
        /// rather than zero, which lets the pair handler test for it like the other flags.
        /// </summary>
        [Flags]
        private enum PageResumedEventType
        {
            None = 1 << 0,
            Lifecycle = 1 << 1,
            OAuth = 1 << 2,
        }
        private readonly Subject<PageResumedEventType> _pageResumedSubject = new Subject<PageResumedEventType>();
        private CompositeDisposable _diposable { get; } = new CompositeDisposable();
        public GoogleDriveAuthenticationPageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
            // ライフサイクルとOAuthのイベントを監視し以下のように対応する
            // ・OAuth認証完了、ライフサイクル:イベントが同時に発行された場合
            //  →OAuth認証のユーザーキャンセルもしくは認証成功が理由なので走行を終了させる
            // ・OAuth認証は発生、ライフサイクルはResumeを取りこぼした場合
            //  →最終的にダイアログを表示するなどしてユーザー入力を受け付けるようにするため1秒後に禁止フラグをチェックし、有効なら走行を終了させる
            _pageResumedSubject
                .Zip(_pageResumedSubject.Skip(1), (PageResumedEventType prev, PageResumedEventType cur) => prev | cur)
                .Subscribe(async (PageResumedEventType ev) =>
                {
                    // Zip pairs each value with the next one, so ev is the OR of two consecutive
                    // events. Trace: None, OAuth, Lifecycle gives None|OAuth (no action), then
                    // OAuth|Lifecycle (go back). None, Lifecycle, OAuth gives None|Lifecycle
                    // (delayed branch), then OAuth|Lifecycle (go back at once).
                    if ((ev & PageResumedEventType.OAuth) != 0 && (ev & PageResumedEventType.Lifecycle) != 0)
                    {
                        // Disposing the subject before going back stops further pairs. It also
                        // makes the delayed branch, OnResume and the login path skip their OnNext.
                        _pageResumedSubject.Dispose();
                        await _navigationService.GoBackAsync();
                    }
                    else if ((ev & PageResumedEventType.None) != 0 && (ev & PageResumedEventType.Lifecycle) != 0)
                    {
                        // None|Lifecycle can arise only when a resume is the first event after
                        // construction, because None is emitted once. After 1 s this branch goes
                        // back, unless the view model or the subject has been disposed meanwhile,
                        // as when an OAuth|Lifecycle pair has already gone back.
                        await Task.Delay(1000);
                        if (_disposed || _pageResumedSubject.IsDisposed)
                        {
                            return;
                        }
                        _pageResumedSubject.Dispose();
                        await _navigationService.GoBackAsync();
                    }
                })
                .AddTo(_diposable);
            // The seed is emitted after the Zip subscription exists, because a plain Subject does
            // not replay values to later subscribers.
            _pageResumedSubject.OnNext(PageResumedEventType.None);

            IsVisibleAnalyticsInfo.Subscribe((bool visible) =>
                {
                    PageTitle.Value = visible ? Resources.DrarinixResources.RequestAnalyticsPageTitle : "";
                })
                .AddTo(_diposable);
            GoToAnalyticsPageCommand = new DelegateCommand(GoToAnalyticsPage);
        }
        public async void GoToAnalyticsPage()
        {
            await _navigationService.NavigateAsync("AnalyticsPage", new NavigationParameters().SetStartupPurpose(StartupPurpose.OptingAnalyzeInConfigPage));
        }
        /// <summary>
        /// As async void, this cannot be awaited by OnNavigatedTo, and its exceptions do not reach
        /// that caller.
        /// </summary>
        private async void CheckAnalyticsConsentAndLoginAsync()
        {
            var agreementVersionCodeManager = new AgreementVersionCodeManager();
            // 分析同意状態を取得する
            var status = await agreementVersionCodeManager.GetAnalyticsConsentStatusAsync();
            // Any status other than NoConsent shows the analytics info and returns, so login
            // starts only on NoConsent.
            if (status != AgreementVersionCodeManager.AnalyticsConsentStatus.NoConsent)
            {
                // 同意内容が未送信の場合のみ表示する
                IsVisibleAnalyticsInfo.Value = true;
                return;
            }
            // 分析のアラートを表示せずGoogleDrive認証に進む
            IsVisibleAnalyticsInfo.Value = false;
            _response = await GoogleDriveUtility.LoginAsync();
            // Login can finish after an earlier go-back has disposed the subject. Calling OnNext
            // on a disposed Rx Subject throws ObjectDisposedException, so the check skips it.
            if (!_pageResumedSubject.IsDisposed)
            {
                _pageResumedSubject.OnNext(PageResumedEventType.OAuth);
            }
        }
        public void OnNavigatedFrom(NavigationParameters parameters)
        {
        }
        /// <summary>
        /// This runs on every arrival, including a return from the analytics page, so consent is
        /// checked again and login may start then.
        /// </summary>
        public void OnNavigatedTo(NavigationParameters parameters)
        {
            CheckAnalyticsConsentAndLoginAsync();
        }

        public void OnNavigatingTo(NavigationParameters parameters)
        {
        }

        /// <summary>
        /// Resume events feed the pairing only while the subject is alive.
        /// </summary>
        public void OnResume()
        {
            if (!_pageResumedSubject.IsDisposed)
            {
                _pageResumedSubject.OnNext(PageResumedEventType.Lifecycle);
            }
        }
        public void OnSleep()
        {
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Disposing ends both subscriptions held in _diposable. The delayed go-back branch also
        /// reads _disposed and returns once it is set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            _disposed = true;
            if (disposing)
            {
                _diposable.Dispose();
            }
        }

        ~GoogleDriveAuthenticationPageViewModel()
        {
            Dispose(false);
        }
    }
}
