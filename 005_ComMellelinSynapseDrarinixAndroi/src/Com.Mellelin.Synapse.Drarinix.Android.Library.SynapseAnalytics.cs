using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Mellelin.Synapse.Drarinix.Android.Library
{
	[global::Android.Runtime.Register ("com/mellelin/synapse/drarinix/android/library/SynapseAnalytics", DoNotGenerateAcw=true)]
	public sealed class SynapseAnalytics : global::Java.Lang.Object
	{
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/mellelin/synapse/drarinix/android/library/SynapseAnalytics", typeof (SynapseAnalytics));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		internal SynapseAnalytics (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		[Register ("send", "(Landroid/content/Context;)V", "")]
		public static unsafe void Send (global::Android.Content.Context p0)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				_members.StaticMethods.InvokeVoidMethod ("send.(Landroid/content/Context;)V", __args);
			} finally {
				global::System.GC.KeepAlive (p0);
			}
		}

		[Register ("trackSideMenuOpenedEvent", "(Landroid/content/Context;)V", "")]
		public static unsafe void TrackSideMenuOpenedEvent (global::Android.Content.Context p0)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				_members.StaticMethods.InvokeVoidMethod ("trackSideMenuOpenedEvent.(Landroid/content/Context;)V", __args);
			} finally {
				global::System.GC.KeepAlive (p0);
			}
		}
	}
}
