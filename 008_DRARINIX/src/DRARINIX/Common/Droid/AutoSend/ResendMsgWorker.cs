using AndroidX.Work;
using BelriVo.Core;
using BelriVo.Core.Protocol;
using Java.Util.Concurrent;
using DRARINIX.Common.Droid.AutoSend.Info;

namespace DRARINIX.Common.Droid.AutoSend
{
    /// <summary>
    /// 再送登録をする時に使用されるリクエストから再送処理を実行するクラスです。
    /// </summary>
    public class ResendMsgWorker : Worker
    {
        /// <summary>
        /// All work is delegated to the implementation so that the scheduling logic stays outside
        /// the Worker subclass.
        /// </summary>
        private readonly ResendMsgWorkerImp _imp = new ResendMsgWorkerImp();
        
        /// <summary>
        /// ワーカークラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="context">コンテキスト</param>
        /// <param name="workerParams">ワーカーパラメータ</param>
        public ResendMsgWorker(Android.Content.Context context, WorkerParameters workerParams) : base(context, workerParams)
        {
        }

        /// <summary>
        /// 再送タスクを開始を登録します。
        /// </summary>
        /// <param name="info">メッセージ定義</param>
        /// <param name="context">コンテキスト</param>
        /// <param name="accountId">UniqueMailId</param>
        /// <param name="msgId">メッセージID</param>
        /// <param name="sendNumber">処理番号</param>
        /// <param name="sendType">送信種別</param>
        public static void Start(AutoSendInfo info, Android.Content.Context context, int accountId, long msgId, string sendNumber, int sendType)
        {
            // Thin wrappers that use the implementation's default retry count.
            ResendMsgWorkerImp.Start(info, context, accountId, msgId, sendNumber, sendType);
        }

        /// <summary>
        /// 再送タスクを開始を停止します。
        /// </summary>
        /// <param name="info">メッセージ定義</param>
        /// <param name="context">コンテキスト</param>
        /// <param name="accountId">UniqueMailId</param>
        /// <param name="msgId">メッセージID</param>
        /// <param name="sendNumber">処理番号</param>
        /// <param name="sendType">送信種別</param>
        public static void Stop(AutoSendInfo info, Android.Content.Context context, int accountId, long msgId, string sendNumber, int sendType)
        {
            ResendMsgWorkerImp.Stop(info, context, accountId, msgId, sendNumber, sendType);
        }
        
        /// <summary>
        /// バックグラウンド処理を実装してください。
        /// </summary>
        /// <returns>成功</returns>
        public override ListenableWorker.Result DoWork()
        {
            // WorkManager calls this on a background thread, and it blocks until the resend
            // attempt has reported its result.
            return _imp.DoWork(ApplicationContext, InputData);
        }
    }
}
