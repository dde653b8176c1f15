namespace BelriVo.Core.UI.Debug.Models
{
    /// <summary>Page model of the debug Settings page: its menu items.</summary>
    public interface IDebugSettingsPageModel : IDebugBaseMenuPageModel
    {
    }

    /// <summary>Page model of the debug OtherOperations page: its menu items.</summary>
    public interface IDebugOtherOperationsPageModel : IDebugBaseMenuPageModel
    {
    }

    /// <summary>Page model of the debug MessageOperations page: its menu items.</summary>
    public interface IDebugMessageOperationsPageModel : IDebugBaseMenuPageModel
    {
    }

    /// <summary>Page model of the debug Menu page: its menu items.</summary>
    public interface IDebugMenuPageModel : IDebugBaseMenuPageModel
    {
    }

    /// <summary>Page model of the debug FolderOperations page: its menu items.</summary>
    public interface IDebugFolderOperationsPageModel : IDebugBaseMenuPageModel
    {
    }

    /// <summary>Page model of the debug AccountOperations page: its menu items.</summary>
    public interface IDebugAccountOperationsPageModel : IDebugBaseMenuPageModel
    {
    }

    /// <summary>Page model of the debug ads settings page.</summary>
    public interface IDebugAdsSettingsPageModel
    {
        System.Threading.Tasks.Task Initialize(BelriVo.Core.DataStore.CommonDataStore dataStore);

        Reactive.Bindings.ReactiveProperty<bool> IsShowAds { get; }
    }
}
