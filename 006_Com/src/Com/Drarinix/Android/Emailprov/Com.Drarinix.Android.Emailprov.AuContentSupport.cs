using System;
using System.Runtime.Versioning;
using Android.Runtime;
using Java.Interop;

namespace Com.Drarinix.Android.Emailprov {
	/// <java-name>com/drarinix/android/emailprov/AuContentSupport</java-name>
	[global::Android.Runtime.Register ("com/drarinix/android/emailprov/AuContentSupport", DoNotGenerateAcw=true)]
	public class AuContentSupport : global::Java.Lang.Object {
		/// <summary>
		/// The class name string must match the Java class exactly, or class and method lookups
		/// through this table fail at run time.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/drarinix/android/emailprov/AuContentSupport", typeof (AuContentSupport));

		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:RequiresUnreferencedCode",
		    Justification="https://github.com/xamarin/xamarin-android/pull/9436#discussion_r1530194921")]
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:RequiresUnreferencedCode",
		    Justification="Trimming is explicitly not supported when using Runtime.Register.")]
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:RequiresUnreferencedCode",
		    Justification="Trimming is explicitly not supported when using Runtime.Register.")]
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		 /// <summary>
		 /// Used by the runtime to wrap an existing Java instance; transfer decides whether this
		 /// wrapper takes over the reference.
		 /// </summary>
		 protected AuContentSupport (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static Delegate cb_getHttpCode;
#pragma warning disable 0169
		/// <summary>
		/// The delegate is created on first use and kept in a static field so the callback Java
		/// invokes stays reachable and is built only once.
		/// </summary>
		static Delegate GetGetHttpCodeHandler ()
		{
			if (cb_getHttpCode == null)
				cb_getHttpCode = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetHttpCode);
			return cb_getHttpCode;
		}

		/// <summary>
		/// Java calls this for getHttpCode on a managed subclass. DoNotTransfer is used because the
		/// caller keeps ownership of the reference. The returned string is a new local reference
		/// handed back to Java.
		/// </summary>
		static IntPtr n_GetHttpCode (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Drarinix.Android.Emailprov.AuContentSupport __this = global::Java.Lang.Object.GetObject<global::Com.Drarinix.Android.Emailprov.AuContentSupport> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.NewString (__this.HttpCode);
		}
#pragma warning restore 0169

		/// <java-name>getHttpCode</java-name>
		public virtual unsafe string? HttpCode {
			// The name, JNI signature and handler name must all match, because the handler is
			// found by its name string.
			[Register ("getHttpCode", "()Ljava/lang/String;", "GetGetHttpCodeHandler")]
			get {
				const string __id = "getHttpCode.()Ljava/lang/String;";
				try {
					// Virtual dispatch, so an override in a Java subclass runs. TransferLocalRef
					// lets GetString release the returned local reference, and a null Java string
					// comes back as null.
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					return JNIEnv.GetString (__rm.Handle,  JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		/// <summary>
		/// The signature matches OnAuContentSupportRequest, so a lambda can stand in for a full
		/// listener through the Implementor's Handler field.
		/// </summary>
		public delegate string AuContentSupportRequestHandler ();

		// Metadata.xml XPath interface reference: path="/api/package[@name='com.drarinix.android.emailprov']/interface[@name='AuContentSupport.AuContentSupportRequestListener']"
		[Register ("com/drarinix/android/emailprov/AuContentSupport$AuContentSupportRequestListener", "", "Com.Drarinix.Android.Emailprov.AuContentSupport/IAuContentSupportRequestListenerInvoker")]
		public interface IAuContentSupportRequestListener : global::Android.Runtime.IJavaObject, global::Java.Interop.IJavaPeerable {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.drarinix.android.emailprov']/interface[@name='AuContentSupport.AuContentSupportRequestListener']/method[@name='onAuContentSupportRequest' and count(parameter)=0]"
			[Register ("onAuContentSupportRequest", "()Ljava/lang/String;", "GetOnAuContentSupportRequestHandler:Com.Drarinix.Android.Emailprov.AuContentSupport/IAuContentSupportRequestListenerInvoker, XProvLib")]
			string OnAuContentSupportRequest ();

		}

		/// <summary>
		/// Wraps a Java object that implements the listener but has no managed peer, forwarding
		/// calls across JNI.
		/// </summary>
		[global::Android.Runtime.Register ("com/drarinix/android/emailprov/AuContentSupport$AuContentSupportRequestListener", DoNotGenerateAcw=true)]
		internal class IAuContentSupportRequestListenerInvoker : global::Java.Lang.Object, IAuContentSupportRequestListener {
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/drarinix/android/emailprov/AuContentSupport$AuContentSupportRequestListener", typeof (IAuContentSupportRequestListenerInvoker));

			static IntPtr java_class_ref {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			IntPtr class_ref;

			[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:RequiresUnreferencedCode",
			    Justification="https://github.com/xamarin/xamarin-android/pull/9436#discussion_r1530194921")]
			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:RequiresUnreferencedCode",
			    Justification="Trimming is explicitly not supported when using Runtime.Register.")]
			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:RequiresUnreferencedCode",
			    Justification="Trimming is explicitly not supported when using Runtime.Register.")]
			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			public static global::Com.Drarinix.Android.Emailprov.AuContentSupport.IAuContentSupportRequestListener GetObject (IntPtr handle, JniHandleOwnership transfer) => global::Java.Lang.Object.GetObject<global::Com.Drarinix.Android.Emailprov.AuContentSupport.IAuContentSupportRequestListener> (handle, transfer)!;

			/// <summary>
			/// Runs before the base constructor, so a handle of the wrong Java type throws
			/// InvalidCastException before any wrapper exists.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.drarinix.android.emailprov.AuContentSupport.AuContentSupportRequestListener"));
				return handle;
			}

			/// <summary>
			/// Each instance owns a global class reference, so it is released here. Zeroing it
			/// keeps a second Dispose from deleting it again.
			/// </summary>
			protected override void Dispose (bool disposing)
			{
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				this.class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}

			public IAuContentSupportRequestListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				// The local class reference is promoted to a global one so it outlives the current
				// JNI frame, and then the local one is dropped.
				IntPtr local_ref  = JNIEnv.GetObjectClass (Handle);
				this.class_ref    = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
			}

			static Delegate? cb_onAuContentSupportRequest;
