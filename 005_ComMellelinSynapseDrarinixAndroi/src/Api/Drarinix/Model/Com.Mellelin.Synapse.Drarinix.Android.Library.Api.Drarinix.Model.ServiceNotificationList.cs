/*
 * Wraps a Java model class that holds a list of ServiceNotification objects and converts it to and
 * from JSON, with the work done by the Java side. Every member resolves its Java method through
 * the shared static _members table by name and JNI signature. Managed calls go out through
 * InvokeVirtual or Static methods. Java calls come back in through the n_ entry points, which the
 * handler methods hand to the runtime when it asks for them. Across each call, the code converts
 * lists and strings between managed and Java form and keeps the local references and managed
 * objects alive.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model
{
	[global::Android.Runtime.Register ("com/mellelin/synapse/drarinix/android/library/api/drarinix/model/ServiceNotificationList", DoNotGenerateAcw=true)]
	public class ServiceNotificationList : global::Java.Lang.Object
	{
		/// <summary>
		/// Caches the Java class and its method IDs for this type. Every getter, setter,
		/// constructor and static call below looks up its method here by the "name.signature" key.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/mellelin/synapse/drarinix/android/library/api/drarinix/model/ServiceNotificationList", typeof (ServiceNotificationList));

		internal static IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used when the runtime wraps an existing Java object. transfer states whether this
		/// wrapper takes over the given reference.
		/// </summary>
		protected ServiceNotificationList (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		[Register (".ctor", "()V", "")]
		public unsafe ServiceNotificationList () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			const string __id = "()V";

			// The handle is already set when a Java peer for this instance was created first, for
			// example when Java constructed it. Returning here avoids creating a second Java
			// object.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			// StartCreateInstance allocates the Java object for the runtime type, so a subclass
			// gets its own Java class. SetHandle adopts that local reference, and only then does
			// FinishCreateInstance run the Java "()V" constructor on it.
			var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), null);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance (__id, this, null);
		}

		/// <summary>
		/// Lazily created delegates for the n_ callbacks, built on first request and then reused.
		/// They are static, so they are shared by all instances.
		/// </summary>
		static Delegate cb_getServiceNotifications;
		static Delegate cb_setServiceNotifications_Ljava_util_List_;
#pragma warning disable 0169
		static Delegate GetGetServiceNotificationsHandler ()
		{
			if (cb_getServiceNotifications == null)
				cb_getServiceNotifications = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetServiceNotifications));
			return cb_getServiceNotifications;
		}

		/// <summary>
		/// Called from Java: finds the managed wrapper for the Java object without taking over its
		/// reference, reads the managed property (which a subclass may override), and returns the
		/// list to Java as a new local reference.
		/// </summary>
		static IntPtr n_GetServiceNotifications (IntPtr jnienv, IntPtr native__this)
		{
			Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.ServiceNotificationList __this = global::Java.Lang.Object.GetObject<Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.ServiceNotificationList> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return global::Android.Runtime.JavaList<global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.ServiceNotification>.ToLocalJniHandle (__this.ServiceNotifications);
		}
#pragma warning restore 0169
#pragma warning disable 0169
		static Delegate GetSetServiceNotifications_Ljava_util_List_Handler ()
		{
			if (cb_setServiceNotifications_Ljava_util_List_ == null)
				cb_setServiceNotifications_Ljava_util_List_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_SetServiceNotifications_Ljava_util_List_));
			return cb_setServiceNotifications_Ljava_util_List_;
		}

		static void n_SetServiceNotifications_Ljava_util_List_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.ServiceNotificationList __this = global::Java.Lang.Object.GetObject<Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.ServiceNotificationList> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// The Java list is wrapped without taking ownership, because the calling Java code
			// still holds that reference.
			global::System.Collections.Generic.IList<global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.ServiceNotification> p0 = global::Android.Runtime.JavaList<global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.ServiceNotification>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer)!;
			__this.ServiceNotifications = p0;
		}
#pragma warning restore 0169

		public virtual unsafe global::System.Collections.Generic.IList<global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.ServiceNotification> ServiceNotifications {
			[Register ("getServiceNotifications", "()Ljava/util/List;", "GetGetServiceNotificationsHandler")]
			get {
				const string __id = "getServiceNotifications.()Ljava/util/List;";
		
				// The Java getter is called virtually. Its returned local reference passes to the
				// JavaList wrapper through TransferLocalRef, so no DeleteLocalRef follows here.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				return global::Android.Runtime.JavaList<global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.ServiceNotification>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			}
			[Register ("setServiceNotifications", "(Ljava/util/List;)V", "GetSetServiceNotifications_Ljava_util_List_Handler")]
			set {
				const string __id = "setServiceNotifications.(Ljava/util/List;)V";
				// The managed list becomes a local JNI reference that lives only for this call.
				IntPtr native_value = global::Android.Runtime.JavaList<global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.ServiceNotification>.ToLocalJniHandle (value);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					// Runs even if the Java setter throws. It frees the local reference, and
					// KeepAlive stops value from being collected before the Java call has
					// returned.
					global::Android.Runtime.JNIEnv.DeleteLocalRef (native_value);
					global::System.GC.KeepAlive (value);
				}
			}
		}

		/// <summary>
		/// Parses JSON on the Java side and wraps the resulting Java object, taking over its
		/// returned local reference.
		/// </summary>
		[Register ("fromJson", "(Ljava/lang/String;)Lcom/mellelin/synapse/drarinix/android/library/api/drarinix/model/ServiceNotificationList;", "")]
		public static unsafe global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.ServiceNotificationList? FromJson (string? p0)
		{
			// The managed string is copied into a Java string, whose local reference the finally
			// block deletes whether or not the call throws.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromJson.(Ljava/lang/String;)Lcom/mellelin/synapse/drarinix/android/library/api/drarinix/model/ServiceNotificationList;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.ServiceNotificationList> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		[Register ("toJson", "(Lcom/mellelin/synapse/drarinix/android/library/api/drarinix/model/ServiceNotificationList;)Ljava/lang/String;", "")]
		public static unsafe string? ToJson (global::Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model.ServiceNotificationList? p0)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null list is passed as a null Java reference, IntPtr.Zero. Otherwise the
				// wrapper's handle is passed, and the KeepAlive in the finally block keeps it
				// valid until the call ends.
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("toJson.(Lcom/mellelin/synapse/drarinix/android/library/api/drarinix/model/ServiceNotificationList;)Ljava/lang/String;", __args);
				// Converts the returned Java string to a managed string and releases its local
				// reference.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				GC.KeepAlive (p0);
			}
		}

	}
}
