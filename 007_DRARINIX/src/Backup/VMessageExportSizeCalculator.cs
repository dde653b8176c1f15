/*
 * Estimates how large a message export will be, combining message sizes from the mail store with
 * the file size reported by export settings. The public entry runs the calculation only if the
 * network checker grants its lock; if it does not, the result is marked failed because sending or
 * receiving is in progress. The calculation branches on the primary account: for KDDImap it sizes
 * that account's folders, otherwise it sizes every account's Inbox.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.DataStore;
using DRARINIX.Common.Account;

namespace DRARINIX.Backup
{
    /// <summary>
    /// Vマエクスポートサイズ
    /// </summary>
    public class VMessageExportSizeResult
    {
        public ExportResultValue Result{ get; set; }

        public double Size{ get; set; }

        public ExportErrorCode ErrorCode{ get; set; }
    }

    /// <summary>
    /// VMessage export 
    /// </summary>
    public class VMessageExportSizeCalculator : IVMessageExportSizeCalculator
    {
        #region const value
        
        //--Attahment可変パートヘッダー固定値（暫定）
        private const int ATTACHMENT_HEADER_LENGTH = 200;

        /// <summary>
        /// VMessageに含まれる固定値
        /// </summary>
        private const int VMSG_CONST_LENGTH = 450;
        
        /// <summary>
        /// 圧縮比(暫定値) 
        /// </summary>
        private const double COMPRESSION_RATIO = 1.0d;
        
        #endregion

        #region properties

        private INetworkChecker _checker { get; set; } = new DefaultNetworkChecker();

        private CommonDataStore _datastore = new CommonDataStore();

        private AccountManager _accountManager = new AccountManager();

        internal MImapStore _mimapStore { get; set; } = new MImapStore();
        
        #endregion
       
        #region constructor

        public VMessageExportSizeCalculator()
        {
            // do nothing
        }

        /// <summary>
        /// Lets callers substitute the network checker, data store and account manager; the store
        /// used for sizing is replaced separately through its internal property.
        /// </summary>
        internal VMessageExportSizeCalculator(INetworkChecker checker, CommonDataStore datastore, AccountManager manager)
        {
            _checker = checker;
            _datastore = datastore;
            _accountManager = manager;
        }

        #endregion
        /// <summary>
        /// 書き出しサイズ計算処理
        /// </summary>
        /// <returns>書き出しサイズ計算結果</returns>
        public Task<VMessageExportSizeResult> CalcExportVMessageSizeAsync()
        {
            return TaskUtil.RunSync(() =>
            {
                VMessageExportSizeResult result = new VMessageExportSizeResult();
                Action callback = () =>
                {
                    // Assigning the captured local replaces the default result, so a successful
                    // lock returns the calculated value.
                    result = TaskUtil.GetResult(() => this.GetExportSizeResult(this._accountManager, this._datastore, this._mimapStore));
                };

                if(this._checker.TryLock(callback) == false)
                {
                    // Size is left at its default of 0 here, so a failed lock reports Fail with a
                    // zero size.
                    result.Result = ExportResultValue.Fail;
                    result.ErrorCode = ExportErrorCode.SendingOrReceiving;
                }
                return result;
            });
        }

        internal async Task<VMessageExportSizeResult> GetExportSizeResult(AccountManager accountManager, CommonDataStore dataStore, MImapStore store)
        {
            VMessageExportSizeResult result = new VMessageExportSizeResult();
            
            var primalyAccount = await DrarinixAccountManager.GetPrimaryAccountAsync(accountManager);
            
            // KDDIアカウント以外はサイズ計算不要
            if(primalyAccount == null)
            {
                // No primary account is reported as a success with zero size, and the export
                // settings file size is not added.
                result.Result = ExportResultValue.Success;
                result.Size = 0d;
                return result;
            }
            
            double size = 0;

            if(primalyAccount.ProtocolType == BelriVo.Core.Protocol.ProtocolType.KDDImap)
            {
                // Every folder of the primary account is sized except pinned-message folders.
                var folders = (await dataStore.GetFolderListAsync(primalyAccount)).Where(arg => arg.FolderType != FolderType.PinnedMessage).ToList();
                // MIMAPサーバーからデータ取得
                size += this.CalcTargetFoldersSize(store, folders);
            }
            else
            {
                // When the primary account is not KDDImap, all accounts are included, not only the
                // primary one.
                var accounts = await accountManager.GetAllAccountAsync();

                foreach (var account in accounts)
                {
                    // Only Inbox folders count here: with two such accounts, each Inbox list is
                    // sized separately and the two results are added.
                    var folders = (await dataStore.GetFolderListAsync(account)).Where(arg => arg.FolderType == FolderType.Inbox).ToList();
                    size += this.CalcTargetFoldersSize(store, folders);
                }
            }

            double messageSize = size;
            // The final size is the message total plus this file size, for example 1200 plus 300
            // gives 1500.
            double fileSize = await new ExportSettings().CalcExportSizeAsync();
            
            size = messageSize + fileSize;
            
            result.Result = ExportResultValue.Success;
            result.Size = size;
            
            return result;
        }
        
        internal double CalcTargetFoldersSize(MImapStore store, IList<IFolder> folders)
        {
            // Only folder identifiers are passed, so the sizing itself is done by the store.
            return store.CalculateVMessageSize(folders.Select(arg => arg.FolderId).ToList());
        }

    }
}
