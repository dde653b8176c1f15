/*
 * Exposes a Java class to managed code through JNI so that C# can read and write three string
 * properties and a nullable Boolean flag, create instances through static factory methods, and
 * turn an instance into JSON. Each managed call looks up the Java method in the shared _members
 * table by a "name.signature" key, invokes it on this object's Java handle, then converts the
 * returned local reference and releases it. Java can also call into managed code: each overridable
 * member names a handler getter that lazily builds and caches a delegate for a static n_ callback.
 * That callback finds the managed peer for the Java receiver and calls the virtual member, so a
 * managed subclass override also answers calls made from Java.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.mellelin.synapse.drarinix.android.library.api.drarinix.model']/class[@name='Event']"
	[global::Android.Runtime.Register ("com/mellelin/synapse/drarinix/android/library/api/drarinix/model/Event", DoNotGenerateAcw=true)]
	public class Event : global::Java.Lang.Object {
		/// <summary>
		/// Caches the delegate for the getServiceListItemId callback; it stays null until the
		/// handler getter first runs and is then shared by every instance.
		/// </summary>
		static Delegate? cb_getServiceListItemId;
#pragma warning disable 0169
		/// <summary>
		/// The Register attribute on the ServiceListItemId getter names this method; later calls
		/// return the cached delegate instead of wrapping the callback again.
		/// </summary>
		static Delegate? GetGetServiceListItemIdHandler ()
		{
			if (cb_getServiceListItemId is null)
				cb_getServiceListItemId = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetServiceListItemId);
			return cb_getServiceListItemId;
		}

		/// <summary>
		/// Runs when Java calls getServiceListItemId on an object with a managed peer, and returns
		/// the managed property value as a new Java string local reference.
		/// </summary>
		static IntPtr n_GetServiceListItemId (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer leaves the receiver handle owned by the Java caller, so the wrapper
			// found here must not delete it.
			var __this = global::Java.Lang.Object.GetObject<global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.Event> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.NewString (__this.ServiceListItemId);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached delegate for the setServiceListItemId callback, built on first request by the
		/// handler getter below.
		/// </summary>
		static Delegate? cb_setServiceListItemId_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate? GetSetServiceListItemId_Ljava_lang_String_Handler ()
		{
			if (cb_setServiceListItemId_Ljava_lang_String_ is null)
				cb_setServiceListItemId_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetServiceListItemId_Ljava_lang_String_);
			return cb_setServiceListItemId_Ljava_lang_String_;
		}

		/// <summary>
		/// Copies the incoming Java string into a managed string and assigns it through the virtual
		/// property, so an overriding setter receives the value.
		/// </summary>
		static void n_SetServiceListItemId_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.Event> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// The argument handle belongs to the Java caller, so GetString copies it without
			// releasing it.
			var p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			__this.ServiceListItemId = p0;
		}
#pragma warning restore 0169

		/// <summary>
		/// The getter and setter both dispatch virtually to the Java accessors, so the value is
		/// stored on the Java side and not in a managed field.
		/// </summary>
		public virtual unsafe string? ServiceListItemId {
			[Register ("getServiceListItemId", "()Ljava/lang/String;", "GetGetServiceListItemIdHandler")]
			get {
				const string __id = "getServiceListItemId.()Ljava/lang/String;";
				// Passes null because the Java getter takes no arguments; the result is a local
				// reference that the next line consumes.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// TransferLocalRef hands the reference to GetString, which copies the characters
				// and then deletes the local reference.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
			[Register ("setServiceListItemId", "(Ljava/lang/String;)V", "GetSetServiceListItemId_Ljava_lang_String_Handler")]
			set {
				// Creates a Java string local reference for the new value; the finally block below
				// deletes it even when the Java call throws.
				IntPtr native_value = JNIEnv.NewString (value);
				// One stack slot holds the single argument, and it lives only for this call.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_value);
				const string __id = "setServiceListItemId.(Ljava/lang/String;)V";
				try {
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Cached delegate for the getServiceNotificationId callback, shared by all instances once
		/// created.
		/// </summary>
		static Delegate? cb_getServiceNotificationId;
#pragma warning disable 0169
		static Delegate? GetGetServiceNotificationIdHandler ()
		{
			if (cb_getServiceNotificationId is null)
				cb_getServiceNotificationId = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetServiceNotificationId);
			return cb_getServiceNotificationId;
		}

		/// <summary>
		/// Returns ServiceNotificationId to a Java caller as a new local string reference, going
		/// through the virtual property so overrides apply.
		/// </summary>
		static IntPtr n_GetServiceNotificationId (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.Event> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.NewString (__this.ServiceNotificationId);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached delegate for the setServiceNotificationId callback.
		/// </summary>
		static Delegate? cb_setServiceNotificationId_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate? GetSetServiceNotificationId_Ljava_lang_String_Handler ()
		{
			if (cb_setServiceNotificationId_Ljava_lang_String_ is null)
				cb_setServiceNotificationId_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetServiceNotificationId_Ljava_lang_String_);
			return cb_setServiceNotificationId_Ljava_lang_String_;
		}

		/// <summary>
		/// Forwards a Java-side setServiceNotificationId call to the managed property setter after
		/// copying the string argument.
		/// </summary>
		static void n_SetServiceNotificationId_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.Event> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			__this.ServiceNotificationId = p0;
		}
#pragma warning restore 0169

		/// <summary>
		/// Uses the same pattern as ServiceListItemId: the getter takes ownership of the returned
		/// reference and the setter frees its temporary string.
		/// </summary>
		public virtual unsafe string? ServiceNotificationId {
			[Register ("getServiceNotificationId", "()Ljava/lang/String;", "GetGetServiceNotificationIdHandler")]
			get {
				const string __id = "getServiceNotificationId.()Ljava/lang/String;";
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
			[Register ("setServiceNotificationId", "(Ljava/lang/String;)V", "GetSetServiceNotificationId_Ljava_lang_String_Handler")]
			set {
				// Java receives the new string as its only argument, and the string is released in
				// finally.
				IntPtr native_value = JNIEnv.NewString (value);
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_value);
				const string __id = "setServiceNotificationId.(Ljava/lang/String;)V";
				try {
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Cached delegate for the getTagName callback.
		/// </summary>
		static Delegate? cb_getTagName;
#pragma warning disable 0169
		static Delegate? GetGetTagNameHandler ()
		{
			if (cb_getTagName is null)
				cb_getTagName = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetTagName);
			return cb_getTagName;
		}

		/// <summary>
		/// Resolves the managed peer and returns its TagName as a new Java string.
		/// </summary>
		static IntPtr n_GetTagName (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.Event> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.NewString (__this.TagName);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached delegate for the setTagName callback.
		/// </summary>
		static Delegate? cb_setTagName_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate? GetSetTagName_Ljava_lang_String_Handler ()
		{
			if (cb_setTagName_Ljava_lang_String_ is null)
				cb_setTagName_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetTagName_Ljava_lang_String_);
			return cb_setTagName_Ljava_lang_String_;
		}

		/// <summary>
		/// Copies the Java string argument and assigns it through the virtual TagName setter.
		/// </summary>
		static void n_SetTagName_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.Event> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			__this.TagName = p0;
		}
#pragma warning restore 0169

		/// <summary>
		/// TagName follows the same getter and setter pattern as the two identifier properties
		/// above.
		/// </summary>
		public virtual unsafe string? TagName {
			[Register ("getTagName", "()Ljava/lang/String;", "GetGetTagNameHandler")]
			get {
				const string __id = "getTagName.()Ljava/lang/String;";
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
			[Register ("setTagName", "(Ljava/lang/String;)V", "GetSetTagName_Ljava_lang_String_Handler")]
			set {
				// The temporary Java string made here is deleted in finally once setTagName
				// returns or throws.
				IntPtr native_value = JNIEnv.NewString (value);
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_value);
				const string __id = "setTagName.(Ljava/lang/String;)V";
				try {
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Cached delegate for the isDeepLink callback. Its marshal type returns an object handle
		/// because the Java method returns a boxed Boolean and not a primitive.
		/// </summary>
		static Delegate? cb_isDeepLink;
#pragma warning disable 0169
		static Delegate? GetIsDeepLinkHandler ()
		{
			if (cb_isDeepLink is null)
				cb_isDeepLink = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_IsDeepLink);
			return cb_isDeepLink;
		}

		/// <summary>
		/// Returns the managed IsDeepLink result to Java as a local handle to the Java Boolean
		/// object.
		/// </summary>
		static IntPtr n_IsDeepLink (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.Event> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.ToLocalJniHandle (__this.IsDeepLink ());
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mellelin.synapse.drarinix.android.library.api.drarinix.model']/class[@name='Event']/method[@name='isDeepLink' and count(parameter)=0]"
		[Register ("isDeepLink", "()Ljava/lang/Boolean;", "GetIsDeepLinkHandler")]
		public virtual unsafe global::Java.Lang.Boolean? IsDeepLink ()
		{
			// The flag comes back as a nullable Java Boolean object, so it has three states: true,
			// false and null. Callers must check for null before unboxing.
			const string __id = "isDeepLink.()Ljava/lang/Boolean;";
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
			// Takes ownership of the returned local reference while wrapping it as a
			// Java.Lang.Boolean, and yields null when Java returned null.
			return global::Java.Lang.Object.GetObject<global::Java.Lang.Boolean> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mellelin.synapse.drarinix.android.library.api.drarinix.model']/class[@name='Event']/method[@name='newClickServiceListItemEvent' and count(parameter)=3]"
		[Register ("newClickServiceListItemEvent", "(Ljava/lang/String;ZLjava/lang/String;)Lcom/mellelin/synapse/drarinix/android/library/api/drarinix/model/Event;", "")]
		public static unsafe global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.Event? NewClickServiceListItemEvent (string? p0, bool p1, string? p2)
		{
			// Builds a Java string for each string argument before filling the argument array.
			// Both strings are deleted in finally. The connector string is empty, so Java cannot
			// route this static call back into managed code.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p2 = JNIEnv.NewString (p2);
			JniArgumentValue* __args = stackalloc JniArgumentValue [3];
			__args [0] = new JniArgumentValue (native_p0);
			// The bool travels as a primitive JNI value, so it needs no reference and no cleanup.
			__args [1] = new JniArgumentValue (p1);
			__args [2] = new JniArgumentValue (native_p2);
			try {
				JniObjectReference __result = _members.StaticMethods.InvokeObjectMethod ("newClickServiceListItemEvent.(Ljava/lang/String;ZLjava/lang/String;)Lcom/mellelin/synapse/drarinix/android/library/api/drarinix/model/Event;", __args);
				// Takes ownership of the returned reference and wraps it as an Event through the
				// protected constructor; a null Java result gives null.
				return global::Java.Lang.Object.GetObject<global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.Event> (__result.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Keeps the managed argument strings reachable until the Java call has finished.
				GC.KeepAlive (p0);
				GC.KeepAlive (p2);
				JNIEnv.DeleteLocalRef (native_p0);
				JNIEnv.DeleteLocalRef (native_p2);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mellelin.synapse.drarinix.android.library.api.drarinix.model']/class[@name='Event']/method[@name='newShowMenuEvent' and count(parameter)=0]"
		[Register ("newShowMenuEvent", "()Lcom/mellelin/synapse/drarinix/android/library/api/drarinix/model/Event;", "")]
		public static unsafe global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.Event? NewShowMenuEvent ()
		{
			// Calls the no-argument static factory and passes null because there are no arguments
			// to marshal.
			const string __id = "newShowMenuEvent.()Lcom/mellelin/synapse/drarinix/android/library/api/drarinix/model/Event;";
			var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
			return global::Java.Lang.Object.GetObject<global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.Event> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mellelin.synapse.drarinix.android.library.api.drarinix.model']/class[@name='Event']/method[@name='newShowServiceListItemEvent' and count(parameter)=2]"
		[Register ("newShowServiceListItemEvent", "(Ljava/lang/String;Ljava/lang/String;)Lcom/mellelin/synapse/drarinix/android/library/api/drarinix/model/Event;", "")]
		public static unsafe global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.Event? NewShowServiceListItemEvent (string? p0, string? p1)
		{
			// Marshals both string arguments as temporary local references, following the same
			// pattern as NewClickServiceListItemEvent but without the primitive argument.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (native_p0);
			__args [1] = new JniArgumentValue (native_p1);
			try {
				// If the Java method throws, the finally block still deletes both temporary
				// strings.
				JniObjectReference __result = _members.StaticMethods.InvokeObjectMethod ("newShowServiceListItemEvent.(Ljava/lang/String;Ljava/lang/String;)Lcom/mellelin/synapse/drarinix/android/library/api/drarinix/model/Event;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.Event> (__result.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				GC.KeepAlive (p0);
				GC.KeepAlive (p1);
				JNIEnv.DeleteLocalRef (native_p0);
				JNIEnv.DeleteLocalRef (native_p1);
			}
		}

		/// <summary>
		/// Cached delegate for the setDeepLink callback.
		/// </summary>
		static Delegate? cb_setDeepLink_Ljava_lang_Boolean_;
#pragma warning disable 0169
		static Delegate? GetSetDeepLink_Ljava_lang_Boolean_Handler ()
		{
			if (cb_setDeepLink_Ljava_lang_Boolean_ is null)
				cb_setDeepLink_Ljava_lang_Boolean_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetDeepLink_Ljava_lang_Boolean_);
			return cb_setDeepLink_Ljava_lang_Boolean_;
		}

		/// <summary>
		/// Wraps the incoming Java Boolean without taking ownership and forwards it to the virtual
		/// SetDeepLink, so an override receives Java-side calls.
		/// </summary>
		static void n_SetDeepLink_Ljava_lang_Boolean_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.Event> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var p0 = global::Java.Lang.Object.GetObject<global::Java.Lang.Boolean> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			__this.SetDeepLink (p0);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mellelin.synapse.drarinix.android.library.api.drarinix.model']/class[@name='Event']/method[@name='setDeepLink' and count(parameter)=1 and parameter[1][@type='java.lang.Boolean']]"
		[Register ("setDeepLink", "(Ljava/lang/Boolean;)V", "GetSetDeepLink_Ljava_lang_Boolean_Handler")]
		public virtual unsafe void SetDeepLink (global::Java.Lang.Boolean? p0)
		{
			// Unlike the string setters, this passes the argument's existing handle, so no
			// temporary reference is created or deleted.
			const string __id = "setDeepLink.(Ljava/lang/Boolean;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null argument becomes a zero handle, which Java receives as a null Boolean and
				// so clears the flag. For example, SetDeepLink(null) makes IsDeepLink return null,
				// provided the Java side simply stores the value.
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Keeps p0 and the Java object behind its handle alive until the Java call
				// returns, because the handle is borrowed and not owned here.
				GC.KeepAlive (p0);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mellelin.synapse.drarinix.android.library.api.drarinix.model']/class[@name='Event']/method[@name='toJson' and count(parameter)=1 and parameter[1][@type='com.mellelin.synapse.drarinix.android.library.api.drarinix.model.Event']]"
		[Register ("toJson", "(Lcom/mellelin/synapse/drarinix/android/library/api/drarinix/model/Event;)Ljava/lang/String;", "")]
		public static unsafe string? ToJson (global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.Event? p0)
		{
			// Passes the Event's own handle to the static Java method, or a zero handle for null,
			// and returns the JSON text as a managed string.
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				JniObjectReference __result = _members.StaticMethods.InvokeObjectMethod ("toJson.(Lcom/mellelin/synapse/drarinix/android/library/api/drarinix/model/Event;)Ljava/lang/String;", __args);
				// The returned string reference is taken over and released after its characters
				// are copied.
				return JNIEnv.GetString (__result.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// Binds every lookup in this class to the Java class name. Instance accessors, static
		/// factories and ToJson all resolve their methods through this single table, using the
		/// "name.signature" keys written in each member.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/mellelin/synapse/drarinix/android/library/api/drarinix/model/Event", typeof (Event));

		/// <summary>
		/// Exposes the Java class handle held by _members to other code in the same assembly.
		/// </summary>
		internal static IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Gives the Java.Lang.Object base the member table for this class so that its own calls
		/// resolve against Event.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		[global::System.Diagnostics.DebuggerBrowsableAttribute (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Reports this class's Java class handle to the base class.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		[global::System.Diagnostics.DebuggerBrowsableAttribute (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Reports Event as the managed type that pairs with the Java class above.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		[global::System.Diagnostics.DebuggerBrowsableAttribute (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java reference; transfer tells the base whether the handle is owned or
		/// borrowed. It is the only constructor, so managed code obtains instances only from the
		/// factory methods or from references returned by Java.
		/// </summary>
		protected Event (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}
}
