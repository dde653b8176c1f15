using System;
using System.Threading.Tasks;

namespace BelriVo.Core.Common.OAuth2
{
    /// <summary>
    /// OAuth2 リクエスト用プロクシクラスのインタフェース
    /// </summary>
    public interface IOAuth2RequestProxy : IDisposable
    {
        /// <summary>
        /// リクエストを実行する
        /// </summary>
        Task<OAuth2ResponseCode> RequestAsync();

        /// <summary>
        /// レスポンスのコンテンツ部のテキストを取得する
        /// </summary>
        Task<string> GetResponseTextAsync();
    }
}
