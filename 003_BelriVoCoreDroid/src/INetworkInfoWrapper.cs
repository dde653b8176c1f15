using Android.Net;

namespace BelriVo.Core.Droid
{
	/// <summary>
	/// ネットワーク情報を持つAndroid.Net.NetworkInfo のラッパーインターフェイス
	/// </summary>
	public interface INetworkInfoWrapper
	{
		/// <summary>
		/// Android.Net.NetworkInfo.Type プロパティのラッパー
		/// </summary>
		ConnectivityType Type { get; }

		/// <summary>
		/// Android.Net.NetworkInfo.IsConnected プロパティのラッパー
		/// </summary>
		bool IsConnected { get; }

		/// <summary>
		/// Android.Net.NetworkInfo.Type.String プロパティのラッパー
		/// </summary>
		string TypeName { get; }
	}
}
