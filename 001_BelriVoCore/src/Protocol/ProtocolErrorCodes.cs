namespace BelriVo.Core.Protocol {
	/// <summary>
	/// Codes come from separate ranges: small values for protocol steps, 1000s for restrictions,
	/// 2000s to 2900s for categories, 3000s for session states, 4000s for busy states and 5000s and
	/// 9000s for storage and argument errors. All values must stay unique.
	/// </summary>
	public enum ProtocolErrorCodes {
		OK = 0,
		NONE = OK,

		/// <summary>
		/// The 3001 to 3010 codes describe session states and limits, not network failures.
		/// </summary>
		BEFORE_SESSION_START = 3001,
		RECEIVE_NO_MAIL_IN_SERVER = 3002,
		ON_TELEPHONY = 3003,
		SEND_NO_FW_SOURCE_IN_SERVER = 3004,
		RECEIVE_DATA_FOLDER_FULL = 3005,
		RECEIVE_ATTACH_SIZE_OVER = 3006,
		RECEIVE_SIZE_OVER = 3007,
		RECEIVE_NO_NEW_MAIL = 3008,
		CANCEL = 3009,
		SEND_ATTACH_SIZE_OVER = 3010,

		/******************************
		 * Error code in master Android
		 ******************************
		 * PPP OutOfRange
		 ******************************/
		PPP_OUTOFRANGE = 3,  /* PPP  圏外  */

		/******************************
		 * Error code in master Android
		 ******************************
		 * Receive Network
		 ******************************/
		RECEIVE_NETWORK_AUTH = 2,  /* 受信 認証系ネットワークエラー */

		/* 受信 TCPIPエラー(タイムアウト) → SessionError(TIME_OUT) */
		RECEIVE_TCPIP_TIMEOUT = 203,  /* 受信 TCPIPエラー(タイムアウト) */

		/// <summary>
		/// The last digit of each network code tells receive from send: the even number is receive
		/// and the odd one send, as in 204 and 202, 302 and 301, 403 and 401.
		/// </summary>
		RECEIVE_TCPIP_OTHER = 204, /* 受信 TCPIPエラー(タイムアウト以外) → SessionError(RECEIVE_OTHER) */
		RECEIVE_DNS = 302, /* 受信 DNSエラー → SessionError(RECEIVE_OTHER) */
		RECEIVE_SSL_HANDSHAKE = 403, /* 受信 SSL Handshakeエラー → SessionError(RECEIVE_OTHER) */
		RECEIVE_SSL_KEYMANAGER = 404, /* 受信 SSL JavaKeyManager例外 */

		/******************************
		 * Error code in master Android
		 ******************************
		 * Receive General
		 ******************************/
		RECEIVE_GENERAL = 5, /* 受信 汎用エラー */

		//****************************
		// Error code in Usa *
		//****************************
		//* Receive Restricted
		//****************************/
		RECEIVE_RESTRICTED = 1005, /* Network error / Normal pattern network connectivity error */

		//****************************
		// Error code in Taiwan *
		//******************************
		// Receive IMAP Auth
		//******************************/
		RECEIVE_IMAP_AUTH_BAD = 11, /* BAD レスポンス */
		/// <summary>
		/// In the receive IMAP groups, a final digit of 1 means BAD, 2 NO, 3 BYE and 4 timeout.
		/// </summary>
		RECEIVE_IMAP_AUTH_NO = 12, /* NO レスポンス */
		RECEIVE_IMAP_AUTH_BYE = 13, /* BYE レスポンス */
		RECEIVE_IMAP_AUTH_TIMEOUT = 14, /* タイムアウト */

		//****************************
		// Error code in master Android
		//*****************************
		// Receive IMAP SelectAndCheck
		//****************************/
		// check
		RECEIVE_IMAP_SACH_BAD = 31, /* BAD レスポンス */
		/// <summary>
		/// Code 32 is not used here, so the select-and-check group has no NO response.
		/// </summary>
		RECEIVE_IMAP_SACH_BYE = 33, /* BYEレスポンス */
		RECEIVE_IMAP_SACH_TIMEOUT = 34, /* タイムアウト */

		//*************************
		//* Receive IMAP Fetch
		//****************************/
		RECEIVE_IMAP_FECH_BAD = 41, /* BAD レスポンス */
		/// <summary>
		/// Code 42 is not used here, so the fetch group has no NO response.
		/// </summary>
		RECEIVE_IMAP_FECH_BYE = 43, /* BYE レスポンス */
		RECEIVE_IMAP_FECH_TIMEOUT = 44, /* タイムアウト */

		//*******************************
		//* Receive IMAP Concept of a response
		//***************/
		RECEIVE_IMAP_RESPONSE_BAD = 76, /* BAD レスポンス */
		/// <summary>
		/// Codes 76 to 79 cover replies to any command, not one step only.
		/// </summary>
		RECEIVE_IMAP_RESPONSE_NO = 77, /* NO レスポンス */
		RECEIVE_IMAP_RESPONSE_BYE = 78, /* BYE レスポンス */
		RECEIVE_IMAP_RESPONSE_TIMEOUT = 79, /* タイムアウト */

		/******************************
		 * Error code in master Android
		 ******************************
		 * Send Network
		 ******************************/
		SEND_NETWORK_AUTH = 1, /* 送信 認証系ネットワークエラー */

		/* 送信 TCPIPエラー(タイムアウト) → SessionError(TIME_OUT) */
		SEND_TCPIP_TIMEOUT = 201, /* 送信 TCPIPエラー(タイムアウト) */

		/// <summary>
		/// Send codes 201, 301 and 401 sit next to receive codes 203, 302 and 403 in the same
		/// hundreds, so look values up by name, not by range.
		/// </summary>
		SEND_TCPIP_OTHER = 202, /* 送信 TCPIPエラー(タイムアウト以外) → SessionError(SEND_OTHER) */
		SEND_DNS = 301, /* 送信 DNSエラー → SessionError(SEND_OTHER) */
		SEND_SSL_HANDSHAKE = 401, /* 送信 SSL Handshakeエラー → SessionError(SEND_OTHER) */
		SEND_SSL_KEYMANAGER = 402, /* 送信 SSL JavaKeyManager例外 */

		/******************************
		 * Error code in master Android
		 ******************************
		 * Send General
		 ******************************/
		SEND_GENERAL = 4, /* 送信 汎用エラー */
		//****************************
		//* Error code in Usa
		//*Error to be taken into consideration SMTP Send
		//****************************/
		SEND_CONTAINS_PROHIBITED_ADDRESS = 1000, /* Send the address that you tried to include the forbidden Domain field */
		/// <summary>
		/// Codes 1000 to 1004 belong to the send side; 1005 is the matching receive restriction.
		/// </summary>
		SEND_PUSH_OUT_ERROR = 1001, /* push out error */
		SEND_RESTRICTED = 1002, /* Network error */
		JUNK_REPORT_RESTRICTED = 1003, /* property of the temporary size over acceptance range for junk report */
		PERMISSION_ERROR = 1004, /* Security error */
		//****************************
		// Error code in Taiwan *
		//******************************
		// Send IMAP Auth
		//******************************/
		SEND_IMAP_AUTH_BAD = 21, /* BAD レスポンス */
		/// <summary>
		/// Send IMAP groups use the same last digits as receive ones: 1 BAD, 2 NO, 3 BYE, 4
		/// timeout, with a base of 20, 35, 60 or 70.
		/// </summary>
		SEND_IMAP_AUTH_NO = 22, /* NO レスポンス */
		SEND_IMAP_AUTH_BYE = 23, /* BYE レスポンス */
		SEND_IMAP_AUTH_TIMEOUT = 24, /* タイムアウト */
		/******************************
		 * Error code in master Android
		 ******************************
		 * Send IMAP Selectand Check
		 ******************************/
		SEND_IMAP_SACH_BAD = 36, /* BAD レスポンス */
		/// <summary>
		/// Code 37 is not used here, so the send select-and-check group has no NO response.
		/// </summary>
		SEND_IMAP_SACH_BYE = 38, /* BYEレスポンス */
		SEND_IMAP_SACH_TIMEOUT = 39, /* タイムアウト */
		/******************************
		 * Error code in master Android
		 ******************************
		 * Send IMAP Append
		 ******************************/
		SEND_IMAP_DELV_BAD = 61, /* BAD レスポンス */
		/// <summary>
		/// Codes 61 to 64 cover the append step, when a message is stored in a server folder.
		/// </summary>
		SEND_IMAP_DELV_NO = 62, /* NO レスポンス */
		SEND_IMAP_DELV_BYE = 63, /* BYE レスポンス */
		SEND_IMAP_DELV_TIMEOUT = 64, /* タイムアウト */

		/******************************
		 * Error code in master Android
		 ******************************
		 * Send IMAP concept of a response to store
		 ******************************/
		SEND_IMAP_RESPONSE_BAD = 71, /* BAD レスポンス */
		/// <summary>
		/// Codes 71 to 74 cover replies to a store command.
		/// </summary>
		SEND_IMAP_RESPONSE_NO = 72, /* NO レスポンス */
		SEND_IMAP_RESPONSE_BYE = 73, /* BYE レスポンス */
		SEND_IMAP_RESPONSE_TIMEOUT = 74, /* タイムアウト */

		/******************************
		 * Descript in master Android
		 ******************************
		 * Category of data already received.
		 * Please sign in to the receive data readable.
		 ******************************/
		RECEIVE_DATA = 2000,

		/******************************
		 * Descript in master Android
		 ******************************
		 * Category you have failed to delete the mail on the server.
		 * Please sign in to the deleted data.
		 ******************************/
		DELETE_MESSAGE = 2001,

		/******************************
		 * Descript in master Android
		 ******************************
		 * Category there is no new mail to be acquired.
		 * Please sign in to the data that you can not acquire.
		 ******************************/
		RECEIVE_NO_FETCH_MAIL = 2002,

		/******************************
		 * Descript in master Android
		 ******************************
		 * Category could not be authenticated in the receive OAuth2.
		 * Please sign in to the data that you can not acquire.
		 ******************************/
		RECEIVE_IMAP_OAUTH2_BAD = 2100,

		/******************************
		 * Descript in master Android
		 ******************************
		 * Category and user name is not correct in the receiving authentication password.
		 * Please sign in to the data that you can not acquire.
		 ******************************/
		RECEIVE_IMAP_AUTH_USER_PW_ERROR = 2101,

		/******************************
		 * Descript in master Android
		 ******************************
		 * Category in receiving the specified folder does not exist.
		 * Please sign in to the data that you can not acquire.
		 ******************************/
		RECEIVE_IMAP_FOLDER_NOT_EXIST = 2200,

		/******************************
		 * Descript in master Android
		 ******************************
		 * Category could not be authenticated in sending OAuth2.
		 * Please sign in to the data that you can not acquire.
		 ******************************/
		SEND_IMAP_OAUTH2_BAD = 2301,

		/******************************
		 * Descript in master Android
		 ******************************
		 * Category and user name is not correct in the sending authentication password.
		 * Please sign in to the data that you can not acquire.
		 ******************************/
		SEND_IMAP_AUTH_USER_PW_ERROR = 2302,

		/// <summary>
		/// Codes 2400 to 2405 cover SMS failures.
		/// </summary>
		SMS_SIM_CHANED = 2400,
		SMS_NO_SERVICE = 2401,
		SMS_NULL_PDU = 2402,
		SMS_RADIO_OFF = 2403,
		SMS_NO_SIM = 2404,
		SMS_NOT_HAS_PERMISSION = 2405,

		/******************************
		 * Descript in master Android
		 ******************************
		 * Category related to restrictions on send mode.
		 * Restriction is restricted to send the mail at the time of the mode.
		 ******************************/
		SEND_RESTRICTED_MODE = 2500,

		/******************************
		 * Descript in master Android
		 ******************************
		 * Category related to restrictions on receive mode.
		 * Restriction receiving at the time of the mode.
		 * Restrictions accepted to remain as a setting when this error is in receiving.
		 ******************************/
		RECEIVE_RESTRICTED_MODE = 2501,

		/******************************
		 * Descript in master Android
		 ******************************
		 * Category of a wording is used if it receives the error message.
		 * No title, or only a title regardless.
		 ******************************/
		WITH_WORDING = 2600,

		/******************************
		 * Descript in master Android
		 ******************************
		 * Category deleted at the send and receive communication errors.
		 * Already sent and received data is not deleted, so is a new incentive.
		 * Failure may be confirmed in retrospect to re-take after the message in the report input and list.
		 ******************************/
		DELETE_TCPIP_TIMEOUT = 2700, /* TCPIPエラー(タイムアウト) */
		/// <summary>
		/// Codes 2700 to 2702 cover network failures while deleting on the server.
		/// </summary>
		DELETE_DNS = 2701, //DNSエラー → SessionError(SEND)
		DELETE_TCPIP_OTHER = 2702, //TCPIPエラー(タイムアウト以外) /* → SessionError(SEND) */

		/******************************
		 * Descript in master Android
		 ******************************
		 * Accept category and send restrictions in the cases that were restricted by ContentSecurityPolicy described in.
		 * They must be restricted cases are detected.
		 * Explicit category to perform restrictions until the previous day of the cases which are restricted.
		 * NOTE ContentSecurityPolicyDenialExceptionThrow category, restricted at the time of the sender will not perform restrictions after completion
		 ******************************/
		SECURITY_CONTROL = 2800, // category related to restrictions on ContentSecurityPolicy

		/******************************
		 * Descript in master Android
		 ******************************
		 * Category related to MMS error
		 ******************************/
		MMS_UNSPECIFIED = 2900, // MMS error it not UNSPECIFIED
		/// <summary>
		/// Codes 2901 to 2910 follow MMS_UNSPECIFIED at 2900; sending and receiving use separate
		/// permission codes, 2909 and 2910.
		/// </summary>
		MMS_INVALID_APN = 2901, // MMS MMS not INVALID_APN
		MMS_UNABLE_CONNECT_MMS = 2902, // MMS error MMSC not UNABLE_CONNECT_MMS
		MMS_HTTP_FAILURE = 2903, // MMS MMS not occurrence HTTP_FAILURE
		MMS_IO_ERROR = 2904, // MMS not occurrence of an error related to the communication IO_ERROR
		MMS_RETRY = 2905, // Retry category in MMS
		MMS_CONFIGURATION_ERROR = 2906, // MMS error setting is not CONFIGURATION_ERROR
		MMS_NO_DATA_NETWORK = 2907, //error, MMS receiving a communication error at packet communication can not be carried out NO_DATA_NETWORK
		MMS_SEND_TOO_LARGE = 2908, //Size is an error in sending MMS is too large
		MMS_SEND_NOT_HAS_PERMISSION = 2909, //Permission error in sending MMS
		MMS_RECEIVED_NOT_HAS_PERMISSION = 2910, //MMS Permission error when receiving

		/******************************
		 * Descript in New mobile V9.0
		 ******************************
		 * Category of send mail busy iMAPMailCore library at the time
		 ******************************/
		SEND_MIMAP_MAILCORE_BUSY = 4001, /* Can not be sent iMAPMailCore library is busy cause */

		/******************************
		 * Descript in New mobile V9.0
		 ******************************
		 * Category of received mail busy iMAPMailCore library at the time
		 ******************************/
		RECEIVE_MIMAP_MAILCORE_BUSY = 4002, /* Can not be received because the iMAPMailCore library is busy */

		/******************************
		 * Descript in New mobile V9.0
		 ******************************
		 * Category of junk report failure Summary iMAPMailCore library at the time
		 ******************************/
		REPORT_JUNK_MSGS_MAILCORE_BUSY
		= 4003, /* Can not notify the junk mail iMAPMailCore library is busy so can not be received */

		/******************************
		 * Descript in New mobile V9.0
		 ******************************
		 * Category of attachment received mail busy iMAPMailCore library at the time
		 ******************************/
		RECEIVE_ATTACHMENT_MIMAP_MAILCORE_BUSY
		= 4004, /* Can not be attachments operation iMAPMailCore library is an attachment sent because it is busy */

		/******************************
		 * Descript in New mobile V9.0
		 ******************************
		 * Category to receive the body busy iMAPMailCore library at the time
		 ******************************/
		RECEIVE_BODY_MIMAP_MAILCORE_BUSY
		= 4005, /* Can not be a body operation iMAPMailCore library since the body is received because it is busy */

		/******************************
		 * Descript in New mobile V9.0
		 ******************************
		 * Category of the previous session a library of other users in the iMAPMailCore sessions continued and when using
		 ******************************/
		MIMAP_DIFFERENT_USER = 4006, /* Category of the previous session a library of other users in the iMAPMailCore sessions continued and when using */

		/******************************
		 * Descript in master Android
		 ******************************
		 * Category insufficient available space
		 * Detected as an error when saving.
		 ******************************/
		SHORTAGE_AVAILABLE_STORAGE = 5001, /* Storage capacity is insufficient. */

		/******************************
		 * Descript in master Android
		 ******************************
		 * Category insufficient available capacity of the database
		 * Detected as an error when saving.
		 ******************************/
		SHORTAGE_AVAILABLE_CAPACITY_OF_DATABASE = 5002, /* Database capacity is insufficient. */

		/******************************
		 * Descript in master Android
		 ******************************
		 * Category it is the acceptance of the definition of the number of emails processing test (download count limit) has been achieved.
		 ******************************/
		MAIL_COUNT_LIMITEDOVER = 5003, // Category reached the mail count limit of error

		/******************************
		 * Descript in master Android
		 ******************************
		 * Category that are invalid session type and error code sent to the receive Observer.
		 ******************************/
		UNEXPECTED_RECEIVE_SESSION_TYPE = 9001, // category of session type reception at unexpected
		/// <summary>
		/// The 9000 codes mark arguments or values that a caller did not expect.
		/// </summary>
		UNEXPECTED_RECEIVE_ERROR_CODE = 9002, // category of error code reception at unexpected

		/******************************
		 * Descript in master Android
		 ******************************
		 * Category is also a matter of received mail The value wrong arguments.
		 * Category that are invalid arguments of the junk report and received mail.
		 ******************************/
		REPORT_JUNK_MSGS_ILLEGL_ARGUMENT = 9101, // There is an error in the calling argument's junk mails.

		/******************************
		 * Descript in master Android
		 ******************************
		 * Category that has exceeded the file size limit of the database for saving.
		 ******************************/
		BACKUP_FILESIZE_LIMITEDOVER = 9201, // Error edit be written to the database of backup data is larger than the specified size
		ErrorCodeSkipped = 9301,
		ExecuteReportJunkFromCore,
		GetMessageOnLocal,
		Unknown,
		FAILED_TO_BACKUP,
		RECOVERING_NOT_FINISHED,
		FAILED_TO_REPORT_JUNK_MESSAGE,
		None = OK,
		ErrorCodeSuccess = OK,
		DATA_SAVER_EFFECTIVE = RECEIVE_RESTRICTED_MODE,
		ExecuteCancelMessage = RECEIVE_MIMAP_MAILCORE_BUSY,
		ExecuteCancelMessageSend = SEND_MIMAP_MAILCORE_BUSY,
		ExecuteCancelReportJunk = REPORT_JUNK_MSGS_MAILCORE_BUSY,
		ExecuteCancelAttachment = RECEIVE_ATTACHMENT_MIMAP_MAILCORE_BUSY,
		ExecuteCancelBody = RECEIVE_BODY_MIMAP_MAILCORE_BUSY,
		ExecuteInvalidUserMessage = MIMAP_DIFFERENT_USER,
		SendMessageTooBigImageSizeAttachments = SEND_ATTACH_SIZE_OVER,
		errorCode22CouldNotOpenFile = SEND_IMAP_AUTH_NO,
		errorCode62FailedOperation = SEND_IMAP_DELV_NO,
		errorCode72ConnectTimeout = SEND_IMAP_RESPONSE_NO,
		errorCode202SSLConnectFailedTemporary = SEND_TCPIP_OTHER,
		errorCode204SSLConnectFailed = RECEIVE_TCPIP_OTHER,
		errorCode401SslConnectFailedHandshake = SEND_SSL_HANDSHAKE,
		errorCode402SslConnectFailedCertificate = SEND_SSL_KEYMANAGER,
		errorCode403SslConnectFailedHandshake = RECEIVE_SSL_HANDSHAKE,
		errorCode404SslConnectFailedCertificate = RECEIVE_SSL_KEYMANAGER,
		errorCode9001CannotConvertSessionType = UNEXPECTED_RECEIVE_SESSION_TYPE,
		errorCode9002CannotConvertProtocolErrorCode = UNEXPECTED_RECEIVE_ERROR_CODE,
	}
}
