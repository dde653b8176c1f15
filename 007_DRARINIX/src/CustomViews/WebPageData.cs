namespace DRARINIX.CustomViews
{
    /// <summary>
    /// A page that WebSettingView finished loading: its address and its HTML.
    /// </summary>
    public class WebPageData
    {
        public string Url { get; set; }

        public string Content { get; set; }
    }
}
