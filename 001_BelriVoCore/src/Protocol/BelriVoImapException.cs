using System;

namespace BelriVo.Core.Protocol
{
    public class BelriVoImapException : Exception
    {
        public BelriVoImapException(string message) : base(message)
        { }

        public BelriVoImapException(string message, Exception innerException) : base(message, innerException)
        { }

        /// <summary>
        /// Matches only the direct inner exception's message by prefix, ignoring case under the
        /// current culture; a null inner exception or message yields false.
        /// </summary>
        public bool IsBodyStructureException() => InnerException?.Message != null && InnerException.Message.StartsWith("Syntax error in BODYSTRUCTURE.", StringComparison.CurrentCultureIgnoreCase);

        public bool IsEnvelopException() => InnerException?.Message != null && InnerException.Message.StartsWith("Syntax error in ENVELOPE.", StringComparison.CurrentCultureIgnoreCase);

        /// <summary>
        /// ImapX에서 IMAP 연결이 끊겼을때의 예외에 대해서는 
        /// 메시지 정의를 해놓지 않고 예외창을 띄워 alert reporting 하도록 되어 있기 때문에
        /// 여기서 정의를 아래와 같이 해 놓는다
        /// </summary>
        public bool IsDisconnectedException()
        {
            if (InnerException?.Message != null)
            {
                bool isDisconnected = InnerException.Message.StartsWith("The IMAP server has unexpectedly disconnected.", StringComparison.CurrentCultureIgnoreCase);
                bool isSocketDown = InnerException.Message.StartsWith("The socket has been shut down", StringComparison.CurrentCultureIgnoreCase);
                // Either prefix counts as a dropped connection, so both get the same handling.
                return isDisconnected || isSocketDown;
            }

            return false;
        }
    }
}
