/*
 * Stores application settings as a Realm object. While the object is unmanaged, each property
 * keeps its value in a private field and raises a change notification on set. Once the object
 * belongs to a realm, reads and writes go through GetValue and SetValue to the stored row instead.
 * RealmHelper creates instances, copies field values into the realm when an unmanaged object is
 * added, and reports that the type has no primary key. ToSettingsData copies the current values
 * into a SettingsData.
 */
using System;
using Realms;

namespace BelriVo.Core.Data
{
	/// <summary>
	/// Preserve keeps the members from being removed by linker trimming, and Woven ties the class
	/// to its RealmHelper.
	/// </summary>
	[global::Realms.Preserve( AllMembers = true, Conditional = false)]
	[global::Realms.Woven(typeof(SettingsObject.RealmHelper))]
	public class SettingsObject : global::Realms.RealmObject
	{
		/// <summary>
		/// This backing value is used only while the object is unmanaged. Null means the value was
		/// never set.
		/// </summary>
		private global::System.Nullable<int> _agreedAnalyticsVersionCode;

		[global::Realms.Preserve]
		[global::Realms.WovenProperty]
		internal global::System.Nullable<int> AgreedAnalyticsVersionCode
		{
			get
			{
				// IsManaged decides the source: once the object is added to a realm, this field is
				// ignored and the stored value is read.
				if (IsManaged)
				{
					// The stored RealmValue converts to int?, so a row without a value gives null.
					return ((int?)this.GetValue("AgreedAnalyticsVersionCode"));
				}
				else
				{
					return this._agreedAnalyticsVersionCode;
				}
			}
			set
			{
				// An unmanaged set only changes the field and notifies listeners. Nothing reaches
				// the database until the object is added.
				if (!IsManaged)
				{
					_agreedAnalyticsVersionCode = value;
					RaisePropertyChanged("AgreedAnalyticsVersionCode");
				}
				else
				{
					// Writing a managed object goes through SetValue, which Realm allows only
					// inside a write transaction.
					this.SetValue("AgreedAnalyticsVersionCode", (global::Realms.RealmValue)value);
				}
			}
		}

		/// <summary>
		/// This is nullable like the other version codes, so CopyToRealm writes it even when it is
		/// null.
		/// </summary>
		private global::System.Nullable<int> _agreedAdIDVersionCode;

		[global::Realms.Preserve]
		[global::Realms.WovenProperty]
		internal global::System.Nullable<int> AgreedAdIDVersionCode
		{
			get
			{
				if (IsManaged)
				{
					return ((int?)this.GetValue("AgreedAdIDVersionCode"));
				}
				else
				{
					return this._agreedAdIDVersionCode;
				}
			}
			set
			{
				if (!IsManaged)
				{
					_agreedAdIDVersionCode = value;
					RaisePropertyChanged("AgreedAdIDVersionCode");
				}
				else
				{
					this.SetValue("AgreedAdIDVersionCode", (global::Realms.RealmValue)value);
				}
			}
		}

		/// <summary>
		/// As a nullable bool it has three distinct states: null, true and false.
		/// </summary>
		private global::System.Nullable<bool> _isLoadExternalImage;

		[global::Realms.Preserve]
		[global::Realms.WovenProperty]
		internal global::System.Nullable<bool> IsLoadExternalImage
		{
			get
			{
				if (IsManaged)
				{
					return ((bool?)this.GetValue("IsLoadExternalImage"));
				}
				else
				{
					return this._isLoadExternalImage;
				}
			}
			set
			{
				if (!IsManaged)
				{
					_isLoadExternalImage = value;
					RaisePropertyChanged("IsLoadExternalImage");
				}
				else
				{
					this.SetValue("IsLoadExternalImage", (global::Realms.RealmValue)value);
				}
			}
		}

		/// <summary>
		/// Null until an agreed version is stored. After the object is added, the stored value
		/// replaces this field as the source for reads.
		/// </summary>
		private global::System.Nullable<int> _agreedEulaVersionCode;

		[global::Realms.Preserve]
		[global::Realms.WovenProperty]
		internal global::System.Nullable<int> AgreedEulaVersionCode
		{
			get
			{
				if (IsManaged)
				{
					return ((int?)this.GetValue("AgreedEulaVersionCode"));
				}
				else
				{
					return this._agreedEulaVersionCode;
				}
			}
			set
			{
				if (!IsManaged)
				{
					_agreedEulaVersionCode = value;
					RaisePropertyChanged("AgreedEulaVersionCode");
				}
				else
				{
					this.SetValue("AgreedEulaVersionCode", (global::Realms.RealmValue)value);
				}
			}
		}

