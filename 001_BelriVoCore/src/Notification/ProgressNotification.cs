/*
 * Drives one progress notification through a caller-supplied builder and a platform notification
 * service. Show resets state through Close, sets the maximum, current value and start time, and
 * shows the built container. Update adds an amount, clamps it to the maximum, refreshes the
 * elapsed-time text and shows the notification again. Progress fields are only initialized when
 * the notification type is VMessage; for any other type MaxProgress stays null, so Update never
 * does anything. Close cancels the notification and clears the state, so Update does nothing until
 * Show is called again.
 */
using Unity;
using System;
using BelriVo.Core.Common;
using BelriVo.Core.Dependency;
using BelriVo.Core.Resources;

namespace BelriVo.Core.Notification
{
    /// <summary>
    /// 通知プログレスバーを管理するクラスです。
    /// </summary>
    public class ProgressNotification : IProgressNotification, IDisposable
    {
        /// <summary>
        /// 開始時間です。
        /// </summary>
        internal DateTime? StartTime { get; set; } = null;
        /// <summary>
        /// プログレスバー最大値です。
        /// </summary>
        internal double? MaxProgress { get; set; } = null;
        /// <summary>
        /// プログレスバー現在値
        /// </summary>
        internal double CurrentProgress { get; set; }
        /// <summary>
        /// 通知を出すサービス
        /// </summary>
        private readonly IPlatformNotificationService PlatformNotificationService;
        /// <summary>
        /// 通知作成用ビルダー
        /// </summary>
        private readonly NotificationContainerBuilder Builder;

        /// <summary>コンストラクタ
        /// </summary>
        /// <param name="builder">通知作成用ビルダ</param>
        public ProgressNotification(NotificationContainerBuilder builder) : this(builder, DependencyManager.Instance.Container.Resolve<IPlatformNotificationService>())
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="builder">通知作成用ビルダ</param>
        /// <param name="iPlatformNotificationService">通知を出すサービス</param>
        public ProgressNotification(NotificationContainerBuilder builder, IPlatformNotificationService iPlatformNotificationService)
        {
            // A null builder is rejected with ArgumentException, because every later step reads
            // from it.
            if (builder == null)
            {
                throw new ArgumentException();
            }
            PlatformNotificationService = iPlatformNotificationService;
            // The progress flag is set on the caller's builder itself, which changes the container
            // it builds.
            builder.HasProgress(true);
            Builder = builder;
        }


        /// <summary>
        /// プログレスバーを表示メソッド
        /// </summary>
        /// <param name="maxProgress">プログレスバーの最大値</param>
        public void Show(double maxProgress)
        {
            // A negative maximum is rejected, while zero is allowed.
            if (maxProgress < 0.0)
            {
                throw new ArgumentException();
            }

            // Close runs first, so any earlier notification from this builder is cancelled and the
            // old state is cleared before restarting.
            Close();
            InitContent(maxProgress);
            PlatformNotificationService.Show(Builder.Build());
        }

        #region プログレス通知バーの初期設定
        /// <summary>
        /// プログレス通知バーの初期設定を行う。(maxProgress: 最大値, currentProgress: 現在値=0, startTime: 開始時間)
        /// </summary>
        /// <param name="progress">最大値</param>
        internal void InitContent(double progress)
        {
            if (Builder.Build().NotificationType == NotificationType.VMessage)
            {
                MaxProgress = progress;
                CurrentProgress = 0;
                // The start time is pushed back by the builder's ElapsedTime so that the timer
                // continues. For example, an ElapsedTime of 5000 makes the start time five seconds
                // before now, and the first text then shows 5 seconds.
                StartTime = DateTime.UtcNow.AddMilliseconds(-Builder.Build().ElapsedTime);

                Builder.MaxProgress(MaxProgress.Value);
                Builder.Content(GetElapsedTime());
                Builder.CurrentProgress(CurrentProgress);
            }
        }
        #endregion

        #region 経過時間を更新する
        /// <summary>
        ///  進捗したBYTE数を受け取り、プログレスバーを更新する。
        /// </summary>
        /// <param name="processingAmount">進捗したBYTE数</param>
        public void Update(double processingAmount)
        {
            // MaxProgress is only set by Show for VMessage notifications, so before Show, after
            // Close, or for other types, this returns without showing anything.
            if (!MaxProgress.HasValue)
            {
                // Show が呼びだされていない場合は更新しない。
                return;
            }
            UpdateContent(processingAmount);
            PlatformNotificationService.Show(Builder.Build());
        }

        #region プログレスバーを更新する
        /// <summary>
        ///  プログレスバーを受け取った変数で更新する。
        /// </summary>
        internal void UpdateContent(double processingAmount)
        {
            // Negative amounts count as zero, so the progress never goes backwards.
            if(processingAmount < 0)
            {
                processingAmount = 0;
            }
            CurrentProgress += processingAmount;
            // The value is clamped to the maximum. For example, with a maximum of 100, a current
            // value of 90 and an added 30, the sum is 120 and is cut back to 100.
            if (MaxProgress < CurrentProgress)
            {
                CurrentProgress = MaxProgress.Value;
            }
            // The displayed text and value are only refreshed for VMessage, even though
            // CurrentProgress is updated for every type.
            if (Builder.Build().NotificationType == NotificationType.VMessage)
            {
                Builder.Content(GetElapsedTime());
                Builder.CurrentProgress(CurrentProgress);
            }
        }
        #endregion
        #endregion

        #region 経過時間を取得する
        /// <summary>
        /// 経過時間を取得メソッド
        /// </summary>
        /// <returns>経過時間</returns>
        internal string GetElapsedTime()
        {
            if (!StartTime.HasValue)
            {
                // With no start time, the text is empty and no time is shown.
                return ""; // 経過時間を出さない
            }

            var elapsedTime = DateTime.UtcNow - StartTime.Value;
            // Only the Hours, Minutes and Seconds parts are formatted, so whole days are dropped;
            // 26 hours 3 minutes shows as 2 hours 3 minutes.
            return string.Format(AppCoreResources.ProgressNotificationElapsedTimeFormat,elapsedTime.Hours, elapsedTime.Minutes, elapsedTime.Seconds);
        }
        #endregion

        #region 通知のクリアする
        /// <summary>
        /// 通知を消去するメソッド
        /// </summary>
        public void Close()
        {
            // Cancels using the current container, then clears the start and maximum, which makes
            // later Update calls no-ops.
            PlatformNotificationService.Cancel(Builder.Build());
            StartTime = null;
            MaxProgress = null;
        }
        #endregion

        #region 経過時間の取得
        /// <summary>
        /// 経過時間を受け取るメソッド
        /// </summary>
        /// <returns>経過時間</returns>
        public double ElapsedTime()
        {
            if (!StartTime.HasValue)
            {
                return 0; // 経過時間を出さない
            }

            var elapsedTime = DateTime.UtcNow - StartTime.Value;
            // Gives the time since the start in milliseconds, including the backdated offset added
            // in InitContent.
            return elapsedTime.TotalMilliseconds;
        }
        #endregion

        #region オブジェクトを解放
        /// <summary>
        /// ProgressNotificationオブジェクトを解放する
        /// 現状は必要ないため実装はなし
        /// </summary>
        public void Dispose()
        {
            //NOP
        }
        #endregion
    }
}
