/*
 * Maps one account's settings between an in-memory AccountData object and a Realm database row.
 * Every property follows the same pattern. While the object is unmanaged, its value lives in a
 * private field and changes raise PropertyChanged. Once Realm manages the object, the same
 * property reads and writes the stored column by name instead. An AccountObject is normally built
 * from AccountData and then added to a Realm. The nested RealmHelper creates instances, copies the
 * field values into the new row and reports AccountId as the primary key. ToAccountData reads
 * every value back out, and RemoveFromRealm passes the object to a RealmWrapper's Remove.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Realms;
using Realms.Weaving;
using BelriVo.Core.Data.Models;

namespace BelriVo.Core.Data
{
    /// <summary>
    /// Contains account setting data.
    /// </summary>
    [Realms.Preserve(AllMembers = true)] // This allows us to not use [Preserve] attribute on inheritors
    [Realms.Woven(typeof(AccountObject.RealmHelper))]
    internal class AccountObject : global::Realms.RealmObject
    {
        #region Fields
        /// <summary>
        /// These backing fields hold values only while the object is unmanaged. Once Realm manages
        /// the instance, the getters read the database and the setters write it, so later changes
        /// never touch these fields and they can go stale. RealmHelper.CopyToRealm reads them once
        /// to seed the new row.
        /// </summary>
        private int accountId;
        private int protocolType;
        private string accountName;
        private string mailAddress;
        private string receivePassword;
        private string receiveUserName;
        private int serviceType;
        private string sendServerAddress;
        private int sendPort;
        private int sendAuthentication;
        private string sendOAuth2ServiceType;
        private int sendSecurity;
        private string sendUserName;
        private string sendPassword;
        private string receiveServerAddress;
        private int receivePort;
        private int receiveAuthentication;
        private string receiveOAuth2ServiceType;
        private int receiveSecurity;
        /// <summary>
        /// The only long-typed setting; the other numeric settings are int, which is why
        /// CopyToRealm compares this one with 0L.
        /// </summary>
        private long pollingInterval;
        private string folderDelimiter;
        private string pushAccountId;
        private string deviceId;
        private string exchangeSyncKey;
        private string exchangePolicyKey;
        private int exchangeFilterType;
        private int removePeriodDays;
        /// <summary>
        /// Both bool fields start as false, which CopyToRealm treats as a default value it may
        /// skip.
        /// </summary>
        private bool mainPageGroupCollapsed;
        private bool userFolderCollapsed;
        private string telNo;
        #endregion

        #region Properties
        /// <summary>
        /// AccountId is the primary key. TryGetPrimaryKeyValue reports it and CopyToRealm has no
        /// block for it, so the row is keyed by whatever this property holds when the object is
        /// added. Two unmanaged objects never given an id would both carry the key 0.
        /// </summary>
        [Realms.PrimaryKey]
        [Realms.Preserve]
        [Realms.WovenProperty]
        internal int AccountId
        {
            get
            {
                // IsManaged becomes true once Realm backs the instance. From then on the getter
                // reads the stored column and ignores the accountId field.
                if (this.IsManaged)
                {
                    // The name string must match the property's schema name. A mismatch is not
                    // caught by the compiler and only fails when this line runs, so renaming a
                    // property means changing its strings too.
                    return (int)this.GetValue("AccountId");
                }

                return this.accountId;
            }
            set
            {
                // Unmanaged path: store the value in the field, raise PropertyChanged, then return
                // so the database call below is not reached.
                if (!this.IsManaged)
                {
                    this.accountId = value;
                    this.RaisePropertyChanged("AccountId");
                    return;
                }

                // Managed objects write the key through SetValueUnique, the library's setter for
                // primary-key columns, rather than the SetValue used by every other property in
                // this class.
                this.SetValueUnique("AccountId", value);
            }
        }

        /// <summary>
        /// From here on every property repeats AccountId's getter and setter pattern without the
        /// key handling, differing only in type and column name.
        /// </summary>
        [Realms.Preserve]
        [Realms.WovenProperty]
        internal int ProtocolType
        {
            get
            {
                if (this.IsManaged)
                {
                    return (int)this.GetValue("ProtocolType");
                }

                return this.protocolType;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.protocolType = value;
                    this.RaisePropertyChanged("ProtocolType");
                    return;
                }

                // Realm accepts writes to a managed object only inside a write transaction, so
                // callers changing a managed instance must open one first or this call throws.
                this.SetValue("ProtocolType", value);
            }
        }

        /// <summary>
        /// String properties accept null. When unmanaged, null goes straight into the field. In
        /// CopyToRealm a null string is the default value that skipDefaults can leave out.
        /// </summary>
        [Realms.Preserve]
        [Realms.WovenProperty]
        internal string AccountName
        {
            get
            {
                if (this.IsManaged)
                {
                    return (string)this.GetValue("AccountName");
                }

                return this.accountName;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.accountName = value;
                    this.RaisePropertyChanged("AccountName");
                    return;
                }

                this.SetValue("AccountName", value);
            }
        }

        [Realms.Preserve]
        [Realms.WovenProperty]
        internal string MailAddress
        {
            get
            {
                if (this.IsManaged)
                {
                    return (string)this.GetValue("MailAddress");
                }

                return this.mailAddress;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.mailAddress = value;
                    this.RaisePropertyChanged("MailAddress");
                    return;
                }

                this.SetValue("MailAddress", value);
            }
        }

        /// <summary>
        /// The value is passed to the field or the row exactly as given; nothing in this class
        /// transforms it on the way in or out.
        /// </summary>
        [Realms.Preserve]
        [Realms.WovenProperty]
        internal string ReceivePassword
        {
            get
            {
                if (this.IsManaged)
                {
                    return (string)this.GetValue("ReceivePassword");
                }

                return this.receivePassword;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.receivePassword = value;
                    this.RaisePropertyChanged("ReceivePassword");
                    return;
                }

                this.SetValue("ReceivePassword", value);
            }
        }

        [Realms.Preserve]
        [Realms.WovenProperty]
        internal string ReceiveUserName
        {
            get
            {
                if (this.IsManaged)
                {
                    return (string)this.GetValue("ReceiveUserName");
                }

                return this.receiveUserName;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.receiveUserName = value;
                    this.RaisePropertyChanged("ReceiveUserName");
                    return;
                }

                this.SetValue("ReceiveUserName", value);
            }
        }

        /// <summary>
        /// An int with no validation here; any number is stored as given, and 0 is both its unset
        /// value and the one CopyToRealm may skip.
        /// </summary>
        [Realms.Preserve]
        [Realms.WovenProperty]
        internal int ServiceType
        {
            get
            {
                if (this.IsManaged)
                {
                    return (int)this.GetValue("ServiceType");
                }

                return this.serviceType;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.serviceType = value;
                    this.RaisePropertyChanged("ServiceType");
                    return;
                }

                this.SetValue("ServiceType", value);
            }
        }

        [Realms.Preserve]
        [Realms.WovenProperty]
        internal string SendServerAddress
        {
            get
            {
                if (this.IsManaged)
                {
                    return (string)this.GetValue("SendServerAddress");
                }

                return this.sendServerAddress;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.sendServerAddress = value;
                    this.RaisePropertyChanged("SendServerAddress");
                    return;
                }

                this.SetValue("SendServerAddress", value);
            }
        }

        /// <summary>
        /// Ports are plain ints with no range check, so 0, negative or oversized values are stored
        /// unchanged.
        /// </summary>
        [Realms.Preserve]
        [Realms.WovenProperty]
        internal int SendPort
        {
            get
            {
                if (this.IsManaged)
                {
                    return (int)this.GetValue("SendPort");
                }

                return this.sendPort;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.sendPort = value;
                    this.RaisePropertyChanged("SendPort");
                    return;
                }

                this.SetValue("SendPort", value);
            }
        }

        /// <summary>
        /// Like the other int settings, the meaning of each number is left to the code that reads
        /// it; this class only stores and returns it.
        /// </summary>
        [Realms.Preserve]
        [Realms.WovenProperty]
        internal int SendAuthentication
        {
            get
            {
                if (this.IsManaged)
                {
                    return (int)this.GetValue("SendAuthentication");
                }

                return this.sendAuthentication;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.sendAuthentication = value;
                    this.RaisePropertyChanged("SendAuthentication");
                    return;
                }

                this.SetValue("SendAuthentication", value);
            }
        }

        /// <summary>
        /// Unlike the neighbouring int send settings this is a string, so its unset state is null
        /// rather than 0.
        /// </summary>
        [Realms.Preserve]
        [Realms.WovenProperty]
        internal string SendOAuth2ServiceType
        {
            get
            {
                if (this.IsManaged)
                {
                    return (string)this.GetValue("SendOAuth2ServiceType");
                }

                return this.sendOAuth2ServiceType;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.sendOAuth2ServiceType = value;
                    this.RaisePropertyChanged("SendOAuth2ServiceType");
                    return;
                }

                this.SetValue("SendOAuth2ServiceType", value);
            }
        }

        [Realms.Preserve]
        [Realms.WovenProperty]
        internal int SendSecurity
        {
            get
            {
                if (this.IsManaged)
                {
                    return (int)this.GetValue("SendSecurity");
                }

                return this.sendSecurity;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.sendSecurity = value;
                    this.RaisePropertyChanged("SendSecurity");
                    return;
                }

                this.SetValue("SendSecurity", value);
            }
        }

        [Realms.Preserve]
        [Realms.WovenProperty]
        internal string SendUserName
        {
            get
            {
                if (this.IsManaged)
                {
                    return (string)this.GetValue("SendUserName");
                }

                return this.sendUserName;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.sendUserName = value;
                    this.RaisePropertyChanged("SendUserName");
                    return;
                }

                this.SetValue("SendUserName", value);
            }
        }

        [Realms.Preserve]
        [Realms.WovenProperty]
        internal string SendPassword
        {
            get
            {
                if (this.IsManaged)
                {
                    return (string)this.GetValue("SendPassword");
                }

                return this.sendPassword;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.sendPassword = value;
                    this.RaisePropertyChanged("SendPassword");
                    return;
                }

                this.SetValue("SendPassword", value);
            }
        }

        /// <summary>
        /// This is an independent column from SendServerAddress, so changing one never updates the
        /// other.
        /// </summary>
        [Realms.Preserve]
        [Realms.WovenProperty]
        internal string ReceiveServerAddress
        {
            get
            {
                if (this.IsManaged)
                {
                    return (string)this.GetValue("ReceiveServerAddress");
                }

                return this.receiveServerAddress;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.receiveServerAddress = value;
                    this.RaisePropertyChanged("ReceiveServerAddress");
                    return;
                }

                this.SetValue("ReceiveServerAddress", value);
            }
        }

        [Realms.Preserve]
        [Realms.WovenProperty]
        internal int ReceivePort
        {
            get
            {
                if (this.IsManaged)
                {
                    return (int)this.GetValue("ReceivePort");
                }

                return this.receivePort;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.receivePort = value;
                    this.RaisePropertyChanged("ReceivePort");
                    return;
                }

                this.SetValue("ReceivePort", value);
            }
        }

        [Realms.Preserve]
        [Realms.WovenProperty]
        internal int ReceiveAuthentication
        {
            get
            {
                if (this.IsManaged)
                {
                    return (int)this.GetValue("ReceiveAuthentication");
                }

                return this.receiveAuthentication;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.receiveAuthentication = value;
                    this.RaisePropertyChanged("ReceiveAuthentication");
                    return;
                }

                this.SetValue("ReceiveAuthentication", value);
            }
        }

        [Realms.Preserve]
        [Realms.WovenProperty]
        internal string ReceiveOAuth2ServiceType
        {
            get
            {
                if (this.IsManaged)
                {
                    return (string)this.GetValue("ReceiveOAuth2ServiceType");
                }

                return this.receiveOAuth2ServiceType;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.receiveOAuth2ServiceType = value;
                    this.RaisePropertyChanged("ReceiveOAuth2ServiceType");
                    return;
                }

                this.SetValue("ReceiveOAuth2ServiceType", value);
            }
        }

        [Realms.Preserve]
        [Realms.WovenProperty]
        internal int ReceiveSecurity
        {
            get
            {
                if (this.IsManaged)
                {
                    return (int)this.GetValue("ReceiveSecurity");
                }

                return this.receiveSecurity;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.receiveSecurity = value;
                    this.RaisePropertyChanged("ReceiveSecurity");
                    return;
                }

                this.SetValue("ReceiveSecurity", value);
            }
        }

        /// <summary>
        /// GetValue's result is cast to long, matching the long field.
        /// </summary>
        [Realms.Preserve]
        [Realms.WovenProperty]
        internal long PollingInterval
        {
            get
            {
                if (this.IsManaged)
                {
                    return (long)this.GetValue("PollingInterval");
                }

                return this.pollingInterval;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.pollingInterval = value;
                    this.RaisePropertyChanged("PollingInterval");
                    return;
                }

                this.SetValue("PollingInterval", value);
            }
        }

        /// <summary>
        /// Held as a string, so a delimiter of any length is accepted and returned unchanged.
        /// </summary>
        [Realms.Preserve]
        [Realms.WovenProperty]
        internal string FolderDelimiter
        {
            get
            {
                if (this.IsManaged)
                {
                    return (string)this.GetValue("FolderDelimiter");
                }

                return this.folderDelimiter;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.folderDelimiter = value;
                    this.RaisePropertyChanged("FolderDelimiter");
                    return;
                }

                this.SetValue("FolderDelimiter", value);
            }
        }

        /// <summary>
        /// A string, kept separate from the int AccountId key; nothing in this class links or
        /// checks the two values against each other.
        /// </summary>
        [Realms.Preserve]
        [Realms.WovenProperty]
        internal string PushAccountId
        {
            get
            {
                if (this.IsManaged)
                {
                    return (string)this.GetValue("PushAccountId");
                }

                return this.pushAccountId;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.pushAccountId = value;
                    this.RaisePropertyChanged("PushAccountId");
                    return;
                }

                this.SetValue("PushAccountId", value);
            }
        }

        [Realms.Preserve]
        [Realms.WovenProperty]
        internal string DeviceId
        {
            get
            {
                if (this.IsManaged)
                {
                    return (string)this.GetValue("DeviceId");
                }

                return this.deviceId;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.deviceId = value;
                    this.RaisePropertyChanged("DeviceId");
                    return;
                }

                this.SetValue("DeviceId", value);
            }
        }

        [Realms.Preserve]
        [Realms.WovenProperty]
        internal string ExchangeSyncKey
        {
            get
            {
                if (this.IsManaged)
                {
                    return (string)this.GetValue("ExchangeSyncKey");
                }

                return this.exchangeSyncKey;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.exchangeSyncKey = value;
                    this.RaisePropertyChanged("ExchangeSyncKey");
                    return;
                }

                this.SetValue("ExchangeSyncKey", value);
            }
        }

        [Realms.Preserve]
        [Realms.WovenProperty]
        internal string ExchangePolicyKey
        {
            get
            {
                if (this.IsManaged)
                {
                    return (string)this.GetValue("ExchangePolicyKey");
                }

                return this.exchangePolicyKey;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.exchangePolicyKey = value;
                    this.RaisePropertyChanged("ExchangePolicyKey");
                    return;
                }

                this.SetValue("ExchangePolicyKey", value);
            }
        }

        [Realms.Preserve]
        [Realms.WovenProperty]
        internal int ExchangeFilterType
        {
            get
            {
                if (this.IsManaged)
                {
                    return (int)this.GetValue("ExchangeFilterType");
                }

                return this.exchangeFilterType;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.exchangeFilterType = value;
                    this.RaisePropertyChanged("ExchangeFilterType");
                    return;
                }

                this.SetValue("ExchangeFilterType", value);
            }
        }

        /// <summary>
        /// An int with no range check; a negative or zero count is stored as given.
        /// </summary>
        [Realms.Preserve]
        [Realms.WovenProperty]
        internal int RemovePeriodDays
        {
            get
            {
                if (this.IsManaged)
                {
                    return (int)this.GetValue("RemovePeriodDays");
                }

                return this.removePeriodDays;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.removePeriodDays = value;
                    this.RaisePropertyChanged("RemovePeriodDays");
                    return;
                }

                this.SetValue("RemovePeriodDays", value);
            }
        }

        /// <summary>
        /// When unmanaged this is false until set, and false is the value CopyToRealm skips when
        /// skipDefaults is true.
        /// </summary>
        [Realms.Preserve]
        [Realms.WovenProperty]
        internal bool MainPageGroupCollapsed
        {
            get
            {
                if (this.IsManaged)
                {
                    return (bool)this.GetValue("MainPageGroupCollapsed");
                }

                return this.mainPageGroupCollapsed;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.mainPageGroupCollapsed = value;
                    this.RaisePropertyChanged("MainPageGroupCollapsed");
                    return;
                }

                this.SetValue("MainPageGroupCollapsed", value);
            }
        }

        [Realms.Preserve]
        [Realms.WovenProperty]
        internal bool UserFolderCollapsed
        {
            get
            {
                if (this.IsManaged)
                {
                    return (bool)this.GetValue("UserFolderCollapsed");
                }

                return this.userFolderCollapsed;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.userFolderCollapsed = value;
                    this.RaisePropertyChanged("UserFolderCollapsed");
                    return;
                }

                this.SetValue("UserFolderCollapsed", value);
            }
        }

        /// <summary>
        /// This is the last of the 30 mapped properties. Adding a setting means updating the field,
        /// the property, the CopyToRealm block (unless it is the key), the AccountData constructor
        /// and ToAccountData together, or the new value will be dropped in one direction.
        /// </summary>
        [Realms.Preserve]
        [Realms.WovenProperty]
        internal string TelNo
        {
            get
            {
                if (this.IsManaged)
                {
                    return (string)this.GetValue("TelNo");
                }

                return this.telNo;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.telNo = value;
                    this.RaisePropertyChanged("TelNo");
                    return;
                }

                this.SetValue("TelNo", value);
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="AccountObject"/> class.\n
        /// This is the constructor Realm will use to create all objects which are managed i.e. backed by the database.\n
        /// This constructor shouldn't be used in app code - to create an unmanaged instance instead use the standard constructor
        /// that Realm has injected at compile time.
        /// </summary>
        [Realms.Preserve]
        public AccountObject()
        {
        }
        #endregion

        #region Class Methods
        /// <summary>
        /// Initializes a new instance of the <see cref="AccountObject"/> class.
        /// </summary>
        /// <param name="data">Account Data</param>
        internal AccountObject(AccountData data)
        {
            // The object is unmanaged while this constructor runs, so each assignment lands in its
            // backing field and raises PropertyChanged without touching any database. A null data
            // argument throws NullReferenceException on this first read. All 30 properties are
            // copied, AccountId included, so the id set here is the key the row gets when the
            // object is later added.
            this.AccountId = data.AccountId;
            this.ProtocolType = data.ProtocolType;
            this.AccountName = data.AccountName;
            this.MailAddress = data.MailAddress;
            this.ServiceType = data.ServiceType;
            this.SendServerAddress = data.SendServerAddress;
            this.SendPort = data.SendPort;
            this.SendAuthentication = data.SendAuthentication;
            this.SendOAuth2ServiceType = data.SendOAuth2ServiceType;
            this.SendSecurity = data.SendSecurity;
            this.SendUserName = data.SendUserName;
            this.SendPassword = data.SendPassword;
            this.ReceiveServerAddress = data.ReceiveServerAddress;
            this.ReceivePort = data.ReceivePort;
            this.ReceiveAuthentication = data.ReceiveAuthentication;
            this.ReceiveOAuth2ServiceType = data.ReceiveOAuth2ServiceType;
            this.ReceiveSecurity = data.ReceiveSecurity;
            // ReceiveUserName and ReceivePassword are copied after the other receive settings. The
            // order has no effect, because each unmanaged setter only touches its own field.
            this.ReceiveUserName = data.ReceiveUserName;
            this.ReceivePassword = data.ReceivePassword;
            this.PollingInterval = data.PollingInterval;
            this.FolderDelimiter = data.FolderDelimiter;
            this.PushAccountId = data.PushAccountId;
            this.DeviceId = data.DeviceId;
            this.ExchangeSyncKey = data.ExchangeSyncKey;
            this.ExchangePolicyKey = data.ExchangePolicyKey;
            this.ExchangeFilterType = data.ExchangeFilterType;
            this.RemovePeriodDays = data.RemovePeriodDays;
            this.MainPageGroupCollapsed = data.MainPageGroupCollapsed;
            this.UserFolderCollapsed = data.UserFolderCollapsed;
            // Strings are copied by reference, which is harmless because strings are immutable.
            this.TelNo = data.TelNo;
        }

        /// <summary>
        /// Converts to <see cref="AccountData"/>.
        /// </summary>
        /// <returns>Account Data</returns>
        internal AccountData ToAccountData()
        {
            // Reads through the properties, not the fields. On a managed object, every value
            // therefore comes from the database row at call time, and on an unmanaged one from the
            // fields. The result is a separate snapshot: changing its values afterwards does not
            // change this object or its row. All 30 properties are copied, matching the
            // constructor above, so a round trip keeps every setting.
            return new AccountData
            {
                AccountId = this.AccountId,
                ProtocolType = this.ProtocolType,
                AccountName = this.AccountName,
                MailAddress = this.MailAddress,
                ServiceType = this.ServiceType,
                SendServerAddress = this.SendServerAddress,
                SendPort = this.SendPort,
                SendAuthentication = this.SendAuthentication,
                SendOAuth2ServiceType = this.SendOAuth2ServiceType,
                SendSecurity = this.SendSecurity,
                SendUserName = this.SendUserName,
                SendPassword = this.SendPassword,
                ReceiveServerAddress = this.ReceiveServerAddress,
                ReceivePort = this.ReceivePort,
                ReceiveAuthentication = this.ReceiveAuthentication,
                ReceiveOAuth2ServiceType = this.ReceiveOAuth2ServiceType,
                ReceiveSecurity = this.ReceiveSecurity,
                ReceiveUserName = this.ReceiveUserName,
                ReceivePassword = this.ReceivePassword,
                PollingInterval = this.PollingInterval,
                FolderDelimiter = this.FolderDelimiter,
                PushAccountId = this.PushAccountId,
                DeviceId = this.DeviceId,
                ExchangeSyncKey = this.ExchangeSyncKey,
                ExchangePolicyKey = this.ExchangePolicyKey,
                ExchangeFilterType = this.ExchangeFilterType,
                RemovePeriodDays = this.RemovePeriodDays,
                MainPageGroupCollapsed = this.MainPageGroupCollapsed,
                UserFolderCollapsed = this.UserFolderCollapsed,
                TelNo = this.TelNo
            };
        }

        /// <summary>
        /// Removes from Realm.
        /// </summary>
        /// <param name="realm">Realm Wrapper Object</param>
        internal void RemoveFromRealm(RealmWrapper realm)
        {
            // Delegates to the wrapper's Remove with this instance, so callers need only the
            // object and the wrapper that holds it.
            realm.Remove(this);
        }
        #endregion

        #region RealmObject
        /// <summary>
        /// The Realms.Woven attribute on the class names this helper. The library uses it to create
        /// instances, copy an unmanaged object's values into its new row and read the primary key.
        /// </summary>
        private class RealmHelper : IRealmObjectHelper
        {
            [Realms.Preserve]
            public RealmHelper()
            {
            }

            /// <summary>
            /// Returns a plain unmanaged instance from the parameterless constructor; the library
            /// associates it with a stored row afterwards.
            /// </summary>
            public RealmObjectBase CreateInstance()
            {
                return new AccountObject();
            }

            /// <summary>
            /// This method is used to set all Realm properties' backing fields. This method is faster than using the public setters
            /// as it allows us to bypass any logic executed in the setters, such as INotifyPropertyChanged.
            /// </summary>
            [Realms.Preserve]
            public void CopyToRealm(RealmObjectBase instance, bool update, bool skipDefaults)
            {
                // The cast assumes the library passes only AccountObject instances to this helper;
                // any other type would throw InvalidCastException.
                var typedInstance = (AccountObject)instance;
                // Each block reads one backing field and passes it through its property setter.
                // Once the instance is managed, that setter takes the SetValue path, so the block
                // moves the unmanaged value into the row. With skipDefaults true, a field still at
                // its type default is skipped and the column keeps whatever it already holds: a
                // protocolType of 0 is not written, while 3 is. With skipDefaults false, all 29
                // blocks write.
                if (!skipDefaults || (typedInstance.protocolType != 0))
                {
                    typedInstance.ProtocolType = typedInstance.protocolType;
                }

                // For strings only null counts as the default, so any non-null string is written
                // even when skipDefaults is true.
                if (!skipDefaults || (typedInstance.accountName != default(string)))
                {
                    typedInstance.AccountName = typedInstance.accountName;
                }

                if (!skipDefaults || (typedInstance.mailAddress != default(string)))
                {
                    typedInstance.MailAddress = typedInstance.mailAddress;
                }

                if (!skipDefaults || (typedInstance.receivePassword != default(string)))
                {
                    typedInstance.ReceivePassword = typedInstance.receivePassword;
                }

                if (!skipDefaults || (typedInstance.receiveUserName != default(string)))
                {
                    typedInstance.ReceiveUserName = typedInstance.receiveUserName;
                }

                if (!skipDefaults || (typedInstance.serviceType != 0))
                {
                    typedInstance.ServiceType = typedInstance.serviceType;
                }

                if (!skipDefaults || (typedInstance.sendServerAddress != default(string)))
                {
                    typedInstance.SendServerAddress = typedInstance.sendServerAddress;
                }

                // Example: with skipDefaults true, a sendPort of 0 leaves the column untouched,
                // while a sendPort of 25 is written through SendPort.
                if (!skipDefaults || (typedInstance.sendPort != 0))
                {
                    typedInstance.SendPort = typedInstance.sendPort;
                }

                if (!skipDefaults || (typedInstance.sendAuthentication != 0))
                {
                    typedInstance.SendAuthentication = typedInstance.sendAuthentication;
                }

                if (!skipDefaults || (typedInstance.sendOAuth2ServiceType != default(string)))
                {
                    typedInstance.SendOAuth2ServiceType = typedInstance.sendOAuth2ServiceType;
                }

                if (!skipDefaults || (typedInstance.sendSecurity != 0))
                {
                    typedInstance.SendSecurity = typedInstance.sendSecurity;
                }

                if (!skipDefaults || (typedInstance.sendUserName != default(string)))
                {
                    typedInstance.SendUserName = typedInstance.sendUserName;
                }

                if (!skipDefaults || (typedInstance.sendPassword != default(string)))
                {
                    typedInstance.SendPassword = typedInstance.sendPassword;
                }

                if (!skipDefaults || (typedInstance.receiveServerAddress != default(string)))
                {
                    typedInstance.ReceiveServerAddress = typedInstance.receiveServerAddress;
                }

                if (!skipDefaults || (typedInstance.receivePort != 0))
                {
                    typedInstance.ReceivePort = typedInstance.receivePort;
                }

                if (!skipDefaults || (typedInstance.receiveAuthentication != 0))
                {
                    typedInstance.ReceiveAuthentication = typedInstance.receiveAuthentication;
                }

                if (!skipDefaults || (typedInstance.receiveOAuth2ServiceType != default(string)))
                {
                    typedInstance.ReceiveOAuth2ServiceType = typedInstance.receiveOAuth2ServiceType;
                }

                if (!skipDefaults || (typedInstance.receiveSecurity != 0))
                {
                    typedInstance.ReceiveSecurity = typedInstance.receiveSecurity;
                }

                // pollingInterval is a long, hence the 0L literal; otherwise the check works like
                // the int blocks.
                if (!skipDefaults || (typedInstance.pollingInterval != 0L))
                {
                    typedInstance.PollingInterval = typedInstance.pollingInterval;
                }

                if (!skipDefaults || (typedInstance.folderDelimiter != default(string)))
                {
                    typedInstance.FolderDelimiter = typedInstance.folderDelimiter;
                }

                if (!skipDefaults || (typedInstance.pushAccountId != default(string)))
                {
                    typedInstance.PushAccountId = typedInstance.pushAccountId;
                }

                if (!skipDefaults || (typedInstance.deviceId != default(string)))
                {
                    typedInstance.DeviceId = typedInstance.deviceId;
                }

                if (!skipDefaults || (typedInstance.exchangeSyncKey != default(string)))
                {
                    typedInstance.ExchangeSyncKey = typedInstance.exchangeSyncKey;
                }

                if (!skipDefaults || (typedInstance.exchangePolicyKey != default(string)))
                {
                    typedInstance.ExchangePolicyKey = typedInstance.exchangePolicyKey;
                }

                if (!skipDefaults || (typedInstance.exchangeFilterType != 0))
                {
                    typedInstance.ExchangeFilterType = typedInstance.exchangeFilterType;
                }

                if (!skipDefaults || (typedInstance.removePeriodDays != 0))
                {
                    typedInstance.RemovePeriodDays = typedInstance.removePeriodDays;
                }

                // For the two bool settings, false is the default. With skipDefaults true, a false
                // flag is not written and only true reaches the row.
                if (!skipDefaults || (typedInstance.mainPageGroupCollapsed != false))
                {
                    typedInstance.MainPageGroupCollapsed = typedInstance.mainPageGroupCollapsed;
                }

                if (!skipDefaults || (typedInstance.userFolderCollapsed != false))
                {
                    typedInstance.UserFolderCollapsed = typedInstance.userFolderCollapsed;
                }

                // telNo is the final block. accountId has no block because the key reaches the
                // library through TryGetPrimaryKeyValue instead.
                if (!skipDefaults || (typedInstance.telNo != default(string)))
                {
                    typedInstance.TelNo = typedInstance.telNo;
                }
            }

            [Realms.Preserve]
            public bool TryGetPrimaryKeyValue(RealmObject instance, out object value)
            {
                // Reads through the property, so an unmanaged instance reports its accountId field
                // and a managed one its stored key.
                var typedInstance = (AccountObject)instance;
                value = typedInstance.AccountId;
                // Always succeeds: an int key always has a value, and that value is 0 if AccountId
                // was never assigned.
                return true;
            }
        }
        #endregion
    }
}
