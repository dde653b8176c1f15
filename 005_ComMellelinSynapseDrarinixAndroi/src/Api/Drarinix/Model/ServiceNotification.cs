using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.Model
{
	[global::Android.Runtime.Register ("com/mellelin/synapse/drarinix/android/library/api/drarinix/model/ServiceNotification", DoNotGenerateAcw=true)]
	public class ServiceNotification : global::Java.Lang.Object
	{
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/mellelin/synapse/drarinix/android/library/api/drarinix/model/ServiceNotification", typeof (ServiceNotification));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		protected ServiceNotification (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	}
}
