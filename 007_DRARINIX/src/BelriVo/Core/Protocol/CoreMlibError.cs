/*
 * Status codes of the core mail library. Zero is OK, and -1 to -9 are mailbox or flow outcomes.
 * Values 1 to 5 are network auth, range and general errors. IMAP errors use two-digit groups, and
 * 201 to 204 and 301 to 302 cover TCP/IP and DNS failures.
 */
namespace BelriVo.Core.Protocol
{
    internal enum CoreMlibError
    {
        OK = 0,
        BOX_FULL = -1,
        NO_MAIL_IN_SERVER = -2,
        ON_TELEPHONY = -3,
        NO_FW_SOURCE_IN_SERVER = -4,
        DATA_FOLDER_FULL = -5,
        ATTACH_SIZE_OVER = -6,
        SIZE_OVER = -7,
        NO_NEW_MAIL = -8,
        CANCELED = -9,
        /// <summary>
        /// Hundreds separate transport failures: 2xx are TCP/IP timeouts and other errors, and 3xx
        /// are DNS, each split into send and receive.
        /// </summary>
        SEND_TCPIP_TIMEOUT = 201,
        SEND_TCPIP_OTHER = 202,
        RECEIVE_TCPIP_TIMEOUT = 203,
        RECEIVE_TCPIP_OTHER = 204,
        SEND_DNS = 301,
        RECEIVE_DNS = 302,
        SEND_NETWORK_AUTH = 1,
        RECEIVE_NETWORK_AUTH = 2,
        PPP_OUTOFRANGE = 3,
        SEND_GENERAL = 4,
        RECEIVE_GENERAL = 5,
        /// <summary>
        /// Within each IMAP group, the last digit gives the response: 1 or 6 is BAD, 2 or 7 is NO,
        /// 3 or 8 is BYE, 4 or 9 is TIMEOUT. For example 13 is a receive auth BYE and 39 a send
        /// SACH timeout. Members are not declared in numeric order, and some slots such as 37 have
        /// no name.
        /// </summary>
        RECEIVE_IMAP_AUTH_BAD = 11,
        RECEIVE_IMAP_AUTH_NO = 12,
        RECEIVE_IMAP_AUTH_BYE = 13,
        RECEIVE_IMAP_AUTH_TIMEOUT = 14,
        RECEIVE_IMAP_SACH_BAD = 31,
        RECEIVE_IMAP_SACH_BYE = 33,
        RECEIVE_IMAP_SACH_TIMEOUT = 34,
        RECEIVE_IMAP_FECH_BAD = 41,
        RECEIVE_IMAP_FECH_BYE = 43,
        RECEIVE_IMAP_FECH_TIMEOUT = 44,
        RECEIVE_IMAP_RESPONSE_BAD = 76,
        RECEIVE_IMAP_RESPONSE_NO = 77,
        RECEIVE_IMAP_RESPONSE_BYE = 78,
        RECEIVE_IMAP_RESPONSE_TIMEOUT = 79,
        SEND_IMAP_AUTH_BAD = 21,
        SEND_IMAP_AUTH_NO = 22,
        SEND_IMAP_AUTH_BYE = 23,
        SEND_IMAP_AUTH_TIMEOUT = 24,
        SEND_IMAP_SACH_BAD = 36,
        SEND_IMAP_SACH_BYE = 38,
        SEND_IMAP_SACH_TIMEOUT = 39,
        SEND_IMAP_DELV_BAD = 61,
        SEND_IMAP_DELV_NO = 62,
        SEND_IMAP_DELV_BYE = 63,
        SEND_IMAP_DELV_TIMEOUT = 64,
        SEND_IMAP_RESPONSE_BAD = 71,
        SEND_IMAP_RESPONSE_NO = 72,
        SEND_IMAP_RESPONSE_BYE = 73,
        SEND_IMAP_RESPONSE_TIMEOUT = 74,
    }
}
