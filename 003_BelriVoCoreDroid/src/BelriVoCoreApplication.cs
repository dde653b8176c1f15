using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Runtime;
using BelriVo.Core.Common.Encryption;
using BelriVo.Core.Common.Filter;
using BelriVo.Core.Common.Contacts;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Connectivity;
using BelriVo.Core.Data.Models;
using BelriVo.Core.Dependency;
using BelriVo.Core.Droid.Contacts;
using BelriVo.Core.Droid.Encryption;
using BelriVo.Core.Droid.Utility;
using BelriVo.Core.LibraryAdapter;
using BelriVo.Core.LibraryAdapter.Utility;
using BelriVo.Core.Logging;
using BelriVo.Core.Protocol;
using BelriVo.Core.UI.Utility;
using Unity;

namespace BelriVo.Core.Droid
{
	/// <summary>
	/// The Android application of the core. The container is built when the application object is
	/// created, the platform services are registered in OnCreate, and the activities are tracked
	/// through the lifecycle callbacks.
	/// </summary>
	public abstract class BelriVoCoreApplication : Application, IActivityLifecycleCallbacks
	{
		private const string LogTag = "BelriVoCoreApplication";

		private readonly List<Activity> _resumedActivities = new List<Activity>();
		private readonly List<Activity> _pausedActivities = new List<Activity>();
		private readonly InitializeCallbackManager _initializeCallbackManager = new InitializeCallbackManager();

		public static BelriVoCoreApplication Instance { get; private set; }

		/// <summary>
		/// The activity the user touched last; set by FormsInitializeActivity.
		/// </summary>
		public Activity LastTouchedActivity { get; set; }

		protected BelriVoCoreApplication(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
			Instance = this;
			var manager = DependencyManager.Instance;
			if (!manager.IsInitialized())
			{
				manager.Initialize();
				RegisterCoreDataDependencies(manager.Container);
			}
		}

		public override void OnCreate()
		{
			base.OnCreate();
			RegisterActivityLifecycleCallbacks(this);
			ProgressDialogUtility_Android.Instance.Subscribe();
			OnCreateInternal();
			_initializeCallbackManager.CompletedInitialize();
		}

		/// <summary>
		/// Runs the callback once OnCreate has finished, at once when it already has.
		/// </summary>
		public void RegisterCallback(Action callback)
		{
			_initializeCallbackManager.RegisterCallback(callback);
		}

		/// <summary>
		/// Registers the platform services and, once the user has unlocked the device, starts the
		/// background work.
		/// </summary>
		protected virtual void OnCreateInternal()
		{
			PerformanceLogger.SetInstance(new AndroidPerformanceLogger());
			RegisterDependencies(DependencyManager.Instance);

			if (this.NeedInitApp())
			{
				Task.Run(() => CreateDefaultFiltersAsync());
				StartBackgroundServices();
			}
		}

		/// <summary>
		/// The services the local store needs: logging, the encryption key and text normalization.
		/// </summary>
		protected virtual void RegisterCoreDataDependencies(UnityContainer container)
		{
			container.RegisterSingletonInstance<ILogger>(new Logger_Android());
			container.RegisterSingletonInstance<IEncryptionKeyProviderUtil>(new EncryptionKeyProviderUtil_Android(this));
			container.RegisterSingletonInstance<IStringUtil>(new StringUtil());
			container.RegisterSingletonInstance<ICoreDataStorageUtil>(new CoreDataStorageUtil_Android());
		}

