/*
 * Kinds of protocol session; many members are aliases that share one value.
 */
namespace BelriVo.Core.Protocol {
	public enum SessionType
	{
		/// <summary>
		/// The explicit 16 and 17 for the two check-connection sessions stay clear of 0 to 15.
		/// RECEIVE_NEW_MESSAGE restarts at 0 and runs to RECEIVE_ALL_DATA at 5, and SEND_MESSAGE
		/// starts at 6 and runs to CLIENT_TO_SERVER at 15.
		/// </summary>
		RECEIVE_CHECK_CONNECTION = 16,
		RECEIVE_NEW_MESSAGE = 0,
		RECEIVE_OLD_MESSAGE,
		RECEIVE_BODY,
		RECEIVE_CHOICE,
		RECEIVE_ATTACHMENT,
		RECEIVE_ALL_DATA,
		SEND_CHECK_CONNECTION = 17,
		SEND_MESSAGE = 6,
		SEARCH_MESSAGES,
		DELETE_ALL_MESSAGES,
		RECEIVE_ALL_MESSAGES,
		SERVER_TO_CLIENT,
		REPORT_JUNK_MESSAGE,
		SYNC_FOLDERS,
		FETCH_BODY_STRUCTURE,
		FETCH_ALL_PARTS,
		CLIENT_TO_SERVER,
		SyncFolderAndMessage = 18,
		/// <summary>
		/// Aliases start here; Enum.ToString on a shared value may return any of its names.
		/// </summary>
		Normal = RECEIVE_NEW_MESSAGE,
		Task = SEND_MESSAGE,
		NewMailReceive = RECEIVE_NEW_MESSAGE,
		ReceiveNewMessage = RECEIVE_NEW_MESSAGE,
		BodyReceive = RECEIVE_BODY,
		GetMessageBody = RECEIVE_BODY,
		ChoiceReceive = RECEIVE_CHOICE,
		AttachReceive = RECEIVE_ATTACHMENT,
		ReceiveAttachment = RECEIVE_ATTACHMENT,
		SendMessage = SEND_MESSAGE,
		JunkMessageReport = REPORT_JUNK_MESSAGE,
		ReportJunkMail = REPORT_JUNK_MESSAGE,
		ReportJunkMessages = REPORT_JUNK_MESSAGE,
		JunkSendMessage = REPORT_JUNK_MESSAGE,
		SyncFolder = SYNC_FOLDERS,
		DRARINIX_SyncFolder = SYNC_FOLDERS,
		CISP_Receive = RECEIVE_NEW_MESSAGE,
	}
}
