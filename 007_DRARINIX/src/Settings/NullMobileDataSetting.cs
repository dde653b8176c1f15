/*
 * Reports mobile data as enabled on every call, with no check.
 */
namespace DRARINIX.Settings
{
	public class NullMobileDataSetting : IMobileDataSetting
	{
		public bool IsEnabled()
		{
			return true;
		}
	}
}
