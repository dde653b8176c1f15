using Android.OS;
using Android.Runtime;
using BelriVo.Core.Logging;
using BelriVo.Core.Protocol;
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Net;
using Debug = System.Diagnostics.Debug;

namespace BelriVo.Core.Droid
{
	public class NetworkInfo_Android : INetworkInfo
	{
		private const string TAG = "NetworkInfo_Android";
		private IConnectivityManagerWrapper _connectivityManagerWrapper;
		private static NetworkListener _networkListener;

		public NetworkInfo_Android()
		{
			var manager = (ConnectivityManager)Application.Context.GetSystemService(Android.Content.Context.ConnectivityService);
			_connectivityManagerWrapper = new ConnectivityManagerWrapper(manager);
		}

		/// <summary>
		/// [NOTE] Only valid when unit testing
		/// </summary>
		internal NetworkInfo_Android(IConnectivityManagerWrapper connectivityManagerWrapper)
		{
			_connectivityManagerWrapper = connectivityManagerWrapper;
		}

		/// <summary>
		/// [NOTE] Only valid when unit testing
		/// </summary>
		internal NetworkInfo_Android(IConnectivityManagerWrapper connectivityManagerWrapper, NetworkListener listener)
		{
			_connectivityManagerWrapper = connectivityManagerWrapper;
			_networkListener = listener;
		}

		[global::System.Security.SecuritySafeCritical]
		public bool IsOutOfRange(NetworkType networkType)
		{
			INetworkInfoWrapper info = null;

			bool isOutOfRange = false;

			// None and Active both test the active network. Any other type looks up a network of
			// that specific type.
			if (networkType == NetworkType.None || networkType == NetworkType.Other)
			{
				info =_connectivityManagerWrapper.ActiveNetworkInfo;
				isOutOfRange = !IsNetworkConnected(info);
			}
			else
			{
				info = GetNetworkInfo(_connectivityManagerWrapper, networkType);
				if (info == null)
				{
					Logging.Logging.Error(TAG, "IsOutOfRange: Active NetworkInfo is not found!", null);
					// If no network of the requested type exists, it is treated as out of range.
					return true;
				}
				isOutOfRange = !IsNetworkConnected(info);
			}

			// The result is recomputed from info, so the earlier isOutOfRange value is never used.
			return !IsNetworkConnected(info);
		}

		[global::System.Security.SecuritySafeCritical]
		public NetworkType GetActiveNetworkType()
		{
			var networkInfo = _connectivityManagerWrapper.ActiveNetworkInfo;

			if (networkInfo == null)
			{
				return NetworkType.None;
			}

			return ConvertNetworkType(networkInfo.Type);
		}

		[global::System.Security.SecuritySafeCritical]
		internal static INetworkInfoWrapper GetNetworkInfo(IConnectivityManagerWrapper connectivityManagerWrapper, NetworkType networkType)
		{
			INetworkInfoWrapper info = null;
			var activeConnectivityType = ConvertConnectivityType(networkType);
			// The info captured inside the predicate is left holding the matched network's info
			// only when a match is found. When nothing matches, the method returns null.
			var network = connectivityManagerWrapper.GetAllNetworks().FirstOrDefault(
				arg => {
					info = connectivityManagerWrapper.GetNetworkInfo(arg);
					// GetNetworkInfo can return null for a network, and such a network is
					// skipped.
					return info != null && info.Type == activeConnectivityType;
				}
				);

			if (network == null)
			{
				return null;
			}
			return info;
		}


