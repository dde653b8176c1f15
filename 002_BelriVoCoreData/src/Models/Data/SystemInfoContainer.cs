namespace BelriVo.Core.Data.Models.Data
{
    /// <summary>
    /// Changes to the system info record; a null flag leaves the stored value as it is.
    /// </summary>
    public class SystemInfoContainer
    {
        public bool? ShowedStorageShortageAlertDialog { get; set; }

        public bool? ShowedDatabaseShortageAlertDialog { get; set; }

        public bool? ShowedAlertDialogAboutShouldReduceMessage { get; set; }

        public bool? MainPageFilterGroupCollapsed { get; set; }

        public bool? MainPageLocalBoxGroupCollapsed { get; set; }
    }
}
