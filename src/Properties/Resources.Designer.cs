namespace PrintJustification.Properties {
    
    
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラス。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PrintJustification.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   すべてについて、現在のスレッドの CurrentUICulture プロパティをオーバーライドします
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   キャンセルが中止した理由を検索するローカライズされた文字列。
        /// </summary>
        internal static string ResultCancel {
            get {
                return ResourceManager.GetString("ResultCancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アプリケーション起動方法が不正のエラー理由を検索するローカライズされた文字列。
        /// </summary>
        internal static string ResultErrorIniApplicationStartUp {
            get {
                return ResourceManager.GetString("ResultErrorIniApplicationStartUp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   メッセージボックスのタイトルが不正のエラー理由を検索するローカライズされた文字列。
        /// </summary>
        internal static string ResultErrorIniMessageCaption {
            get {
                return ResourceManager.GetString("ResultErrorIniMessageCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   メッセージボックスの表示文字列が不正のエラー理由を検索するローカライズされた文字列。
        /// </summary>
        internal static string ResultErrorIniMessageText {
            get {
                return ResourceManager.GetString("ResultErrorIniMessageText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   イメージ画像のファイルパスが不正のエラー理由を検索するローカライズされた文字列。
        /// </summary>
        internal static string ResultErrorIniPrintImageFilePath {
            get {
                return ResourceManager.GetString("ResultErrorIniPrintImageFilePath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   イメージ画像の高さが不正のエラー理由を検索するローカライズされた文字列。
        /// </summary>
        internal static string ResultErrorIniPrintImageHeight {
            get {
                return ResourceManager.GetString("ResultErrorIniPrintImageHeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   イメージ画像の幅が不正のエラー理由を検索するローカライズされた文字列。
        /// </summary>
        internal static string ResultErrorIniPrintImageWidth {
            get {
                return ResourceManager.GetString("ResultErrorIniPrintImageWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   余白上が不正のエラー理由を検索するローカライズされた文字列。
        /// </summary>
        internal static string ResultErrorIniSettingMarginLeft {
            get {
                return ResourceManager.GetString("ResultErrorIniSettingMarginLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   余白上が不正のエラー理由を検索するローカライズされた文字列。
        /// </summary>
        internal static string ResultErrorIniSettingMarginTop {
            get {
                return ResourceManager.GetString("ResultErrorIniSettingMarginTop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   用紙指定名が不正のエラー理由を検索するローカライズされた文字列。
        /// </summary>
        internal static string ResultErrorIniSettingPaperName {
            get {
                return ResourceManager.GetString("ResultErrorIniSettingPaperName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   給紙トレイ指定名が不正のエラー理由を検索するローカライズされた文字列。
        /// </summary>
        internal static string ResultErrorIniSettingSourceName {
            get {
                return ResourceManager.GetString("ResultErrorIniSettingSourceName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   印字情報ファイル取得失敗のエラー理由を検索するローカライズされた文字列。
        /// </summary>
        internal static string ResultErrorIniTextInfoFilePath {
            get {
                return ResourceManager.GetString("ResultErrorIniTextInfoFilePath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   印字情報ファイルの取得失敗のエラー理由を検索するローカライズされた文字列。
        /// </summary>
        internal static string ResultErrorTextInfoFileFormat {
            get {
                return ResourceManager.GetString("ResultErrorTextInfoFileFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   正常終了を検索するローカライズされた文字列。
        /// </summary>
        internal static string ResultSuccess {
            get {
                return ResourceManager.GetString("ResultSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   型 System.Drawing.Bitmap のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap zoonin {
            get {
                object obj = ResourceManager.GetObject("zoonin", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   型 System.Drawing.Bitmap のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap zoonout {
            get {
                object obj = ResourceManager.GetObject("zoonout", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
