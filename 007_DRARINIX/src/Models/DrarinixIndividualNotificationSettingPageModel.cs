/*
 * Loads every individual notification setting from the notification service into an observable
 * list of item models, sorted by address, for a settings page to bind to. Initialize must run
 * before the list holds anything. Deleting an item removes it from the list and then asks the
 * service to delete its notification. Opening system settings passes the item's notification to
 * the service. Disposal releases the shared disposable that holds the list, then each item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using DRARINIX.Notification;
using BelriVo.Core.Dependency;
using Unity;

namespace DRARINIX.Models
{
	public class DrarinixIndividualNotificationSettingPageModel : IDrarinixIndividualNotificationSettingPageModel, IDisposable
	{

		public Reactive.Bindings.ReactiveCollection<IndividualItemModel> IndividualItems { get; } = new Reactive.Bindings.ReactiveCollection<IndividualItemModel>();

		private IIndividualNotificationService _individualNotificationService;

		private bool _disposed { get; set; } = false;
		private CompositeDisposable _disposable = new CompositeDisposable();

		public DrarinixIndividualNotificationSettingPageModel()
		{
			_individualNotificationService = DependencyManager.Instance.Container.Resolve<IIndividualNotificationService>();
		}

		internal DrarinixIndividualNotificationSettingPageModel(IIndividualNotificationService service)
		{
			_individualNotificationService = service;
		}

		public async Task Initialize()
		{
			_disposable.Add(IndividualItems);
			// Clearing first means a repeated Initialize replaces the list instead of appending
			// duplicates.
			IndividualItems.Clear();
			var settings = await _individualNotificationService.GetAllSettingsAsync();
			// Items appear in ascending Address order, compared with the default string comparer.
			foreach (var m in settings.OrderBy(it => it.Address))
			{
				AddIndividualItem(new IndividualItemModel(m));
			}
		}

		internal void AddIndividualItem(IndividualItemModel item)
		{
			IndividualItems.Add(item);
		}

		public void DeleteSetting(IndividualItemModel item)
		{
			// The item leaves the list at once, before the service call is issued.
			IndividualItems.Remove(item);
			_individualNotificationService.DeleteAsync(item.Notification);
		}

		public void TransitToSystemNotificationSetting(IndividualItemModel item)
		{
			_individualNotificationService.OpenSettings(item.Notification);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			// The flag makes repeated Dispose calls harmless; the finalizer passes false, so it
			// only sets the flag.
			if (_disposed)
			{
				return;
			}
			_disposed = true;

			if (disposing)
			{
				_disposable.Dispose();
				foreach (var item in IndividualItems)
				{
					item.Dispose();
				}
			}
		}

		~DrarinixIndividualNotificationSettingPageModel()
		{
			Dispose(false);
		}
	}

	public class IndividualItemModel : IDisposable
	{

		public string Id { get; }
		public string Address { get; }
		public IIndividualNotification Notification { get; }

		private bool _disposed { get; set; } = false;

		/// <summary>
		/// Id and Address are read from the notification once here, so they keep these values even
		/// if the notification's properties change later.
		/// </summary>
		public IndividualItemModel(IIndividualNotification notification)
		{
			Notification = notification;
			Id = notification.Id;
			Address = notification.Address;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (_disposed)
			{
				return;
			}
			_disposed = true;
		}

		~IndividualItemModel()
		{
			Dispose(false);
		}
	}
}
