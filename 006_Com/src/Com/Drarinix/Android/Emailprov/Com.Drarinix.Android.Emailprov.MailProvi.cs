using System;
using System.Runtime.Versioning;
using Android.Runtime;
using Java.Interop;

namespace Com.Drarinix.Android.Emailprov {
	/// <summary>
	/// DoNotGenerateAcw because the Java Activity class comes from the library, so no Java wrapper
	/// is produced for it here.
	/// </summary>
	[global::Android.Runtime.Register ("com/drarinix/android/emailprov/MailProvi", DoNotGenerateAcw=true)]
	public class MailProvi : global::Android.App.Activity {
		/// <summary>
		/// The class name string must match the Java class exactly, or lookups fail at run time.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/drarinix/android/emailprov/MailProvi", typeof (MailProvi));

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
		 /// Used when the runtime wraps an Activity instance that Android created itself.
		 /// </summary>
		 protected MailProvi (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// The constructor is marked as supported from Android API level 21.
		/// </summary>
		[Register (".ctor", "()V", "")]
		[global::System.Runtime.Versioning.SupportedOSPlatform ("android21.0")]
		public unsafe MailProvi () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// When the handle is already set, the Java instance already exists, and creating
			// another one would orphan it.
			if (Handle != IntPtr.Zero)
				return;

			const string __id = "()V";
			try {
				// GetType() makes a managed subclass of this Activity create its own registered
				// Java class.
				var __v = _members.InstanceMethods.StartCreateInstance (__id, GetType (), null);
				SetHandle (__v.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, null);
			} finally {
			}
		}

	}
}
