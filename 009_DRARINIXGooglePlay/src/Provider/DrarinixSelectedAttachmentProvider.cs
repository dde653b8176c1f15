using Android.App;
using Android.Content;
using BelriVo.Core.Droid.Provider;
using BelriVo.Core.UI.Models.Attachments;
using BelriVo.Core.UI.ViewModels;

namespace DRARINIX.GooglePlay.Provider
{
    /// <summary>
    /// <see cref="CoreSelectedAttachmentProvider"/>を継承しオーバーライドしたクラス
    /// </summary>
    public class DrarinixSelectedAttachmentProvider : CoreSelectedAttachmentProvider
    {
        /// <summary>
        /// 完全修飾URI
        /// </summary>
        protected override string AUTHORITY => DRARINIXFileProvider.AUTHORITIES;
    }
}
