using System;

namespace BelriVo.Core.Common.Protocol
{
    /// <summary>
    /// Message-ID header of a new message: a unique id at the domain of the sending account.
    /// </summary>
    public static class MessageIdGenerator
    {
        public static string GenerateMessageId(IAccount account)
        {
            var address = account?.MailAddress ?? string.Empty;
            var at = address.LastIndexOf('@');
            var domain = at >= 0 && at < address.Length - 1 ? address.Substring(at + 1) : "localhost";
            return $"<{Guid.NewGuid():N}@{domain}>";
        }
    }
}
