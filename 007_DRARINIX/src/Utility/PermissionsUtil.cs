/*
 * Checks runtime permissions through a passed-in permission manager and keeps a persisted flag
 * saying whether permission confirmation has been done, which decides whether a rationale should
 * be shown. Each method awaits one permission at a time, in list order.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;
using BelriVo.Core.DataStore;

namespace DRARINIX.Utility
{
	public static class PermissionsUtil
	{
		public static Permission[]
			MandatoryPermissions { get; } =  {
			Permission.Contacts,
			Permission.Phone,
			Permission.Sms,
			Permission.Storage,
		};

		/// <summary>
		/// Keeps every permission whose status is anything but Granted, in input order; an empty
		/// input gives an empty list.
		/// </summary>
		public static async Task<IList<Permission>> FilterUngrantedPermissionsAsync(IPermissions permissionsMgr, IList<Permission> permissions)
		{
			var result = new List<Permission>();
			foreach (var permission in permissions)
			{
				var permissionStatus = await permissionsMgr.CheckPermissionStatusAsync(permission);
				if (permissionStatus != PermissionStatus.Granted)
				{
					result.Add(permission);
				}
			}
			return result;
		}

		/// <summary>
		/// 最初に展開されるパーミッションの確認ダイアログは出したくないので、
		/// 確認は終わっているかをアプリケーションデータに記録して見ることにしました。
		/// </summary>
		/// <returns><c>true</c> if should show request permissions rationale async the specified permissionsMgr permissions dataStore; otherwise, <c>false</c>.</returns>
		/// <param name="permissionsMgr">Permissions mgr.</param>
		/// <param name="permissions">Permissions.</param>
		/// <param name="dataStore">Data store.</param>
		public static async Task<bool> ShouldShowRequestPermissionsRationaleAsync(IPermissions permissionsMgr, IList<Permission> permissions, CommonDataStore dataStore = default(CommonDataStore))
		{
			// Until the flag is recorded as true, the rationale is always requested, whatever the
			// platform reports.
			if (!await IsPermissionConfirmedAsync(dataStore))
			{
				return true;
			}

			// Returns false at the first permission needing no rationale; true only if all need
			// one, or if the list is empty.
			foreach (var permission in permissions)
			{
				if (!await permissionsMgr.ShouldShowRequestPermissionRationaleAsync(permission))
				{
					return false;
				}
			}
			return true;
		}

		internal static async Task<bool> IsPermissionConfirmedAsync(CommonDataStore dataStore = default(CommonDataStore))
		{
			// The default argument is null, so omitting the store creates a fresh CommonDataStore
			// on each call.
			if (dataStore == null)
			{
				dataStore = new CommonDataStore();
			}

			var settingData = await dataStore.GetSettingsDataAsync();
			return settingData != null && settingData.IsPermissionConfirmed;
		}

		public static async Task UpdateIsPermissionConfirmedAsync(bool isPermissionConfirmed, CommonDataStore dataStore = default(CommonDataStore))
		{
			if (dataStore == null)
			{
				dataStore = new CommonDataStore();
			}

			var builder = dataStore.GetSettingContainerBuilder();
			builder.IsPermissionConfirmed(isPermissionConfirmed);
			await dataStore.UpdateSettingsDataAsync(builder.Build());
		}
	}
}
