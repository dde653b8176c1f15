/*
 * Decides whether another package may be trusted by hashing its single signing certificate with
 * SHA-256 and comparing the result with the app's own hash and a fixed list. Hashes are formatted
 * by BitConverter as uppercase byte pairs joined by dashes, which is the same form the list uses.
 * Any Java exception during lookup counts as invalid.
 */
using Android.Content;
using Android.Content.PM;
using Android.Security;
using System;
using System.Linq;
using Java.Security;
using Java.Lang;

namespace DRARINIX.Common.Droid.Security
{
    internal class SignatureCheckerImp : ISignatureChecker
    {
        private static readonly string[] HashWhiteList = {
            "6B-EC-9C-17-AF-51-B7-0E-00-8E-B6-F3-B0-08-29-99-4C-A4-9F-BF-35-6A-B8-36-0C-CB-CC-78-3F-58-48-37",
            "43-23-4A-B5-07-95-88-01-D2-F1-D7-D3-A8-D9-7C-C8-3C-E1-0E-7C-C1-4C-37-89-01-02-73-05-4B-17-60-5E",
            "DB-84-06-67-ED-F9-D3-B6-76-F9-1E-91-38-75-4D-45-94-12-1F-3D-CE-77-69-63-66-AF-85-5B-35-74-A6-AE",
            "D6-B9-27-4F-49-C7-99-77-80-2B-A6-55-34-A9-02-58-1C-1B-97-F6-54-23-93-55-B4-B4-CA-C0-A0-C4-3D-7B",
        };

        public bool IsValidSignature(Context context, Intent intent)
        {
            // The caller's package name is read from the "calling_package" extra.
            string callingPackage = intent.GetCharSequenceExtra("calling_package");
            return this.IsValidSignature(context, callingPackage);
        }

        public bool IsValidSignature(Context context, string packageName)
        {
            try
            {
                string hashCaller = GetHash(context, packageName);
                string hashSelf = GetHash(context, context.PackageName);
                if (hashCaller == hashSelf)
                    return true;

                // Matching is exact and case-sensitive on the dashed hex form.
                if (HashWhiteList.Any(s => s == hashCaller))
                    return true;

                return false;
            } catch (Java.Lang.Exception)
            {
                return false;
            }
        }
        
        private static string GetHash(Context context, string packageName)
        {
            PackageManager packageManager = context.PackageManager;
            global::Android.Content.PM.PackageInfo info = packageManager.GetPackageInfo(packageName, PackageInfoFlags.Signatures);

            // WARNING: This package can contain multiple signatures, meaning it might be signed by several parties. 
            if (info?.Signatures == null || info.Signatures.Count != 1)
                return null;

            // Only one certificate reaches this point, so index 0 is the whole signing set.
            global::Android.Content.PM.Signature signature = info.Signatures[0];
            byte[] data = signature.ToByteArray();
            byte[] hash = ComputeSha256(data);
            return Byte2Hex(hash);
        }

        private static byte[] ComputeSha256(byte[] data)
        {
            return MessageDigest.GetInstance("SHA-256").Digest(data);
        }

        private static string Byte2Hex(byte[] data)
        {
            // Example: bytes 0x0A, 0xFF become "0A-FF".
            if (data != null)
                return BitConverter.ToString(data);
            return null;
        }
    }
}
