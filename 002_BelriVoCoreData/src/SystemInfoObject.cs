/*
 * Stores, as a Realm object, flags for which alert dialogs have been shown and whether two
 * main-page groups are collapsed. While unmanaged, each value lives in its private field and every
 * set raises a change notification. Once in a realm, reads and writes go to the stored row.
 * RealmHelper creates instances, copies the fields on insert and reports no primary key, and
 * ToSystemInfoData copies the values into a SystemInfoData.
 */
using System;
using Realms;

namespace BelriVo.Core.Data
{
	[global::Realms.Preserve( AllMembers = true, Conditional = false)]
	[global::Realms.Woven(typeof(SystemInfoObject.RealmHelper))]
	public class SystemInfoObject : global::Realms.RealmObject
	{
		/// <summary>
		/// Nullable, so null (never recorded) is distinct from false.
		/// </summary>
		private global::System.Nullable<bool> _showedStorageShortageAlertDialog;

		[global::Realms.Preserve]
		[global::Realms.WovenProperty]
		internal global::System.Nullable<bool> ShowedStorageShortageAlertDialog
		{
			get
			{
				// Once managed, the row is the source and this backing field is ignored.
				if (IsManaged)
				{
					return ((bool?)this.GetValue("ShowedStorageShortageAlertDialog"));
				}
				else
				{
					return this._showedStorageShortageAlertDialog;
				}
			}
			set
			{
				// An unmanaged set only updates the field and notifies listeners. The database
				// sees the value only after the object is added.
				if (!IsManaged)
				{
					_showedStorageShortageAlertDialog = value;
					RaisePropertyChanged("ShowedStorageShortageAlertDialog");
				}
				else
				{
					// A managed write goes through SetValue and needs an open write transaction.
					this.SetValue("ShowedStorageShortageAlertDialog", (global::Realms.RealmValue)value);
				}
			}
		}

		/// <summary>
		/// Nullable bool, copied on insert even when null.
		/// </summary>
		private global::System.Nullable<bool> _showedDatabaseShortageAlertDialog;

		[global::Realms.Preserve]
		[global::Realms.WovenProperty]
		internal global::System.Nullable<bool> ShowedDatabaseShortageAlertDialog
		{
			get
			{
				if (IsManaged)
				{
					return ((bool?)this.GetValue("ShowedDatabaseShortageAlertDialog"));
				}
				else
				{
					return this._showedDatabaseShortageAlertDialog;
				}
			}
			set
			{
				if (!IsManaged)
				{
					_showedDatabaseShortageAlertDialog = value;
					RaisePropertyChanged("ShowedDatabaseShortageAlertDialog");
				}
				else
				{
					this.SetValue("ShowedDatabaseShortageAlertDialog", (global::Realms.RealmValue)value);
				}
			}
		}

		/// <summary>
		/// Nullable bool, copied on insert even when null.
		/// </summary>
		private global::System.Nullable<bool> _showedAlertDialogAboutShouldReduceMessage;

		[global::Realms.Preserve]
		[global::Realms.WovenProperty]
		internal global::System.Nullable<bool> ShowedAlertDialogAboutShouldReduceMessage
		{
			get
			{
				if (IsManaged)
				{
					return ((bool?)this.GetValue("ShowedAlertDialogAboutShouldReduceMessage"));
				}
				else
				{
					return this._showedAlertDialogAboutShouldReduceMessage;
				}
			}
			set
			{
				if (!IsManaged)
				{
					_showedAlertDialogAboutShouldReduceMessage = value;
					RaisePropertyChanged("ShowedAlertDialogAboutShouldReduceMessage");
				}
				else
				{
					this.SetValue("ShowedAlertDialogAboutShouldReduceMessage", (global::Realms.RealmValue)value);
				}
			}
		}

		/// <summary>
		/// Non-nullable: it reads false until set, and CopyToRealm skips a false value when
		/// skipDefaults is true.
		/// </summary>
		private bool _mainPageFilterGroupCollapsed;

