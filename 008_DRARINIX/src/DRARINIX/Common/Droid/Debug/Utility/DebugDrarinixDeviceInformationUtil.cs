using System;
using System.Threading.Tasks;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Dependency;
using DRARINIX.Debug.Utility;
using Unity;

namespace DRARINIX.Common.Droid.Debug.Utility
{
	/// <summary>
	/// デバッグ機能対応のDeviceInformationUtil
	/// </summary>
	public class DebugDrarinixDeviceInformationUtil : IDeviceInformationUtil
	{
		private readonly IDeviceInformationUtil _baseImpl;
		/// <summary>
		/// The debug utility is resolved on first use, because it may not yet be registered in the
		/// container when this object is built.
		/// </summary>
		private readonly Lazy<IDebugSimInformationUtil> _debugSimInformationUtil;

		// Lazy経由で遅延取得
		internal IDebugSimInformationUtil DebugSimInformationUtil => _debugSimInformationUtil.Value;

		public DebugDrarinixDeviceInformationUtil(IDeviceInformationUtil baseImpl)
		{
			this._baseImpl = baseImpl;
			// Lazyによる遅延初期化
			_debugSimInformationUtil = new Lazy<IDebugSimInformationUtil>(
				() => DependencyManager.Instance.Container.Resolve<IDebugSimInformationUtil>());
		}
		//-------------------------------------------------------
		public string GetModelName()
		{
			return _baseImpl.GetModelName();
		}

		public string GetModelAndVersionName()
		{
			return _baseImpl.GetModelAndVersionName();
		}

		public string GetInternalOsVersion()
		{
			return _baseImpl.GetInternalOsVersion();
		}

		/// <summary>
		/// A non-empty override takes precedence, and null or empty falls through to the real
		/// device value.
		/// </summary>
		public string GetSubscriberId()
		{
			var subscriberId = DebugSimInformationUtil.GetCustomSubscriberId();
			if (!string.IsNullOrEmpty(subscriberId))
			{
				return subscriberId;
			}
			return _baseImpl.GetSubscriberId();
		}

		public string DeviceId => _baseImpl.DeviceId;

		public string GetLine1Number()
		{
			var line1Number = DebugSimInformationUtil.GetCustomLine1Number();
			if (!string.IsNullOrEmpty(line1Number))
			{
				return line1Number;
			}
			return _baseImpl.GetLine1Number();
		}

		/// <summary>
		/// The country ISO override that DebugSimInformationUtil stores is not applied here; the
		/// real value is always returned.
		/// </summary>
		public string GetSimCountryIso()
		{
			return _baseImpl.GetSimCountryIso();
		}

		public Task<bool> AwaitSimStateReady(TimeSpan timeOut = new TimeSpan())
		{
			return _baseImpl.AwaitSimStateReady(timeOut);
		}

		public bool IsUserUnlocked()
		{
			return _baseImpl.IsUserUnlocked();
		}

		/// <summary>
		/// A stored override state replaces the real one even when the SIM is absent.
		/// </summary>
		public SimState SimState
		{
			get
			{
				var simState = DebugSimInformationUtil.GetCustomSimState();
				if (simState.HasValue)
				{
					return simState.Value;
				}
				return _baseImpl.SimState;
			}
		}
	}
}
