/*
 * Exposes a read-only content provider that returns one row: the primary account's mail address
 * and a result code. Query first blocks until the application reports that it has finished
 * initializing. It then runs QueryInternalAsync on a thread-pool task through QueryInternal, which
 * unwraps AggregateException so callers see the original error. QueryInternalAsync rejects any URI
 * other than URI, checks the declarer of PERMISSION_NAME against the signature whitelist, and then
 * builds the cursor. OnCreate subscribes to account events, so an update to the primary account
 * notifies observers of URI. Insert, Update, Delete and GetType are not supported.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Database;
using Android.Net;
using BelriVo.Core;
using BelriVo.Core.Data.Models;
using BelriVo.Core.Dependency;
using BelriVo.Core.Droid;
using BelriVo.Core.Droid.Content;
using BelriVo.Core.Logging;
using DRARINIX.Common.Account;
using BelriVo.Core.Common.Utility;
using Unity;

namespace DRARINIX.Common.Droid.Provider
{

    /// <summary>
    /// メール情報のContentProvider.
    /// </summary>
    public class MailInfoProvider : ContentProvider
    {
        /// <summary>
        /// ログ用のタグ.
        /// </summary>
        const string LOG_TAG = nameof(MailInfoProvider);

        /// <summary>
        /// Publisherの署名ハッシュ値.
        /// </summary>
        internal static readonly string[] MY_SIGNATURE_HASH_ARRAY =
        {
            // debug.keystore
            "3C0DAE9E054106D2BB4BCC4C97E2E0CC1D3647D6",
            // release.keystore
            "35000E16EF7BC1269A28DBC1AEE640A5E4F45311",
        };

        /// <summary>
        /// Permision用の名称.
        /// </summary>
        public const string PERMISSION_NAME = "com.drarinix.android.auemail.permission.READ_MAILINFO";

        /// <summary>
        /// 利用可能な受信API.
        /// </summary>
        string[] COLUMNS =
        {
            FIELD_MAIL_ADDRESS,
            FIELD_ADDRESS_RESULT,
        };

        /// <summary>
        /// Provider用のAuthority.
        /// </summary>
        public virtual string AUTHRITY => "com.drarinix.android.auemail.provider.mailinfo";

        /// <summary>
        /// メールアドレスのフィールド.
        /// </summary>
        public const string FIELD_MAIL_ADDRESS = "MailAddress";

        /// <summary>
        /// アドレスの取得結果のフィールド.
        /// </summary>
        public const string FIELD_ADDRESS_RESULT = "AddressResult";

        /// <summary>
        /// アドレスの取得結果が取得出来る場合.
        /// </summary>
        public const int ADDRESS_RESULT_SUCCESS = 0;

        /// <summary>
        /// アドレスの取得結果がProv実施中の場合.
        /// </summary>
        public const int ADDRESS_RESULT_PROVISIONING = 1;

        /// <summary>
        /// アドレスの取得結果がその他エラー中の場合.
        /// </summary>
        public const int ADDRESS_RESULT_FAIL = -1;

        /// <summary>
        /// Providerに渡すUri。
        /// </summary>
        public Android.Net.Uri URI => new Android.Net.Uri.Builder()
            .Scheme("content")
            .Authority(AUTHRITY)
            .Build();

        /// <summary>
        /// QueryInternalAsync assigns MY_SIGNATURE_HASH_ARRAY to this field before each permission
        /// check and then passes it as the whitelist.
        /// </summary>
        internal string[] _hashWhiteList = new string[0];

        /// <summary>
        /// Protected so that subclasses such as the Google Play provider log through the same
        /// logger.
        /// </summary>
        protected ILogger Logger = new Logger_Android();

        private IAccountMessagingCenter _accountMessagingCenter { get; } = new AccountMessagingCenter();

        public override bool OnCreate()
        {
            Logger.DebugR(LOG_TAG, "OnCreate()");
            // Registered once per provider instance; HandleAccountEvent then turns primary-account
            // updates into change notifications on URI.
            _accountMessagingCenter.Subscribe(HandleAccountEvent);

            return true;
        }

        /// <summary>
        /// 問い合わせ.
        /// @remarks
        /// MIMAPの主アカウントのメールアドレスを返却する、ProviderのAPI。
        /// 渡される値は固定。
        /// </summary>
        /// <param name="uri">Provider対応しているUri</param>
        /// <param name="projection">getColumnNameで指定された文字列</param>
        /// <param name="selection">無し</param>
        /// <param name="selectionArgs">無し</param>
        /// <param name="sortOrder">無し</param>
        /// <returns>Cursor、検索できなかった場合はnull</returns>
        /// <exception cref="System.ArgumentException">引数の指定に問題がある場合</exception>
        public override Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            Logger.Debug(LOG_TAG, "Query() Start");

            // The cast assumes the application object derives from AbstractDrarinixApplication;
            // any other application type throws InvalidCastException here.
            var app = (AbstractDrarinixApplication)Context.ApplicationContext;
            // Starts unsignaled, so the query cannot go further until the application invokes the
            // registered callback.
            var appInitWaitEvent = new System.Threading.ManualResetEvent(false);
            Action callback = () =>
            {
                appInitWaitEvent.Set();
            };
            app.RegisterCallback(callback);
            // 同期化
            Logger.Debug(LOG_TAG, "Query() Wait start");
            // WaitOne has no timeout, so the calling binder thread blocks until the callback has
            // run.
            appInitWaitEvent.WaitOne();
            Logger.Debug(LOG_TAG, "Query() Wait end");
            // 検索
            var result = QueryInternal(new BelriVo.Core.AccountManager(), new BelriVo.Core.Droid.Content.PackageManagerWrapper(Context.PackageManager), uri);

            Logger.Debug(LOG_TAG, "Query() End");

            return result;
        }

        /// <summary>
        /// 問い合わせ.
        /// @remarks
        /// MIMAPの主アカウントのメールアドレスを返却する、ProviderのAPI。
        /// 渡される値は固定。
        /// </summary>
        /// <param name="accountManager">アカウントマネージャ</param>
        /// <param name="packageManager">パッケージマネージャー</param>
        /// <param name="uri">Provider対応しているUri</param>
        /// <returns>Cursor、検索できなかった場合はnull</returns>
        /// <exception cref="System.ArgumentException">引数の指定に問題がある場合</exception>
        /// <exception cref="Java.Lang.SecurityException">署名が一致しない場合</exception>
        internal Android.Database.ICursor QueryInternal(AccountManager accountManager, IPackageManagerWrapper packageManager, Android.Net.Uri uri)
        {
            try
            {
                // Task.Run moves the async work onto the thread pool, and the caller waits for its
                // cursor through TaskUtil.GetResult.
                var wapperTask = System.Threading.Tasks.Task.Run(() => QueryInternalAsync(accountManager, packageManager, uri));
                return BelriVo.Core.Common.Utility.TaskUtil.GetResult(() => wapperTask);
            }
            catch (Exception e)
            {
                var aggregateException = e as AggregateException;
                if (aggregateException != null)
                {
                    // Takes InnerException, or the first of InnerExceptions if that is null, so
                    // the real cause (for example the SecurityException from the whitelist check)
                    // reaches the caller.
                    var innerException = aggregateException.InnerException ?? aggregateException.InnerExceptions?.FirstOrDefault();
                    if (innerException != null)
                    {
                        // ExceptionDispatchInfo rethrows the inner exception with its original
                        // stack trace instead of the AggregateException wrapper.
                        System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(innerException).Throw();
                    }
                }

                // Rethrows every other exception unchanged, as does an AggregateException that has
                // no inner exception.
                throw;
            }
        }

        /// <summary>
        /// 問い合わせ.
        /// @remarks
        /// MIMAPの主アカウントのメールアドレスを返却する、ProviderのAPI。
        /// 渡される値は固定。
        /// </summary>
        /// <param name="accountManager">アカウントマネージャ</param>
        /// <param name="packageManager">パッケージマネージャー</param>
        /// <param name="uri">Provider対応しているUri</param>
        /// <returns>Cursor、検索できなかった場合はnull</returns>
        /// <exception cref="System.ArgumentException">引数の指定に問題がある場合</exception>
        /// <exception cref="Java.Lang.SecurityException">署名が一致しない場合</exception>
        internal async System.Threading.Tasks.Task<Android.Database.ICursor> QueryInternalAsync(AccountManager accountManager, IPackageManagerWrapper packageManager, Android.Net.Uri uri)
        {
            Logger.Debug(LOG_TAG, "QueryInternal() Start");
            if (!URI.Equals(uri))
            {
                Logger.Debug(LOG_TAG, "QueryInternal() Invalid URI.");
                return null;
            }

            _hashWhiteList = MY_SIGNATURE_HASH_ARRAY;
            if (!IsPermissionDefinedByMySelf(packageManager, _hashWhiteList))
            {
                // This is thrown rather than returned as a null cursor, so it propagates through
                // QueryInternal to the client.
                throw new Java.Lang.SecurityException("Unable to acquire because there is no use definition of Permission.");
            }


            // Outcomes: no primary account gives an empty address with 1 (provisioning); a
            // non-empty address gives that address with 0; an empty address in a recovered account
            // DB gives an empty address with 0; anything else gives an empty address with -1.
            int addressResult = ADDRESS_RESULT_FAIL;
            string mailAddress;
            var mimapAccount = await DrarinixAccountManager.GetPrimaryAccountAsync(accountManager);
            if (mimapAccount != null)
            {
                Logger.Debug(LOG_TAG, "QueryInternal() Get mail address.");
                // The recoverer comes from the container. The null check below lets the query
                // continue to the fail result when none is resolved.
                var accountRecoverer = DependencyManager.Instance.Container.Resolve<IAccountRecoverer>();
                if (!String.IsNullOrEmpty(mimapAccount.MailAddress))
                {
                    Logger.Debug(LOG_TAG, "QueryInternal() MailAddress is not null or empty.");
                    mailAddress = mimapAccount.MailAddress;
                    addressResult = ADDRESS_RESULT_SUCCESS;
                }
                else if (accountRecoverer != null && accountRecoverer.IsRecovered())
                {
                    Logger.Debug(LOG_TAG, "QueryInternal() Account DB is recovered.");
                    mailAddress = "";
                    addressResult = ADDRESS_RESULT_SUCCESS;
                }
                else
                {
                    Logger.Debug(LOG_TAG, "QueryInternal() Other cases.");
                    mailAddress = "";
                }
            }
            else
            {
                mailAddress = "";
                addressResult = ADDRESS_RESULT_PROVISIONING;
            }

            // Values are added in COLUMNS order, so the address must come before the result code.
            MatrixCursor response = new MatrixCursor(COLUMNS);
            response.NewRow()
                .Add(mailAddress)
                .Add(addressResult);

            Logger.Debug(LOG_TAG, $"QueryInternal() End mailAddress={mailAddress}, addressResult={addressResult}");

            return response;
        }

        /// <summary>
        /// Deletes nothing and always reports 0 affected rows.
        /// </summary>
        public override int Delete(Android.Net.Uri uri, string selection, string[] selectionArgs)
        {
            // サポートしない
            return 0;
        }

        /// <summary>
        /// Updates nothing and always reports 0 affected rows.
        /// </summary>
        public override int Update(Android.Net.Uri uri, ContentValues values, string selection, string[] selectionArgs)
        {
            // サポートしない
            return 0;
        }

        /// <summary>
        /// Inserts nothing and returns null in place of a new row URI.
        /// </summary>
        public override Android.Net.Uri Insert(Android.Net.Uri uri, ContentValues values)
        {
            // サポートしない
            return null;
        }

        /// <summary>
        /// No MIME type is reported for any URI.
        /// </summary>
        public override string GetType(Android.Net.Uri uri)
        {
            // サポートしない
            return null;
        }

        /// <summary>
        /// 自分自身(同一SingnaureのApk)に定義されたパーミッションかどうか判定する.
        /// </summary>
        /// <param name="packageManager">パッケージマネージャー</param>
        /// <param name="signatureHashArray">署名ハッシュ値のリスト</param>
        /// <returns></returns>
        internal virtual bool IsPermissionDefinedByMySelf(BelriVo.Core.Droid.Content.IPackageManagerWrapper packageManager, string[] signatureHashArray)
        {
            Logger.Debug(LOG_TAG, "IsPermissionDefinedByMySelf() Start");

            // A null or empty whitelist skips every check and grants access.
            if (signatureHashArray == null || !signatureHashArray.Any())
            {
                Logger.Debug(LOG_TAG, "IsPermissionDefinedByMySelf() No whitelist signature to check.");
                return true;
            }

            try
            {
                // Looks up the package that declares PERMISSION_NAME. If no installed package
                // declares it, NameNotFoundException leads to false below.
                PermissionInfo permissionInfo = packageManager.GetPermissionInfo(PERMISSION_NAME, PackageInfoFlags.MetaData);
                if (!IsValidProtectionLevel(permissionInfo))
                {
                    Logger.Debug(LOG_TAG, "IsPermissionDefinedByMySelf() Invalid ProtectionLevel.");
                    return false;
                }

                PackageInfo packageInfo = packageManager.GetPackageInfo(permissionInfo.PackageName, PackageInfoFlags.Signatures);
                // Exactly one signer is required; a declaring package with zero or several
                // signatures is rejected.
                if (packageInfo.Signatures.Count != 1)
                {
                    Logger.Debug(LOG_TAG, "IsPermissionDefinedByMySelf() Not support multiple signatures.");
                    return false;
                }
                var signature = packageInfo.Signatures[0];
                string hash = ConvertHashFrom(signature);

                Logger.Debug(LOG_TAG, "IsPermissionDefinedByMySelf() End");
                // This is an exact, case-sensitive match against the uppercase hex produced by
                // ConvertHashFrom. A null hash matches no entry.
                return signatureHashArray.Any(s => s.Equals(hash));
            }
            catch (PackageManager.NameNotFoundException e)
            {
                Logger.Error(LOG_TAG, "IsPermissionDefinedByMySelf() NameNotFoundException", e);
                return false;
            }
        }

        /// <summary>
        /// 保護レベル判定.
        /// </summary>
        /// <returns><c>true</c>, if protection level valid, <c>false</c> otherwise.</returns>
        /// <param name="permissionInfo">Permission info.</param>
        internal bool IsValidProtectionLevel(PermissionInfo permissionInfo)
        {
            // These are bitwise tests on the Android protection constants (Signature 2,
            // SignatureOrSystem 3, FlagPrivileged 0x10). For example, level 2 gives 2&2=2 and
            // passes, while dangerous level 1 gives 0, 0 and 1≠3 and fails.
            Protection protectionFlagSignature = permissionInfo.ProtectionLevel & Protection.Signature;
            Protection protectionFlagNotRoot = permissionInfo.ProtectionLevel & Protection.FlagPrivileged;
            Protection protectionFlagLevelMask = permissionInfo.ProtectionLevel & Protection.SignatureOrSystem;

            Logger.Debug(
                LOG_TAG,
                "IsValidProtectionLevel() " +
                "ProtectionLevel = (" +
                permissionInfo.ProtectionLevel.ToString() + ")"
                );

            // SIGNATURE,SIGNATURE_OR_SYSTEM,特権フラグのいずれかであること。
            if (protectionFlagSignature == Protection.Signature
                || protectionFlagNotRoot == Protection.FlagPrivileged
                || protectionFlagLevelMask == Protection.SignatureOrSystem
                )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// デバッグビルドで署名検証用のハッシュ配列を空にする
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        internal void SetupSignatureHash()
        {
            _hashWhiteList = new string[0];
        }

        /// <summary>
        /// 署名データを比較用文字列(ハッシュ値)に変換する.
        /// </summary>
        /// <returns>ハッシュ値を比較用に整形した文字列</returns>
        /// <param name="signature">署名データ</param>
        internal static string ConvertHashFrom(Signature signature)
        {
            byte[] hashBinary;
            try
            {
                // Java's "SHA" digest is SHA-1, which gives 20 bytes and therefore 40 hex
                // characters, the same length as the whitelist entries.
                hashBinary = Java.Security.MessageDigest.GetInstance("SHA").Digest(signature.ToByteArray());
            }
            catch (Java.Security.NoSuchAlgorithmException ex)
            {
                // This uses a new logger because the method is static and cannot reach the
                // instance Logger. Returning null makes the whitelist comparison fail.
                new Logger_Android().Debug(LOG_TAG, "NoSuchAlgorithmException", ex);
                // SHAが存在しないことは無い
                return null;
            }

            // BitConverter writes uppercase byte pairs joined by dashes. For example, bytes AB and
            // 01 become "AB-01", which this line turns into "AB01".
            return BitConverter.ToString(hashBinary).Replace("-", String.Empty);
        }

        private void HandleAccountEvent(AccountEventValues e)
        {
            // Only UpdateAccount is handled; every other event type is ignored.
            var type = e.Type;
            switch (type)
            {
                case AccountEventType.UpdateAccount:
                    // The primary account is read asynchronously on the thread pool, so the event
                    // handler returns without waiting.
                    System.Threading.Tasks.Task.Run(async () =>
                    {
                        var account = await DrarinixAccountManager.GetPrimaryAccountAsync(new BelriVo.Core.AccountManager());
                        // Observers are notified only when the updated account is the primary one,
                        // because the provider publishes data only for that account.
                        if(e.Account.AccountId == account.AccountId)
                        {
                            Context.ContentResolver.NotifyChange(URI, null);
                        }
                    });
                    break;
                default:
                    break;
            }
        }
    }
}
