using Android.App;
using Android.Content;
using Android.OS;
using DRARINIX.Common.Droid.Security;
using System.Linq;

namespace DRARINIX.Common.Droid.Provider
{
    /// <summary>
    /// GooglePlay用メール情報のContentProvider.
    /// </summary>
    public class GooglePlayMailInfoProvider : MailInfoProvider
    {
        const string LOG_TAG = nameof(GooglePlayMailInfoProvider);

        /// <summary>
        /// Provider用のAuthority.
        /// </summary>
        public override string AUTHRITY => "com.drarinix.android.aumail.provider.mailinfo";

        /// <summary>
        /// 自分自身(同一SingnaureのApk)に定義されたパーミッションかどうか判定する.
        /// </summary>
        /// <param name="packageManager">パッケージマネージャー</param>
        /// <param name="signatureHashArray">署名ハッシュ値のリスト</param>
        /// <returns></returns>
        internal override bool IsPermissionDefinedByMySelf(BelriVo.Core.Droid.Content.IPackageManagerWrapper packageManager, string[] signatureHashArray)
        {
            // Checks the calling package's signature instead of the permission definer, so the
            // hash list it receives is not used here.
            Logger.Debug(LOG_TAG, "Query() Signature check Start");

            // CallingUid is valid only while handling a binder call; it is read synchronously
            // inside the query path.
            var packageName = Context.PackageManager.GetPackagesForUid(Binder.CallingUid)?.FirstOrDefault();
            var isPublisherSignatureValid = SignatureChecker.IsValidSignature(Context, packageName);

            Logger.Debug(LOG_TAG, string.Format("Query() Signature check result = {0}", isPublisherSignatureValid));

            return isPublisherSignatureValid;
        }

        /// <summary>
        /// SignatureCheckerのプロパティ
        /// </summary>
        internal ISignatureChecker SignatureChecker { private get; set; } = new SignatureCheckerImp();
    }
}
