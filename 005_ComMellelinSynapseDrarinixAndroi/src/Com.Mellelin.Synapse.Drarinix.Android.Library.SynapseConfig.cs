using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Mellelin.Synapse.Drarinix.Android.Library
{
	[global::Android.Runtime.Register ("com/mellelin/synapse/drarinix/android/library/SynapseConfig", DoNotGenerateAcw=true)]
	public sealed class SynapseConfig : global::Java.Lang.Object
	{
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/mellelin/synapse/drarinix/android/library/SynapseConfig", typeof (SynapseConfig));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		internal SynapseConfig (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		public static unsafe string MenuName {
			[Register ("setMenuName", "(Ljava/lang/String;)V", "")]
			set {
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_value);
					_members.StaticMethods.InvokeVoidMethod ("setMenuName.(Ljava/lang/String;)V", __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		public static bool EnglishLocale {
			[Register ("setEnglishLocale", "(Z)V", "")]
			set { SetBoolean ("setEnglishLocale.(Z)V", value); }
		}

		public static bool DebugMode {
			[Register ("setDebugMode", "(Z)V", "")]
			set { SetBoolean ("setDebugMode.(Z)V", value); }
		}

		public static bool LogEnabled {
			[Register ("setLogEnabled", "(Z)V", "")]
			set { SetBoolean ("setLogEnabled.(Z)V", value); }
		}

		public static bool CacheEnabled {
			[Register ("setCacheEnabled", "(Z)V", "")]
			set { SetBoolean ("setCacheEnabled.(Z)V", value); }
		}

		public static bool DmpTargetingEnabled {
			[Register ("setDmpTargetingEnabled", "(Z)V", "")]
			set { SetBoolean ("setDmpTargetingEnabled.(Z)V", value); }
		}

		static unsafe void SetBoolean (string __id, bool value)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (value);
			_members.StaticMethods.InvokeVoidMethod (__id, __args);
		}

		[Register ("setPlayAdvertisingId", "(Ljava/lang/String;Z)V", "")]
		public static unsafe void SetPlayAdvertisingId (string p0, bool p1)
		{
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_p0);
				__args [1] = new JniArgumentValue (p1);
				_members.StaticMethods.InvokeVoidMethod ("setPlayAdvertisingId.(Ljava/lang/String;Z)V", __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}
	}
}
