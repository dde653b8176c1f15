/*
 * Wraps a Java request object that holds a list of Event objects and four nullable fields
 * (MenuName, ServiceUuid, GooglePlayAdvertisingId and a GooglePlayTrackingOptOut Boolean) so
 * managed code can read and write them through JNI. Each property accessor and instance method
 * looks up its Java method by a "name.signature" id in the shared _members table and invokes it on
 * the Java peer, converting strings, lists and Boolean objects to and from JNI handles. For calls
 * coming from Java, each Get...Handler builds a delegate around a static n_ callback on first
 * request, which resolves the managed wrapper and calls the virtual member so managed overrides
 * run. ToJson is static and passes a whole request to a Java static method that returns text.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.mellelin.synapse.drarinix.android.library.api.drarinix.model']/class[@name='EventBatchSendRequest']"
	[global::Android.Runtime.Register ("com/mellelin/synapse/drarinix/android/library/api/drarinix/model/EventBatchSendRequest", DoNotGenerateAcw=true)]
	public class EventBatchSendRequest : global::Java.Lang.Object {
		/// <summary>
		/// Each cb_ field caches the delegate its matching Get...Handler creates, starting null and
		/// filled on first request, so the wrapper around each n_ callback is built once and then
		/// reused for every later registration.
		/// </summary>
		static Delegate? cb_getEvents;
		static Delegate? cb_setEvents_Ljava_util_List_;
		static Delegate? cb_getGooglePlayAdvertisingId;
		static Delegate? cb_setGooglePlayAdvertisingId_Ljava_lang_String_;
		static Delegate? cb_getGooglePlayTrackingOptOut;
		static Delegate? cb_setGooglePlayTrackingOptOut_Ljava_lang_Boolean_;
		static Delegate? cb_getMenuName;
		static Delegate? cb_setMenuName_Ljava_lang_String_;
		static Delegate? cb_getServiceUuid;
		static Delegate? cb_setServiceUuid_Ljava_lang_String_;
		static Delegate? cb_addEvent_Lcom_mellelin_synapse_drarinix_android_library_api_drarinix_model_Event_;
		static Delegate? cb_addEvents_Ljava_util_List_;
		/// <summary>
		/// Gives the JNI class handle for this binding's Java class, taken from the shared _members
		/// table; the new modifier hides the base class member of the same name.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Hands the base class the static _members table so inherited helpers resolve methods and
		/// fields against this Java class.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Reports this binding's own Java class handle, not that of the instance's runtime class.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Reports this binding's managed type from _members, the counterpart of ThresholdClass.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps a Java object that already exists; transfer says whether this wrapper takes over
		/// the given reference or leaves it with the caller.
		/// </summary>
		protected EventBatchSendRequest (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.mellelin.synapse.drarinix.android.library.api.drarinix.model']/class[@name='EventBatchSendRequest']/constructor[@name='EventBatchSendRequest' and count(parameter)=0]"
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe EventBatchSendRequest () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero handle means this wrapper is already bound to a Java object, and creating
			// another here would leave two Java objects behind one wrapper.
			if (Handle != IntPtr.Zero)
				return;

			// Passing GetType() rather than this class lets a managed subclass get its matching
			// Java class; "()V" selects the no-argument Java constructor.
			global::Java.Interop.JniObjectReference peerReference = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			// TransferLocalRef makes the wrapper take over the local reference, so it must not be
			// deleted here; the handle is attached before FinishCreateInstance so the Java peer
			// and this wrapper are already linked when the constructor runs.
			SetHandle (peerReference.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		/// <summary>
		/// Named in the Register attribute on the Events getter; the runtime asks for this delegate
		/// when binding a managed override of Events to the Java getEvents method.
		/// </summary>
		static Delegate GetGetEventsHandler ()
		{
			if (cb_getEvents == null)
				cb_getEvents = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetEvents);
			return cb_getEvents;
		}

		/// <summary>
		/// Entry point for Java calls to getEvents: resolves the wrapper for native__this without
		/// taking its reference, reads the virtual Events property, and returns a new local
		/// java.util.List reference that the Java caller receives.
		/// </summary>
		static IntPtr n_GetEvents (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.EventBatchSendRequest __this = global::Java.Lang.Object.GetObject<global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.EventBatchSendRequest> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JavaList<Event>.ToLocalJniHandle (__this.Events);
		}

		static Delegate GetSetEvents_Ljava_util_List_Handler ()
		{
			if (cb_setEvents_Ljava_util_List_ == null)
				cb_setEvents_Ljava_util_List_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetEvents_Ljava_util_List_);
			return cb_setEvents_Ljava_util_List_;
		}

		static void n_SetEvents_Ljava_util_List_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.EventBatchSendRequest __this = global::Java.Lang.Object.GetObject<global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.EventBatchSendRequest> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// DoNotTransfer because the argument reference belongs to the JNI caller and is
			// released by it, not by this wrapper.
			global::System.Collections.Generic.IList<Event>? p0 = JavaList<Event>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer)!;
			__this.Events = p0;
		}

		/// <summary>
		/// Reads and writes the Java object's event list; values cross as java.util.List handles
		/// wrapped in JavaList&lt;Event&gt;.
		/// </summary>
		public virtual unsafe global::System.Collections.Generic.IList<Event>? Events {
			[Register ("getEvents", "()Ljava/util/List;", "GetGetEventsHandler")] get {
				const string __id = "getEvents.()Ljava/util/List;";
				try {
					// The returned local reference is handed to the JavaList wrapper with
					// TransferLocalRef, so the wrapper owns it and this getter deletes nothing.
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					return JavaList<Event>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			[Register ("setEvents", "(Ljava/util/List;)V", "GetSetEvents_Ljava_util_List_Handler")] set {
				const string __id = "setEvents.(Ljava/util/List;)V";
				// Creates a local java.util.List reference for value; it is deleted in the finally
				// block once the Java call returns, whether or not the call throws.
				IntPtr native_value = JavaList<Event>.ToLocalJniHandle (value);
				try {
					// One-slot argument array on the stack, valid only for the duration of this
					// call.
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
					// Keeps the managed list reachable until the Java call and cleanup are done,
					// so it cannot be collected while Java still reads from it.
					global::System.GC.KeepAlive (value);
				}
			}
		}

		/// <summary>
		/// Supplies the delegate that lets a managed override of GooglePlayAdvertisingId answer
		/// Java calls to getGooglePlayAdvertisingId.
		/// </summary>
		static Delegate GetGetGooglePlayAdvertisingIdHandler ()
		{
			if (cb_getGooglePlayAdvertisingId == null)
				cb_getGooglePlayAdvertisingId = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetGooglePlayAdvertisingId);
			return cb_getGooglePlayAdvertisingId;
		}

		static IntPtr n_GetGooglePlayAdvertisingId (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.EventBatchSendRequest __this = global::Java.Lang.Object.GetObject<global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.EventBatchSendRequest> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// NewString creates a new local Java string from the managed value, which becomes the
			// callback's return value to Java.
			return JNIEnv.NewString (__this.GooglePlayAdvertisingId);
		}

		static Delegate GetSetGooglePlayAdvertisingId_Ljava_lang_String_Handler ()
		{
			if (cb_setGooglePlayAdvertisingId_Ljava_lang_String_ == null)
				cb_setGooglePlayAdvertisingId_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetGooglePlayAdvertisingId_Ljava_lang_String_);
			return cb_setGooglePlayAdvertisingId_Ljava_lang_String_;
		}

		static void n_SetGooglePlayAdvertisingId_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.EventBatchSendRequest __this = global::Java.Lang.Object.GetObject<global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.EventBatchSendRequest> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Copies the Java string into a managed string while leaving the caller's reference
			// alone.
			string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.GooglePlayAdvertisingId = p0;
		}

		public virtual unsafe string? GooglePlayAdvertisingId {
			[Register ("getGooglePlayAdvertisingId", "()Ljava/lang/String;", "GetGetGooglePlayAdvertisingIdHandler")] get {
				const string __id = "getGooglePlayAdvertisingId.()Ljava/lang/String;";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					// TransferLocalRef lets GetString release the returned local reference after
					// copying its text.
					return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			[Register ("setGooglePlayAdvertisingId", "(Ljava/lang/String;)V", "GetSetGooglePlayAdvertisingId_Ljava_lang_String_Handler")] set {
				const string __id = "setGooglePlayAdvertisingId.(Ljava/lang/String;)V";
				// Each set creates one local Java string that is deleted in finally, so repeated
				// sets in a long native frame do not fill the JNI local reference table.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Supplies the delegate for managed overrides of GooglePlayTrackingOptOut called from
		/// Java.
		/// </summary>
		static Delegate GetGetGooglePlayTrackingOptOutHandler ()
		{
			if (cb_getGooglePlayTrackingOptOut == null)
				cb_getGooglePlayTrackingOptOut = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetGooglePlayTrackingOptOut);
			return cb_getGooglePlayTrackingOptOut;
		}

		static IntPtr n_GetGooglePlayTrackingOptOut (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.EventBatchSendRequest __this = global::Java.Lang.Object.GetObject<global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.EventBatchSendRequest> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// The opt-out flag is a java.lang.Boolean object, not a primitive, so it can be true,
			// false or null; a new local reference to it is returned to Java.
			return JNIEnv.ToLocalJniHandle (__this.GooglePlayTrackingOptOut);
		}

		static Delegate GetSetGooglePlayTrackingOptOut_Ljava_lang_Boolean_Handler ()
		{
			if (cb_setGooglePlayTrackingOptOut_Ljava_lang_Boolean_ == null)
				cb_setGooglePlayTrackingOptOut_Ljava_lang_Boolean_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetGooglePlayTrackingOptOut_Ljava_lang_Boolean_);
			return cb_setGooglePlayTrackingOptOut_Ljava_lang_Boolean_;
		}

		static void n_SetGooglePlayTrackingOptOut_Ljava_lang_Boolean_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.EventBatchSendRequest __this = global::Java.Lang.Object.GetObject<global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.EventBatchSendRequest> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// A null Java Boolean resolves to a null wrapper here, which is then stored as the
			// unset state.
			global::Java.Lang.Boolean? p0 = global::Java.Lang.Object.GetObject<global::Java.Lang.Boolean> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.GooglePlayTrackingOptOut = p0;
		}

		/// <summary>
		/// Nullable Java Boolean rather than bool, so callers can tell "not set" (null) apart from
		/// an explicit false.
		/// </summary>
		public virtual unsafe global::Java.Lang.Boolean? GooglePlayTrackingOptOut {
			[Register ("getGooglePlayTrackingOptOut", "()Ljava/lang/Boolean;", "GetGetGooglePlayTrackingOptOutHandler")] get {
				const string __id = "getGooglePlayTrackingOptOut.()Ljava/lang/Boolean;";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					return global::Java.Lang.Object.GetObject<global::Java.Lang.Boolean> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			[Register ("setGooglePlayTrackingOptOut", "(Ljava/lang/Boolean;)V", "GetSetGooglePlayTrackingOptOut_Ljava_lang_Boolean_Handler")] set {
							const string __id = "setGooglePlayTrackingOptOut.(Ljava/lang/Boolean;)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					// The wrapper's existing handle is passed directly, with no new local
					// reference, so the finally block has nothing to delete; null is sent as a
					// Java null.
					__args [0] = new JniArgumentValue ((value == null) ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					// Keeps the Boolean wrapper, and so its handle, alive until the Java setter
					// has returned.
					global::System.GC.KeepAlive (value);
				}
			}
		}

		/// <summary>
		/// Supplies the delegate for managed overrides of MenuName called from Java.
		/// </summary>
		static Delegate GetGetMenuNameHandler ()
		{
			if (cb_getMenuName == null)
				cb_getMenuName = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetMenuName);
			return cb_getMenuName;
		}

		static IntPtr n_GetMenuName (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.EventBatchSendRequest __this = global::Java.Lang.Object.GetObject<global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.EventBatchSendRequest> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Returns a fresh local Java string built from the possibly overridden MenuName.
			return JNIEnv.NewString (__this.MenuName);
		}

		static Delegate GetSetMenuName_Ljava_lang_String_Handler ()
		{
			if (cb_setMenuName_Ljava_lang_String_ == null)
				cb_setMenuName_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetMenuName_Ljava_lang_String_);
			return cb_setMenuName_Ljava_lang_String_;
		}

		static void n_SetMenuName_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.EventBatchSendRequest __this = global::Java.Lang.Object.GetObject<global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.EventBatchSendRequest> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Same string copy as the other string setters; the caller keeps ownership of
			// native_p0.
			string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.MenuName = p0;
		}

		public virtual unsafe string? MenuName {
			[Register ("getMenuName", "()Ljava/lang/String;", "GetGetMenuNameHandler")] get {
				const string __id = "getMenuName.()Ljava/lang/String;";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					// The returned local string reference is released by GetString after its text
					// is read.
					return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			[Register ("setMenuName", "(Ljava/lang/String;)V", "GetSetMenuName_Ljava_lang_String_Handler")] set {
				const string __id = "setMenuName.(Ljava/lang/String;)V";
				// Local Java string for the argument; deleted in finally once setMenuName returns.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Supplies the delegate for managed overrides of ServiceUuid called from Java.
		/// </summary>
		static Delegate GetGetServiceUuidHandler ()
		{
			if (cb_getServiceUuid == null)
				cb_getServiceUuid = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetServiceUuid);
			return cb_getServiceUuid;
		}

		static IntPtr n_GetServiceUuid (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.EventBatchSendRequest __this = global::Java.Lang.Object.GetObject<global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.EventBatchSendRequest> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Returns a fresh local Java string for ServiceUuid; the value is passed through as
			// text with no format check.
			return JNIEnv.NewString (__this.ServiceUuid);
		}

		static Delegate GetSetServiceUuid_Ljava_lang_String_Handler ()
		{
			if (cb_setServiceUuid_Ljava_lang_String_ == null)
				cb_setServiceUuid_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetServiceUuid_Ljava_lang_String_);
			return cb_setServiceUuid_Ljava_lang_String_;
		}

		static void n_SetServiceUuid_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.EventBatchSendRequest __this = global::Java.Lang.Object.GetObject<global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.EventBatchSendRequest> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Copies the Java argument into a managed string without releasing the caller's
			// reference.
			string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.ServiceUuid = p0;
		}

		public virtual unsafe string? ServiceUuid {
			[Register ("getServiceUuid", "()Ljava/lang/String;", "GetGetServiceUuidHandler")] get {
				const string __id = "getServiceUuid.()Ljava/lang/String;";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					// GetString takes over and releases the returned local reference.
					return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			[Register ("setServiceUuid", "(Ljava/lang/String;)V", "GetSetServiceUuid_Ljava_lang_String_Handler")] set {
				const string __id = "setServiceUuid.(Ljava/lang/String;)V";
				// Local Java string for the argument, deleted in finally whether or not
				// setServiceUuid throws.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Supplies the delegate that routes Java calls of addEvent to a managed override of
		/// AddEvent.
		/// </summary>
		static Delegate GetAddEvent_Lcom_mellelin_synapse_drarinix_android_library_api_drarinix_model_Event_Handler ()
		{
			if (cb_addEvent_Lcom_mellelin_synapse_drarinix_android_library_api_drarinix_model_Event_ == null)
				cb_addEvent_Lcom_mellelin_synapse_drarinix_android_library_api_drarinix_model_Event_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_AddEvent_Lcom_mellelin_synapse_drarinix_android_library_api_drarinix_model_Event_);
			return cb_addEvent_Lcom_mellelin_synapse_drarinix_android_library_api_drarinix_model_Event_;
		}

		static void n_AddEvent_Lcom_mellelin_synapse_drarinix_android_library_api_drarinix_model_Event_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.EventBatchSendRequest __this = global::Java.Lang.Object.GetObject<global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.EventBatchSendRequest> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Resolves the Java Event argument to its managed wrapper without taking over the
			// caller's reference.
			global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.Event? p0 = global::Java.Lang.Object.GetObject<global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.Event> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			__this.AddEvent (p0);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mellelin.synapse.drarinix.android.library.api.drarinix.model']/class[@name='EventBatchSendRequest']/method[@name='addEvent' and count(parameter)=1 and parameter[1][@type='com.mellelin.synapse.drarinix.android.library.api.drarinix.model.Event']]"
		[Register ("addEvent", "(Lcom/mellelin/synapse/drarinix/android/library/api/drarinix/model/Event;)V", "GetAddEvent_Lcom_mellelin_synapse_drarinix_android_library_api_drarinix_model_Event_Handler")]
		public virtual unsafe void AddEvent (global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.Event? p0)
		{
			// Appends one event through the Java addEvent method; a null p0 is passed as a Java
			// null.
			const string __id = "addEvent.(Lcom/mellelin/synapse/drarinix/android/library/api/drarinix/model/Event;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Keeps the event wrapper alive until the Java call has used its handle.
				global::System.GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// Supplies the delegate that routes Java calls of addEvents to a managed override of
		/// AddEvents.
		/// </summary>
		static Delegate GetAddEvents_Ljava_util_List_Handler ()
		{
			if (cb_addEvents_Ljava_util_List_ == null)
				cb_addEvents_Ljava_util_List_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_AddEvents_Ljava_util_List_);
			return cb_addEvents_Ljava_util_List_;
		}

		static void n_AddEvents_Ljava_util_List_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.EventBatchSendRequest __this = global::Java.Lang.Object.GetObject<global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.EventBatchSendRequest> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Wraps the caller's java.util.List without owning it, then hands it to the virtual
			// AddEvents.
			global::System.Collections.Generic.IList<Event>? p0 = JavaList<Event>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer)!;
			__this.AddEvents (p0);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mellelin.synapse.drarinix.android.library.api.drarinix.model']/class[@name='EventBatchSendRequest']/method[@name='addEvents' and count(parameter)=1 and parameter[1][@type='java.util.List&lt;com.mellelin.synapse.drarinix.android.library.api.drarinix.model.Event&gt;']]"
		[Register ("addEvents", "(Ljava/util/List;)V", "GetAddEvents_Ljava_util_List_Handler")]
		public virtual unsafe void AddEvents (global::System.Collections.Generic.IList<Event> p0)
		{
			// Passes a whole list to the Java addEvents method in one call instead of one addEvent
			// call per item.
			const string __id = "addEvents.(Ljava/util/List;)V";
			// Converts p0 to a local java.util.List reference that is deleted in finally after the
			// call.
			IntPtr native_p0 = JavaList<Event>.ToLocalJniHandle (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
				// Keeps the managed list reachable until the Java call and the reference cleanup
				// have finished.
				global::System.GC.KeepAlive (p0);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mellelin.synapse.drarinix.android.library.api.drarinix.model']/class[@name='EventBatchSendRequest']/method[@name='toJson' and count(parameter)=1 and parameter[1][@type='com.mellelin.synapse.drarinix.android.library.api.drarinix.model.EventBatchSendRequest']]"
		[Register ("toJson", "(Lcom/mellelin/synapse/drarinix/android/library/api/drarinix/model/EventBatchSendRequest;)Ljava/lang/String;", "")]
		public static unsafe string? ToJson (global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.EventBatchSendRequest? p0)
		{
			// Static call with no instance: the request is passed as the only argument, and a null
			// request is sent as a Java null.
			const string __id = "toJson.(Lcom/mellelin/synapse/drarinix/android/library/api/drarinix/model/EventBatchSendRequest;)Ljava/lang/String;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				// StaticMethods resolves toJson on this Java class, so no overrides are involved.
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				// The returned local string reference is copied into a managed string and
				// released.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Keeps p0 alive until the Java method has finished reading it through its handle.
				global::System.GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// Shared lookup table for this Java class, created once when the type is initialised;
		/// every "name.signature" id above is resolved against it, so the class path must match the
		/// one in the Register attribute.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/mellelin/synapse/drarinix/android/library/api/drarinix/model/EventBatchSendRequest", typeof (EventBatchSendRequest));
	}
}
