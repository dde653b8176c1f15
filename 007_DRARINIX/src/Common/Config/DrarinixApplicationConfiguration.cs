/*
 * Enables the file scheme and resized attachments for this app. Banner ads stay off, because a
 * getter-only auto property with no initializer yields false. It also adds a release-note flag of
 * its own that defaults to true.
 */
using BelriVo.Core.Common.Config;

namespace DRARINIX.Common.Config
{
    public class DrarinixApplicationConfiguration : ApplicationConfiguration
    {
        /// <summary>
        /// ハーフバックアップ用ファイルスキーム(kddibackup)が使用可能かどうか
        /// </summary>
        public override bool IsEnableFileScheme => true;

        /// <summary>
        /// リサイズされた添付ファイル
        /// </summary>
        public override bool TryResizedAttachement => true;

        /// <summary>
        /// バナー広告を使用するかどうか
        /// </summary>
        public override bool IsEnableBannarAd { get; }

        /// <summary>
        /// リリースノート表示を使用するかどうか
        /// </summary>
        public bool IsEnableShowReleaseNote { get; } = true;
    }
}