		/// <summary>
		/// Nullable, so an unset value reads as null rather than false.
		/// </summary>
		private global::System.Nullable<bool> _isShowedIntroduction;

		[global::Realms.Preserve]
		[global::Realms.WovenProperty]
		internal global::System.Nullable<bool> IsShowedIntroduction
		{
			get
			{
				if (IsManaged)
				{
					return ((bool?)this.GetValue("IsShowedIntroduction"));
				}
				else
				{
					return this._isShowedIntroduction;
				}
			}
			set
			{
				if (!IsManaged)
				{
					_isShowedIntroduction = value;
					RaisePropertyChanged("IsShowedIntroduction");
				}
				else
				{
					this.SetValue("IsShowedIntroduction", (global::Realms.RealmValue)value);
				}
			}
		}

		/// <summary>
		/// CopyToRealm copies this field unconditionally, so a null field writes null to the row.
		/// </summary>
		private global::System.Nullable<int> _removePeriodDays;

		[global::Realms.Preserve]
		[global::Realms.WovenProperty]
		internal global::System.Nullable<int> RemovePeriodDays
		{
			get
			{
				if (IsManaged)
				{
					return ((int?)this.GetValue("RemovePeriodDays"));
				}
				else
				{
					return this._removePeriodDays;
				}
			}
			set
			{
				if (!IsManaged)
				{
					_removePeriodDays = value;
					RaisePropertyChanged("RemovePeriodDays");
				}
				else
				{
					this.SetValue("RemovePeriodDays", (global::Realms.RealmValue)value);
				}
			}
		}

		/// <summary>
		/// One of the few non-nullable values here. An unset value reads as false, and CopyToRealm
		/// skips writing false when skipDefaults is true.
		/// </summary>
		private bool _isReceiveOnlyHeader;

		[global::Realms.Preserve]
		[global::Realms.WovenProperty]
		internal bool IsReceiveOnlyHeader
		{
			get
			{
				if (IsManaged)
				{
					// It casts to bool, not bool?, because the property is non-nullable.
					return ((bool)this.GetValue("IsReceiveOnlyHeader"));
				}
				else
				{
					return this._isReceiveOnlyHeader;
				}
			}
			set
			{
				if (!IsManaged)
				{
					_isReceiveOnlyHeader = value;
					RaisePropertyChanged("IsReceiveOnlyHeader");
				}
				else
				{
					this.SetValue("IsReceiveOnlyHeader", (global::Realms.RealmValue)value);
				}
			}
		}

		/// <summary>
		/// Nullable bool, copied on insert even when it is null.
		/// </summary>
		private global::System.Nullable<bool> _isPermissionConfirmed;

		[global::Realms.Preserve]
		[global::Realms.WovenProperty]
		internal global::System.Nullable<bool> IsPermissionConfirmed
		{
			get
			{
				if (IsManaged)
				{
					return ((bool?)this.GetValue("IsPermissionConfirmed"));
				}
				else
				{
					return this._isPermissionConfirmed;
				}
			}
			set
			{
				if (!IsManaged)
				{
					_isPermissionConfirmed = value;
					RaisePropertyChanged("IsPermissionConfirmed");
				}
				else
				{
					this.SetValue("IsPermissionConfirmed", (global::Realms.RealmValue)value);
				}
			}
		}

		/// <summary>
		/// Nullable bool, copied on insert even when it is null.
		/// </summary>
		private global::System.Nullable<bool> _isShowAds;

		[global::Realms.Preserve]
		[global::Realms.WovenProperty]
		internal global::System.Nullable<bool> IsShowAds
		{
			get
			{
				if (IsManaged)
				{
					return ((bool?)this.GetValue("IsShowAds"));
				}
				else
				{
					return this._isShowAds;
				}
			}
			set
			{
				if (!IsManaged)
				{
					_isShowAds = value;
					RaisePropertyChanged("IsShowAds");
				}
				else
				{
					this.SetValue("IsShowAds", (global::Realms.RealmValue)value);
				}
			}
		}

		/// <summary>
		/// Null is the string default, so with skipDefaults a null address is not written during
		/// CopyToRealm.
		/// </summary>
		private string _reportJunkDistinationAddress;

