/*
 * Stores one operation per row as a Realm object keyed by Id, with an AccountId and an
 * OperationString. Unmanaged instances hold their values in private fields, and once in a realm
 * the properties go to the stored row. RealmHelper reports Id as the primary key and, on insert,
 * copies only the other two properties.
 */
using Realms;

namespace BelriVo.Core.Data
{
	[global::Realms.Preserve( AllMembers = true, Conditional = false)]
	[global::Realms.Woven(typeof(SyncOperationObject.RealmHelper))]
	public class SyncOperationObject : global::Realms.RealmObject
	{
		/// <summary>
		/// This is the primary key. CopyToRealm leaves Id alone, and the helper supplies it through
		/// TryGetPrimaryKeyValue instead.
		/// </summary>
		private long _id;

		[global::Realms.PrimaryKey]
		[global::Realms.Preserve]
		[global::Realms.WovenProperty]
		internal long Id
		{
			get
			{
				if (IsManaged)
				{
					return ((long)this.GetValue("Id"));
				}
				else
				{
					return this._id;
				}
			}
			set
			{
				if (!IsManaged)
				{
					_id = value;
					RaisePropertyChanged("Id");
				}
				else
				{
					// The key is written with SetValueUnique rather than SetValue, the call Realm
					// uses for primary keys.
					this.SetValueUnique("Id", (global::Realms.RealmValue)value);
				}
			}
		}

		/// <summary>
		/// A plain int: it reads 0 when unset, and with skipDefaults a 0 is not written on insert.
		/// </summary>
		private int _accountId;

		[global::Realms.Preserve]
		[global::Realms.WovenProperty]
		internal int AccountId
		{
			get
			{
				if (IsManaged)
				{
					return ((int)this.GetValue("AccountId"));
				}
				else
				{
					return this._accountId;
				}
			}
			set
			{
				if (!IsManaged)
				{
					_accountId = value;
					RaisePropertyChanged("AccountId");
				}
				else
				{
					this.SetValue("AccountId", (global::Realms.RealmValue)value);
				}
			}
		}

		/// <summary>
		/// Null by default. If it is still null on insert and skipDefaults is true, it is skipped.
		/// </summary>
		private string _operationString;

		[global::Realms.Preserve]
		[global::Realms.WovenProperty]
		internal string OperationString
		{
			get
			{
				if (IsManaged)
				{
					return ((string)this.GetValue("OperationString"));
				}
				else
				{
					return this._operationString;
				}
			}
			set
			{
				if (!IsManaged)
				{
					_operationString = value;
					RaisePropertyChanged("OperationString");
				}
				else
				{
					this.SetValue("OperationString", (global::Realms.RealmValue)value);
				}
			}
		}

		[global::Realms.Preserve]
		public SyncOperationObject()
		{
		}

		private class RealmHelper : global::Realms.Weaving.IRealmObjectHelper
		{
			RealmObjectBase global::Realms.Weaving.IRealmObjectHelper.CreateInstance()
			{
				return new SyncOperationObject();
			}

			[global::Realms.Preserve]
			public void CopyToRealm(RealmObjectBase instance, bool update, bool skipDefaults)
			{
				var typedInstance = (SyncOperationObject)instance;
				// For example, with skipDefaults true, AccountId 0 and a null OperationString,
				// neither setter runs and the row keeps the realm's defaults.
				if (!skipDefaults || typedInstance._accountId != default(int))
				{
					typedInstance.AccountId = typedInstance._accountId;
				}

				if (!skipDefaults || typedInstance._operationString != default(string))
				{
					typedInstance.OperationString = typedInstance._operationString;
				}
			}

			[global::Realms.Preserve]
			public bool TryGetPrimaryKeyValue(RealmObject instance, out object value)
			{
				var typedInstance = (SyncOperationObject)instance;
				// This returns the current Id, so each object needs a distinct Id before being
				// added. Two objects left at 0 report the same key.
				value = typedInstance.Id;
				return true;
			}

			[global::Realms.Preserve]
			public RealmHelper()
			{
			}
		}
	}
}