		/// <summary>
		/// Completes at once on devices older than Lollipop or when mobile data is already active.
		/// Otherwise the task completes when a cellular network with internet becomes available. If
		/// no network ever appears, the task never completes.
		/// </summary>
		public Task PrepareMobileNetworkTask()
		{
			//[NOTE] Support only Android 5.0 or later.
			if ((int)Build.VERSION.SdkInt < (int)BuildVersionCodes.Lollipop)
			{
				return Task.FromResult(0);
			}

			var networkType = GetActiveNetworkType();

			if (networkType == NetworkType.Mobile)
			{
				return Task.FromResult(0);
			}

			var request = new NetworkRequest.Builder();
			
			//[NOTE] This adds the transport type that connect to the Internet. If nothing is set the transport type to cellular,
			//then calling RequestNetwork will fail. So setting here.
			request.AddCapability(Android.Net.NetCapability.Internet);
			request.AddTransportType(TransportType.Cellular);

			var completion = new TaskCompletionSource<bool>();
			// The listener is kept in a static field so that ReleaseNetwork can unbind the process
			// and unregister this callback later.
			_networkListener = new NetworkListener(completion);
			_connectivityManagerWrapper.RequestNetwork(request.Build(), _networkListener);


			return completion.Task;
		}

		/// <summary>
		/// Release network so that calling APIs maybe run on background thread.
		/// Due to Android 8.0 (API level 26), cannleot do network calling api on mainthread.
		/// </summary>
		public void ReleaseNetwork()
		{

			//[NOTE] Support only Android 5.0 or later.
			if ((int)Build.VERSION.SdkInt < (int)BuildVersionCodes.Lollipop)
			{
				return;
			}

			// Does nothing unless PrepareMobileNetworkTask has registered a listener. Calling it
			// twice is harmless.
			if (_networkListener == null)
			{
				return;
			}

			_connectivityManagerWrapper.ReleaseNetwork(_networkListener);
			_networkListener = null;
		}

		[global::System.Security.SecuritySafeCritical]
		internal static NetworkType ConvertNetworkType(ConnectivityType connectivityType)
		{
			switch (connectivityType)
			{
				case ConnectivityType.Mobile:
					return NetworkType.Mobile;
				case ConnectivityType.Wifi:
					return NetworkType.Wifi;
				default:
					System.Diagnostics.Debug.Assert(false, "Unexpected ConnectivityType!");
					// Any type other than Mobile or Wifi falls back to Active, which IsOutOfRange
					// treats as the active network.
					return NetworkType.Other;
			}
		}

		[global::System.Security.SecuritySafeCritical]
		internal static ConnectivityType ConvertConnectivityType(NetworkType networkType)
		{
			switch (networkType)
			{
				case NetworkType.Mobile:
					return ConnectivityType.Mobile;
				case NetworkType.Wifi:
					return ConnectivityType.Wifi;
				default:
					System.Diagnostics.Debug.Assert(false, "Unexpected NetworkType!");
					// Dummy is returned so that a lookup for an unexpected type matches no
					// network.
					return ConnectivityType.Dummy;
			}
		}

		/// <summary>
		/// http://developer.android.com/guide/topics/connectivity/connectivity-apis.html
		/// 
		/// >> Caution: You should always check getActiveNetworkInfo() for null before using it. The object can be null
		/// </summary>
		internal static bool IsNetworkConnected(INetworkInfoWrapper info)
		{
			if (info != null && info.IsConnected)
			{
				return true;
			}
			return false;
		}
	}

	public class ConnectivityManagerWrapper : IConnectivityManagerWrapper
	{
		private readonly ConnectivityManager _manager;

		public ConnectivityManagerWrapper(ConnectivityManager manager)
		{
			_manager = manager;
		}

		public INetworkInfoWrapper ActiveNetworkInfo
		{
			get
			{
				var info = _manager.ActiveNetworkInfo;
				return GetINetworkInfoWrapper(info);
			}
		}

		public INetworkWrapper[] GetAllNetworks()
		{
			var networkList = _manager.GetAllNetworks();
			return networkList.Select(arg => new NetworkWrapper(arg)).ToArray();
		}

		public INetworkInfoWrapper GetNetworkInfo(INetworkWrapper networkWrapper)
		{
			var network = ((NetworkWrapper)networkWrapper).GetNetwork();
			var info = _manager.GetNetworkInfo(network);
			return GetINetworkInfoWrapper(info);
		}

		private INetworkInfoWrapper GetINetworkInfoWrapper(NetworkInfo info)
		{
			if (info == null)
			{
				return null;
			}
			return new NetworkInfoWrapper(info);
		}

