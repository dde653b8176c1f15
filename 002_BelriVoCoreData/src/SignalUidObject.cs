/*
 * Stores one optional long as a Realm object. While unmanaged the value sits in a private field,
 * and once the object is added to a realm it is read and written in the stored row. RealmHelper
 * creates instances, copies the field on insert regardless of skipDefaults, and reports no primary
 * key.
 */
using System;
using Realms;

namespace BelriVo.Core.Data
{
	[global::Realms.Preserve( AllMembers = true, Conditional = false)]
	[global::Realms.Woven(typeof(SignalUidObject.RealmHelper))]
	internal class SignalUidObject : global::Realms.RealmObject
	{
		/// <summary>
		/// Null until a value is set. The field is read only while the object is unmanaged.
		/// </summary>
		private global::System.Nullable<long> _signalUid;

        [global::Realms.Preserve]
		[global::Realms.WovenProperty]
		internal global::System.Nullable<long> SignalUid
		{
			get
			{
				if (IsManaged)
				{
					return ((long?)this.GetValue("SignalUid"));
				}
				else
				{
					return this._signalUid;
				}
			}
			set
			{
				if (!IsManaged)
				{
					_signalUid = value;
					RaisePropertyChanged("SignalUid");
				}
				else
				{
					// Writing a managed object goes through SetValue, so it needs an open write
					// transaction.
					this.SetValue("SignalUid", (global::Realms.RealmValue)value);
				}
			}
		}

        [global::Realms.Preserve]
        public SignalUidObject()
		{
		}

		private class RealmHelper : global::Realms.Weaving.IRealmObjectHelper
		{
			RealmObjectBase global::Realms.Weaving.IRealmObjectHelper.CreateInstance()
			{
				return new SignalUidObject();
			}

			[global::Realms.Preserve]
			public void CopyToRealm(RealmObjectBase instance, bool update, bool skipDefaults)
			{
				var typedInstance = (SignalUidObject)instance;
				// Because the property is nullable, it is copied even when null and even when
				// skipDefaults is true.
				typedInstance.SignalUid = typedInstance._signalUid;
			}

			[global::Realms.Preserve]
			public bool TryGetPrimaryKeyValue(RealmObject instance, out object value)
			{
				// With no primary key, rows of this type cannot be fetched with Find.
				value = null;
				return false;
			}

			[global::Realms.Preserve]
			public RealmHelper()
			{
			}
		}
	}
}