		[global::Realms.Preserve]
		[global::Realms.WovenProperty]
		internal string ReportJunkDistinationAddress
		{
			get
			{
				if (IsManaged)
				{
					return ((string)this.GetValue("ReportJunkDistinationAddress"));
				}
				else
				{
					return this._reportJunkDistinationAddress;
				}
			}
			set
			{
				if (!IsManaged)
				{
					_reportJunkDistinationAddress = value;
					RaisePropertyChanged("ReportJunkDistinationAddress");
				}
				else
				{
					this.SetValue("ReportJunkDistinationAddress", (global::Realms.RealmValue)value);
				}
			}
		}

		/// <summary>
		/// Nullable bool, written unconditionally by CopyToRealm.
		/// </summary>
		private global::System.Nullable<bool> _isUseSignature;

		[global::Realms.Preserve]
		[global::Realms.WovenProperty]
		internal global::System.Nullable<bool> IsUseSignature
		{
			get
			{
				if (IsManaged)
				{
					return ((bool?)this.GetValue("IsUseSignature"));
				}
				else
				{
					return this._isUseSignature;
				}
			}
			set
			{
				if (!IsManaged)
				{
					_isUseSignature = value;
					RaisePropertyChanged("IsUseSignature");
				}
				else
				{
					this.SetValue("IsUseSignature", (global::Realms.RealmValue)value);
				}
			}
		}

		/// <summary>
		/// Like the address above, a null signature text is skipped by CopyToRealm when
		/// skipDefaults is true.
		/// </summary>
		private string _signatureText;

		[global::Realms.Preserve]
		[global::Realms.WovenProperty]
		internal string SignatureText
		{
			get
			{
				if (IsManaged)
				{
					return ((string)this.GetValue("SignatureText"));
				}
				else
				{
					return this._signatureText;
				}
			}
			set
			{
				if (!IsManaged)
				{
					_signatureText = value;
					RaisePropertyChanged("SignatureText");
				}
				else
				{
					this.SetValue("SignatureText", (global::Realms.RealmValue)value);
				}
			}
		}

		/// <summary>
		/// As with the other strings, this is written on insert only when it is non-null or
		/// skipDefaults is false.
		/// </summary>
		private string _currentInternalVersion;

		[global::Realms.Preserve]
		[global::Realms.WovenProperty]
		internal string CurrentInternalVersion
		{
			get
			{
				if (IsManaged)
				{
					return ((string)this.GetValue("CurrentInternalVersion"));
				}
				else
				{
					return this._currentInternalVersion;
				}
			}
			set
			{
				if (!IsManaged)
				{
					_currentInternalVersion = value;
					RaisePropertyChanged("CurrentInternalVersion");
				}
				else
				{
					this.SetValue("CurrentInternalVersion", (global::Realms.RealmValue)value);
				}
			}
		}

		/// <summary>
		/// Nullable int, copied by CopyToRealm whatever its value.
		/// </summary>
		private global::System.Nullable<int> _pollingSetting;

		[global::Realms.Preserve]
		[global::Realms.WovenProperty]
		internal global::System.Nullable<int> PollingSetting
		{
			get
			{
				if (IsManaged)
				{
					return ((int?)this.GetValue("PollingSetting"));
				}
				else
				{
					return this._pollingSetting;
				}
			}
			set
			{
				if (!IsManaged)
				{
					_pollingSetting = value;
					RaisePropertyChanged("PollingSetting");
				}
				else
				{
					this.SetValue("PollingSetting", (global::Realms.RealmValue)value);
				}
			}
		}

		/// <summary>
		/// Nullable int, copied by CopyToRealm whatever its value.
		/// </summary>
		private global::System.Nullable<int> _pollingPeriod;

		[global::Realms.Preserve]
		[global::Realms.WovenProperty]
		internal global::System.Nullable<int> PollingPeriod
		{
			get
			{
				if (IsManaged)
				{
					return ((int?)this.GetValue("PollingPeriod"));
				}
				else
				{
					return this._pollingPeriod;
				}
			}
			set
			{
				if (!IsManaged)
				{
					_pollingPeriod = value;
					RaisePropertyChanged("PollingPeriod");
				}
				else
				{
					this.SetValue("PollingPeriod", (global::Realms.RealmValue)value);
				}
			}
		}

		/// <summary>
		/// Realm builds instances through this parameterless constructor, via
		/// RealmHelper.CreateInstance.
		/// </summary>
		[global::Realms.Preserve]
		public SettingsObject()
		{
		}

