/*
 * Builds attachment file names from MIME types by pairing a localized placeholder name with a file
 * extension guessed from a fixed table.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using BelriVo.Core.Resources;

namespace BelriVo.Core.Protocol
{
    public static class MimeType
    {
        internal static string DefaultMimeType => "application/octet-stream";

        /// <summary>
        /// Null gives an empty string. The key is lowercased, so "IMAGE/JPEG" gives ".jpg", and a
        /// type missing from the table gives "". The table is rebuilt on every call.
        /// </summary>
        internal static string GuessExtensionFromMimeType(string mimeType)
        {
            if (mimeType == null)
                return "";

            var mimeExtTable = new Dictionary<string, string>();
            mimeExtTable.Add("text/plain", ".txt");
            mimeExtTable.Add("text/html", ".html");
            mimeExtTable.Add("text/x-vcard", ".vcf");
            mimeExtTable.Add("text/x-vcalendar", ".vcs");
            mimeExtTable.Add("text/x-vmessage", ".vmg");

            mimeExtTable.Add("image/jpeg", ".jpg");
            mimeExtTable.Add("image/gif", ".gif");
            mimeExtTable.Add("image/png", ".png");

            mimeExtTable.Add("audio/midi", ".midi");
            mimeExtTable.Add("audio/amr", ".amr");
            // audio/3gpp and video/3gpp both map to ".3gp", so one extension serves both types.
            mimeExtTable.Add("audio/3gpp", ".3gp");

            mimeExtTable.Add("video/mp4", ".mp4");
            mimeExtTable.Add("video/3gpp", ".3gp");
            mimeExtTable.Add("application/x-shockwave-flash", ".swf");
            mimeExtTable.Add("application/pdf", ".pdf");
            mimeExtTable.Add("application/msword", ".doc");
            mimeExtTable.Add("application/vnd.ms-excel", ".xls");
            mimeExtTable.Add("application/vnd.ms-powerpoint", ".ppt");
            mimeExtTable.Add("application/x-htmlmail-template", ".hmt");

            var key = mimeType.ToLower();
            return mimeExtTable.ContainsKey(key) ? mimeExtTable[key] : "";
        }

        /// <summary>
        /// Writes the culture into the static AppCoreResources.Culture, which every other reader
        /// shares, before reading the placeholder. For example, "application/pdf" gives the
        /// placeholder followed by ".pdf", and an unknown type gives the placeholder alone.
        /// </summary>
        public static string GetFileNameFromMimeType(CultureInfo culture, string mimeType)
        {
            AppCoreResources.Culture = culture;
            return AppCoreResources.AttachmentHasNoFileName + GuessExtensionFromMimeType(mimeType);
        }
    }
}
