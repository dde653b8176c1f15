namespace BelriVo.Core.Protocol
{
    /// <summary>
    /// The platform's exception handling for SMTP sessions.
    /// </summary>
    public interface IPlatformSmtpHandleExceptionService : IPlatformProtocolHandleExceptionService
    {
    }
}
