/*
 * Declares the managed side of a Java callback interface with one type parameter, T, through which
 * Java code reports either a failure or a received value. The Register attributes bind each method
 * to its Java name and JNI signature, and name the invoker type that routes Java calls to it.
 */
using System;
using Android.Runtime;

namespace Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix
{
	[global::Android.Runtime.Register ("com/mellelin/synapse/drarinix/android/library/api/drarinix/ApiCallback", "", "Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.IApiCallbackInvoker")]
	[global::Java.Interop.JavaTypeParameters (new string [] {"T"})]
	public partial interface IApiCallback : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable
	{
		[global::Android.Runtime.Register ("onError", "(ILjava/lang/String;)V", "GetOnError_ILjava_lang_String_Handler:Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.IApiCallbackInvoker, DRARINIX.Synapse.Droid")]
		void OnError (int p0, string? p1);

		// T appears only as java/lang/Object in the JNI signature, so the received value arrives
		// as an untyped Java.Lang.Object that may be null.
		[global::Android.Runtime.Register ("onReceive", "(Ljava/lang/Object;)V", "GetOnReceive_Ljava_lang_Object_Handler:Com.Mellelin.Synapse.Drarinix.Android.Library.Api.Drarinix.IApiCallbackInvoker, DRARINIX.Synapse.Droid")]
		void OnReceive (global::Java.Lang.Object? p0);
	}

}
