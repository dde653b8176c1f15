using Android.Content;
using Android.Preferences;
using BelriVo.Core.Common.Utility;
using DRARINIX.Debug.Utility;

namespace DRARINIX.Common.Droid.Debug.Utility
{
	/// <summary>
	/// SIM情報関連のデバッグ用ユーティリティ
	/// </summary>
	public class DebugSimInformationUtil : IDebugSimInformationUtil
	{
		/// <summary>
		/// These overrides are stored in the default shared preferences, so they survive restarts
		/// until they are cleared.
		/// </summary>
		private const string PrefKeyCustomLine1Number = "custom_line_1_number";
		private const string PrefKeyCustomSubscriberId = "custom_subscriber_id";
		private const string PrefKeyCustomSimCountryIso = "custom_sim_country_iso";
		private const string PrefKeyCustomSimState = "custom_sim_state";
		private readonly Context _context;

		public DebugSimInformationUtil(Context context)
		{
			this._context = context.ApplicationContext;
		}

		public string GetCustomLine1Number()
		{
			return PreferenceManager.GetDefaultSharedPreferences(_context).GetString(PrefKeyCustomLine1Number, null);
		}
		/// <summary>
		/// Passing null removes the override, and the getter then returns null. An empty string is
		/// stored as it is, but the device-information wrapper treats it as unset.
		/// </summary>
		public void SetCustomLine1Number(string line1Number)
		{
			var editor = PreferenceManager.GetDefaultSharedPreferences(_context).Edit();
			if (line1Number == null)
			{
				editor.Remove(PrefKeyCustomLine1Number);
			}
			else
			{
				editor.PutString(PrefKeyCustomLine1Number, line1Number);
			}
			// Apply writes to disk asynchronously, but in-memory reads see the new value at once.
			editor.Apply();
		}

		public string GetCustomSubscriberId()
		{
			return PreferenceManager.GetDefaultSharedPreferences(_context).GetString(PrefKeyCustomSubscriberId, null);
		}
		public void SetCustomSubscriberId(string subscriberId)
		{
			var editor = PreferenceManager.GetDefaultSharedPreferences(_context).Edit();
			if (subscriberId == null)
			{
				editor.Remove(PrefKeyCustomSubscriberId);
			}
			else
			{
				editor.PutString(PrefKeyCustomSubscriberId, subscriberId);
			}
			editor.Apply();
		}

		public string GetCustomSimCountryIso()
		{
			return PreferenceManager.GetDefaultSharedPreferences(_context).GetString(PrefKeyCustomSimCountryIso, null);
		}
		public void SetCustomSimCountryIso(string simCountyIso)
		{
			var editor = PreferenceManager.GetDefaultSharedPreferences(_context).Edit();
			if (simCountyIso == null)
			{
				editor.Remove(PrefKeyCustomSimCountryIso);
			}
			else
			{
				editor.PutString(PrefKeyCustomSimCountryIso, simCountyIso);
			}
			editor.Apply();
		}

		public SimState? GetCustomSimState()
		{
			// -1 marks that no override is stored, so no SimState may map to -1.
			var simState = PreferenceManager.GetDefaultSharedPreferences(_context).GetInt(PrefKeyCustomSimState, -1);
			if (simState == -1)
			{
				return null;
			}
			return simState.ToSimState();
		}
		public void SetCustomSimState(SimState? simState)
		{
			var editor = PreferenceManager.GetDefaultSharedPreferences(_context).Edit();
			if (!simState.HasValue)
			{
				editor.Remove(PrefKeyCustomSimState);
			}
			else
			{
				editor.PutInt(PrefKeyCustomSimState, simState.Value.ToInt());
			}
			editor.Apply();
		}
	}
}
