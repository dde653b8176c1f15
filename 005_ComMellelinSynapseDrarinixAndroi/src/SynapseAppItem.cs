/*
 * Exposes a Java class's object to C# as a managed peer, with eleven properties that forward to
 * Java getter and setter methods over JNI. Calls go two ways: property accessors call into the
 * Java instance through the shared static _members lookup table, and the static n_* callbacks let
 * Java call back into managed property overrides. Each callback is built lazily by a Get*Handler
 * method named in a Register attribute and is then cached in a cb_* field. Strings cross as JNI
 * local references that are either handed over with TransferLocalRef or freed in a finally block.
 * The list property converts through JavaList<string>, and the count crosses as a plain int.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using Java.Interop;

namespace Com.Mellelin.Synapse.Drarinix.Android.Library
{
	/// <summary>
	/// DoNotGenerateAcw = true means no Java wrapper class is produced for this type itself; the
	/// Java class named here must already exist, and managed subclasses get their own wrappers.
	/// </summary>
	[global::Android.Runtime.Register("com/mellelin/synapse/drarinix/android/library/SynapseAppItem", DoNotGenerateAcw = true)]
	public class SynapseAppItem : Java.Lang.Object
	{
		#region Private Member Variables
		/// <summary>
		/// Ties the JNI class name to this managed type and caches method IDs by the
		/// "name.(signature)" strings that the accessors below pass in; every instance shares it.
		/// </summary>
		private static readonly JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers("com/mellelin/synapse/drarinix/android/library/SynapseAppItem", typeof(SynapseAppItem));

		/// <summary>
		/// Each cb_* field holds one callback delegate, created on first request by its Get*Handler
		/// method and returned unchanged after that, so the delegate handed to native code stays
		/// referenced.
		/// </summary>
		private static Delegate cb_getAppName;
		private static Delegate cb_setAppName_Ljava_lang_String_;
		private static Delegate cb_getCategoryName;
		private static Delegate cb_setCategoryName_Ljava_lang_String_;
		private static Delegate cb_getDarkIconUrl;
		private static Delegate cb_setDarkIconUrl_Ljava_lang_String_;
		private static Delegate cb_getId;
		private static Delegate cb_setId_Ljava_lang_String_;
		private static Delegate cb_getLastNotificationId;
		private static Delegate cb_setLastNotificationId_Ljava_lang_String_;
		private static Delegate cb_getLightIconUrl;
		private static Delegate cb_setLightIconUrl_Ljava_lang_String_;
		private static Delegate cb_getNotificationTextList;
		private static Delegate cb_setNotificationTextList_Ljava_util_List_;
		private static Delegate cb_getServiceName;
		private static Delegate cb_setServiceName_Ljava_lang_String_;
		private static Delegate cb_getTargetUrl;
		private static Delegate cb_setTargetUrl_Ljava_lang_String_;
		private static Delegate cb_getTargetUrlFallback;
		private static Delegate cb_setTargetUrlFallback_Ljava_lang_String_;
		private static Delegate cb_getUnreadNotificationCount;
		private static Delegate cb_setUnreadNotificationCount_I;
		#endregion

		#region Peer Information
		/// <summary>
		/// Raw JNI class handle for the Java class, read from the shared peer members.
		/// </summary>
		internal static IntPtr class_ref
		{
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Lets the Java.Lang.Object base find this class's method lookup table; the base calls it,
		/// not user code.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override JniPeerMembers JniPeerMembers
		{
			get { return _members; }
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass
		{
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// This and ThresholdClass give the base machinery the managed type and Java class this
		/// wrapper was declared for.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override Type ThresholdType
		{
			get { return _members.ManagedPeerType; }
		}
		#endregion

		#region Constructors
		/// <summary>
		/// The runtime uses this constructor to wrap a Java object that already exists, for example
		/// when GetInstance meets a Java object with no managed peer yet; transfer says whether
		/// this wrapper takes over the reference.
		/// </summary>
		protected SynapseAppItem(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		/// <summary>
		/// Creates a new Java object through its no-argument constructor and binds this managed
		/// object to it as its peer.
		/// </summary>
		[global::Android.Runtime.Register(".ctor", "()V", "")]
		public unsafe SynapseAppItem()
			: base(IntPtr.Zero, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)
		{
			// If a handle is already attached, no second Java object is created.
			if (Handle != IntPtr.Zero)
				return;

			// Passing GetType() lets a managed subclass be created as its own Java class rather
			// than the base Java class.
			JniObjectReference reference = _members.InstanceMethods.StartCreateInstance("()V", GetType(), null);
			// The handle is attached before FinishCreateInstance runs the Java constructor, so the
			// managed peer already holds the reference when that constructor runs;
			// TransferLocalRef makes this object own the local reference.
			SetHandle(reference.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance("()V", this, null);
		}
		#endregion

		#region Helpers
		/// <summary>
		/// Shared body of the string setters; signature is the "name.(signature)" key used to find
		/// the Java method.
		/// </summary>
		private unsafe void InvokeStringSetter(string signature, string value)
		{
			// NewString makes a Java string as a JNI local reference, and the finally block below
			// deletes it.
			IntPtr nativeValue = global::Android.Runtime.JNIEnv.NewString(value);
			try
			{
				JniArgumentValue* args = stackalloc JniArgumentValue[1];
				args[0] = new JniArgumentValue(nativeValue);
				_members.InstanceMethods.InvokeVirtualVoidMethod(signature, this, args);
			}
			finally
			{
				// Runs even when the Java call throws, so a failed set still frees the local
				// reference.
				global::Android.Runtime.JNIEnv.DeleteLocalRef(nativeValue);
			}
		}

		/// <summary>
		/// Shared body of the string getters: calls the Java method and turns its result into a C#
		/// string.
		/// </summary>
		private unsafe string InvokeStringGetter(string signature)
		{
			// TransferLocalRef lets GetString free the returned local reference once the string
			// has been read, so the caller has nothing to release.
			return global::Android.Runtime.JNIEnv.GetString(_members.InstanceMethods.InvokeVirtualObjectMethod(signature, this, null).Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Finds or creates the managed peer for the Java object that Java passed to a callback;
		/// DoNotTransfer leaves that reference with the calling JNI frame.
		/// </summary>
		private static SynapseAppItem GetInstance(IntPtr jnienv, IntPtr native__this)
		{
			return Java.Lang.Object.GetObject<SynapseAppItem>(jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
		}

		/// <summary>
		/// Reads a string argument from a callback; DoNotTransfer is used because the reference
		/// belongs to the Java caller, which releases it.
		/// </summary>
		private static string GetNativeString(IntPtr native_p0)
		{
			return global::Android.Runtime.JNIEnv.GetString(native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
		}
		#endregion

		#region AppName
		/// <summary>
		/// Named by the Register attribute on the AppName getter; the runtime calls it to get the
		/// delegate when a Java call must reach a managed override of the getter.
		/// </summary>
		private static Delegate GetGetAppNameHandler()
		{
			if (cb_getAppName == null)
				cb_getAppName = global::Android.Runtime.JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetAppName));
			return cb_getAppName;
		}

		/// <summary>
		/// Java-to-managed entry point: reads AppName on the peer, which runs any managed override,
		/// and returns the value as a new Java string local reference for Java to receive.
		/// </summary>
		private static IntPtr n_GetAppName(IntPtr jnienv, IntPtr native__this)
		{
			SynapseAppItem instance = GetInstance(jnienv, native__this);
			return global::Android.Runtime.JNIEnv.NewString(instance.AppName);
		}

		private static Delegate GetSetAppName_Ljava_lang_String_Handler()
		{
			if (cb_setAppName_Ljava_lang_String_ == null)
				cb_setAppName_Ljava_lang_String_ = global::Android.Runtime.JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetAppName_Ljava_lang_String_));
			return cb_setAppName_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-to-managed entry point for setAppName: converts the Java string argument and
		/// assigns it through the managed property.
		/// </summary>
		private static void n_SetAppName_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			SynapseAppItem instance = GetInstance(jnienv, native__this);
			instance.AppName = GetNativeString(native_p0);
		}

		/// <summary>
		/// Virtual so a managed subclass can override it; the Register attributes connect each
		/// accessor to its Java method and to the handler that builds the callback for overrides.
		/// </summary>
		public virtual string AppName
		{
			[global::Android.Runtime.Register("getAppName", "()Ljava/lang/String;", "GetGetAppNameHandler")]
			get { return InvokeStringGetter("getAppName.()Ljava/lang/String;"); }
			[global::Android.Runtime.Register("setAppName", "(Ljava/lang/String;)V", "GetSetAppName_Ljava_lang_String_Handler")]
			set { InvokeStringSetter("setAppName.(Ljava/lang/String;)V", value); }
		}
		#endregion

		#region CategoryName
		private static Delegate GetGetCategoryNameHandler()
		{
			if (cb_getCategoryName == null)
				cb_getCategoryName = global::Android.Runtime.JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetCategoryName));
			return cb_getCategoryName;
		}

		/// <summary>
		/// The CategoryName section, like those after it, repeats the AppName pattern with only the
		/// Java method name changed.
		/// </summary>
		private static IntPtr n_GetCategoryName(IntPtr jnienv, IntPtr native__this)
		{
			SynapseAppItem instance = GetInstance(jnienv, native__this);
			return global::Android.Runtime.JNIEnv.NewString(instance.CategoryName);
		}

		private static Delegate GetSetCategoryName_Ljava_lang_String_Handler()
		{
			if (cb_setCategoryName_Ljava_lang_String_ == null)
				cb_setCategoryName_Ljava_lang_String_ = global::Android.Runtime.JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetCategoryName_Ljava_lang_String_));
			return cb_setCategoryName_Ljava_lang_String_;
		}

		private static void n_SetCategoryName_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			SynapseAppItem instance = GetInstance(jnienv, native__this);
			instance.CategoryName = GetNativeString(native_p0);
		}

		public virtual string CategoryName
		{
			[global::Android.Runtime.Register("getCategoryName", "()Ljava/lang/String;", "GetGetCategoryNameHandler")]
			get { return InvokeStringGetter("getCategoryName.()Ljava/lang/String;"); }
			[global::Android.Runtime.Register("setCategoryName", "(Ljava/lang/String;)V", "GetSetCategoryName_Ljava_lang_String_Handler")]
			set { InvokeStringSetter("setCategoryName.(Ljava/lang/String;)V", value); }
		}
		#endregion

		#region DarkIconUrl
		private static Delegate GetGetDarkIconUrlHandler()
		{
			if (cb_getDarkIconUrl == null)
				cb_getDarkIconUrl = global::Android.Runtime.JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetDarkIconUrl));
			return cb_getDarkIconUrl;
		}

		private static IntPtr n_GetDarkIconUrl(IntPtr jnienv, IntPtr native__this)
		{
			SynapseAppItem instance = GetInstance(jnienv, native__this);
			return global::Android.Runtime.JNIEnv.NewString(instance.DarkIconUrl);
		}

		private static Delegate GetSetDarkIconUrl_Ljava_lang_String_Handler()
		{
			if (cb_setDarkIconUrl_Ljava_lang_String_ == null)
				cb_setDarkIconUrl_Ljava_lang_String_ = global::Android.Runtime.JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetDarkIconUrl_Ljava_lang_String_));
			return cb_setDarkIconUrl_Ljava_lang_String_;
		}

		private static void n_SetDarkIconUrl_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			SynapseAppItem instance = GetInstance(jnienv, native__this);
			instance.DarkIconUrl = GetNativeString(native_p0);
		}

		public virtual string DarkIconUrl
		{
			[global::Android.Runtime.Register("getDarkIconUrl", "()Ljava/lang/String;", "GetGetDarkIconUrlHandler")]
			get { return InvokeStringGetter("getDarkIconUrl.()Ljava/lang/String;"); }
			[global::Android.Runtime.Register("setDarkIconUrl", "(Ljava/lang/String;)V", "GetSetDarkIconUrl_Ljava_lang_String_Handler")]
			set { InvokeStringSetter("setDarkIconUrl.(Ljava/lang/String;)V", value); }
		}
		#endregion

		#region Id
		private static Delegate GetGetIdHandler()
		{
			if (cb_getId == null)
				cb_getId = global::Android.Runtime.JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetId));
			return cb_getId;
		}

		private static IntPtr n_GetId(IntPtr jnienv, IntPtr native__this)
		{
			SynapseAppItem instance = GetInstance(jnienv, native__this);
			return global::Android.Runtime.JNIEnv.NewString(instance.Id);
		}

		private static Delegate GetSetId_Ljava_lang_String_Handler()
		{
			if (cb_setId_Ljava_lang_String_ == null)
				cb_setId_Ljava_lang_String_ = global::Android.Runtime.JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetId_Ljava_lang_String_));
			return cb_setId_Ljava_lang_String_;
		}

		private static void n_SetId_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			SynapseAppItem instance = GetInstance(jnienv, native__this);
			instance.Id = GetNativeString(native_p0);
		}

		/// <summary>
		/// Id is a plain string round-tripped through the Java getId and setId methods; this class
		/// puts no format or uniqueness rule on it.
		/// </summary>
		public virtual string Id
		{
			[global::Android.Runtime.Register("getId", "()Ljava/lang/String;", "GetGetIdHandler")]
			get { return InvokeStringGetter("getId.()Ljava/lang/String;"); }
			[global::Android.Runtime.Register("setId", "(Ljava/lang/String;)V", "GetSetId_Ljava_lang_String_Handler")]
			set { InvokeStringSetter("setId.(Ljava/lang/String;)V", value); }
		}
		#endregion

		#region LastNotificationId
		private static Delegate GetGetLastNotificationIdHandler()
		{
			if (cb_getLastNotificationId == null)
				cb_getLastNotificationId = global::Android.Runtime.JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetLastNotificationId));
			return cb_getLastNotificationId;
		}

		private static IntPtr n_GetLastNotificationId(IntPtr jnienv, IntPtr native__this)
		{
			SynapseAppItem instance = GetInstance(jnienv, native__this);
			return global::Android.Runtime.JNIEnv.NewString(instance.LastNotificationId);
		}

		private static Delegate GetSetLastNotificationId_Ljava_lang_String_Handler()
		{
			if (cb_setLastNotificationId_Ljava_lang_String_ == null)
				cb_setLastNotificationId_Ljava_lang_String_ = global::Android.Runtime.JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetLastNotificationId_Ljava_lang_String_));
			return cb_setLastNotificationId_Ljava_lang_String_;
		}

		private static void n_SetLastNotificationId_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			SynapseAppItem instance = GetInstance(jnienv, native__this);
			instance.LastNotificationId = GetNativeString(native_p0);
		}

		public virtual string LastNotificationId
		{
			[global::Android.Runtime.Register("getLastNotificationId", "()Ljava/lang/String;", "GetGetLastNotificationIdHandler")]
			get { return InvokeStringGetter("getLastNotificationId.()Ljava/lang/String;"); }
			[global::Android.Runtime.Register("setLastNotificationId", "(Ljava/lang/String;)V", "GetSetLastNotificationId_Ljava_lang_String_Handler")]
			set { InvokeStringSetter("setLastNotificationId.(Ljava/lang/String;)V", value); }
		}
		#endregion

		#region LightIconUrl
		private static Delegate GetGetLightIconUrlHandler()
		{
			if (cb_getLightIconUrl == null)
				cb_getLightIconUrl = global::Android.Runtime.JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetLightIconUrl));
			return cb_getLightIconUrl;
		}

		private static IntPtr n_GetLightIconUrl(IntPtr jnienv, IntPtr native__this)
		{
			SynapseAppItem instance = GetInstance(jnienv, native__this);
			return global::Android.Runtime.JNIEnv.NewString(instance.LightIconUrl);
		}

		private static Delegate GetSetLightIconUrl_Ljava_lang_String_Handler()
		{
			if (cb_setLightIconUrl_Ljava_lang_String_ == null)
				cb_setLightIconUrl_Ljava_lang_String_ = global::Android.Runtime.JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetLightIconUrl_Ljava_lang_String_));
			return cb_setLightIconUrl_Ljava_lang_String_;
		}

		private static void n_SetLightIconUrl_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			SynapseAppItem instance = GetInstance(jnienv, native__this);
			instance.LightIconUrl = GetNativeString(native_p0);
		}

		public virtual string LightIconUrl
		{
			[global::Android.Runtime.Register("getLightIconUrl", "()Ljava/lang/String;", "GetGetLightIconUrlHandler")]
			get { return InvokeStringGetter("getLightIconUrl.()Ljava/lang/String;"); }
			[global::Android.Runtime.Register("setLightIconUrl", "(Ljava/lang/String;)V", "GetSetLightIconUrl_Ljava_lang_String_Handler")]
			set { InvokeStringSetter("setLightIconUrl.(Ljava/lang/String;)V", value); }
		}
		#endregion

		#region NotificationTextList
		private static Delegate GetGetNotificationTextListHandler()
		{
			if (cb_getNotificationTextList == null)
				cb_getNotificationTextList = global::Android.Runtime.JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetNotificationTextList));
			return cb_getNotificationTextList;
		}

		/// <summary>
		/// Returns the managed list as a Java list local reference; ToLocalJniHandle does the
		/// conversion, and Java takes over the returned reference.
		/// </summary>
		private static IntPtr n_GetNotificationTextList(IntPtr jnienv, IntPtr native__this)
		{
			SynapseAppItem instance = GetInstance(jnienv, native__this);
			return global::Android.Runtime.JavaList<string>.ToLocalJniHandle(instance.NotificationTextList);
		}

		private static Delegate GetSetNotificationTextList_Ljava_util_List_Handler()
		{
			if (cb_setNotificationTextList_Ljava_util_List_ == null)
				cb_setNotificationTextList_Ljava_util_List_ = global::Android.Runtime.JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetNotificationTextList_Ljava_util_List_));
			return cb_setNotificationTextList_Ljava_util_List_;
		}

		/// <summary>
		/// Java-to-managed setter: wraps the incoming Java list without taking ownership, because
		/// the reference belongs to the Java caller.
		/// </summary>
		private static void n_SetNotificationTextList_Ljava_util_List_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			SynapseAppItem instance = GetInstance(jnienv, native__this);
			IList<string> list = global::Android.Runtime.JavaList<string>.FromJniHandle(native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			instance.NotificationTextList = list;
		}

		/// <summary>
		/// Unlike the string properties, this one is written out in full because list values go
		/// through JavaList&lt;string&gt; instead of the string helpers.
		/// </summary>
		public virtual unsafe IList<string> NotificationTextList
		{
			[global::Android.Runtime.Register("getNotificationTextList", "()Ljava/util/List;", "GetGetNotificationTextListHandler")]
			get
			{
				// TransferLocalRef lets the JavaList wrapper take over the local reference
				// returned by the Java getter.
				return global::Android.Runtime.JavaList<string>.FromJniHandle(_members.InstanceMethods.InvokeVirtualObjectMethod("getNotificationTextList.()Ljava/util/List;", this, null).Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			}
			[global::Android.Runtime.Register("setNotificationTextList", "(Ljava/util/List;)V", "GetSetNotificationTextList_Ljava_util_List_Handler")]
			set
			{
				// Converts the managed list to a JNI local reference for the single argument; the
				// finally block deletes that reference.
				IntPtr nativeValue = global::Android.Runtime.JavaList<string>.ToLocalJniHandle(value);
				try
				{
					JniArgumentValue* args = stackalloc JniArgumentValue[1];
					args[0] = new JniArgumentValue(nativeValue);
					_members.InstanceMethods.InvokeVirtualVoidMethod("setNotificationTextList.(Ljava/util/List;)V", this, args);
				}
				finally
				{
					global::Android.Runtime.JNIEnv.DeleteLocalRef(nativeValue);
					// Keeps the managed list reachable until the Java call has finished, so it
					// cannot be collected while its native handle is still being used.
					GC.KeepAlive(value);
				}
			}
		}
		#endregion

		#region ServiceName
		private static Delegate GetGetServiceNameHandler()
		{
			if (cb_getServiceName == null)
				cb_getServiceName = global::Android.Runtime.JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetServiceName));
			return cb_getServiceName;
		}

		private static IntPtr n_GetServiceName(IntPtr jnienv, IntPtr native__this)
		{
			SynapseAppItem instance = GetInstance(jnienv, native__this);
			return global::Android.Runtime.JNIEnv.NewString(instance.ServiceName);
		}

		private static Delegate GetSetServiceName_Ljava_lang_String_Handler()
		{
			if (cb_setServiceName_Ljava_lang_String_ == null)
				cb_setServiceName_Ljava_lang_String_ = global::Android.Runtime.JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetServiceName_Ljava_lang_String_));
			return cb_setServiceName_Ljava_lang_String_;
		}

		private static void n_SetServiceName_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			SynapseAppItem instance = GetInstance(jnienv, native__this);
			instance.ServiceName = GetNativeString(native_p0);
		}

		/// <summary>
		/// ServiceName follows the same string round-trip as AppName.
		/// </summary>
		public virtual string ServiceName
		{
			[global::Android.Runtime.Register("getServiceName", "()Ljava/lang/String;", "GetGetServiceNameHandler")]
			get { return InvokeStringGetter("getServiceName.()Ljava/lang/String;"); }
			[global::Android.Runtime.Register("setServiceName", "(Ljava/lang/String;)V", "GetSetServiceName_Ljava_lang_String_Handler")]
			set { InvokeStringSetter("setServiceName.(Ljava/lang/String;)V", value); }
		}
		#endregion

		#region TargetUrl
		private static Delegate GetGetTargetUrlHandler()
		{
			if (cb_getTargetUrl == null)
				cb_getTargetUrl = global::Android.Runtime.JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetTargetUrl));
			return cb_getTargetUrl;
		}

		private static IntPtr n_GetTargetUrl(IntPtr jnienv, IntPtr native__this)
		{
			SynapseAppItem instance = GetInstance(jnienv, native__this);
			return global::Android.Runtime.JNIEnv.NewString(instance.TargetUrl);
		}

		private static Delegate GetSetTargetUrl_Ljava_lang_String_Handler()
		{
			if (cb_setTargetUrl_Ljava_lang_String_ == null)
				cb_setTargetUrl_Ljava_lang_String_ = global::Android.Runtime.JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetTargetUrl_Ljava_lang_String_));
			return cb_setTargetUrl_Ljava_lang_String_;
		}

		private static void n_SetTargetUrl_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			SynapseAppItem instance = GetInstance(jnienv, native__this);
			instance.TargetUrl = GetNativeString(native_p0);
		}

		/// <summary>
		/// TargetUrl and TargetUrlFallback below are independent strings; this class does no URL
		/// checks and never picks one over the other.
		/// </summary>
		public virtual string TargetUrl
		{
			[global::Android.Runtime.Register("getTargetUrl", "()Ljava/lang/String;", "GetGetTargetUrlHandler")]
			get { return InvokeStringGetter("getTargetUrl.()Ljava/lang/String;"); }
			[global::Android.Runtime.Register("setTargetUrl", "(Ljava/lang/String;)V", "GetSetTargetUrl_Ljava_lang_String_Handler")]
			set { InvokeStringSetter("setTargetUrl.(Ljava/lang/String;)V", value); }
		}
		#endregion

		#region TargetUrlFallback
		private static Delegate GetGetTargetUrlFallbackHandler()
		{
			if (cb_getTargetUrlFallback == null)
				cb_getTargetUrlFallback = global::Android.Runtime.JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetTargetUrlFallback));
			return cb_getTargetUrlFallback;
		}

		private static IntPtr n_GetTargetUrlFallback(IntPtr jnienv, IntPtr native__this)
		{
			SynapseAppItem instance = GetInstance(jnienv, native__this);
			return global::Android.Runtime.JNIEnv.NewString(instance.TargetUrlFallback);
		}

		private static Delegate GetSetTargetUrlFallback_Ljava_lang_String_Handler()
		{
			if (cb_setTargetUrlFallback_Ljava_lang_String_ == null)
				cb_setTargetUrlFallback_Ljava_lang_String_ = global::Android.Runtime.JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetTargetUrlFallback_Ljava_lang_String_));
			return cb_setTargetUrlFallback_Ljava_lang_String_;
		}

		private static void n_SetTargetUrlFallback_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			SynapseAppItem instance = GetInstance(jnienv, native__this);
			instance.TargetUrlFallback = GetNativeString(native_p0);
		}

		public virtual string TargetUrlFallback
		{
			[global::Android.Runtime.Register("getTargetUrlFallback", "()Ljava/lang/String;", "GetGetTargetUrlFallbackHandler")]
			get { return InvokeStringGetter("getTargetUrlFallback.()Ljava/lang/String;"); }
			[global::Android.Runtime.Register("setTargetUrlFallback", "(Ljava/lang/String;)V", "GetSetTargetUrlFallback_Ljava_lang_String_Handler")]
			set { InvokeStringSetter("setTargetUrlFallback.(Ljava/lang/String;)V", value); }
		}
		#endregion

		#region UnreadNotificationCount
		/// <summary>
		/// The count property uses other callback delegate types because it carries an int instead
		/// of an object reference.
		/// </summary>
		private static Delegate GetGetUnreadNotificationCountHandler()
		{
			if (cb_getUnreadNotificationCount == null)
				cb_getUnreadNotificationCount = global::Android.Runtime.JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_I(n_GetUnreadNotificationCount));
			return cb_getUnreadNotificationCount;
		}

		/// <summary>
		/// Returns the int to Java directly; unlike the string callbacks, no JNI reference is made.
		/// </summary>
		private static int n_GetUnreadNotificationCount(IntPtr jnienv, IntPtr native__this)
		{
			SynapseAppItem instance = GetInstance(jnienv, native__this);
			return instance.UnreadNotificationCount;
		}

		private static Delegate GetSetUnreadNotificationCount_IHandler()
		{
			if (cb_setUnreadNotificationCount_I == null)
				cb_setUnreadNotificationCount_I = global::Android.Runtime.JNINativeWrapper.CreateDelegate(new _JniMarshal_PPI_V(n_SetUnreadNotificationCount_I));
			return cb_setUnreadNotificationCount_I;
		}

		/// <summary>
		/// p0 arrives as a plain Java int and is assigned through the managed property, so a
		/// managed override sees it.
		/// </summary>
		private static void n_SetUnreadNotificationCount_I(IntPtr jnienv, IntPtr native__this, int p0)
		{
			SynapseAppItem instance = GetInstance(jnienv, native__this);
			instance.UnreadNotificationCount = p0;
		}

		/// <summary>
		/// Forwards to Java getUnreadNotificationCount and setUnreadNotificationCount; the value is
		/// not range-checked here, so negative values pass through unchanged.
		/// </summary>
		public virtual unsafe int UnreadNotificationCount
		{
			[global::Android.Runtime.Register("getUnreadNotificationCount", "()I", "GetGetUnreadNotificationCountHandler")]
			get
			{
				// Uses the Int32 invoke so the result comes back as a primitive, with no reference
				// to release.
				return _members.InstanceMethods.InvokeVirtualInt32Method("getUnreadNotificationCount.()I", this, null);
			}
			[global::Android.Runtime.Register("setUnreadNotificationCount", "(I)V", "GetSetUnreadNotificationCount_IHandler")]
			set
			{
				// A primitive argument needs no local reference, so unlike the string and list
				// setters there is no try/finally.
				JniArgumentValue* args = stackalloc JniArgumentValue[1];
				args[0] = new JniArgumentValue(value);
				_members.InstanceMethods.InvokeVirtualVoidMethod("setUnreadNotificationCount.(I)V", this, args);
			}
		}
		#endregion
	}
}
