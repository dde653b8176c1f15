namespace DRARINIX.Common.Droid.Resources {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラス。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class DrarinixDroidResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal DrarinixDroidResources() {
        }
        
        /// <summary>
        ///   このクラスによって使用されるキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DRARINIX.Common.Droid.Resources.DrarinixDroidResources", typeof(DrarinixDroidResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースの
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string OldAppExistsAlertDialogMessage {
            get {
                return ResourceManager.GetString("OldAppExistsAlertDialogMessage", resourceCulture);
            }
        }
        
        public static string NotProvisionedErrorMessage {
            get {
                return ResourceManager.GetString("NotProvisionedErrorMessage", resourceCulture);
            }
        }
        
        public static string ReleaseNoteTitle1 {
            get {
                return ResourceManager.GetString("ReleaseNoteTitle1", resourceCulture);
            }
        }
        
        public static string ReleaseNoteTitle2 {
            get {
                return ResourceManager.GetString("ReleaseNoteTitle2", resourceCulture);
            }
        }
        
        public static string ReleaseNoteTitle3 {
            get {
                return ResourceManager.GetString("ReleaseNoteTitle3", resourceCulture);
            }
        }
    }
}
