/*
 * Backs a mail folder settings page. It loads a folder by id from the data store and exposes the
 * folder's name, notification mode and distribution conditions as reactive properties. It also
 * lets the page rename the folder or switch the notification mode. InitializeAsync must run first,
 * because the rename, notification, event and navigation methods read _account and _folder without
 * a null check. Between OnSubscribe and OnUnsubscribe (or Dispose), data store events refresh the
 * shown name or flag the folder as deleted.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using BelriVo.Core.Common.DataStore;
using BelriVo.Core.Common.Notification;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Common.Utility.FolderValidator;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Resources;
using Prism.Navigation;
using Reactive.Bindings;
using Unity;

using System.Reactive.Disposables;
using System.Threading.Tasks;

namespace BelriVo.Core.UI.Models
{
  public class MailFolderSettingsPageModel : IMailFolderSettingsPageModel, IDisposable
  {
    private const string LogTag = "MailFolderSettingsPageModel";

    private readonly CommonDataStore _dataStore;

    private IAccount _account;
    private IFolder _folder;
    private IFolderNotificationService _folderNotificationService;
    private IFolderValidatorFactory _folderValidatorFactory;

    private readonly DataStoreMessagingCenter _messagingCenter = new DataStoreMessagingCenter();

    private readonly CompositeDisposable _disposable = new CompositeDisposable();

    public ReactiveProperty<string> FolderName { get; } = new ReactiveProperty<string>();
    public ReactiveProperty<string> Notification { get; } = new ReactiveProperty<string>();
    public ReactiveProperty<bool> IsConditionExists { get; } = new ReactiveProperty<bool>();
    public ReactiveProperty<bool> IsFolderDeleted { get; } = new ReactiveProperty<bool>();
    public ObservableCollection<(FieldType, string)> Conditions { get; } = new ObservableCollection<(FieldType, string)>();

    public MailFolderSettingsPageModel() : this(new CommonDataStore())
    {
    }

    /// <summary>
    /// The notification service may be null here, since InitializeAsync can supply it later.
    /// Without an explicit validator factory, the one registered in the dependency container is
    /// resolved.
    /// </summary>
    internal MailFolderSettingsPageModel(CommonDataStore dataStore, IFolderNotificationService folderNotificationService = null, IFolderValidatorFactory folderValidatorFactory = null)
    {
      _dataStore = dataStore;
      _folderNotificationService = folderNotificationService;
      _folderValidatorFactory = folderValidatorFactory ?? DependencyManager.Instance.Container.Resolve<IFolderValidatorFactory>();
    }

    public async Task InitializeAsync(IAccount account, long? folderId, IFolderNotificationService folderNotificationService)
    {
      // A missing account or folder id leaves every property unchanged, so ReloadAsync before a
      // successful initialization does nothing.
      if (account == null || folderId == null)
      {
        return;
      }

      // A null argument keeps the earlier service, which is how ReloadAsync reuses it.
      if (folderNotificationService != null)
      {
        _folderNotificationService = folderNotificationService;
      }

      _account = account;
      // The folder is set first because the notification and condition steps read _folder. If the
      // store returns no folder, _folder keeps its previous value (null on first load), and the
      // next two steps work on that value.
      InitializeFolder(await _dataStore.GetFolderAsync(folderId.Value));
      InitializeNotification(_folder);
      await InitializeConditionsAsync(_folder);
    }

    public async Task ReloadAsync()
    {
      await InitializeAsync(_account, _folder?.FolderId, null);
    }

    internal void InitializeFolder(IFolder folder)
    {
      if (folder == null)
      {
        return;
      }

      _folder = folder;
      FolderName.Value = _folder.FolderName;
      IsFolderDeleted.Value = false;
    }

    internal void InitializeNotification(IFolder folder)
    {
      // Notification stays unchanged when the service is missing or not available. Otherwise an
      // entry from Get selects the folder-specific label, and no entry selects the standard label.
      if (folder == null || _folderNotificationService?.IsAvailable != true)
      {
        return;
      }

      Notification.Value = (_folderNotificationService?.Get(folder) != null)
        ? AppResources.FolderNotificationSettingsFolderSpecific
        : AppResources.FolderNotificationSettingsStandard;
    }

    internal async Task InitializeConditionsAsync(IFolder folder)
    {
      if (folder == null)
      {
        return;
      }

      // The list is cleared before the await so a reload does not duplicate entries. Only the
      // first distribution returned is read, and conditions without a field type or with an empty
      // value are skipped.
      Conditions.Clear();
      var distributionList = await _dataStore.GetDistributionListAsync(new[] { folder.FolderId });
      var distribution = distributionList?.FirstOrDefault();
      var conditions = distribution?.FieldConditionList;
      conditions?.ForEach(condition =>
      {
        if (condition.FieldType.HasValue && !string.IsNullOrEmpty(condition.stringValue))
        {
          AddCondition(condition.FieldType.Value.ToFieldType(), condition.stringValue);
        }
      });

      IsConditionExists.Value = Conditions.Any();
    }

    internal void AddCondition(FieldType type, string text)
    {
      // Only these three field types reach the list; every other type is dropped.
      switch (type)
      {
        case FieldType.FromAddress:
        case FieldType.Subject:
        case FieldType.MailAddress:
          Conditions.Add((type, text));
          break;
      }
    }

    public async Task<string> UpdateFolderNameAsync(string folderName)
    {
      // Returns null when there is nothing to report: either the name after RemoveWhiteSpaces
      // equals the current FolderName (a case-sensitive comparison), or the rename succeeds.
      // Otherwise it returns the validator's message. For example, if the current name is Work and
      // the cleaned input is Work, neither validation nor rename runs.
      folderName = FolderCreationModelHelper.RemoveWhiteSpaces(folderName);
      if (FolderName.Value.Equals(folderName))
      {
        return null;
      }

      var validateResult = await _folderValidatorFactory.GetFolderNameValidator(_account, folderName).ValidateAsync();
      if (!validateResult.IsValid)
      {
        return validateResult.Message;
      }

      await _dataStore.RenameFolderAsync(_account, _folder, folderName, true);
      return null;
    }

    public async Task<bool> ExistsTargetFolderAsync()
    {
      return (await _dataStore.GetFolderListAsync(_account)).Any(folder => folder.FolderId == _folder?.FolderId);
    }

    public async Task ChangeFolderNotificationStandardAsync()
    {
      await _folderNotificationService.DeleteAsync(_folder.FolderId);
      InitializeNotification(_folder);
    }

    public async Task ChangeFolderNotificationFolderSpecificAsync()
    {
      // After the folder-specific entry is created, the label is refreshed and that entry's
      // settings open at once. OpenFolderNotificationSettings returns early if Get finds no entry.
      await _folderNotificationService.CreateAsync(_folder);
      InitializeNotification(_folder);
      OpenFolderNotificationSettings();
    }

    public void OpenFolderNotificationSettings()
    {
      var folderNotification = _folderNotificationService.Get(_folder);
      if (folderNotification == null)
      {
        return;
      }

      _folderNotificationService.OpenSettings(folderNotification);
    }

    public void OnSubscribe()
    {
      _messagingCenter.Subscribe(HandleDataStoreEvent);
    }

    public void OnUnsubscribe()
    {
      _messagingCenter.Unsubscribe(HandleDataStoreEvent);
    }

    internal void HandleDataStoreEvent(DataStoreEventValue e)
    {
      switch (e.EventType)
      {
        // A deletion only raises IsFolderDeleted, and the page reacts to it. An update replaces
        // the shown name and clears the deleted flag through InitializeFolder.
        case DataStoreEventType.DeleteFolders:
          if (e.FolderIds?.Contains(_folder.FolderId) == true)
          {
            IsFolderDeleted.Value = true;
          }
          return;

        case DataStoreEventType.UpdateFolders:
          var updateFolder = e.Folders?.FirstOrDefault(f => f.FolderId == _folder.FolderId);
          if (updateFolder != null)
          {
            InitializeFolder(updateFolder);
          }
          break;
      }
    }

    public NavigationParameters BundleParameters()
    {
      // Carries the account and folder id so another page can load the same folder.
      return new NavigationParameters().SetAccount(_account).SetFolderId(_folder.FolderId);
    }

    #region IDisposable Support
    private bool _disposed;

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// A second call returns early. The finalizer path (disposing false) skips unsubscribing and
    /// disposing the composite.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (_disposed)
      {
        return;
      }

      _disposed = true;
      if (disposing)
      {
        _messagingCenter.Unsubscribe(HandleDataStoreEvent);
        _disposable.Dispose();
      }
    }

    ~MailFolderSettingsPageModel()
    {
      Dispose(false);
    }
    #endregion
  }
}