		/// <summary>
		/// Realm reaches this helper through the Woven attribute. It uses it to create
		/// SettingsObject instances, to copy an unmanaged object's fields into the realm, and to
		/// ask for a primary key.
		/// </summary>
		private class RealmHelper : global::Realms.Weaving.IRealmObjectHelper
		{
			RealmObjectBase global::Realms.Weaving.IRealmObjectHelper.CreateInstance()
			{
				return new SettingsObject();
			}

			[global::Realms.Preserve]
			public void CopyToRealm(RealmObjectBase instance, bool update, bool skipDefaults)
			{
				// Each assignment reads the private field and passes it to the property setter.
				// With the object managed, that setter stores the value through SetValue.
				var typedInstance = (SettingsObject)instance;
				typedInstance.AgreedAnalyticsVersionCode = typedInstance._agreedAnalyticsVersionCode;
				typedInstance.AgreedAdIDVersionCode = typedInstance._agreedAdIDVersionCode;
				typedInstance.IsLoadExternalImage = typedInstance._isLoadExternalImage;
				typedInstance.AgreedEulaVersionCode = typedInstance._agreedEulaVersionCode;
				typedInstance.IsShowedIntroduction = typedInstance._isShowedIntroduction;
				typedInstance.RemovePeriodDays = typedInstance._removePeriodDays;
				// skipDefaults applies only to the non-nullable bool and the strings. For example,
				// with skipDefaults true and _isReceiveOnlyHeader false, this assignment is
				// skipped, while the nullable properties above are written even when null.
				if (!skipDefaults || typedInstance._isReceiveOnlyHeader != default(bool))
				{
					typedInstance.IsReceiveOnlyHeader = typedInstance._isReceiveOnlyHeader;
				}

				typedInstance.IsPermissionConfirmed = typedInstance._isPermissionConfirmed;
				typedInstance.IsShowAds = typedInstance._isShowAds;
				// With skipDefaults true, a null address leaves the row's value untouched. A
				// non-null one is always written.
				if (!skipDefaults || typedInstance._reportJunkDistinationAddress != default(string))
				{
					typedInstance.ReportJunkDistinationAddress = typedInstance._reportJunkDistinationAddress;
				}

				typedInstance.IsUseSignature = typedInstance._isUseSignature;
				if (!skipDefaults || typedInstance._signatureText != default(string))
				{
					typedInstance.SignatureText = typedInstance._signatureText;
				}

				// Same rule: the string is skipped only when skipDefaults is true and the field is
				// null.
				if (!skipDefaults || typedInstance._currentInternalVersion != default(string))
				{
					typedInstance.CurrentInternalVersion = typedInstance._currentInternalVersion;
				}

				typedInstance.PollingSetting = typedInstance._pollingSetting;
				typedInstance.PollingPeriod = typedInstance._pollingPeriod;
			}

			[global::Realms.Preserve]
			public bool TryGetPrimaryKeyValue(RealmObject instance, out object value)
			{
				// Null and false mean the type has no primary key, so settings rows cannot be
				// fetched with Find.
				value = null;
				return false;
			}

			[global::Realms.Preserve]
			public RealmHelper()
			{
			}
		}

		/// <summary>
		/// Builds a SettingsData from the current property values. On a managed object each read
		/// goes to the realm, so the realm must still be open.
		/// </summary>
		internal SettingsData ToSettingsData()
        {
			return new SettingsData
			{
                AgreedAnalyticsVersionCode = this.AgreedAnalyticsVersionCode,
				AgreedAdIDVersionCode = this.AgreedAdIDVersionCode,
				IsLoadExternalImage = this.IsLoadExternalImage,
				AgreedEulaVersionCode = this.AgreedEulaVersionCode,
				IsShowedIntroduction = this.IsShowedIntroduction,
				IsReceiveOnlyHeader = this.IsReceiveOnlyHeader,
				IsPermissionConfirmed = this.IsPermissionConfirmed,
				ReportJunkDistinationAddress = this.ReportJunkDistinationAddress,
				IsShowAds = this.IsShowAds,
				IsUseSignature = this.IsUseSignature,
				SignatureText = this.SignatureText,
				CurrentInternalVersion = this.CurrentInternalVersion,
				PollingSetting = this.PollingSetting,
				PollingPeriod = this.PollingPeriod
            };
        }
	}
}
