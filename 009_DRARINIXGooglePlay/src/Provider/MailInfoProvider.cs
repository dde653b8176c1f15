using Android.App;
using Android.Content;
using BelriVo.Core.Droid.Provider;
using DRARINIX.Common.Droid.Provider;

namespace DRARINIX.GooglePlay.Provider
{
    /// <summary>
    /// 拒否メール設定情報提供
    /// AndroidManifest.xmlにproviderに登録される
    /// </summary>
    [ContentProvider(
        new[] { "com.drarinix.android.aumail.provider.mailinfo" },
        Exported = true
    )]
    public class MailInfoProvider : Common.Droid.Provider.GooglePlayMailInfoProvider
    {

    }
}
