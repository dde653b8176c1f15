namespace DRARINIX.InAppBackup
{
    /// <summary>
    /// Carries one backup or restore result from the worker to its screens.
    /// </summary>
    public class BackupRestoreArg
    {
        /// <summary>処理結果(InAppRestoreService.RESULT_）</summary>
        public int Result;

        /// <summary>ダイアログタイプ</summary>
        /// <remarks>DIALOG_TYPE_NONE: ダイアログのタイプ指定無し</remarks>
        /// <remarks>DIALOG_TYPE_CONFIRM_BACKUP: バックアップ確認ダイアログタイプ</remarks>
        /// <remarks>DIALOG_TYPE_CONFIRM_RESTORE: リストア確認ダイアログタイプ</remarks>
        /// <remarks>DIALOG_TYPE_PROGRESS: 進捗ダイアログタイプ</remarks>
        /// <remarks>DIALOG_TYPE_NOTICE: 通知ダイアログタイプ</remarks>
        /// <remarks>DIALOG_TYPE_ERROR: エラー通知ダイアログタイプ</remarks>
        public int DialogType;

        /// <summary>バックアップ・リストアファイルの名前</summary>
        public string FileName;

        /// <summary>アタッチファイルが含まれていた場合に使われる、
        /// バックアップ・リストアファイルの名前
        /// </summary>
        public string FileName2;

        /// <summary>文言：SDcard不足エラー時に使用</summary>
        public string Wording;

        /// <summary>経過時間</summary>
        public double ElapsedTime;

    }
}
