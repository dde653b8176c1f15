/*
 * Declares a Java callback interface with one method, called when loading finishes, which passes a
 * single int. The Register attributes link it to its Java type and invoker.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Mellelin.Synapse.Drarinix.Android.Library
{
	[Register ("com/mellelin/synapse/drarinix/android/library/SynapseNotificationCallback", "", "Com.Mellelin.Synapse.Drarinix.Android.Library.ISynapseNotificationCallbackInvoker")]
	public partial interface ISynapseNotificationCallback : IJavaObject, IDisposable, IJavaPeerable {

		/// <summary>
		/// The JNI signature "(I)V" takes one Java int and returns nothing.
		/// </summary>
		[Register ("onLoadingNotificationFinished", "(I)V", "GetOnLoadingNotificationFinished_IHandler:Com.Mellelin.Synapse.Drarinix.Android.Library.ISynapseNotificationCallbackInvoker, DRARINIX.Synapse.Droid")]
		void OnLoadingNotificationFinished (int p0);

	}

}
