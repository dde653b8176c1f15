using Android.Content;

namespace DRARINIX.Common.Droid.Security
{
    internal interface ISignatureChecker
    {
        bool IsValidSignature(Context context, Intent intent);

        bool IsValidSignature(Context context, string packageName);
    }
}
