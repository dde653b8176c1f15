/*
 * Fills the values for a mail information page: the primary account's address, its communication
 * method, storage used against a 2 GB cap and stored messages against a maximum count. Initialize
 * starts four independent tasks and returns one task that completes when all of them have
 * finished. Each task writes only its own reactive properties, which a view can bind to. The
 * storage size is computed on a thread-pool thread, and its result is dropped if the model is
 * disposed while that work runs.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using BelriVo.Core;
using BelriVo.Core.Data;
using BelriVo.Core.Dependency;
using BelriVo.Core.Services;
using DRARINIX.Backup;
using DRARINIX.Common.Account;
using DRARINIX.Resources;
using Reactive.Bindings;
using Unity;

namespace DRARINIX.Models
{
    /// <summary>
    /// メール情報ページモデルクラス
    /// </summary>
    public class MailInformationPageModel : IMailInformationPageModel, IDisposable
    {
        /// <summary>
        /// KB
        /// </summary>
        private const long KBytes = 1024; 
        /// <summary>
        /// MB
        /// </summary>
        private const long MBytes = 1024 * 1024;

        /// <summary>
        /// 2GB
        /// </summary>
        private const long MaxBytes = 2147483648;//2GB

        /// <summary>
        /// Set once by Dispose; InitSizeInUse reads it after its await, and Dispose reads it so
        /// that repeat calls do nothing.
        /// </summary>
        private bool _disposed { get; set; }

        /// <summary>
        /// Released in Dispose(true) together with anything added to it.
        /// </summary>
        private readonly CompositeDisposable _disposable = new CompositeDisposable();

        /// <summary>
        /// メールアドレス
        /// </summary>
        public ReactiveProperty<string> MailAddress { get; } = new ReactiveProperty<string>("", mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
        /// <summary>
        /// 容量使用プログレスバー用バインディング
        /// </summary>
        public ReactiveProperty<double> SizeRatioValue { get; } = new ReactiveProperty<double>();
        /// <summary>
        /// 容量使用状況
        /// </summary>
        public ReactiveProperty<string> StorageUsageDetails { get; } = new ReactiveProperty<string>("", mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
        /// <summary>
        /// メール数使用プログレスバー用バインディング
        /// </summary>
        public ReactiveProperty<double> NumOfMailsRatioValue { get; } = new ReactiveProperty<double>();
        /// <summary>
        /// メール数使用状況
        /// </summary>
        public ReactiveProperty<string> NumOfMailsDetails { get; } = new ReactiveProperty<string>("", mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
        /// <summary>
        /// 通信方式
        /// </summary>
        public ReactiveProperty<string> CommunicationMethod { get; } = new ReactiveProperty<string>("", mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);

        /// <summary>
        /// メール情報ページモデルクラスのインスタンスを初期化します。
        /// </summary>
        public MailInformationPageModel()
        {}

        /// <summary>
        /// 初期化します。
        /// </summary>
        /// <returns>初期化状況を表すオブジェクトを返します。</returns>
        /// <param name="accountManager">アカウントマネージャー。</param>
        public Task Initialize(AccountManager accountManager)
        {
            // None of these tasks awaits another, so the address and communication method each
            // fetch the primary account separately.
            Task setMailAddressTask = InitMailAddress(accountManager);
            Task calculateSize = InitSizeInUse(new VMessageExportSizeCalculator());
            Task setCommunicationMethodTask = InitCommunicationMethod(accountManager);
            Task setNumOfMailsInUseInfoTask = InitNumOfMailsInUse(new BelriVo.Core.DataStore.CommonDataStore());
            // If any task faults, the returned task faults only after all four have finished.
            return Task.WhenAll(setMailAddressTask, calculateSize, setCommunicationMethodTask, setNumOfMailsInUseInfoTask);                
        }

        /// <summary>
        /// メールアドレスをクリップボードへコピーします。
        /// </summary>
        public void CopyMailAddressToClipboard()
        {
            // The service is resolved from the container on each call, and whatever MailAddress
            // holds at that moment is copied, which is an empty string if initialization has not
            // finished.
            var service = DependencyManager.Instance.Container.Resolve<IClipboardService>();
            service.CopyToClipboardString(MailAddress.Value);
        }
        
        internal async Task InitMailAddress(AccountManager accountManager) 
        {
            var account = await DrarinixAccountManager.GetPrimaryAccountAsync(accountManager);
            // With no primary account, the address becomes an empty string.
            MailAddress.Value = account?.MailAddress ?? "";
        }
        
        internal async Task InitSizeInUse(IVMessageExportSizeCalculator sizeCalculator) 
        {           
            // The lambda returns a Task, so Task.Run unwraps it and the await yields the finished
            // result.
            VMessageExportSizeResult result = await Task.Run(() => CalculateSizeInUse(sizeCalculator));
            // Disposal may happen during the await, so no properties are set after the model is
            // disposed.
            if (_disposed)
            {
                return;
            }
            // For example, a size of 1,610,612,736 bytes gives 1536 MB, a ratio of 0.75 and 75
            // percent, and because 1536 is at least 1024 the text becomes "1.5GB".
            double megaBytes = result.Size / (double)MBytes;
            double ratio = result.Size / (double)MaxBytes;
            int percentage = (int)Math.Round(ratio * 100);
            string mailInUse;
            if (megaBytes >= KBytes)
            {
                double gigaBytes = (megaBytes / KBytes);
                mailInUse = string.Format("{0:0.0}GB", gigaBytes);
            }
            else
            {
                mailInUse = string.Format("{0:0.0}MB", megaBytes);
            }

            // Only the bar value is capped at 1; the percentage in the text can go above 100.
            SizeRatioValue.Value = Math.Min(1, ratio);
            StorageUsageDetails.Value = string.Format(DrarinixResources.EmailInfoStorageUsageDetails, percentage, mailInUse);
        }

        /// <summary>
        /// メール数使用プログレスバー用バインディングとメール数使用状況のバインドを行います。
        /// </summary>
        /// <param name="dataStore">データストア</param>
        /// <returns></returns>
        internal async Task InitNumOfMailsInUse(BelriVo.Core.DataStore.CommonDataStore dataStore)
        {
            int maxNumOfData = BelriVo.Core.Common.Utility.MessageCheckUtility.MaxCountOfMessages;
            int useNumOfData = await dataStore.GetAllMessageCountAsync();

            // The cast makes this a floating-point division, so 2,500 messages against a maximum
            // of 10,000 gives 0.25 and 25 percent.
            double numOfMailsRatio = (double)useNumOfData / maxNumOfData;
            // The bar value is capped at 1, but the percentage below is not, so a count above the
            // maximum shows more than 100.
            NumOfMailsRatioValue.Value = Math.Min(1, numOfMailsRatio);

            int percentage = (int)Math.Round(numOfMailsRatio * 100);
            NumOfMailsDetails.Value = string.Format(DrarinixResources.EmailInfoNumOfMailsUsageDetails, percentage, useNumOfData, maxNumOfData);
        }

        internal async Task InitCommunicationMethod(AccountManager accountManager)
        {
            var account = await DrarinixAccountManager.GetPrimaryAccountAsync(accountManager);
            // Without an account, the initial empty string stays in place.
            if (account == null)
            {
                return;
            }
            // IMAP maps to the server-synchronization text, and every other protocol maps to the
            // save-locally text.
            CommunicationMethod.Value = account.ProtocolType == BelriVo.Core.Protocol.ProtocolType.IMAP ? 
                DrarinixResources.EmailInfoServerSynchronization : DrarinixResources.EmailInfoSaveLocally;
        }

        private Task<VMessageExportSizeResult> CalculateSizeInUse(IVMessageExportSizeCalculator sizeCalculator) 
        {           
            return sizeCalculator.CalcExportVMessageSizeAsync();
        }

        #region IDisposable Support
        /// <summary>
        /// 指定したオブジェクトおよびそのオブジェクトから参照される、
        /// すべてのリソースを解放します。
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Finalization is suppressed because Dispose has already released the managed
            // resources.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// マネージリソースおよびアンマネージリソースを解放するオーバーロード可能なメソッド。
        /// </summary>
        /// <param name="disposing">マネージリソースが破棄される場合はtrue。アンマネージリソースだけが破棄される場合はfalse。</param>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            // The flag is set before anything is released, so a running InitSizeInUse sees it when
            // its await resumes.
            _disposed = true;

            if (disposing)
            {
                // Managed objects are released only when called from Dispose(), not when disposing
                // is false.
                _disposable.Dispose();
            }
        }
        #endregion
    }
}
