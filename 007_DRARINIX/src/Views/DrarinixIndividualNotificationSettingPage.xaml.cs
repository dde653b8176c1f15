/*
 * Code-behind for a XAML-compiled page that builds its UI on construction and, when Prism destroys
 * the page, disposes its binding context if that object implements IDisposable.
 */
using Xamarin.Forms.Xaml;

namespace DRARINIX.Views
{
    using System;

    using DRARINIX.ViewModels;
    using Prism.Navigation;

    /// <summary>
    /// 個別接続先一覧画面のCodeBehindです。
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DrarinixIndividualNotificationSettingPage : IDestructible
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public DrarinixIndividualNotificationSettingPage()
        {
            // Controls declared in the compiled XAML exist only after this call.
            InitializeComponent();
        }

        /// <summary>
        /// リソースを解放します。
        /// </summary>
        public void Destroy()
        {
            (BindingContext as IDisposable)?.Dispose();
        }
    }
}
