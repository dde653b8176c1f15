/*
 * Registers each persisted object class with the default Realm schema, so Realm instances opened
 * without an explicit schema know these types. The small class at the end only holds version
 * strings as constants.
 */
using Realms.Schema;

internal class RealmModuleInitializer
{
    /// <summary>
    /// The Preserve attribute keeps this method from being stripped when the linker trims
    /// unreferenced code.
    /// </summary>
    [Realms.PreserveAttribute]
    public static void Initialize()
    {
        // A persisted class missing from this list is absent from the default schema, so each new
        // object type needs an entry here. The list spans both the Data and the Models.Objects
        // namespaces.
        RealmSchema.AddDefaultTypes(new System.Collections.Generic.List<System.Type>
        {
            typeof(BelriVo.Core.Data.AccountObject),
            typeof(BelriVo.Core.Data.AddressObject),
            typeof(BelriVo.Core.Data.AttachmentObject),
            typeof(BelriVo.Core.Data.AutoReSendInfoObject),
            typeof(BelriVo.Core.Data.BackupInfoObject),
            typeof(BelriVo.Core.Data.CurrentIdObject),
            typeof(BelriVo.Core.Data.DeviceInformationObject),
            typeof(BelriVo.Core.Data.FieldConditionObject),
            typeof(BelriVo.Core.Data.FilterObject),
            typeof(BelriVo.Core.Data.FolderObject),
            typeof(BelriVo.Core.Data.MessageObject),
            typeof(BelriVo.Core.Data.NotifyUpdateSettingObject),
            typeof(BelriVo.Core.Data.OperateConditionObject),
            typeof(BelriVo.Core.Data.SearchTextObject),
            typeof(BelriVo.Core.Data.SearchTextTableObject),
            typeof(BelriVo.Core.Data.ServerInfoObject),
            typeof(BelriVo.Core.Data.SettingsObject),
            typeof(BelriVo.Core.Data.SignalUidObject),
            typeof(BelriVo.Core.Data.SyncOperationObject),
            typeof(BelriVo.Core.Data.SystemInfoObject),
            typeof(BelriVo.Core.Data.Models.Objects.DefinedProfileIconObject),
            typeof(BelriVo.Core.Data.Models.Objects.InfoAddressObject),
            typeof(BelriVo.Core.Data.Models.Objects.UpdateInfoNotificationObject),
            typeof(BelriVo.Core.Data.Models.Objects.UpdateInformationObject),
        });
    }

}

/// <summary>
/// Holds the Fody and Realm version strings as compile-time constants.
/// </summary>
internal class BelriVoCoreData_ProcessedByFody
{
    internal const string FodyVersion = "6.5.3.0";
    internal const string Realm = "10.5.1.0";
}
