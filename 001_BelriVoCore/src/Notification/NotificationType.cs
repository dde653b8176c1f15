/*
 * Kinds of notification, used by INotificationContainer and for querying active notifications by
 * type.
 */
namespace BelriVo.Core.Notification {
	public enum NotificationType {
		SentFail,
		ReceivedFail,
		DirectBoot,
		SentFailByCommunicationRestriction,
		ReceivedFailByCommunicationRestriction,
		/// <summary>
		/// Explicit values break the declaration order here: this member is 14 and the next is 9.
		/// NewMessage then restarts at 5, so it and the three after it take 5 to 8.
		/// </summary>
		ReceivedFailByNotProvisioned = 14,
		ReceivedFailByServerConnection = 9,
		NewMessage = 5,
		UpdateNotify,
		VMessage,
		IgnoringBatteryOptimizations,
		RestartApp = 10,
		WapPush,
		UpdateMessage,
		AutoSend,
		FullStorage = 15,
		SyncTimeExceeded = 16,
		UnsupportedAttachment,
		PreWarningDataSize,
		StartupErrorMultiDevice,
		Downloading,
		Downloaded,
		Sending,
		FileTypeError,
		FileSaveError,
		ContentsResumeSts,
		IgnoreBatteryOptimization = IgnoringBatteryOptimizations,
		/// <summary>
		/// The explicit 26 is needed because, after the alias at 8, the next implicit value would
		/// be 9, which is already taken.
		/// </summary>
		AdHoc = 26,
		BackupProgress,
		InAppBackup,
		MailToBackupSaveError,
		MailToBackupRestoreError,
		MailToBackupRestoreOver2GbError,
		WaitChoiceText,
		ComMilterMailArrival,
		WaitForConfirm,
		OutofDateError,
		ContractOutDateError,
		ServerMailMax,
		NotDifferentDomainReply,
		ServerMailSendError,
		AuthenticationError,
		NotSupportedInSubscribersChange,
		RetrieveCountError,
		/// <summary>
		/// Alias of ReceivedFail, with value 1.
		/// </summary>
		MailRetrievalError = ReceivedFail,
	}
}
