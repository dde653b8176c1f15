/*
 * Leaves storage of the last checked internal and OS versions and a navigation flag to subclasses,
 * and decides from their list of model and OS version pairs whether this device needs the battery
 * optimization check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Dependency;
using Unity;

namespace DRARINIX.Settings
{
	/// <summary>
	/// バッテリー最適化機能設定確認を端末に反映する必要がある機種の設定
	/// ビルド時にオーバーライドしてグループ内で使われている端末のを実装してください
	/// </summary>
	public abstract class BaseDrarinixIgnoringBatteryOptimizations : IDrarinixIgnoringBatteryOptimizations
	{
		public abstract string GetInternalVersionLastCheckedToBatteryOptimization();

		public abstract void SetInternalVersionLastCheckedToBatteryOptimization(string internalVersion);

		public abstract string GetOsVersionLastCheckedToBatteryOptimization();

		public abstract void SetOsVersionLastCheckedToBatteryOptimization(string osVersion);

		public abstract bool IsCheckedFromNavigation();

		public abstract void SetCheckedFromNavigation(bool isChecked);


		/// <summary>
		/// Resolves device information from the container on each call, so the answer reflects the
		/// device the app is running on.
		/// </summary>
		public bool CheckModelAndOsVersionNeedToIgnoringBatteryOptimizations()
		{
			var util = DependencyManager.Instance.Container.Resolve<IDeviceInformationUtil>();
			var deviceModel = util.GetModelName();
			var osVersion = util.GetInternalOsVersion();

			// True only if one pair matches both the model and the OS version; with pairs
			// ("A","1") and ("B","2"), model "A" on OS "2" gives false. An empty model always
			// gives false.
			var isTargetDevice = GetModelsAndOsVersionsNeedToCheckIgnoringBatteryOptimizationsWhenOsUpdated()
				.Where(arg => !string.IsNullOrEmpty(deviceModel) && deviceModel.Equals(arg.Item1))
				.Select(arg => arg.Item2)
				.Contains(osVersion);

			return isTargetDevice;
		}

		public abstract IList<(string, string)> GetModelsAndOsVersionsNeedToCheckIgnoringBatteryOptimizationsWhenOsUpdated();
	}
}
