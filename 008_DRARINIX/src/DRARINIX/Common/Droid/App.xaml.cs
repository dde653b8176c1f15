using Prism.Unity;
using Unity;

namespace DRARINIX.Common.Droid
{
    public partial class App : DRARINIX.App
    {
        public App(Prism.Unity.IPlatformInitializer initializer = null) : base(initializer) { }

        /// <summary>
        /// メインスレッド生成＆初期画面の表示
        /// </summary>
        protected override void OnInitialized()
        {
            base.OnInitialized();
            // Loads App.xaml, which sets DrarinixThemeLight as the application resources.
            InitializeComponent();
        }

        /// <summary>
        /// プラットフォーム毎に依存する型を登録
        /// </summary>
        /// <param name="container">Container.</param>
        protected override void RegisterVendorSpecificTypes(IUnityContainer container)
        {
            // Keep the base call so the shared registrations still happen, then add only the
            // Android error page.
            base.RegisterVendorSpecificTypes(container);

            // 自社アプリ存在エラー<添付データ取得API>
            Container.RegisterTypeForNavigation<DRARINIX.Common.Droid.Views.OldAppExistsErrorPage>();
        }
    }
}
