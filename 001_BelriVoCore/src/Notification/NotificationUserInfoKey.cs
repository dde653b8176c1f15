/*
 * String constants to use as keys in a string-keyed dictionary such as UserInfo.
 */
namespace BelriVo.Core.Notification {
	public static class NotificationUserInfoKey {
		public const string Action = "_ACTION_";
		public const string ClassName = "_CLASS_NAME_";
	}
}
