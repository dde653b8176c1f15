using System;

namespace BelriVo.Core.Data.Models.Data
{
    /// <summary>
    /// One update notice of the update information, with its text in Japanese and English.
    /// </summary>
    public class UpdateInfoNotificationData
    {
        public int Id { get; set; }

        public int VersionCode { get; set; }

        public int Severity { get; set; }

        public string MessageJp { get; set; }

        public string MessageEn { get; set; }

        public string Url { get; set; }

        public DateTimeOffset Expires { get; set; }

        public bool KeepNotifying { get; set; }
    }
}
