/*
 * Maps service result strings and HTTP status codes onto one ResponseCode enum, returning Other
 * for any value the enum does not define.
 */
using System;

namespace DRARINIX.ImapProvisioning
{
    public static class ResponseCodeHelper
    {
        public static ResponseCode FromJsonCode(string code)
        {
            if (code == null || code.Length != 3) return ResponseCode.Other;

            if (!int.TryParse(code, out var value)) return ResponseCode.Other;

            if (!Enum.IsDefined(typeof(ResponseCode), value)) return ResponseCode.Other;

            return (ResponseCode)value;
        }

        public static ResponseCode FromHttpStatusCode(int code)
        {
            // Offsets HTTP statuses into their own range, e.g. 404 becomes 100404, which keeps
            // them apart from three-digit JSON codes.
            int number = 100_000 + code;

            if (!Enum.IsDefined(typeof(ResponseCode), number)) return ResponseCode.Other;

            return (ResponseCode)number;
        }
    }
}