#pragma warning disable 0169
			static Delegate GetOnAuContentSupportRequestHandler ()
			{
				if (cb_onAuContentSupportRequest == null)
					cb_onAuContentSupportRequest = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_OnAuContentSupportRequest);
				return cb_onAuContentSupportRequest;
			}

			static IntPtr n_OnAuContentSupportRequest (IntPtr jnienv, IntPtr native__this)
			{
				global::Com.Drarinix.Android.Emailprov.AuContentSupport.IAuContentSupportRequestListener __this = global::Java.Lang.Object.GetObject<global::Com.Drarinix.Android.Emailprov.AuContentSupport.IAuContentSupportRequestListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
				return JNIEnv.NewString (__this.OnAuContentSupportRequest ());
			}
#pragma warning restore 0169

			/// <summary>
			/// The method ID is looked up against this object's class on the first call and reused
			/// after that.
			/// </summary>
			IntPtr id_onAuContentSupportRequest;
			public unsafe string OnAuContentSupportRequest ()
			{
				if (id_onAuContentSupportRequest == IntPtr.Zero)
					id_onAuContentSupportRequest = JNIEnv.GetMethodID (class_ref, "onAuContentSupportRequest", "()Ljava/lang/String;");
				try {

					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_onAuContentSupportRequest), JniHandleOwnership.TransferLocalRef)!;
				} finally {
				}
			}

		}

		[Register ("mono/com/drarinix/android/emailprov/AuContentSupport_AuContentSupportRequestListenerImplementor")]
		internal sealed class IAuContentSupportRequestListenerImplementor : global::Java.Lang.Object, IAuContentSupportRequestListener {

			/// <summary>
			/// Start and Finish have to run as a pair. The first allocates the Java peer, and the
			/// second runs its constructor once the handle is bound to this object.
			/// </summary>
			public IAuContentSupportRequestListenerImplementor ()
				: base (
					global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/drarinix/android/emailprov/AuContentSupport_AuContentSupportRequestListenerImplementor", "()V"),
					JniHandleOwnership.TransferLocalRef)
			{
				global::Android.Runtime.JNIEnv.FinishCreateInstance (this.Handle, "()V");
			}

			public AuContentSupport.AuContentSupportRequestHandler? Handler;
			public string? OnAuContentSupportRequest ()
			{
				// Handler is copied to a local so a concurrent reset to null cannot happen between
				// the check and the call. With no handler, null is returned to Java.
				var __h = Handler;
				return __h != null ? __h () : default;
			}

			/// <summary>
			/// True when no handler is attached, so the listener would only ever return null.
			/// </summary>
			internal static bool __IsEmpty (IAuContentSupportRequestListenerImplementor value)
			{
				return value.Handler == null;
			}
		}

	}

}
