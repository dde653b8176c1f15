/*
 * Data holder for one import outcome, tied to a source app by package and class name. It carries
 * the status, the success and total counts, the error code, the retry-dialog type, the failure
 * wording, the account named in that wording and the imported message ids. The setters are
 * internal, so only this assembly fills it in.
 */
using BelriVo.Core;
using System.Collections.Generic;

namespace DRARINIX.Backup
{
    public class VMessageImportResult
    {
        public string PackageName { get; internal set; }

        public string ClassName { get; internal set; }

        /// 結果値
        public ImportResultValue Result { get; internal set; }

        /// 入力成功の個数（正常終了時はtotal個数と一致）
        public int SuccessCount { get; internal set; }

        /// 入力対象総数
        public int TotalCount { get; internal set; }

        /// 入力エラーコード
        public ImportErrorCode ErrorCode { get; internal set; }

        /// 再試行可否ダイアログの種別
        public DialogType DialogType { get; internal set; }

        /// 失敗時の文言（共通メソッドから再利用するため）
        public string Wording { get; internal set; }

        /// 文言上で指定しているアカウント
        public IAccount Account { get; internal set; }

        /// 入力対象のmessageIdの一覧
        public IList<long> MessageIds { get; internal set; }

        public double ElapsedTime { get; internal set; }
    }
}
