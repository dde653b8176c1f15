/*
 * String constants for analytics event names and log messages. Public members are visible outside
 * the assembly; the internal encryption-key and account-store messages are visible only inside it.
 */
using System;

namespace BelriVo.Core.Common {
	public static class MobileCenterEventConstants
	{
		/// <summary>
		/// These four values are event names.
		/// </summary>
		public const String XamarinAuthEvent = "Xamarin.Auth";
		public const String RealmEvent = "Realm";
		public const String Info = "Info";
		public const String WorkManager = "WorkManager";

		/// <summary>
		/// Messages for loading, saving or checking the encryption key, the key store and the
		/// account file, usable only within this assembly.
		/// </summary>
		internal const String LoadEncryptionKeyFailed = "Can't get encryptionKey, it may be in directboot mode.";
		internal const String LoadKeyTimeoutInDirectBoot = "Load encryption key timeout.";
		internal const String EncryptionKeyIsBroken = "EncryptionKey is broken.";
		internal const String FailedToSaveEncryptionKey = "Failed to save encryption key.";
		internal const String LoadEncryptionKeyFormatError = "Catch FormatException";
		internal const String EncryptionKeyIsExist = "Failed to add key to account.Properties";
		internal const String KeyStoreIsBroken = "KeyStore is broken.";
		internal const String AccountStoreIsNotExist = "Account file is not exists.";
		internal const String AccountStoreIsEmpty = "Account file is empty.";

		/// <summary>
		/// Public messages for restoring the account database and for deleting the SQLite database.
		/// </summary>
		public const String RestoreAccountRealmDB = "Restore account db from encryption error.";
		public const String DeleteSQLiteDatabase = "Delete sqlite database.";

	}
}
