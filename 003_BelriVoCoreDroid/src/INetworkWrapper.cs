using Android.Net;

namespace BelriVo.Core.Droid
{
	/// <summary>
	/// Android.Net.Network のラッパーインターフェイス
	/// </summary>
	public interface INetworkWrapper
	{
		/// <summary>
		/// Android.Net.Network.NetworkInfo プロパティのラッパー
		/// </summary>
		INetworkInfoWrapper NetworkInfo { get; }

		/// <summary>
		/// Android.Net.Network オブジェクト（実体）の取得
		/// </summary>
		Network GetNetwork();
	}
}
