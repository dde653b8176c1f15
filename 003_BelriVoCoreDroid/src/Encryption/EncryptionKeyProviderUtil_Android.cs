/*
 * Keeps a retry flag for loading the encryption key in device-protected preferences, so it can be
 * read before the user unlocks, and detects the keystore failure that calls for account recovery.
 * This class only ever writes true.
 */
using System;
using Android.Content;
using Android.OS;
using BelriVo.Core.Common.Encryption;
using BelriVo.Core.Droid.DirectBoot;

namespace BelriVo.Core.Droid.Encryption
{
    public class EncryptionKeyProviderUtil_Android : IEncryptionKeyProviderUtil
    {
        private const string EncryptionKeySaved = nameof(EncryptionKeySaved);
        Context _context { get; }

        public EncryptionKeyProviderUtil_Android(Context context)
        {
            _context = context.ApplicationContext;
        }

        public bool NeedRetryLoadEncryptionKey()
        {
            // Below API 24 (N) there is no device-protected storage, so the flag reads as false
            // and setting it is skipped.
            if ((int)Build.VERSION.SdkInt >= (int)BuildVersionCodes.N)
            {
                var directBootPref = DirectBootSharedPreferences.GetSharedPreferences(_context);
                return directBootPref.GetBoolean(EncryptionKeySaved, false);
            }
            return false;
        }

        public void SetNeedRetryLoadEncryptionKey()
        {
            if ((int)Build.VERSION.SdkInt >= (int)BuildVersionCodes.N)
            {
                var directBootPref = DirectBootSharedPreferences.GetSharedPreferences(_context);
                var editor = directBootPref.Edit();
                editor.PutBoolean(EncryptionKeySaved, true);
                editor.Apply();
            }
        }

        public bool NeedRecoverAccount(Exception e)
        {
            // Both the exception type and its exact message must match; any other message text
            // yields false.
            return e is Java.Security.GeneralSecurityException && e.Message == "Uninitialized keystore";
        }
    }
}
