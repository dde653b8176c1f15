namespace BelriVo.Core.Data.Models.Data
{
    /// <summary>
    /// Changes to the update notification settings; a null value leaves the stored one as it is.
    /// </summary>
    public class UpdateNotificationSettingsContainer
    {
        public long? DateWhenDialogWasLastDisplayed { get; set; }

        public bool? IsNotifiedByNotification { get; set; }

        public bool? IsNotifiedByDialog { get; set; }

        public bool? IsOkButtonPressed { get; set; }

        public bool? DoNotDisplayDialogFromNextTime { get; set; }

        public long? NextFetchTime { get; set; }

        public bool? ShouldCheckUpdateOnForeground { get; set; }

        public bool? IsUsedTestingSetting { get; set; }

        public string CommonUrl { get; set; }
    }
}
