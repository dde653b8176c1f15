using Android.Net;

namespace BelriVo.Core.Droid
{
	/// <summary>
	/// Android.Net.ConnectivityManager のラッパーインターフェイス
	/// </summary>
	public interface IConnectivityManagerWrapper
	{
		/// <summary>
		/// Android.Net.ConnectivityManager.GetAllNetworksのラッパー
		/// </summary>
		INetworkWrapper[] GetAllNetworks();

		/// <summary>
		/// Android.Net.ConnectivityManager.ActiveNetworkInfoのラッパー
		/// </summary>
		INetworkInfoWrapper ActiveNetworkInfo { get; }

		/// <summary>
		/// Android.Net.ConnectivityManager.GetNetworkInfoのラッパー
		/// </summary>
		INetworkInfoWrapper GetNetworkInfo(INetworkWrapper networkWrapper);

		/// <summary>
		/// Android.Net.ConnectivityManager.RequestNetwork のラッパー
		/// </summary>
		void RequestNetwork(NetworkRequest request, ConnectivityManager.NetworkCallback callback);

		/// <summary>
		/// Android.Net.ConnectivityManager.BindProcessToNetwork のラッパー
		/// </summary>
		bool BindProcessToNetwork(Network network);

		/// <summary>
		/// Android.Net.ConnectivityManager.ReleaseNetworkRequest のラッパー
		/// </summary>
		void ReleaseNetwork(ConnectivityManager.NetworkCallback callback);

		/// <summary>
		/// Android.Net.ConnectivityManager.GetNetworkCapabilities のラッパー
		/// </summary>
		NetworkCapabilities GetNetworkCapabilities(Network network);
	}
}
