/*
 * Defines three exception types for backup and restore failures: full storage, ZIP content over
 * the size limit, and failed account restore. Each only passes its message text to Exception and
 * carries no extra data.
 */
using System;

namespace DRARINIX.Backup
{
    /// <summary>
    /// ストレージに空きがなく、処理が正常動作できない際の例外
    /// </summary>
    public class StorageFullException : Exception
    {
        public StorageFullException(string errorText) : base(errorText)
        {
        }
    }

    /// <summary>
    /// 一つのZipファイルにまとめるには指定サイズより大きい時に表示する例外
    /// </summary>
    public class ZipSizeOverException : Exception
    {
        public ZipSizeOverException(string errorText) : base(errorText)
        {
        }
    }

    /// <summary>
    /// アカウント復旧失敗時に表示する例外
    /// </summary>
    public class AccountBackupRestoreException : Exception
    {
        public AccountBackupRestoreException(string errorText) : base(errorText)
        {
        }
    }
}
