/*
 * Rebuilds minimal account records from surviving folder records when the encrypted store cannot
 * be opened. CanRecoverAccounts decides from the exception message whether recovery applies.
 * RecoverAccounts then groups folders by AccountId and infers each account's protocol and service
 * type from folder UidValidity. The recovered-state flag and completion handling are abstract, so
 * subclasses decide how they are stored and reported.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Xamarin.Auth;
using BelriVo.Core;
using BelriVo.Core.Data.Models;
using BelriVo.Core.Data;
using BelriVo.Core.Logging;
using BelriVo.Core.Protocol;

namespace DRARINIX.Common.Account
{
    public abstract class DrarinixAccountRecoverer : IAccountRecoverer
    {
        public const string LogTag = "AccountRecovererCheck";

        private ILogger _logger;

        public abstract void SetIsRecovered(bool isRecovered);

        public abstract bool IsRecovered();

        public abstract void RecoverFinished(bool isSucceed);

        public DrarinixAccountRecoverer(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Only exceptions whose Message contains the exact decryption-failure text qualify,
        /// matched case-sensitively. A null cause throws, because Message is read without a check.
        /// </summary>
        public bool CanRecoverAccounts(Exception cause)
        {
            var result = cause.Message.Contains("Realm file decryption failed");
            _logger.Debug(LogTag, $"DrarinixAccountRecoverer::CanRecoverAccount() result={result}", cause);
            return result;
        }

        public IEnumerable<AccountData> RecoverAccounts(IList<FolderData> folderDatas)
        {
            _logger.Debug(LogTag, $"DrarinixAccountRecoverer::RecoverAccounts() [start] folderDatas.Count={folderDatas.Count()}");
            // AccountId ごとに FolderData をグルーピングする.
            var folderDatasPerAccountDictionary = folderDatas
                .ToLookup(arg => arg.AccountId)
                .ToDictionary(arg => arg.Key, arg => arg.ToList());
            _logger.Debug(LogTag, $"DrarinixAccountRecoverer::RecoverAccounts() [1] folderDatasPerAccountDictionary.Keys.Count={folderDatasPerAccountDictionary.Keys.Count}");

            // UidValidity による ProtocolType の判断はあくまで暫定対応.
            var accounts = new List<AccountData>();
            foreach (var keyValue in folderDatasPerAccountDictionary)
            {
                var accountId = keyValue.Key;
                var folderDatasPerAccount = keyValue.Value;

                int protocolType;
                int accountServiceType;
                // Any folder with a positive UidValidity marks the account IMAP/Mobile; otherwise
                // it is POP3/DrarinixMailOnly. For example, an account with folders at 0 and 5 is
                // IMAP, and one whose folders are all 0 is POP3.
                if (folderDatasPerAccount.Any(arg => arg.UidValidity > 0))
                {
                    protocolType = ProtocolTypeUtil.ToInt(ProtocolType.Imap);
                    accountServiceType = AccountServiceTypeUtil.ToInt(AccountServiceType.Mobile);
                }
                else
                {
                    protocolType = ProtocolTypeUtil.ToInt(ProtocolType.Pop3);
                    accountServiceType = AccountServiceTypeUtil.ToInt(AccountServiceType.DrarinixMailOnly);
                }

                accounts.Add(new AccountData { AccountId = accountId, ProtocolType = protocolType, ServiceType = accountServiceType });

                _logger.Debug(LogTag, $"DrarinixAccountRecoverer::RecoverAccounts() [4] account:Id={accountId}, protocolType={ProtocolTypeUtil.ToProtocolType(protocolType)}, serviceType={AccountServiceTypeUtil.ToAccountServiceType(accountServiceType)}");
            }
            // 念のため AccountId の順序でソート.
            accounts = accounts.OrderBy(arg => arg.AccountId).ToList();

            // 先頭の AccountData を nullable 型で取得.
            var firstAccount = accounts.FirstOrDefault();
            // アカウントが複数の場合は、先頭アカウントの ProtocolType を GmailAccount にする対応.
            if (accounts.Count > 1 && firstAccount?.ProtocolType == ProtocolTypeUtil.ToInt(ProtocolType.Pop3))
            {
                // Runs after sorting, so only the lowest AccountId is affected, and its service
                // type is left unchanged. Accounts 1 (POP3) and 2 (IMAP) turn account 1 into
                // GmailAccount, while a lone POP3 account stays POP3. The change lands on the same
                // object held in the returned list.
                firstAccount.ProtocolType = ProtocolTypeUtil.ToInt(ProtocolType.GmailAccount);
            }

            // Empty input yields no groups, an empty list and a null first account, so only the
            // null branch is logged.
            if (firstAccount != null)
            {
                _logger.Debug(LogTag, $"DrarinixAccountRecoverer::RecoverAccounts() [5] firstAccount:Id={firstAccount?.AccountId}, protocolType={ProtocolTypeUtil.ToProtocolType(firstAccount.ProtocolType)}, serviceType={AccountServiceTypeUtil.ToAccountServiceType(firstAccount.ServiceType)}");
            }
            else
            {
                _logger.Debug(LogTag, $"DrarinixAccountRecoverer::RecoverAccounts() [5] firstAccount:null");
            }

            return accounts;
        }
    }
}