		/// <summary>
		/// The core's common services and their Android implementations.
		/// </summary>
		protected virtual void RegisterDependencies(DependencyManager manager)
		{
			manager.InjectCommonDependencies();

			var container = manager.Container;
			container.RegisterSingletonInstance<IMDUtil>(new MDUtil());
			container.RegisterSingletonInstance<IMimeUtils>(new MimeUtils());
			container.RegisterSingletonInstance<IBelriVoSmtpFactory>(new MailKitSmtpFactory_Android());
			container.RegisterSingletonInstance<IPlatformSmtpHandleExceptionService>(new SmtpHandleExceptionService_Android());
			container.RegisterType<IPlatformSmtpService, SmtpService_Android>();
			container.RegisterType<IPlatformImapService, ImapService_Android>();
			container.RegisterSingletonInstance<IBelriVoImapFactory>(new MailKitImapFactory_Android());
			container.RegisterSingletonInstance<IPlatformImapHandleExceptionService>(new ImapHandleExceptionService_Android());
			container.RegisterSingletonInstance<IProtocolTaskExecutor>(new ProtocolTaskExecutor());
			container.RegisterSingletonInstance<IBackgroundCommunicationRestriction>(new BackgroundCommunicationRestriction_Android(this));
			container.RegisterSingletonInstance<Core.Notification.IPlatformNotificationService>(new Notification.NotificationServiceWrapper(() => new Notification.NotificationService(this)));
			container.RegisterSingletonInstance<Core.Common.Notification.INotificationLimitationCircumvent>(new Notification.AndroidNotificationLimitationCircumvent());
			container.RegisterType<IProtocolTaskUtil, ProtocolTaskUtil_Android>();
			container.RegisterSingletonInstance<IQuickLittleMessage>(new QuickLittleMessage_Android());
			container.RegisterSingletonInstance<IThreadUtil>(new ThreadUtils_Android());
			container.RegisterSingletonInstance<IHtmlUtil>(new HtmlUtil_Android());
			container.RegisterSingletonInstance<IDatabaseUtil>(new DatabaseUtil_Android());
			container.RegisterSingletonInstance<IComposerUtil>(new ComposerUtil_Android());
			container.RegisterSingletonInstance<ISendMessageUltil>(new SendMessageUltil_Android());
			container.RegisterSingletonInstance<IFileUtil>(new FileUtil_Android());
			container.RegisterSingletonInstance<ISystemUtil>(new SystemUtil_Android(this));
			container.RegisterSingletonInstance<IApplicationCloser>(new ApplicationCloser_Android(this));
			container.RegisterSingletonInstance<IApplicationInformationUtil>(new ApplicationInformationUtil_Android(this));
			container.RegisterSingletonInstance<ICurrentPageCloser>(new CurrentPageCloser_Android());
			container.RegisterSingletonInstance<IDeviceInformationUtil>(new DeviceInformationUtil_Android(this));
			container.RegisterSingletonInstance<IStorageUtil>(new StorageUtil_Android());
			container.RegisterSingletonInstance<INetworkInfo>(new NetworkInfo_Android());
			container.RegisterSingletonInstance<IConnectivityService>(new ConnectivityService_Android());
			container.RegisterSingletonInstance<IContactAddition>(new ContactAddition_Android(this));
			container.RegisterSingletonInstance(new ContactsCache(new ContactsImplementation(this)));
			container.RegisterSingletonInstance<IAddressBook>(new AddressBookImplementation(this));
			container.RegisterSingletonInstance<Core.Services.IClipboardService>(new Droid.Services.ClipboardService_Android());
			container.RegisterSingletonInstance<Core.Services.IPhoneNumberActionService>(new Droid.Services.PhoneNumberActionService_Android());
			container.RegisterSingletonInstance<Core.Common.Notification.IPlatformUnreadSender>(new Notification.PlatformUnreadSender_Android(this));
			container.RegisterType<Core.Common.Files.IFilePicker, Files.FilePicker_Android>();
			container.RegisterType<IContactPicker, ContactPicker_Android>();
		}

		/// <summary>
		/// The core's default filters (unread, flagged, likely to be read) on the first launch.
		/// </summary>
		public virtual async Task CreateDefaultFiltersAsync()
		{
			try
			{
				await new FilterTasks().CreateDefaultFiltersIfNeededAsync();
			}
			catch (Exception e)
			{
				Logging.Logging.Error(LogTag, "CreateDefaultFiltersAsync failed", e);
			}
		}

		/// <summary>
		/// Starts the work that runs without a page: the contacts cache is filled for the address
		/// completion and the sender names.
		/// </summary>
		protected virtual void StartBackgroundServices()
		{
			Core.Common.AutoComplete.ContactsAutoCompleteItemsCacheFactory.InitializeCacheIfNeeded();
			DependencyManager.Instance.Container.Resolve<ContactsCache>().UpdateCacheAsync();
		}

		public IEnumerable<Activity> GetResumedActivities()
		{
			lock (_resumedActivities)
				return _resumedActivities.ToList();
		}

		public IEnumerable<Activity> GetPausedActivities()
		{
			lock (_pausedActivities)
				return _pausedActivities.ToList();
		}

		public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
		{
		}

		public void OnActivityStarted(Activity activity)
		{
		}

		public void OnActivityResumed(Activity activity)
		{
			lock (_pausedActivities)
				_pausedActivities.Remove(activity);
			lock (_resumedActivities)
				if (!_resumedActivities.Contains(activity))
					_resumedActivities.Add(activity);
			ProgressDialogUtility_Android.Instance.NotifyActivityResumed(activity);
		}

		public void OnActivityPaused(Activity activity)
		{
			lock (_resumedActivities)
				_resumedActivities.Remove(activity);
			lock (_pausedActivities)
				if (!_pausedActivities.Contains(activity))
					_pausedActivities.Add(activity);
			ProgressDialogUtility_Android.Instance.NotifyActivityPaused();
		}

		public void OnActivityStopped(Activity activity)
		{
		}

		public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
		{
		}

		public void OnActivityDestroyed(Activity activity)
		{
			lock (_resumedActivities)
				_resumedActivities.Remove(activity);
			lock (_pausedActivities)
				_pausedActivities.Remove(activity);
			if (LastTouchedActivity == activity)
				LastTouchedActivity = null;
		}
	}
}