		/// <summary>
		/// Kicks off the process of finding a network with the specified specifier.
		/// Properties set on the NetworkRequest limit which Networks will satisfy the request.
		/// Results will be returned via the given callback object.
		/// </summary>
		public void RequestNetwork(
			NetworkRequest request,
			ConnectivityManager.NetworkCallback callback)
		{
			_manager.RequestNetwork(request, callback);
		}

		/// <summary>
		/// Binds the calling process to network.
		/// All Sockets created in the future will be bound to network.
		/// All host name resolutions will be limited to network as well.
		/// </summary>
		/// <returns>operation succeeded or not.</returns>
		public bool BindProcessToNetwork(Network network)
		{
			return _manager.BindProcessToNetwork(network);
		}

		/// <summary>
		/// Release BindProcessToNetwork to release the process of network calling.
		/// It's forcus to enable the work on background/UI thread from Main Thread.
		/// </summary>
		public void ReleaseNetwork(ConnectivityManager.NetworkCallback callback)
		{
			// The process is unbound before the callback is removed, so new sockets stop using the
			// forced network. Unregister errors, such as a callback that was never registered, are
			// ignored.
			_manager.BindProcessToNetwork(null);
			try
			{
				_manager.UnregisterNetworkCallback(callback);
			}
			catch (Exception ) { }
		}

		public NetworkCapabilities GetNetworkCapabilities(Network network)
		{
			return _manager.GetNetworkCapabilities(network);
		}
	}

	public class NetworkWrapper : INetworkWrapper
	{
		private readonly Network _network;

		public NetworkWrapper(Network network)
		{
			_network = network;
		}

		/// <summary>
		/// This wrapper carries only the Network handle. Its info must be read through
		/// ConnectivityManagerWrapper.GetNetworkInfo.
		/// </summary>
		public INetworkInfoWrapper NetworkInfo { get => throw new NotSupportedException(); }


		public Network GetNetwork()
		{
			return _network;
		}
	}

	public class NetworkInfoWrapper : INetworkInfoWrapper
	{
		private readonly NetworkInfo _networkInfo;

		public NetworkInfoWrapper(NetworkInfo networkInfo)
		{
			_networkInfo = networkInfo;
		}

		public bool IsConnected { get => _networkInfo.IsConnected; }

		public ConnectivityType Type { get => _networkInfo.Type; }

		public string TypeName { get => _networkInfo.TypeName; }
	}

	/// <summary>
	/// Callback for the cellular request. The parameterless constructor leaves the completion
	/// source null, so OnAvailable would throw if it were used with that constructor.
	/// </summary>
	public class NetworkListener : ConnectivityManager.NetworkCallback
	{
		private const string LOGTAG = "NetworkListener";
		private TaskCompletionSource<bool> _complete;
		private ConnectivityManagerWrapper _managerWrapper;

		internal NetworkListener()
		{
			var manager = (ConnectivityManager)Application.Context.GetSystemService(Context.ConnectivityService);
			_managerWrapper = new ConnectivityManagerWrapper(manager);
		}
		public NetworkListener(TaskCompletionSource<bool> complete)
		{
			_complete = complete;
			var manager = (ConnectivityManager)Application.Context.GetSystemService(Context.ConnectivityService);
			_managerWrapper = new ConnectivityManagerWrapper(manager);
		}

		public override void OnAvailable(Network network)
		{
			base.OnAvailable(network);

			//[NOTE] Calling this at first, we can use BindSocket from any Task easily on Any platform.
			//Android8 and later disable the run network calling on Main Thread (aka UI Thread).
			_managerWrapper.BindProcessToNetwork(network);
			// TrySetResult is used because OnAvailable can fire more than once, and a second
			// SetResult would throw.
			_complete.TrySetResult(true);
		}

		public override void OnLosing(Network network, int maxMsToLive)
		{
			base.OnLosing(network, maxMsToLive);
		}

		public override void OnLost(Network network)
		{
			base.OnLost(network);
		}
	}
}
