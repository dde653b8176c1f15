/* Stand-in for the native "mailcore" engine (the maker's, not to be had): not the real engine; every
 * entry point answers that the server can't be reached. Sessions tell the caller so through its
 * notifySessionInfo callback (state END with the TCP/IP error code), then return that code; local
 * vMessage work fails with -1 and writes 0 to the next position. */
#include <stdint.h>

#define SESSION_NEWMAILRECEIVE 0
#define SESSION_BODYRECEIVE 1
#define SESSION_ATTACHRECEIVE 3
#define SESSION_SEND 4
#define SESSION_JUNKMESSAGEREPORT 5
#define COM_STATE_END 8
#define SEND_TCPIP_OTHER 202
#define RECEIVE_TCPIP_OTHER 204
#define NO_MESSAGE (-1) /* msgId of a session that concerns no one message */

typedef void (*notify_session_info_fn)(int sessionType, int comState, int subType, int errorCode, int cnt,
    int currentCnt, int privateCnt, int totalSize, int currentSize, int msgId);

/* TMailerCoreCallbacks: 119 function pointers; notifySessionInfoCbk is the 44th. */
typedef struct {
    void *before_notify[43];
    notify_session_info_fn notifySessionInfo;
} mailer_core_callbacks;

static int unreachable(const mailer_core_callbacks *cb, int sessionType, int errorCode, int msgId)
{
    if (cb && cb->notifySessionInfo)
        cb->notifySessionInfo(sessionType, COM_STATE_END, 0, errorCode, 0, 0, 0, 0, 0, msgId);
    return errorCode;
}

int MailerCore_ReceiveMessage(const mailer_core_callbacks *cb, const void *network, const void *fileOperation,
    const char *userId, const char *ipAddr)
{
    return unreachable(cb, SESSION_NEWMAILRECEIVE, RECEIVE_TCPIP_OTHER, NO_MESSAGE);
}

int MailerCore_ReceiveBody(const mailer_core_callbacks *cb, const void *network, const char *userId,
    const char *ipAddr, int msgId)
{
    return unreachable(cb, SESSION_BODYRECEIVE, RECEIVE_TCPIP_OTHER, msgId);
}

int MailerCore_SendMessage(const mailer_core_callbacks *cb, const void *network, const void *fileOperation,
    const char *userId, const char *ipAddr, const char *fromAddr, const char *fromName, const char *replyToAddr, int msgId)
{
    return unreachable(cb, SESSION_SEND, SEND_TCPIP_OTHER, msgId);
}

int MailerCore_ReceiveAttachment(const mailer_core_callbacks *cb, const void *network, const void *fileOperation,
    const char *userId, const char *ipAddr, int msgId, int attachmentIndex)
{
    return unreachable(cb, SESSION_ATTACHRECEIVE, RECEIVE_TCPIP_OTHER, msgId);
}

int MailerCore_ReportJunkMsgs(const mailer_core_callbacks *cb, const void *network, const char *userId,
    const char *ipAddr, const int64_t *msgId, int size, const char *mailAddress)
{
    return unreachable(cb, SESSION_JUNKMESSAGEREPORT, SEND_TCPIP_OTHER, NO_MESSAGE);
}

int MailerCore_VMessageEncode(const mailer_core_callbacks *cb, int msgId, int charset)
{
    return -1;
}

int MailerCore_VMessageBoxType(const mailer_core_callbacks *cb, const char *buffer, int dataSize, int32_t *nextPosition)
{
    if (nextPosition)
        *nextPosition = 0;
    return -1;
}

int MailerCore_VMessageDecode(const mailer_core_callbacks *cb, const char *buffer, int dataSize, void *outDecodeData,
    int32_t *nextPosition)
{
    if (nextPosition)
        *nextPosition = 0;
    return -1;
}

int MailerCore_VMessageDecode_Edited(const mailer_core_callbacks *cb, const char *buffer, int dataSize,
    void *outDecodeData, int32_t *nextPosition)
{
    if (nextPosition)
        *nextPosition = 0;
    return -1;
}
