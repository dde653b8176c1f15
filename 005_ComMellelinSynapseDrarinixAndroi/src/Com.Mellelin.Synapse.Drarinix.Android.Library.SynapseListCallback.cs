/*
 * Declares a Java callback interface with one method, which receives the finished list of
 * SynapseAppItem objects. The Register attributes name the Java type, the method signature and the
 * invoker used for dispatch.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Mellelin.Synapse.Drarinix.Android.Library
{
	[Register ("com/mellelin/synapse/drarinix/android/library/SynapseListCallback", "", "Com.Mellelin.Synapse.Drarinix.Android.Library.ISynapseListCallbackInvoker")]
	public partial interface ISynapseListCallback : IJavaObject, IDisposable, IJavaPeerable {

		/// <summary>
		/// The list comes from a java/util/List argument and may be null.
		/// </summary>
		[Register ("onLoadingListFinished", "(Ljava/util/List;)V", "GetOnLoadingListFinished_Ljava_util_List_Handler:Com.Mellelin.Synapse.Drarinix.Android.Library.ISynapseListCallbackInvoker, DRARINIX.Synapse.Droid")]
		void OnLoadingListFinished (System.Collections.Generic.IList<global::Com.Mellelin.Synapse.Drarinix.Android.Library.SynapseAppItem>? p0);

	}

}