		[global::Realms.Preserve]
		[global::Realms.WovenProperty]
		internal bool MainPageFilterGroupCollapsed
		{
			get
			{
				if (IsManaged)
				{
					// It casts to bool because the property is non-nullable.
					return ((bool)this.GetValue("MainPageFilterGroupCollapsed"));
				}
				else
				{
					return this._mainPageFilterGroupCollapsed;
				}
			}
			set
			{
				if (!IsManaged)
				{
					_mainPageFilterGroupCollapsed = value;
					RaisePropertyChanged("MainPageFilterGroupCollapsed");
				}
				else
				{
					this.SetValue("MainPageFilterGroupCollapsed", (global::Realms.RealmValue)value);
				}
			}
		}

		/// <summary>
		/// Same rule as the filter group: false is the default and may be skipped on insert.
		/// </summary>
		private bool _mainPageLocalBoxGroupCollapsed;

		[global::Realms.Preserve]
		[global::Realms.WovenProperty]
		internal bool MainPageLocalBoxGroupCollapsed
		{
			get
			{
				if (IsManaged)
				{
					return ((bool)this.GetValue("MainPageLocalBoxGroupCollapsed"));
				}
				else
				{
					return this._mainPageLocalBoxGroupCollapsed;
				}
			}
			set
			{
				if (!IsManaged)
				{
					_mainPageLocalBoxGroupCollapsed = value;
					RaisePropertyChanged("MainPageLocalBoxGroupCollapsed");
				}
				else
				{
					this.SetValue("MainPageLocalBoxGroupCollapsed", (global::Realms.RealmValue)value);
				}
			}
		}

		/// <summary>
		/// Realm builds instances through this parameterless constructor, via
		/// RealmHelper.CreateInstance.
		/// </summary>
		[global::Realms.Preserve]
		public SystemInfoObject()
		{
		}

		private class RealmHelper : global::Realms.Weaving.IRealmObjectHelper
		{
			RealmObjectBase global::Realms.Weaving.IRealmObjectHelper.CreateInstance()
			{
				return new SystemInfoObject();
			}

			[global::Realms.Preserve]
			public void CopyToRealm(RealmObjectBase instance, bool update, bool skipDefaults)
			{
				var typedInstance = (SystemInfoObject)instance;
				// The three nullable flags are copied without a skipDefaults check, null included.
				typedInstance.ShowedStorageShortageAlertDialog = typedInstance._showedStorageShortageAlertDialog;
				typedInstance.ShowedDatabaseShortageAlertDialog = typedInstance._showedDatabaseShortageAlertDialog;
				typedInstance.ShowedAlertDialogAboutShouldReduceMessage = typedInstance._showedAlertDialogAboutShouldReduceMessage;
				// For example, with skipDefaults true and this field false, the setter is skipped
				// and the row keeps false. A true value is always written.
				if (!skipDefaults || typedInstance._mainPageFilterGroupCollapsed != default(bool))
				{
					typedInstance.MainPageFilterGroupCollapsed = typedInstance._mainPageFilterGroupCollapsed;
				}

				if (!skipDefaults || typedInstance._mainPageLocalBoxGroupCollapsed != default(bool))
				{
					typedInstance.MainPageLocalBoxGroupCollapsed = typedInstance._mainPageLocalBoxGroupCollapsed;
				}
			}

			[global::Realms.Preserve]
			public bool TryGetPrimaryKeyValue(RealmObject instance, out object value)
			{
				// Null and false mean the type has no primary key, so Find cannot fetch it.
				value = null;
				return false;
			}

			[global::Realms.Preserve]
			public RealmHelper()
			{
			}
		}

		/// <summary>
		/// Reads the five properties into a new SystemInfoData. On a managed object this needs the
		/// realm open.
		/// </summary>
		internal SystemInfoData ToSystemInfoData()
        {
			return new SystemInfoData
			{
				ShowedStorageShortageAlertDialog = this.ShowedStorageShortageAlertDialog,
				ShowedDatabaseShortageAlertDialog = this.ShowedDatabaseShortageAlertDialog,
				ShowedAlertDialogAboutShouldReduceMessage = this.ShowedAlertDialogAboutShouldReduceMessage,
				MainPageFilterGroupCollapsed = this.MainPageFilterGroupCollapsed,
				MainPageLocalBoxGroupCollapsed = this.MainPageLocalBoxGroupCollapsed
			};
        }
	}
}
