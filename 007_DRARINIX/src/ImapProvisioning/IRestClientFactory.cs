using RestSharp;

namespace DRARINIX.ImapProvisioning
{
    /// <summary>
    /// <see cref="IRestClient"/> のインスタンスを生成するクラスが継承すべきインターフェースです。
    /// </summary>
    public interface IRestClientFactory
    {
        /// <summary>
        /// 新しい <see cref="IRestClient"/> のインスタンスを生成します。
        /// </summary>
        /// <returns>生成された <see cref="IRestClient"/> のインスタンス。</returns>
        IRestClient CreateRestClient();
    }
}
