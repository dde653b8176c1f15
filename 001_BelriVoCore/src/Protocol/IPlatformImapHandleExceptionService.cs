namespace BelriVo.Core.Protocol
{
    /// <summary>
    /// The platform's exception handling for IMAP sessions.
    /// </summary>
    public interface IPlatformImapHandleExceptionService : IPlatformProtocolHandleExceptionService
    {
    }
}
