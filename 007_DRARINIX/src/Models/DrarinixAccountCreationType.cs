using BelriVo.Core.UI.Models;
using BelriVo.Core;

namespace DRARINIX.Models
{
    /// <summary>
    /// KDDI版独自定義アカウントタイプ
    /// </summary>
    public class DrarinixAccountCreationType : AccountCreationType
    {
        /// <summary>
        /// au IMAP 自動設定(本番環境)
        /// </summary>
        public const string DrarinixAutoProduction = "DrarinixAutoProduction";
        /// <summary>
        /// au IMAP 自動設定(開発環境)
        /// </summary>
        public const string DrarinixAutoDevelopment = "DrarinixAutoDevelopment";
        /// <summary>
        /// メールIMAP 再設定(本番環境)
        /// </summary>
        public const string MimapProduction = "MimapProduction";
        /// <summary>
        /// メールIMAP 再設定(開発環境)
        /// </summary>
        public const string Mimap = "Mimap";
    }
}
