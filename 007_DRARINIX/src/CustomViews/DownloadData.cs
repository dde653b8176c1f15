namespace DRARINIX.CustomViews
{
    /// <summary>
    /// A download that WebSettingView was asked to start.
    /// </summary>
    public class DownloadData
    {
        public string Url { get; set; }

        public string UserAgent { get; set; }

        public string Cookie { get; set; }

        public string MimeType { get; set; }
    }
}
