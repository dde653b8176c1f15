using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Mellelin.Synapse.Drarinix.Android.Library
{
	[global::Android.Runtime.Register ("com/mellelin/synapse/drarinix/android/library/Synapse", DoNotGenerateAcw=true)]
	public sealed class Synapse : global::Java.Lang.Object
	{
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/mellelin/synapse/drarinix/android/library/Synapse", typeof (Synapse));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		internal Synapse (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		[Register ("launchApp", "(Lcom/mellelin/synapse/drarinix/android/library/SynapseAppItem;Landroid/app/Activity;)Lcom/mellelin/synapse/drarinix/android/library/SynapseAppItem;", "")]
		public static unsafe global::Com.Mellelin.Synapse.Drarinix.Android.Library.SynapseAppItem LaunchApp (global::Com.Mellelin.Synapse.Drarinix.Android.Library.SynapseAppItem p0, global::Android.App.Activity p1)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new JniArgumentValue ((p1 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("launchApp.(Lcom/mellelin/synapse/drarinix/android/library/SynapseAppItem;Landroid/app/Activity;)Lcom/mellelin/synapse/drarinix/android/library/SynapseAppItem;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mellelin.Synapse.Drarinix.Android.Library.SynapseAppItem> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				global::System.GC.KeepAlive (p0);
				global::System.GC.KeepAlive (p1);
			}
		}

		[Register ("loadList", "(Landroid/content/Context;Lcom/mellelin/synapse/drarinix/android/library/SynapseListCallback;)V", "")]
		public static unsafe void LoadList (global::Android.Content.Context p0, global::Com.Mellelin.Synapse.Drarinix.Android.Library.ISynapseListCallback p1)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new JniArgumentValue ((p1 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
				_members.StaticMethods.InvokeVoidMethod ("loadList.(Landroid/content/Context;Lcom/mellelin/synapse/drarinix/android/library/SynapseListCallback;)V", __args);
			} finally {
				global::System.GC.KeepAlive (p0);
				global::System.GC.KeepAlive (p1);
			}
		}

		[Register ("loadUnreadNotification", "(Landroid/content/Context;Lcom/mellelin/synapse/drarinix/android/library/SynapseNotificationCallback;)V", "")]
		public static unsafe void LoadUnreadNotification (global::Android.Content.Context p0, global::Com.Mellelin.Synapse.Drarinix.Android.Library.ISynapseNotificationCallback p1)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new JniArgumentValue ((p1 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
				_members.StaticMethods.InvokeVoidMethod ("loadUnreadNotification.(Landroid/content/Context;Lcom/mellelin/synapse/drarinix/android/library/SynapseNotificationCallback;)V", __args);
			} finally {
				global::System.GC.KeepAlive (p0);
				global::System.GC.KeepAlive (p1);
			}
		}
	}
}
