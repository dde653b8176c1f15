/*
 * Drives a debug page for receiving messages. Each command forwards to
 * IDebugReceiveMessagePageModel, and the model's period, account and folder properties are
 * re-exposed for binding. The model is initialized with a new CommonDataStore in the constructor,
 * and the navigation hooks call its OnUnsubscribe and OnSubscribe. A subscription mirrors every
 * change to the model's Items into the local Items, wrapping each value in a
 * DebugDataStoreEventLogItem. Dispose tears that subscription down once, along with the model
 * properties gathered by the getters.
 */
using System;
using System.Collections.Specialized;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using BelriVo.Core.Data;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Debug.Models;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace BelriVo.Core.UI.Debug.ViewModels
{
    /// <summary>
    /// [デバッグ]メッセージ受信ページのビューモデル
    /// </summary>
    public class DebugReceiveMessagePageViewModel : INavigationAware, IDisposable
    {
        /// <summary>
        /// デバッグログに表示するタグ
        /// </summary>
        private const string LogTag = "DebugReceiveMessagePageViewModel";

        /// <summary>
        /// [デバッグ]メッセージ受信ページのモデル
        /// </summary>
        private IDebugReceiveMessagePageModel _model;

        /// <summary>
        /// 期間開始日付
        /// </summary>
        public ReactiveProperty<DateTime> PeriodStartDate => _model.PeriodStartDate.AddTo(_disposable);

        /// <summary>
        /// 期間開始時刻
        /// </summary>
        public ReactiveProperty<TimeSpan> PeriodStartTime => _model.PeriodStartTime.AddTo(_disposable);

        /// <summary>
        /// 期間終了日付
        /// </summary>
        public ReactiveProperty<DateTime> PeriodEndDate => _model.PeriodEndDate.AddTo(_disposable);

        /// <summary>
        /// 期間終了時刻
        /// </summary>
        public ReactiveProperty<TimeSpan> PeriodEndTime => _model.PeriodEndTime.AddTo(_disposable);

        /// <summary>
        /// アカウント
        /// </summary>
        public ReactiveProperty<string> Account => _model.Account.AddTo(_disposable);

        /// <summary>
        /// フォルダ
        /// </summary>
        public ReactiveProperty<string> Folder => _model.Folder.AddTo(_disposable);

        /// <summary>
        /// 期間開始時刻に現在時刻を設定するコマンド
        /// </summary>
        public DelegateCommand SetPeriodStartCurrentTimeCommand { get; }

        /// <summary>
        /// 期間終了時刻に現在時刻を設定するコマンド
        /// </summary>
        public DelegateCommand SetPeriodEndCurrentTimeCommand { get; }

        /// <summary>
        /// メッセージを受信するコマンド
        /// </summary>
        public DelegateCommand ReceiveMessageCommand { get; }

        /// <summary>
        /// アカウントを選択するコマンド
        /// </summary>
        public DelegateCommand AccountSelectCommand { get; }

        /// <summary>
        /// フォルダを選択するコマンド
        /// </summary>
        public DelegateCommand FolderSelectCommand { get; }

        /// <summary>
        /// フォルダ内のメッセージを削除するコマンド
        /// </summary>
        public DelegateCommand DeleteMessagesInFolderCommand { get; }

        /// <summary>
        /// データストアのイベントログをクリアするコマンド
        /// </summary>
        public DelegateCommand ClearDataStoreEventLogCommand { get; }

        // CompositeDisposableの初期化
        private CompositeDisposable _disposable = new CompositeDisposable();

        /// <summary>
        /// データストアのイベントログのリスト
        /// </summary>
        public ReactiveCollection<DebugDataStoreEventLogItem> Items { get; } = new ReactiveCollection<DebugDataStoreEventLogItem>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="navigationService">ナビゲーションサービス</param>
        /// <param name="pageDialogService">ページダイアログサービス</param>
        /// <param name="model">[デバッグ]メッセージ受信ページのモデル</param>
        public DebugReceiveMessagePageViewModel(
            INavigationService navigationService,
            IPageDialogService pageDialogService,
            IDebugReceiveMessagePageModel model)
        {
            // Initialize runs before any command or subscription is created, so the model is set
            // up before its Items is observed below.
            _model = model;

            // 初期化処理
            _model.Initialize(new CommonDataStore());

            #region コマンド

            // 期間開始時刻に現在時刻を設定するコマンド 
            SetPeriodStartCurrentTimeCommand = new DelegateCommand(() =>
            {
                _model.SetPeriodStartCurrentTime();
            });

            // 期間終了時刻に現在時刻を設定するコマンド 
            SetPeriodEndCurrentTimeCommand = new DelegateCommand(() =>
            {
                _model.SetPeriodEndCurrentTime();
            });

            // メッセージを受信するコマンド
            ReceiveMessageCommand = new DelegateCommand(() =>
            {
                _model.ReceiveMessage();
            });

            // アカウントを選択するコマンド 
            AccountSelectCommand = new DelegateCommand(() =>
            {
                // The page dialog service is passed through so the model can do the selecting. The
                // lambda keeps the only reference to it in this class.
                _model.SelectAccount(pageDialogService);
            });

            // フォルダを選択するコマンド 
            FolderSelectCommand = new DelegateCommand(() =>
            {
                _model.SelectFolder(pageDialogService);
            });

            // フォルダ内のメッセージを削除するコマンド 
            DeleteMessagesInFolderCommand = new DelegateCommand(() =>
            {
                _model.DeleteMessagesInFolder();
            });

            // データストアのイベントログをクリアするコマンド 
            ClearDataStoreEventLogCommand = new DelegateCommand(() =>
            {
                _model.ClearDataStoreEventLog();
            });

            #endregion

            // イベントログのリストモデルのアイテムのリスト変更時イベント
            _model.Items.ToCollectionChanged().Subscribe(changed =>
            {
                // Changes that arrive after Dispose are dropped, so nothing is written into Items
                // once its owner is torn down.
                if (_disposed) return;

                // Each case replays the model's change at the same index, which keeps Items
                // index-aligned with the model's list. For example, an Add at index 2 inserts a
                // new wrapper at 2 and shifts the later entries down by one.
                switch (changed.Action)
                {
                    // 追加時
                    case NotifyCollectionChangedAction.Add:
                        // The OnScheduler variants route the change through the collection's
                        // scheduler instead of applying it on the thread that raised the change.
                        Items.InsertOnScheduler(changed.Index, new DebugDataStoreEventLogItem(changed.Value));
                        break;
                    // 削除時
                    case NotifyCollectionChangedAction.Remove:
                        Items.RemoveAtOnScheduler(changed.Index);
                        break;
                    // 一部置き換え時
                    case NotifyCollectionChangedAction.Replace:
                        // Replace builds a new wrapper for the new value rather than updating the
                        // existing one.
                        Items.SetOnScheduler(changed.Index, new DebugDataStoreEventLogItem(changed.Value));
                        break;
                    // 移動時
                    case NotifyCollectionChangedAction.Move:
                        // Move needs both positions: an item going from 3 to 0 calls
                        // MoveOnScheduler(3, 0).
                        Items.MoveOnScheduler(changed.OldIndex, changed.Index);
                        break;
                    // リセット時
                    case NotifyCollectionChangedAction.Reset:
                        // Reset only clears. Any entries the model still holds afterwards are not
                        // re-added here, only later Add changes are.
                        Items.ClearOnScheduler();
                        break;
                }

            }).AddTo(_disposable);
        }

        // ページが離れた時の処理

        public void OnNavigatedFrom(NavigationParameters parameters)
        {
        }

        /// <summary>
        /// ページが遷移した時の処理
        /// </summary>
        /// <param name="parameters">リクエストパラメータ</param>
        public void OnNavigatedTo(NavigationParameters parameters)
        {
            // Prism calls OnNavigatingTo before OnNavigatedTo, so on arrival the model's
            // OnUnsubscribe runs first and OnSubscribe follows here.
            _model.OnSubscribe();
        }

        /// <summary>
        /// ページが遷移しはじめる時の処理
        /// </summary>
        /// <param name="parameters">リクエストパラメータ</param>
        public void OnNavigatingTo(NavigationParameters parameters)
        {
            _model.OnUnsubscribe();
        }

        /// <summary>
        /// It is a property rather than a field but is used the same way: it blocks repeated
        /// disposal and also silences the Items subscription.
        /// </summary>
        private bool _disposed { get; set; }

        public void Dispose()
        {
            Dispose(true);
            // Explicit disposal has already done the work, so the finalizer is skipped.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                // 何もしない
                return;
            }

            // Set first, so the subscription callback starts ignoring changes even before the
            // composite is disposed.
            _disposed = true;

            // Only the explicit path disposes the composite, which ends the Items subscription and
            // the gathered model properties.
            if (disposing)
            {
                // CompositeDisposableの破棄
                _disposable.Dispose();
            }
        }

        ~DebugReceiveMessagePageViewModel()
        {
            // The finalizer passes false, leaving managed objects untouched.
            Dispose(false);
        }
    }
}
