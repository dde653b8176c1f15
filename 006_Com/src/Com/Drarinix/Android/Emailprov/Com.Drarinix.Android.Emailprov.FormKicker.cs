using System;
using System.Runtime.Versioning;
using Android.Runtime;
using Java.Interop;

namespace Com.Drarinix.Android.Emailprov {
	/// <java-name>com/drarinix/android/emailprov/FormKicker</java-name>
	[global::Android.Runtime.Register ("com/drarinix/android/emailprov/FormKicker", DoNotGenerateAcw=true)]
	public class FormKicker : global::Java.Lang.Object {
		/// <summary>
		/// The class name string must match the Java class exactly, or lookups fail at run time.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/drarinix/android/emailprov/FormKicker", typeof (FormKicker));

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

		 protected FormKicker (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static Delegate cb_ToSendStart_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// The delegate is built once and held in a static field so the callback stays reachable
		/// for Java.
		/// </summary>
		static Delegate GetToSendStart_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_ToSendStart_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_ToSendStart_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLLL_V) n_ToSendStart_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_);
			return cb_ToSendStart_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		}

		/// <summary>
		/// Java calls this when ToSendStart runs on a managed subclass. The strings are read
		/// without taking ownership, and a null Java argument reaches ToSendStart as null.
		/// </summary>
		static void n_ToSendStart_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
		{
			global::Com.Drarinix.Android.Emailprov.FormKicker __this = global::Java.Lang.Object.GetObject<global::Com.Drarinix.Android.Emailprov.FormKicker> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			string? p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			string? p2 = JNIEnv.GetString (native_p2, JniHandleOwnership.DoNotTransfer);
			__this.ToSendStart (p0!, p1!, p2!);
		}
#pragma warning restore 0169

		/// <java-name>ToSendStart</java-name>
		[Register ("ToSendStart", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V", "GetToSendStart_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Handler")]
		public virtual unsafe void ToSendStart (string p0, string p1, string p2)
		{
			// This must match the Java method exactly: three String parameters and a void return.
			const string __id = "ToSendStart.(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V";
			// Each NewString creates a local reference. The finally block frees all three even
			// when the Java call throws, so repeated calls do not fill the local reference table.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			IntPtr native_p2 = JNIEnv.NewString (p2);
			try {
				// Three slots on the stack, filled in the same order as the Java parameters p0,
				// p1, p2.
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (native_p0);
				__args [1] = new JniArgumentValue (native_p1);
				__args [2] = new JniArgumentValue (native_p2);
							// Virtual dispatch, so an override in a managed or Java subclass is
							// the one that runs.
							_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
				JNIEnv.DeleteLocalRef (native_p1);
				JNIEnv.DeleteLocalRef (native_p2);
			}
		}


	}
}
