namespace DRARINIX.ImapProvisioning
{
    /// <summary>サーバ設定情報を表すクラスのインスタンスを生成するクラスが継承すべきインターフェースです。</summary>
    public interface IServerConfigurationFactory
    {
        /// <summary>サーバ設定情報を表すクラスのインスタンスを生成して取得します。</summary>
        /// <returns>
        /// サーバ設定情報を表すクラスのインスタンス。
        /// 指定された報を表すクラスのインスタンスを生成されなかった場合は <c>null</c> を返します。
        /// </returns>
        ServerConfiguration GetServerConfiguration();
    }
}
