namespace DRARINIX.Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class DrarinixResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal DrarinixResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DRARINIX.Resources.DrarinixResources", typeof(DrarinixResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string AccountDbRecoveredError {
            get {
                return ResourceManager.GetString("AccountDbRecoveredError", resourceCulture);
            }
        }
        
        public static string AccountDbRecoveredErrorOkButton {
            get {
                return ResourceManager.GetString("AccountDbRecoveredErrorOkButton", resourceCulture);
            }
        }
        
        public static string AccountDetailUpdateSettings {
            get {
                return ResourceManager.GetString("AccountDetailUpdateSettings", resourceCulture);
            }
        }
        
        public static string AccountRestorationStart {
            get {
                return ResourceManager.GetString("AccountRestorationStart", resourceCulture);
            }
        }
        
        public static string AddressChangeAndFilterSetting {
            get {
                return ResourceManager.GetString("AddressChangeAndFilterSetting", resourceCulture);
            }
        }
        
        public static string AddressChangedMessage {
            get {
                return ResourceManager.GetString("AddressChangedMessage", resourceCulture);
            }
        }
        
        public static string AddressPortability {
            get {
                return ResourceManager.GetString("AddressPortability", resourceCulture);
            }
        }
        
        public static string AddressPortabilityDifferentUserId {
            get {
                return ResourceManager.GetString("AddressPortabilityDifferentUserId", resourceCulture);
            }
        }
        
        public static string AddressPortabilityFailedToScraping {
            get {
                return ResourceManager.GetString("AddressPortabilityFailedToScraping", resourceCulture);
            }
        }
        
        public static string AddressPortabilityMenu {
            get {
                return ResourceManager.GetString("AddressPortabilityMenu", resourceCulture);
            }
        }
        
        public static string AddressPortabilitySucceedScraping {
            get {
                return ResourceManager.GetString("AddressPortabilitySucceedScraping", resourceCulture);
            }
        }
        
        public static string AnalyticsAgree {
            get {
                return ResourceManager.GetString("AnalyticsAgree", resourceCulture);
            }
        }
        
        public static string AnalyticsDisAgree {
            get {
                return ResourceManager.GetString("AnalyticsDisAgree", resourceCulture);
            }
        }
        
        public static string AnalyticsPageSettingTitle {
            get {
                return ResourceManager.GetString("AnalyticsPageSettingTitle", resourceCulture);
            }
        }
        
        public static string AnalyticsPageTitle {
            get {
                return ResourceManager.GetString("AnalyticsPageTitle", resourceCulture);
            }
        }
        
        public static string AuApps {
            get {
                return ResourceManager.GetString("AuApps", resourceCulture);
            }
        }
        
        public static string BackupComplete {
            get {
                return ResourceManager.GetString("BackupComplete", resourceCulture);
            }
        }
        
        public static string BackupCompleteToGoogleDrive {
            get {
                return ResourceManager.GetString("BackupCompleteToGoogleDrive", resourceCulture);
            }
        }
        
        public static string BackupExecutingTitle {
            get {
                return ResourceManager.GetString("BackupExecutingTitle", resourceCulture);
            }
        }
        
        public static string BackupFailCancelled {
            get {
                return ResourceManager.GetString("BackupFailCancelled", resourceCulture);
            }
        }
        
        public static string BackupFailEncrypt {
            get {
                return ResourceManager.GetString("BackupFailEncrypt", resourceCulture);
            }
        }
        
        public static string BackupFailInvalidPath {
            get {
                return ResourceManager.GetString("BackupFailInvalidPath", resourceCulture);
            }
        }
        
        public static string BackupFailMemoryFull {
            get {
                return ResourceManager.GetString("BackupFailMemoryFull", resourceCulture);
            }
        }
        
        public static string BackupFailRunningMImap {
            get {
                return ResourceManager.GetString("BackupFailRunningMImap", resourceCulture);
            }
        }
        
        public static string BackupFailStorageFull {
            get {
                return ResourceManager.GetString("BackupFailStorageFull", resourceCulture);
            }
        }
        
        public static string BackupFailZipFilToolLarge {
            get {
                return ResourceManager.GetString("BackupFailZipFilToolLarge", resourceCulture);
            }
        }
        
        public static string BackupInterruption {
            get {
                return ResourceManager.GetString("BackupInterruption", resourceCulture);
            }
        }
        
        public static string BackupItem {
            get {
                return ResourceManager.GetString("BackupItem", resourceCulture);
            }
        }
        
        public static string BackupProvErrorMessage {
            get {
                return ResourceManager.GetString("BackupProvErrorMessage", resourceCulture);
            }
        }
        
        public static string BackupProvErrorTitle {
            get {
                return ResourceManager.GetString("BackupProvErrorTitle", resourceCulture);
            }
        }
        
        public static string BackupRestore {
            get {
                return ResourceManager.GetString("BackupRestore", resourceCulture);
            }
        }
        
        public static string BackupRestoreConfirmationAccept {
            get {
                return ResourceManager.GetString("BackupRestoreConfirmationAccept", resourceCulture);
            }
        }
        
        public static string BackupRestoreConfirmationMessage {
            get {
                return ResourceManager.GetString("BackupRestoreConfirmationMessage", resourceCulture);
            }
        }
        
        public static string BackupRestoreConfirmationSkip {
            get {
                return ResourceManager.GetString("BackupRestoreConfirmationSkip", resourceCulture);
            }
        }
        
        public static string BackupRestoreConfirmationTitle {
            get {
                return ResourceManager.GetString("BackupRestoreConfirmationTitle", resourceCulture);
            }
        }
        
        public static string BackupRestoreErrorOffline {
            get {
                return ResourceManager.GetString("BackupRestoreErrorOffline", resourceCulture);
            }
        }
        
        public static string BackupRestoreExecutingMessage {
            get {
                return ResourceManager.GetString("BackupRestoreExecutingMessage", resourceCulture);
            }
        }
        
        public static string BackupRestoreExecutingSdCardMessage {
            get {
                return ResourceManager.GetString("BackupRestoreExecutingSdCardMessage", resourceCulture);
            }
        }
        
        public static string BackupRestoreProgressPercent {
            get {
                return ResourceManager.GetString("BackupRestoreProgressPercent", resourceCulture);
            }
        }
        
        public static string BackupSuccess {
            get {
                return ResourceManager.GetString("BackupSuccess", resourceCulture);
            }
        }
        
        public static string BackupTitle {
            get {
                return ResourceManager.GetString("BackupTitle", resourceCulture);
            }
        }
        
        public static string Canceling {
            get {
                return ResourceManager.GetString("Canceling", resourceCulture);
            }
        }
        
        public static string ConfirmToUseMobileNetwork {
            get {
                return ResourceManager.GetString("ConfirmToUseMobileNetwork", resourceCulture);
            }
        }
        
        public static string ConfirmDeleteOldSimInfoDialogMessage {
            get {
                return ResourceManager.GetString("ConfirmDeleteOldSimInfoDialogMessage", resourceCulture);
            }
        }
        
        public static string ProvConfirmUseMobileNetwork {
            get {
                return ResourceManager.GetString("ProvConfirmUseMobileNetwork", resourceCulture);
            }
        }
        
        public static string ConfirmToUseMobileNetworkMessage {
            get {
                return ResourceManager.GetString("ConfirmToUseMobileNetworkMessage", resourceCulture);
            }
        }
        
        public static string DebugSettings {
            get {
                return ResourceManager.GetString("DebugSettings", resourceCulture);
            }
        }
        
        public static string EmailInfo {
            get {
                return ResourceManager.GetString("EmailInfo", resourceCulture);
            }
        }
        
        public static string EmailInfoNumOfMailsUsageDetails {
            get {
                return ResourceManager.GetString("EmailInfoNumOfMailsUsageDetails", resourceCulture);
            }
        }
        
        public static string EmailInfoSaveLocally {
            get {
                return ResourceManager.GetString("EmailInfoSaveLocally", resourceCulture);
            }
        }
        
        public static string EmailInfoServerSynchronization {
            get {
                return ResourceManager.GetString("EmailInfoServerSynchronization", resourceCulture);
            }
        }
        
        public static string EmailInfoStorageUsageDetails {
            get {
                return ResourceManager.GetString("EmailInfoStorageUsageDetails", resourceCulture);
            }
        }
        
        public static string EmailMenu {
            get {
                return ResourceManager.GetString("EmailMenu", resourceCulture);
            }
        }
        
        public static string EmailSettings {
            get {
                return ResourceManager.GetString("EmailSettings", resourceCulture);
            }
        }
        
        public static string EncryptingBackupData {
            get {
                return ResourceManager.GetString("EncryptingBackupData", resourceCulture);
            }
        }
        
        public static string ErrorNoUim {
            get {
                return ResourceManager.GetString("ErrorNoUim", resourceCulture);
            }
        }
        
        public static string FailedToSaveGoogleDrive {
            get {
                return ResourceManager.GetString("FailedToSaveGoogleDrive", resourceCulture);
            }
        }
        
        public static string Faq {
            get {
                return ResourceManager.GetString("Faq", resourceCulture);
            }
        }
        
        public static string FilterAllReceiveMessage {
            get {
                return ResourceManager.GetString("FilterAllReceiveMessage", resourceCulture);
            }
        }
        
        public static string FilterAllSentMessage {
            get {
                return ResourceManager.GetString("FilterAllSentMessage", resourceCulture);
            }
        }
        
        public static string FilterNameContactsRegistered {
            get {
                return ResourceManager.GetString("FilterNameContactsRegistered", resourceCulture);
            }
        }
        
        public static string FilterNameFromAuMail {
            get {
                return ResourceManager.GetString("FilterNameFromAuMail", resourceCulture);
            }
        }
        
        public static string FolderNameDraft {
            get {
                return ResourceManager.GetString("FolderNameDraft", resourceCulture);
            }
        }
        
        public static string FolderNameInbox {
            get {
                return ResourceManager.GetString("FolderNameInbox", resourceCulture);
            }
        }
        
        public static string FolderNameOldBox {
            get {
                return ResourceManager.GetString("FolderNameOldBox", resourceCulture);
            }
        }
        
        public static string FolderNameSent {
            get {
                return ResourceManager.GetString("FolderNameSent", resourceCulture);
            }
        }
        
        public static string FolderNameStorage {
            get {
                return ResourceManager.GetString("FolderNameStorage", resourceCulture);
            }
        }
        
        public static string FolderNameTrash {
            get {
                return ResourceManager.GetString("FolderNameTrash", resourceCulture);
            }
        }
        
        public static string FolderNotificationRegisterOperationExplanation {
            get {
                return ResourceManager.GetString("FolderNotificationRegisterOperationExplanation", resourceCulture);
            }
        }
        
        public static string GoogleDrive {
            get {
                return ResourceManager.GetString("GoogleDrive", resourceCulture);
            }
        }
        
        public static string ImageResizeResultSuccess {
            get {
                return ResourceManager.GetString("ImageResizeResultSuccess", resourceCulture);
            }
        }
        
        public static string IndividualNotificationRegisterAddressEmptyMessage {
            get {
                return ResourceManager.GetString("IndividualNotificationRegisterAddressEmptyMessage", resourceCulture);
            }
        }
        
        public static string IndividualNotificationRegisterButton {
            get {
                return ResourceManager.GetString("IndividualNotificationRegisterButton", resourceCulture);
            }
        }
        
        public static string IndividualNotificationRegisterOperationExplanation {
            get {
                return ResourceManager.GetString("IndividualNotificationRegisterOperationExplanation", resourceCulture);
            }
        }
        
        public static string IndividualNotificationRegisterPageTitle {
            get {
                return ResourceManager.GetString("IndividualNotificationRegisterPageTitle", resourceCulture);
            }
        }
        
        public static string IndividualNotificationRegistrationUpperLimitMessage {
            get {
                return ResourceManager.GetString("IndividualNotificationRegistrationUpperLimitMessage", resourceCulture);
            }
        }
        
        public static string IndividualNotificationSetting {
            get {
                return ResourceManager.GetString("IndividualNotificationSetting", resourceCulture);
            }
        }
        
        public static string IndividualNotificationSettingAdd {
            get {
                return ResourceManager.GetString("IndividualNotificationSettingAdd", resourceCulture);
            }
        }
        
        public static string Introduction {
            get {
                return ResourceManager.GetString("Introduction", resourceCulture);
            }
        }
        
        public static string LatestApp {
            get {
                return ResourceManager.GetString("LatestApp", resourceCulture);
            }
        }
        
        public static string MDSettingAddressConfirmMessage1 {
            get {
                return ResourceManager.GetString("MDSettingAddressConfirmMessage1", resourceCulture);
            }
        }
        
        public static string MDSettingAddressConfirmMessage2 {
            get {
                return ResourceManager.GetString("MDSettingAddressConfirmMessage2", resourceCulture);
            }
        }
        
        public static string MDSettingAlternativeMessage1 {
            get {
                return ResourceManager.GetString("MDSettingAlternativeMessage1", resourceCulture);
            }
        }
        
        public static string MDSettingAlternativeMessage2 {
            get {
                return ResourceManager.GetString("MDSettingAlternativeMessage2", resourceCulture);
            }
        }
        
        public static string MDSettingErrorMessage1 {
            get {
                return ResourceManager.GetString("MDSettingErrorMessage1", resourceCulture);
            }
        }
        
        public static string MDSettingErrorMessage2 {
            get {
                return ResourceManager.GetString("MDSettingErrorMessage2", resourceCulture);
            }
        }
        
        public static string MDSettingLoginWithOtherId {
            get {
                return ResourceManager.GetString("MDSettingLoginWithOtherId", resourceCulture);
            }
        }
        
        public static string MDSettingSwitchLine {
            get {
                return ResourceManager.GetString("MDSettingSwitchLine", resourceCulture);
            }
        }
        
        public static string MailDetailBottomTabDelete {
            get {
                return ResourceManager.GetString("MailDetailBottomTabDelete", resourceCulture);
            }
        }
        
        public static string MailDetailBottomTabFlag {
            get {
                return ResourceManager.GetString("MailDetailBottomTabFlag", resourceCulture);
            }
        }
        
        public static string MailDetailBottomTabOthers {
            get {
                return ResourceManager.GetString("MailDetailBottomTabOthers", resourceCulture);
            }
        }
        
        public static string MailDetailBottomTabReplyForward {
            get {
                return ResourceManager.GetString("MailDetailBottomTabReplyForward", resourceCulture);
            }
        }
        
        public static string MailDetailPageSaveMail {
            get {
                return ResourceManager.GetString("MailDetailPageSaveMail", resourceCulture);
            }
        }
        
        public static string MailDetailPageSpamMail {
            get {
                return ResourceManager.GetString("MailDetailPageSpamMail", resourceCulture);
            }
        }
        
        public static string MailDetailPageSpamMailResultError {
            get {
                return ResourceManager.GetString("MailDetailPageSpamMailResultError", resourceCulture);
            }
        }
        
        public static string MailDetailPageSpamMailResultSuccess {
            get {
                return ResourceManager.GetString("MailDetailPageSpamMailResultSuccess", resourceCulture);
            }
        }
        
        public static string MailGroupListPageTabTitle {
            get {
                return ResourceManager.GetString("MailGroupListPageTabTitle", resourceCulture);
            }
        }
        
        public static string MailListPageTabTitle {
            get {
                return ResourceManager.GetString("MailListPageTabTitle", resourceCulture);
            }
        }
        
        public static string MainPageTitle {
            get {
                return ResourceManager.GetString("MainPageTitle", resourceCulture);
            }
        }
        
        public static string MultiDeviceSettingConfirmMessage {
            get {
                return ResourceManager.GetString("MultiDeviceSettingConfirmMessage", resourceCulture);
            }
        }
        
        public static string NoPhoneNumber {
            get {
                return ResourceManager.GetString("NoPhoneNumber", resourceCulture);
            }
        }
        
        public static string NoReportSpamMailCheck {
            get {
                return ResourceManager.GetString("NoReportSpamMailCheck", resourceCulture);
            }
        }
        
        public static string NotificationPermissionDialogMessage {
            get {
                return ResourceManager.GetString("NotificationPermissionDialogMessage", resourceCulture);
            }
        }
        
        public static string NotificationPermissionDialogSettingButton {
            get {
                return ResourceManager.GetString("NotificationPermissionDialogSettingButton", resourceCulture);
            }
        }
        
        public static string NotificationPermissionDialogSkipButton {
            get {
                return ResourceManager.GetString("NotificationPermissionDialogSkipButton", resourceCulture);
            }
        }
        
        public static string NotificationPermissionDialogTitle {
            get {
                return ResourceManager.GetString("NotificationPermissionDialogTitle", resourceCulture);
            }
        }
        
        public static string OperationGuide {
            get {
                return ResourceManager.GetString("OperationGuide", resourceCulture);
            }
        }
        
        public static string PermissionDenyButton {
            get {
                return ResourceManager.GetString("PermissionDenyButton", resourceCulture);
            }
        }
        
        public static string PermissionNextButton {
            get {
                return ResourceManager.GetString("PermissionNextButton", resourceCulture);
            }
        }
        
        public static string PermissionRequestMessageForNext {
            get {
                return ResourceManager.GetString("PermissionRequestMessageForNext", resourceCulture);
            }
        }
        
        public static string PermissionRequestMessageForSetting {
            get {
                return ResourceManager.GetString("PermissionRequestMessageForSetting", resourceCulture);
            }
        }
        
        public static string PermissionRequestTitle {
            get {
                return ResourceManager.GetString("PermissionRequestTitle", resourceCulture);
            }
        }
        
        public static string PermissionSettingButton {
            get {
                return ResourceManager.GetString("PermissionSettingButton", resourceCulture);
            }
        }
        
        public static string PermissionUsage {
            get {
                return ResourceManager.GetString("PermissionUsage", resourceCulture);
            }
        }
        
        public static string ProvDoneMessage {
            get {
                return ResourceManager.GetString("ProvDoneMessage", resourceCulture);
            }
        }
        
        public static string ProvErrorCannotUserImap {
            get {
                return ResourceManager.GetString("ProvErrorCannotUserImap", resourceCulture);
            }
        }
        
        public static string ProvErrorClose {
            get {
                return ResourceManager.GetString("ProvErrorClose", resourceCulture);
            }
        }
        
        public static string ProvErrorOffline {
            get {
                return ResourceManager.GetString("ProvErrorOffline", resourceCulture);
            }
        }
        
        public static string ProvErrorWithErrorCode {
            get {
                return ResourceManager.GetString("ProvErrorWithErrorCode", resourceCulture);
            }
        }
        
        public static string ProvSettingAccept {
            get {
                return ResourceManager.GetString("ProvSettingAccept", resourceCulture);
            }
        }
        
        public static string ProvSettingCancel {
            get {
                return ResourceManager.GetString("ProvSettingCancel", resourceCulture);
            }
        }
        
        public static string ProvSyncSettingConfirmMessage {
            get {
                return ResourceManager.GetString("ProvSyncSettingConfirmMessage", resourceCulture);
            }
        }
        
        public static string ReSelectTapToGetGoogleDrivePermission {
            get {
                return ResourceManager.GetString("ReSelectTapToGetGoogleDrivePermission", resourceCulture);
            }
        }
        
        public static string ReSelectTapToGetSdCardPermission {
            get {
                return ResourceManager.GetString("ReSelectTapToGetSdCardPermission", resourceCulture);
            }
        }
        
        public static string Redistribution {
            get {
                return ResourceManager.GetString("Redistribution", resourceCulture);
            }
        }
        
        public static string ReistributionConfirmAlertMessage {
            get {
                return ResourceManager.GetString("ReistributionConfirmAlertMessage", resourceCulture);
            }
        }
        
        public static string RemoveIndividualNotificationSettingAlerAcceptButton {
            get {
                return ResourceManager.GetString("RemoveIndividualNotificationSettingAlerAcceptButton", resourceCulture);
            }
        }
        
        public static string RemoveIndividualNotificationSettingAlerMessage {
            get {
                return ResourceManager.GetString("RemoveIndividualNotificationSettingAlerMessage", resourceCulture);
            }
        }
        
        public static string RemoveMailPeriodDaysSetting {
            get {
                return ResourceManager.GetString("RemoveMailPeriodDaysSetting", resourceCulture);
            }
        }
        
        public static string RemoveMailPeriodDaysSettingIsOff {
            get {
                return ResourceManager.GetString("RemoveMailPeriodDaysSettingIsOff", resourceCulture);
            }
        }
        
        public static string RemoveMailPeriodDaysSettingIsSixMonths {
            get {
                return ResourceManager.GetString("RemoveMailPeriodDaysSettingIsSixMonths", resourceCulture);
            }
        }
        
        public static string RemoveMailPeriodDaysSettingIsThirdteenMonths {
            get {
                return ResourceManager.GetString("RemoveMailPeriodDaysSettingIsThirdteenMonths", resourceCulture);
            }
        }
        
        public static string RemoveMailPeriodDaysSettingIsThreeMonths {
            get {
                return ResourceManager.GetString("RemoveMailPeriodDaysSettingIsThreeMonths", resourceCulture);
            }
        }
        
        public static string ReportSpamMailCheck {
            get {
                return ResourceManager.GetString("ReportSpamMailCheck", resourceCulture);
            }
        }
        
        public static string ReportSpamSelectedMailNoMailSelectedAlertMessage {
            get {
                return ResourceManager.GetString("ReportSpamSelectedMailNoMailSelectedAlertMessage", resourceCulture);
            }
        }
        
        public static string RequestAnalyticsPageTitle {
            get {
                return ResourceManager.GetString("RequestAnalyticsPageTitle", resourceCulture);
            }
        }
        
        public static string RestoreCancel {
            get {
                return ResourceManager.GetString("RestoreCancel", resourceCulture);
            }
        }
        
        public static string RestoreCompleteTitle {
            get {
                return ResourceManager.GetString("RestoreCompleteTitle", resourceCulture);
            }
        }
        
        public static string RestoreExecutingTitle {
            get {
                return ResourceManager.GetString("RestoreExecutingTitle", resourceCulture);
            }
        }
        
        public static string RestoreFailAccount {
            get {
                return ResourceManager.GetString("RestoreFailAccount", resourceCulture);
            }
        }
        
        public static string RestoreFailRunningMImap {
            get {
                return ResourceManager.GetString("RestoreFailRunningMImap", resourceCulture);
            }
        }
        
        public static string RestoreFileNotFound {
            get {
                return ResourceManager.GetString("RestoreFileNotFound", resourceCulture);
            }
        }
        
        public static string RestoreInterruption {
            get {
                return ResourceManager.GetString("RestoreInterruption", resourceCulture);
            }
        }
        
        public static string RestoreItem {
            get {
                return ResourceManager.GetString("RestoreItem", resourceCulture);
            }
        }
        
        public static string RestoreMemoryFull {
            get {
                return ResourceManager.GetString("RestoreMemoryFull", resourceCulture);
            }
        }
        
        public static string RestoreProvisioningError {
            get {
                return ResourceManager.GetString("RestoreProvisioningError", resourceCulture);
            }
        }
        
        public static string RestoreStorageFull {
            get {
                return ResourceManager.GetString("RestoreStorageFull", resourceCulture);
            }
        }
        
        public static string RestoreSuccess {
            get {
                return ResourceManager.GetString("RestoreSuccess", resourceCulture);
            }
        }
        
        public static string RestoreTitle {
            get {
                return ResourceManager.GetString("RestoreTitle", resourceCulture);
            }
        }
        
        public static string SDCard {
            get {
                return ResourceManager.GetString("SDCard", resourceCulture);
            }
        }
        
        public static string SelectBackupDestination {
            get {
                return ResourceManager.GetString("SelectBackupDestination", resourceCulture);
            }
        }
        
        public static string SelectRestoreSource {
            get {
                return ResourceManager.GetString("SelectRestoreSource", resourceCulture);
            }
        }
        
        public static string SelectTapToGetPermission {
            get {
                return ResourceManager.GetString("SelectTapToGetPermission", resourceCulture);
            }
        }
        
        public static string SenderActionMakeCall {
            get {
                return ResourceManager.GetString("SenderActionMakeCall", resourceCulture);
            }
        }
        
        public static string Start {
            get {
                return ResourceManager.GetString("Start", resourceCulture);
            }
        }
        
        public static string StartBackup {
            get {
                return ResourceManager.GetString("StartBackup", resourceCulture);
            }
        }
        
        public static string StartRestore {
            get {
                return ResourceManager.GetString("StartRestore", resourceCulture);
            }
        }
        
        public static string Support {
            get {
                return ResourceManager.GetString("Support", resourceCulture);
            }
        }
        
        public static string SyncSetting {
            get {
                return ResourceManager.GetString("SyncSetting", resourceCulture);
            }
        }
        
        public static string UploadingBackupDataToGoogleDrive {
            get {
                return ResourceManager.GetString("UploadingBackupDataToGoogleDrive", resourceCulture);
            }
        }
        
        public static string WebSettingConfirmMessage {
            get {
                return ResourceManager.GetString("WebSettingConfirmMessage", resourceCulture);
            }
        }
        
        public static string BackupFailRunningInAppBackup {
            get {
                return ResourceManager.GetString("BackupFailRunningInAppBackup", resourceCulture);
            }
        }
        
        public static string BackupInfo {
            get {
                return ResourceManager.GetString("BackupInfo", resourceCulture);
            }
        }
        
        public static string BackupProgressNotification {
            get {
                return ResourceManager.GetString("BackupProgressNotification", resourceCulture);
            }
        }
        
        public static string BackupSizeNotification {
            get {
                return ResourceManager.GetString("BackupSizeNotification", resourceCulture);
            }
        }
        
        public static string BackupSizeOverDialogMessage {
            get {
                return ResourceManager.GetString("BackupSizeOverDialogMessage", resourceCulture);
            }
        }
        
        public static string BackupSizeOverDialogMessageForAuCloud {
            get {
                return ResourceManager.GetString("BackupSizeOverDialogMessageForAuCloud", resourceCulture);
            }
        }
        
        public static string DirectBootNotificationTitle {
            get {
                return ResourceManager.GetString("DirectBootNotificationTitle", resourceCulture);
            }
        }
        
        public static string DirectBootNotificationContent {
            get {
                return ResourceManager.GetString("DirectBootNotificationContent", resourceCulture);
            }
        }
        
        public static string IndividualNotificationGroupName {
            get {
                return ResourceManager.GetString("IndividualNotificationGroupName", resourceCulture);
            }
        }
        
        public static string PrepareBackupNotification {
            get {
                return ResourceManager.GetString("PrepareBackupNotification", resourceCulture);
            }
        }
        
        public static string RestartAppNotificationTitle {
            get {
                return ResourceManager.GetString("RestartAppNotificationTitle", resourceCulture);
            }
        }
        
        public static string RestartAppNotificationContent {
            get {
                return ResourceManager.GetString("RestartAppNotificationContent", resourceCulture);
            }
        }
        
        public static string RestoreFailRunningInAppBackup {
            get {
                return ResourceManager.GetString("RestoreFailRunningInAppBackup", resourceCulture);
            }
        }
        
        public static string RestoreProgressNotification {
            get {
                return ResourceManager.GetString("RestoreProgressNotification", resourceCulture);
            }
        }
        
        public static string DataMigrationCannotLaunch {
            get {
                return ResourceManager.GetString("DataMigrationCannotLaunch", resourceCulture);
            }
        }
        
        public static string TooLongUserFolderName {
            get {
                return ResourceManager.GetString("TooLongUserFolderName", resourceCulture);
            }
        }
        
        public static string UpdateMessageNotification {
            get {
                return ResourceManager.GetString("UpdateMessageNotification", resourceCulture);
            }
        }
    }
}
