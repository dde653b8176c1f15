using Android.Content;

namespace DRARINIX.Common.Droid.InAppBackup
{
	/// <summary>
	/// Holds the application context so that a short-lived Activity context is not kept alive by
	/// this object.
	/// </summary>
	public class InAppBackupContextWrapperImp : IInAppBackupContextWrapper
	{
		public Context ApplicationContext { get; }

		public InAppBackupContextWrapperImp(Context context)
		{
			ApplicationContext = context.ApplicationContext;
		}

		/// <summary>
		/// Sends through whatever context the caller passes, not through the stored
		/// ApplicationContext.
		/// </summary>
		public void SendBroadcast(Context context, Intent intent)
		{
			context.SendBroadcast(intent);
		}
	}
}
