using BelriVo.Core.Common.DataStore;
using System.Collections.Generic;

namespace BelriVo.Core.Common.UpdateNotification.ResponseModels
{
    /// <summary>
    /// Raw JSON response of the address-based update notice request.
    /// </summary>
    public interface IResponseJsonInformationObject : IResponseJsonObject
    {
        /// <summary>
        /// レスポンスのステータスを取得
        /// </summary>
        int Status { get; }

        /// <summary>
        /// メールアドレスごとの結果オブジェクトのリストを取得
        /// </summary>
        List<ResponseJsonInfoAddressObject> InfoAddresses { get; }

        /// <summary>
        /// ProfileIconの情報を持つリストを取得
        /// </summary>
        List<ResponseJsonProfileIconObject> ProfileIcons { get; }

        /// <summary>
        /// アドレスのリストを取得
        /// </summary>
        IList<string> GetInfoAddresses();

        /// <summary>
        /// 処理の実施可否フラグを持ったリストを取得
        /// </summary>
        List<IDefinedProfileIcon> GetDefinedProfileIcons();

        /// <summary>
        /// クライアント通信のポーリング間隔とベース時刻を取得する
        /// </summary>
        /// <returns>ポーリング間隔とベース時刻</returns>
        int PollingPeriod { get; }

        /// <summary>
        /// ResponseのResponseVersionを取得
        /// </summary>
        /// <returns>ResponseのResponseVersion</returns>
        int ResponseVersion { get; }
    }
}
