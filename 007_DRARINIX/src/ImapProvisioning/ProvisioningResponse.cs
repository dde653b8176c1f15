/*
 * Generic result holder that pairs the parsed model T with its mapped ResponseCode, content type,
 * raw body text and an exception; every property is settable.
 */
using System;

namespace DRARINIX.ImapProvisioning
{
    public class ProvisioningResponse<T>
    {
        public ResponseCode ResponseCode { get; set; }
        public string ContentType { get; set; }
        public T Response { get; set; }
        public bool IsPseudoAuthenticationRequired { get; set; }
        public string AuthBaseUrl { get; set; }

        public string RawContent { get; set; }

        public Exception ErrorException { get; set; }
    }
}
