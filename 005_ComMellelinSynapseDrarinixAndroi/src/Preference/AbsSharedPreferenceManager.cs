/*
 * Connects managed code to an abstract Java preference-manager class over JNI, in both directions.
 * Each bound Java method (the typed reads and writes, the deletions, and the getAll and getContext
 * accessors) has a protected virtual member. That member packs its arguments into a
 * JniArgumentValue buffer and calls the Java method through the shared _members table. The reverse
 * path runs through the n_ callbacks. When Java calls one of those methods on an object backed by
 * a managed subclass, the runtime gets the delegate from the Get...Handler named in the Register
 * attribute, and the callback finds the managed peer, converts the JNI arguments and runs the
 * managed override. String arguments converted for an outbound call become JNI local references,
 * which a finally block deletes once the call returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Runtime;
using Java.Interop;

namespace Com.Mellelin.Synapse.Drarinix.Android.Library.Preference {
	/// <summary>
	/// Binds this managed type to the Java class at that JNI path. DoNotGenerateAcw tells the build
	/// not to emit a Java wrapper class for it, because the Java class itself already exists.
	/// </summary>
	[global::Android.Runtime.Register ("com/mellelin/synapse/drarinix/android/library/preference/AbsSharedPreferenceManager", DoNotGenerateAcw=true)]
	public abstract class AbsSharedPreferenceManager : global::Java.Lang.Object {
		/// <summary>
		/// Mirrors the Java INT_DEFAULT constant. As a C# const it is copied into calling
		/// assemblies when they compile, so a changed Java value reaches callers only after both
		/// this binding and they are rebuilt.
		/// </summary>
		[global::Android.Runtime.Register ("INT_DEFAULT")]
		public const int IntDefault = (int) -1;


		/// <summary>
		/// Mirrors the Java LONG_DEFAULT constant. unchecked((long)-1L) is simply -1 as a 64-bit
		/// value, and like IntDefault it is inlined into callers at compile time.
		/// </summary>
		[global::Android.Runtime.Register ("LONG_DEFAULT")]
		public const long LongDefault = unchecked ((long) -1L);

		/// <summary>
		/// JNI handle of the bound Java class, read from _members. The reference belongs to that
		/// table, so callers must not delete it.
		/// </summary>
		internal new static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Exposes the per-type member table that Java.Lang.Object uses to find and invoke this
		/// class's Java methods and constructors. The Invoker overrides it with a table keyed to
		/// its own type.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get {
				return _members;
			}
		}

		/// <summary>
		/// Class handle that the Java.Lang.Object base reports as this binding's threshold. It is
		/// read from _members so that it always agrees with the member table.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Managed type registered in _members. Here that is AbsSharedPreferenceManager itself; the
		/// Invoker reports its own type instead.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get {
				return _members.ManagedPeerType;
			}
		}


		/// <summary>
		/// Wraps a Java object that already exists. transfer says whether this wrapper takes over
		/// the given JNI reference (TransferLocalRef) or leaves it with the caller (DoNotTransfer);
		/// the runtime uses this path when Java hands an instance to managed code.
		/// </summary>
		protected AbsSharedPreferenceManager (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Creates a new Java object through the Java constructor taking (Context, String) and
		/// attaches it to this instance. The base is called with IntPtr.Zero, so no Java object
		/// exists until the steps below create one.
		/// </summary>
		[global::Android.Runtime.Register (".ctor", "(Landroid/content/Context;Ljava/lang/String;)V", "")]
		unsafe protected AbsSharedPreferenceManager (global::Android.Content.Context p0, string p1) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero handle means the Java side already created the object and the runtime is
			// only building its managed peer. Running the Java constructor again would make a
			// second object.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			// p1 becomes a JNI local reference to a new Java string; a null p1 is passed on as a
			// null reference.
			IntPtr native_p1 = global::Android.Runtime.JNIEnv.NewString (p1);
			try {
				// The argument buffer lives on the stack and is valid only while this constructor
				// runs. Its slot order must match the JNI signature: Context first, String second.
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// A null Context is sent to Java as a null reference rather than rejected here.
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new JniArgumentValue (native_p1);
				// Creates the Java instance for this.GetType(), so a managed subclass gets an
				// object of its own registered Java class rather than the abstract base.
				// StartCreateInstance and FinishCreateInstance must be called in this order, with
				// SetHandle between them.
				var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;Ljava/lang/String;)V", this.GetType (), __args);
				// TransferLocalRef hands the returned local reference to this object, which keeps
				// its own lasting reference and releases the local one. The handle must be set
				// before FinishCreateInstance, which works on this instance.
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;Ljava/lang/String;)V", this, __args);
			} finally {
				// Runs even if the Java constructor throws, so the string's local reference does
				// not stay in the thread's limited local-reference table.
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_p1);
				// Keeps the Context wrapper reachable until the JNI call has finished with its raw
				// handle, so the collector cannot finalize it mid-call.
				global::System.GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// Cached callback delegate for Java calls to getAll, created on first request and reused
		/// afterwards.
		/// </summary>
		static Delegate cb_getAll;
#pragma warning disable 0169
		/// <summary>
		/// Named in the Register attribute on All's getter and called by the runtime when it
		/// registers native methods for a managed subclass. The static field keeps the delegate
		/// alive for as long as Java may call through it.
		/// </summary>
		static Delegate GetGetAllHandler ()
		{
			if (cb_getAll == null)
				cb_getAll = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetAll);
			return cb_getAll;
		}

		/// <summary>
		/// Entry point for Java calls to getAll on a managed subclass. DoNotTransfer finds the
		/// managed peer without taking ownership of the caller's reference, then the managed All
		/// override runs.
		/// </summary>
		static IntPtr n_GetAll (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mellelin.Synapse.Drarinix.Android.Library.Preference.AbsSharedPreferenceManager __this = global::Java.Lang.Object.GetObject<global::Com.Mellelin.Synapse.Drarinix.Android.Library.Preference.AbsSharedPreferenceManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Converts the managed dictionary to a Java Map and returns it as a local reference,
			// which the JNI caller then owns.
			return global::Android.Runtime.JavaDictionary<string, object>.ToLocalJniHandle (__this.All);
		}
#pragma warning restore 0169

		/// <summary>
		/// Reads the Java getAll result as a string-keyed dictionary whose values are whatever
		/// objects the Java Map holds.
		/// </summary>
		protected virtual unsafe global::System.Collections.Generic.IDictionary<string, object> All {
			[global::Android.Runtime.Register ("getAll", "()Ljava/util/Map;", "GetGetAllHandler")]
			get {
				// When the instance is a managed subclass, InvokeVirtualObjectMethod calls this
				// Java class's getAll non-virtually. A subclass override that calls base.All
				// therefore does not re-enter itself through Java.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("getAll.()Ljava/util/Map;", this, null);
				// TransferLocalRef lets the dictionary wrapper take over the local Map reference,
				// so no separate delete is needed here.
				return global::Android.Runtime.JavaDictionary<string, object>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Cached delegate for Java calls to getContext, created lazily by GetGetContextHandler.
		/// </summary>
		static Delegate cb_getContext;
#pragma warning disable 0169
		static Delegate GetGetContextHandler ()
		{
			if (cb_getContext == null)
				cb_getContext = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetContext);
			return cb_getContext;
		}

		/// <summary>
		/// Returns the managed Context override's result to Java as a new local reference.
		/// </summary>
		static IntPtr n_GetContext (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mellelin.Synapse.Drarinix.Android.Library.Preference.AbsSharedPreferenceManager __this = global::Java.Lang.Object.GetObject<global::Com.Mellelin.Synapse.Drarinix.Android.Library.Preference.AbsSharedPreferenceManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return global::Android.Runtime.JNIEnv.ToLocalJniHandle (__this.Context);
		}
#pragma warning restore 0169

		/// <summary>
		/// Calls Java getContext and wraps the result, taking over the returned local reference.
		/// </summary>
		protected virtual unsafe global::Android.Content.Context Context {
			[global::Android.Runtime.Register ("getContext", "()Landroid/content/Context;", "GetGetContextHandler")]
			get {
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("getContext.()Landroid/content/Context;", this, null);
				return global::Java.Lang.Object.GetObject<global::Android.Content.Context> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Cached delegate for Java calls to delete(String), created on first request.
		/// </summary>
		static Delegate cb_delete_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetDelete_Ljava_lang_String_Handler ()
		{
			if (cb_delete_Ljava_lang_String_ == null)
				cb_delete_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_Delete_Ljava_lang_String_);
			return cb_delete_Ljava_lang_String_;
		}

		/// <summary>
		/// Java calls to delete(String) arrive here. The key is read with DoNotTransfer because the
		/// caller's local reference is not this method's to free.
		/// </summary>
		static void n_Delete_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Mellelin.Synapse.Drarinix.Android.Library.Preference.AbsSharedPreferenceManager __this = global::Java.Lang.Object.GetObject<global::Com.Mellelin.Synapse.Drarinix.Android.Library.Preference.AbsSharedPreferenceManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = global::Android.Runtime.JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.Delete (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Passes the key to the Java delete method as a temporary local string reference. That
		/// reference is deleted in finally whether or not Java throws.
		/// </summary>
		[global::Android.Runtime.Register ("delete", "(Ljava/lang/String;)V", "GetDelete_Ljava_lang_String_Handler")]
		protected virtual unsafe void Delete (string p0)
		{
			IntPtr native_p0 = global::Android.Runtime.JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("delete.(Ljava/lang/String;)V", this, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		/// <summary>
		/// Cached delegate for Java calls to deleteAll, created lazily by GetDeleteAllHandler.
		/// </summary>
		static Delegate cb_deleteAll;
#pragma warning disable 0169
		static Delegate GetDeleteAllHandler ()
		{
			if (cb_deleteAll == null)
				cb_deleteAll = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_DeleteAll);
			return cb_deleteAll;
		}

		/// <summary>
		/// Java-to-managed path for deleteAll. It takes no arguments, so only the peer lookup is
		/// needed before the override runs.
		/// </summary>
		static void n_DeleteAll (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mellelin.Synapse.Drarinix.Android.Library.Preference.AbsSharedPreferenceManager __this = global::Java.Lang.Object.GetObject<global::Com.Mellelin.Synapse.Drarinix.Android.Library.Preference.AbsSharedPreferenceManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.DeleteAll ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Calls the Java deleteAll method; null stands for an empty argument list.
		/// </summary>
		[global::Android.Runtime.Register ("deleteAll", "()V", "GetDeleteAllHandler")]
		protected virtual unsafe void DeleteAll ()
		{
			_members.InstanceMethods.InvokeVirtualVoidMethod ("deleteAll.()V", this, null);
		}

		static Delegate cb_getBoolean_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetGetBoolean_Ljava_lang_String_Handler ()
		{
			if (cb_getBoolean_Ljava_lang_String_ == null)
				cb_getBoolean_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_Z) n_GetBoolean_Ljava_lang_String_);
			return cb_getBoolean_Ljava_lang_String_;
		}

		/// <summary>
		/// Booleans cross JNI by value, so the managed override's result goes straight back with no
		/// reference to manage.
		/// </summary>
		static bool n_GetBoolean_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Mellelin.Synapse.Drarinix.Android.Library.Preference.AbsSharedPreferenceManager __this = global::Java.Lang.Object.GetObject<global::Com.Mellelin.Synapse.Drarinix.Android.Library.Preference.AbsSharedPreferenceManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = global::Android.Runtime.JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.GetBoolean (p0);
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Calls Java getBoolean(String). This overload and the two-argument one are distinct Java
		/// methods with different signatures, each with its own callback and cached delegate.
		/// </summary>
		[global::Android.Runtime.Register ("getBoolean", "(Ljava/lang/String;)Z", "GetGetBoolean_Ljava_lang_String_Handler")]
		protected virtual unsafe bool GetBoolean (string p0)
		{
			IntPtr native_p0 = global::Android.Runtime.JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				bool __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod ("getBoolean.(Ljava/lang/String;)Z", this, __args);
				return __rm;
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static Delegate cb_getBoolean_Ljava_lang_String_Z;
#pragma warning disable 0169
		static Delegate GetGetBoolean_Ljava_lang_String_ZHandler ()
		{
			if (cb_getBoolean_Ljava_lang_String_Z == null)
				cb_getBoolean_Ljava_lang_String_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLZ_Z) n_GetBoolean_Ljava_lang_String_Z);
			return cb_getBoolean_Ljava_lang_String_Z;
		}

		/// <summary>
		/// Receives Java calls to getBoolean(String, boolean) and forwards p1 unchanged to the
		/// two-argument managed override.
		/// </summary>
		static bool n_GetBoolean_Ljava_lang_String_Z (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, bool p1)
		{
			global::Com.Mellelin.Synapse.Drarinix.Android.Library.Preference.AbsSharedPreferenceManager __this = global::Java.Lang.Object.GetObject<global::Com.Mellelin.Synapse.Drarinix.Android.Library.Preference.AbsSharedPreferenceManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = global::Android.Runtime.JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.GetBoolean (p0, p1);
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Like the one-argument form, but p1 is sent as the second Java argument. Slot order in
		/// __args must follow the signature: String, then boolean.
		/// </summary>
		[global::Android.Runtime.Register ("getBoolean", "(Ljava/lang/String;Z)Z", "GetGetBoolean_Ljava_lang_String_ZHandler")]
		protected virtual unsafe bool GetBoolean (string p0, bool p1)
		{
			IntPtr native_p0 = global::Android.Runtime.JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_p0);
				__args [1] = new JniArgumentValue (p1);
				bool __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod ("getBoolean.(Ljava/lang/String;Z)Z", this, __args);
				return __rm;
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static Delegate cb_getInt_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetGetInt_Ljava_lang_String_Handler ()
		{
			if (cb_getInt_Ljava_lang_String_ == null)
				cb_getInt_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_I) n_GetInt_Ljava_lang_String_);
			return cb_getInt_Ljava_lang_String_;
		}

		/// <summary>
		/// Java calls to getInt(String) land here; the int result crosses JNI by value.
		/// </summary>
		static int n_GetInt_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Mellelin.Synapse.Drarinix.Android.Library.Preference.AbsSharedPreferenceManager __this = global::Java.Lang.Object.GetObject<global::Com.Mellelin.Synapse.Drarinix.Android.Library.Preference.AbsSharedPreferenceManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = global::Android.Runtime.JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			int __ret = __this.GetInt (p0);
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Returns Java getInt(String) as a 32-bit int. Java int and C# int share the same range,
		/// so no conversion takes place.
		/// </summary>
		[global::Android.Runtime.Register ("getInt", "(Ljava/lang/String;)I", "GetGetInt_Ljava_lang_String_Handler")]
		protected virtual unsafe int GetInt (string p0)
		{
			IntPtr native_p0 = global::Android.Runtime.JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				int __rm = _members.InstanceMethods.InvokeVirtualInt32Method ("getInt.(Ljava/lang/String;)I", this, __args);
				return __rm;
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static Delegate cb_getInt_Ljava_lang_String_I;
#pragma warning disable 0169
		static Delegate GetGetInt_Ljava_lang_String_IHandler ()
		{
			if (cb_getInt_Ljava_lang_String_I == null)
				cb_getInt_Ljava_lang_String_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLI_I) n_GetInt_Ljava_lang_String_I);
			return cb_getInt_Ljava_lang_String_I;
		}

		/// <summary>
		/// Java-to-managed path for getInt(String, int); both the key and p1 are handed to the
		/// managed override.
		/// </summary>
		static int n_GetInt_Ljava_lang_String_I (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1)
		{
			global::Com.Mellelin.Synapse.Drarinix.Android.Library.Preference.AbsSharedPreferenceManager __this = global::Java.Lang.Object.GetObject<global::Com.Mellelin.Synapse.Drarinix.Android.Library.Preference.AbsSharedPreferenceManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = global::Android.Runtime.JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			int __ret = __this.GetInt (p0, p1);
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Forwards the key and p1 to Java getInt(String, int) and returns whatever Java returns;
		/// this wrapper only marshals.
		/// </summary>
		[global::Android.Runtime.Register ("getInt", "(Ljava/lang/String;I)I", "GetGetInt_Ljava_lang_String_IHandler")]
		protected virtual unsafe int GetInt (string p0, int p1)
		{
			IntPtr native_p0 = global::Android.Runtime.JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_p0);
				__args [1] = new JniArgumentValue (p1);
				int __rm = _members.InstanceMethods.InvokeVirtualInt32Method ("getInt.(Ljava/lang/String;I)I", this, __args);
				return __rm;
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static Delegate cb_getLong_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetGetLong_Ljava_lang_String_Handler ()
		{
			if (cb_getLong_Ljava_lang_String_ == null)
				cb_getLong_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_J) n_GetLong_Ljava_lang_String_);
			return cb_getLong_Ljava_lang_String_;
		}

		/// <summary>
		/// Java calls to getLong(String) land here; the 64-bit result is returned by value.
		/// </summary>
		static long n_GetLong_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Mellelin.Synapse.Drarinix.Android.Library.Preference.AbsSharedPreferenceManager __this = global::Java.Lang.Object.GetObject<global::Com.Mellelin.Synapse.Drarinix.Android.Library.Preference.AbsSharedPreferenceManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = global::Android.Runtime.JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			long __ret = __this.GetLong (p0);
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Java long (signature letter J) maps to a 64-bit C# long through
		/// InvokeVirtualInt64Method.
		/// </summary>
		[global::Android.Runtime.Register ("getLong", "(Ljava/lang/String;)J", "GetGetLong_Ljava_lang_String_Handler")]
		protected virtual unsafe long GetLong (string p0)
		{
			IntPtr native_p0 = global::Android.Runtime.JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				long __rm = _members.InstanceMethods.InvokeVirtualInt64Method ("getLong.(Ljava/lang/String;)J", this, __args);
				return __rm;
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static Delegate cb_getLong_Ljava_lang_String_J;
#pragma warning disable 0169
		static Delegate GetGetLong_Ljava_lang_String_JHandler ()
		{
			if (cb_getLong_Ljava_lang_String_J == null)
				cb_getLong_Ljava_lang_String_J = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLJ_J) n_GetLong_Ljava_lang_String_J);
			return cb_getLong_Ljava_lang_String_J;
		}

		static long n_GetLong_Ljava_lang_String_J (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, long p1)
		{
			global::Com.Mellelin.Synapse.Drarinix.Android.Library.Preference.AbsSharedPreferenceManager __this = global::Java.Lang.Object.GetObject<global::Com.Mellelin.Synapse.Drarinix.Android.Library.Preference.AbsSharedPreferenceManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = global::Android.Runtime.JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			long __ret = __this.GetLong (p0, p1);
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Forwards the key and the 64-bit p1 to Java getLong(String, long), in that slot order.
		/// </summary>
		[global::Android.Runtime.Register ("getLong", "(Ljava/lang/String;J)J", "GetGetLong_Ljava_lang_String_JHandler")]
		protected virtual unsafe long GetLong (string p0, long p1)
		{
			IntPtr native_p0 = global::Android.Runtime.JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_p0);
				__args [1] = new JniArgumentValue (p1);
				long __rm = _members.InstanceMethods.InvokeVirtualInt64Method ("getLong.(Ljava/lang/String;J)J", this, __args);
				return __rm;
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static Delegate cb_getString_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetGetString_Ljava_lang_String_Handler ()
		{
			if (cb_getString_Ljava_lang_String_ == null)
				cb_getString_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_GetString_Ljava_lang_String_);
			return cb_getString_Ljava_lang_String_;
		}

		/// <summary>
		/// Java calls to getString(String) land here. The key is read without taking ownership of
		/// the caller's reference.
		/// </summary>
		static IntPtr n_GetString_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Mellelin.Synapse.Drarinix.Android.Library.Preference.AbsSharedPreferenceManager __this = global::Java.Lang.Object.GetObject<global::Com.Mellelin.Synapse.Drarinix.Android.Library.Preference.AbsSharedPreferenceManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = global::Android.Runtime.JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// Converts the override's result into a new Java string. It is not deleted here,
			// because the JNI caller takes over the returned local reference.
			IntPtr __ret = global::Android.Runtime.JNIEnv.NewString (__this.GetString (p0));
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Calls Java getString(String) and converts the returned Java string to a managed string.
		/// </summary>
		[global::Android.Runtime.Register ("getString", "(Ljava/lang/String;)Ljava/lang/String;", "GetGetString_Ljava_lang_String_Handler")]
		protected virtual unsafe string GetString (string p0)
		{
			IntPtr native_p0 = global::Android.Runtime.JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("getString.(Ljava/lang/String;)Ljava/lang/String;", this, __args);
				// TransferLocalRef both reads the Java string and releases its local reference; a
				// null Java string gives null.
				return global::Android.Runtime.JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static Delegate cb_saveBoolean_Ljava_lang_String_Z;
#pragma warning disable 0169
		static Delegate GetSaveBoolean_Ljava_lang_String_ZHandler ()
		{
			if (cb_saveBoolean_Ljava_lang_String_Z == null)
				cb_saveBoolean_Ljava_lang_String_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLZ_V) n_SaveBoolean_Ljava_lang_String_Z);
			return cb_saveBoolean_Ljava_lang_String_Z;
		}

		/// <summary>
		/// Java calls to saveBoolean land here. The key is read without ownership and the boolean
		/// arrives by value.
		/// </summary>
		static void n_SaveBoolean_Ljava_lang_String_Z (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, bool p1)
		{
			global::Com.Mellelin.Synapse.Drarinix.Android.Library.Preference.AbsSharedPreferenceManager __this = global::Java.Lang.Object.GetObject<global::Com.Mellelin.Synapse.Drarinix.Android.Library.Preference.AbsSharedPreferenceManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = global::Android.Runtime.JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SaveBoolean (p0, p1);
		}
#pragma warning restore 0169

		/// <summary>
		/// Forwards the key and boolean to Java saveBoolean; nothing is returned.
		/// </summary>
		[global::Android.Runtime.Register ("saveBoolean", "(Ljava/lang/String;Z)V", "GetSaveBoolean_Ljava_lang_String_ZHandler")]
		protected virtual unsafe void SaveBoolean (string p0, bool p1)
		{
			IntPtr native_p0 = global::Android.Runtime.JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_p0);
				__args [1] = new JniArgumentValue (p1);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("saveBoolean.(Ljava/lang/String;Z)V", this, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static Delegate cb_saveInt_Ljava_lang_String_I;
#pragma warning disable 0169
		static Delegate GetSaveInt_Ljava_lang_String_IHandler ()
		{
			if (cb_saveInt_Ljava_lang_String_I == null)
				cb_saveInt_Ljava_lang_String_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLI_V) n_SaveInt_Ljava_lang_String_I);
			return cb_saveInt_Ljava_lang_String_I;
		}

		/// <summary>
		/// Java calls to saveInt land here and are passed to the managed override with the int
		/// unchanged.
		/// </summary>
		static void n_SaveInt_Ljava_lang_String_I (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1)
		{
			global::Com.Mellelin.Synapse.Drarinix.Android.Library.Preference.AbsSharedPreferenceManager __this = global::Java.Lang.Object.GetObject<global::Com.Mellelin.Synapse.Drarinix.Android.Library.Preference.AbsSharedPreferenceManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = global::Android.Runtime.JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SaveInt (p0, p1);
		}
#pragma warning restore 0169

		/// <summary>
		/// Forwards the key and int to Java saveInt, deleting the key's local reference afterwards.
		/// </summary>
		[global::Android.Runtime.Register ("saveInt", "(Ljava/lang/String;I)V", "GetSaveInt_Ljava_lang_String_IHandler")]
		protected virtual unsafe void SaveInt (string p0, int p1)
		{
			IntPtr native_p0 = global::Android.Runtime.JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_p0);
				__args [1] = new JniArgumentValue (p1);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("saveInt.(Ljava/lang/String;I)V", this, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static Delegate cb_saveLong_Ljava_lang_String_J;
#pragma warning disable 0169
		static Delegate GetSaveLong_Ljava_lang_String_JHandler ()
		{
			if (cb_saveLong_Ljava_lang_String_J == null)
				cb_saveLong_Ljava_lang_String_J = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLJ_V) n_SaveLong_Ljava_lang_String_J);
			return cb_saveLong_Ljava_lang_String_J;
		}

		/// <summary>
		/// Java calls to saveLong land here and are passed to the managed override with the long
		/// unchanged.
		/// </summary>
		static void n_SaveLong_Ljava_lang_String_J (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, long p1)
		{
			global::Com.Mellelin.Synapse.Drarinix.Android.Library.Preference.AbsSharedPreferenceManager __this = global::Java.Lang.Object.GetObject<global::Com.Mellelin.Synapse.Drarinix.Android.Library.Preference.AbsSharedPreferenceManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = global::Android.Runtime.JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SaveLong (p0, p1);
		}
#pragma warning restore 0169

		/// <summary>
		/// Forwards the key and 64-bit value to Java saveLong, deleting the key's local reference
		/// afterwards.
		/// </summary>
		[global::Android.Runtime.Register ("saveLong", "(Ljava/lang/String;J)V", "GetSaveLong_Ljava_lang_String_JHandler")]
		protected virtual unsafe void SaveLong (string p0, long p1)
		{
			IntPtr native_p0 = global::Android.Runtime.JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_p0);
				__args [1] = new JniArgumentValue (p1);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("saveLong.(Ljava/lang/String;J)V", this, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static Delegate cb_saveString_Ljava_lang_String_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetSaveString_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_saveString_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_saveString_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_SaveString_Ljava_lang_String_Ljava_lang_String_);
			return cb_saveString_Ljava_lang_String_Ljava_lang_String_;
		}

		/// <summary>
		/// Both Java strings are read without taking ownership before the managed SaveString
		/// override runs.
		/// </summary>
		static void n_SaveString_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Mellelin.Synapse.Drarinix.Android.Library.Preference.AbsSharedPreferenceManager __this = global::Java.Lang.Object.GetObject<global::Com.Mellelin.Synapse.Drarinix.Android.Library.Preference.AbsSharedPreferenceManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = global::Android.Runtime.JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			string p1 = global::Android.Runtime.JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.SaveString (p0, p1);
		}
#pragma warning restore 0169

		/// <summary>
		/// Forwards a key and a string value to Java saveString. Unlike the other writers, both
		/// arguments need JNI string conversion.
		/// </summary>
		[global::Android.Runtime.Register ("saveString", "(Ljava/lang/String;Ljava/lang/String;)V", "GetSaveString_Ljava_lang_String_Ljava_lang_String_Handler")]
		protected virtual unsafe void SaveString (string p0, string p1)
		{
			IntPtr native_p0 = global::Android.Runtime.JNIEnv.NewString (p0);
			// Both strings are converted before the try block, so both local references exist by
			// the time the call runs.
			IntPtr native_p1 = global::Android.Runtime.JNIEnv.NewString (p1);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_p0);
				__args [1] = new JniArgumentValue (native_p1);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("saveString.(Ljava/lang/String;Ljava/lang/String;)V", this, __args);
			} finally {
				// Each conversion made its own local reference, so both are deleted, key first.
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_p0);
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_p1);
			}
		}

		/// <summary>
		/// Member table shared by every call in this class. It looks up Java method and constructor
		/// IDs by the name-plus-signature strings used above, so each string must match the Java
		/// method exactly or the lookup fails when the call is made.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/mellelin/synapse/drarinix/android/library/preference/AbsSharedPreferenceManager", typeof (AbsSharedPreferenceManager));
	}

	/// <summary>
	/// Concrete peer that the runtime creates when Java returns an object typed as this abstract
	/// class whose actual class has no managed type of its own. It adds no methods and inherits
	/// every wrapper.
	/// </summary>
	[global::Android.Runtime.Register ("com/mellelin/synapse/drarinix/android/library/preference/AbsSharedPreferenceManager", DoNotGenerateAcw=true)]
	internal class AbsSharedPreferenceManagerInvoker : AbsSharedPreferenceManager {

		/// <summary>
		/// Only constructor: the Invoker always wraps an existing Java handle and never creates
		/// Java objects itself.
		/// </summary>
		public AbsSharedPreferenceManagerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}

		/// <summary>
		/// Returns the Invoker's own member table, so ManagedPeerType matches this instance's type.
		/// The inherited wrappers then call Java methods virtually, reaching the actual Java
		/// subclass's implementation.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get {
				return _members;
			}
		}

		/// <summary>
		/// Reports the Invoker type, keeping the threshold consistent with its own member table.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get {
				return _members.ManagedPeerType;
			}
		}

		/// <summary>
		/// Same Java class path as the base table but keyed to the Invoker type. With the base
		/// table, calls from an Invoker would be treated as coming from a managed subclass and
		/// dispatched non-virtually.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/mellelin/synapse/drarinix/android/library/preference/AbsSharedPreferenceManager", typeof (AbsSharedPreferenceManagerInvoker));
	}
}
