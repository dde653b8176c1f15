/*
 * Binds an existing Java Activity subclass to managed code through JNI, so C# can call its Java
 * methods and Java can call managed overrides. Each bound Java method has three parts: a public
 * virtual method that calls the Java implementation through the shared _members table, a static
 * connector that lazily creates and caches a marshalling delegate, and a static n_ callback that
 * Java enters, which looks up the managed peer and calls the virtual method. Every call shares the
 * static _members and the cached cb_ delegates. A new instance must be built by creating the Java
 * object, binding its handle, and then finishing construction, in that order.
 */
using Android.Runtime;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Java.Interop;
using Java.Lang;
using System;
using System.ComponentModel;
using System.Diagnostics;
using Com.Drarinix.Android.Emailprov;

namespace Com.Drarinix.Android.Emailprov
{
	/// <summary>
	/// The first argument maps this class to the Java class of that name, and DoNotGenerateAcw
	/// tells the build to use that Java class as it is rather than generate a Java wrapper for this
	/// type.
	/// </summary>
	[Register("com/drarinix/android/emailprov/MailProviInitialization", DoNotGenerateAcw = true)]
	public class MailProviInitialization : global::Android.App.Activity
	{
		/// <summary>
		/// Resolves the Java class and caches method IDs, which each call below looks up by a
		/// "name.signature" key; the managed type lets the runtime tell when a call comes from a
		/// managed subclass.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers("com/drarinix/android/emailprov/MailProviInitialization", typeof(MailProviInitialization));

		/// <summary>
		/// One cached marshalling delegate per bound Java method. Each is null until its connector
		/// first runs, and is then reused for every later registration.
		/// </summary>
		static Delegate cb_drawResouceDisplay_I;
		static Delegate cb_onAuContentSupportRequest;
		static Delegate cb_onBackPressed;
		static Delegate cb_onCreate_Landroid_os_Bundle_;
		static Delegate cb_onDestroy;
		static Delegate cb_onDialogCanceled;
		static Delegate cb_onPageFinish_Landroid_webkit_WebView_Ljava_lang_String_;
		static Delegate cb_onPageStart_Landroid_webkit_WebView_Ljava_lang_String_Landroid_graphics_Bitmap_;
		static Delegate cb_onPause;
		static Delegate cb_onUriRequest_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		static Delegate cb_setSSLStatus_Z;

		/// <summary>
		/// Raw JNI handle of the Java class, taken from the peer type that _members resolved.
		/// </summary>
		internal static IntPtr class_ref
		{
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override JniPeerMembers JniPeerMembers
		{
			get { return _members; }
		}

		/// <summary>
		/// Reports the Java class that this binding level corresponds to, so the runtime can
		/// compare it against the actual type of an instance.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass
		{
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Managed counterpart of ThresholdClass: the type that _members was built for.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override Type ThresholdType
		{
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used when the runtime wraps a Java instance that already exists; transfer states whether
		/// this wrapper takes over the passed reference or leaves it with the caller.
		/// </summary>
		protected MailProviInitialization(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		[Register(".ctor", "()V", "")]
		public unsafe MailProviInitialization() : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Returns early when a Java instance is already bound to this object, so a second Java
			// object is not created for the same managed peer.
			if (Handle != IntPtr.Zero)
				return;

			// The three steps must run in this order. StartCreateInstance allocates the Java
			// object for the runtime type, SetHandle binds it to this wrapper and takes over the
			// local reference, and FinishCreateInstance runs the Java no-argument constructor on
			// the bound object.
			JniObjectReference __r = _members.InstanceMethods.StartCreateInstance("()V", GetType(), null);
			SetHandle(__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance("()V", this, null);
		}

		/// <summary>
		/// Connector named in the third argument of the Register attribute on DrawResouceDisplay.
		/// The runtime calls it when it registers the Java native method and gets the delegate that
		/// routes Java calls to n_DrawResouceDisplay_I.
		/// </summary>
		static Delegate GetDrawResouceDisplay_IHandler()
		{
			if (cb_drawResouceDisplay_I == null)
				cb_drawResouceDisplay_I = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPI_V(n_DrawResouceDisplay_I));
			return cb_drawResouceDisplay_I;
		}

		/// <summary>
		/// Entry point from Java. The JNI reference to the instance belongs to the caller, hence
		/// DoNotTransfer. Calling the virtual method lets a managed subclass override handle the
		/// Java call.
		/// </summary>
		static void n_DrawResouceDisplay_I(IntPtr jnienv, IntPtr native__this, int p0)
		{
			var __this = Java.Lang.Object.GetObject<MailProviInitialization>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.DrawResouceDisplay(p0);
		}

		[Register("drawResouceDisplay", "(I)V", "GetDrawResouceDisplay_IHandler")]
		public virtual unsafe void DrawResouceDisplay(int p0)
		{
			// One JNI argument slot on the stack, holding the int passed as the Java int
			// parameter.
			JniArgumentValue* __args = stackalloc JniArgumentValue[1];
			__args[0] = new JniArgumentValue(p0);
			// The key must match the name and signature in the Register attribute, or the cached
			// method ID cannot be found.
			_members.InstanceMethods.InvokeVirtualVoidMethod("drawResouceDisplay.(I)V", this, __args);
		}

		static Delegate GetOnAuContentSupportRequestHandler()
		{
			if (cb_onAuContentSupportRequest == null)
				cb_onAuContentSupportRequest = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_OnAuContentSupportRequest));
			return cb_onAuContentSupportRequest;
		}

		static IntPtr n_OnAuContentSupportRequest(IntPtr jnienv, IntPtr native__this)
		{
			var __this = Java.Lang.Object.GetObject<MailProviInitialization>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Converts the managed result into a new Java string local reference that is handed
			// back to the Java caller.
			return JNIEnv.NewString(__this.OnAuContentSupportRequest());
		}

		[Register("onAuContentSupportRequest", "()Ljava/lang/String;", "GetOnAuContentSupportRequestHandler")]
		public virtual unsafe string OnAuContentSupportRequest()
		{
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("onAuContentSupportRequest.()Ljava/lang/String;", this, null);
			// GetString copies the Java string into a managed string and, because of
			// TransferLocalRef, releases the local reference returned by the call.
			return JNIEnv.GetString(__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		static Delegate GetOnBackPressedHandler()
		{
			if (cb_onBackPressed == null)
				cb_onBackPressed = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_V(n_OnBackPressed));
			return cb_onBackPressed;
		}

		static void n_OnBackPressed(IntPtr jnienv, IntPtr native__this)
		{
			var __this = Java.Lang.Object.GetObject<MailProviInitialization>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnBackPressed();
		}

		[Register("onBackPressed", "()V", "GetOnBackPressedHandler")]
		public override unsafe void OnBackPressed()
		{
			// Calls the Java onBackPressed through virtual dispatch, so whichever Java override
			// exists runs, not just the Activity base version.
			_members.InstanceMethods.InvokeVirtualVoidMethod("onBackPressed.()V", this, null);
		}

		static Delegate GetOnCreate_Landroid_os_Bundle_Handler()
		{
			if (cb_onCreate_Landroid_os_Bundle_ == null)
				cb_onCreate_Landroid_os_Bundle_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_OnCreate_Landroid_os_Bundle_));
			return cb_onCreate_Landroid_os_Bundle_;
		}

		static void n_OnCreate_Landroid_os_Bundle_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = Java.Lang.Object.GetObject<MailProviInitialization>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var p0 = Java.Lang.Object.GetObject<Bundle>(native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnCreate(p0);
		}

		[Register("onCreate", "(Landroid/os/Bundle;)V", "GetOnCreate_Landroid_os_Bundle_Handler")]
		public new virtual unsafe void OnCreate(Bundle p0)
		{
			try
			{
				JniArgumentValue* __args = stackalloc JniArgumentValue[1];
				// A null bundle is passed to Java as a null reference, IntPtr.Zero.
				__args[0] = new JniArgumentValue(p0 == null ? IntPtr.Zero : ((Java.Lang.Object)p0).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod("onCreate.(Landroid/os/Bundle;)V", this, __args);
			}
			finally
			{
				// Keeps the bundle wrapper reachable until the Java call returns, so its handle
				// cannot be collected while Java is still using it.
				GC.KeepAlive(p0);
			}
		}

		static Delegate GetOnDestroyHandler()
		{
			if (cb_onDestroy == null)
				cb_onDestroy = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_V(n_OnDestroy));
			return cb_onDestroy;
		}

		/// <summary>
		/// Same dispatch as the other lifecycle callbacks: resolve the managed peer without taking
		/// over the reference, then call the virtual method.
		/// </summary>
		static void n_OnDestroy(IntPtr jnienv, IntPtr native__this)
		{
			var __this = Java.Lang.Object.GetObject<MailProviInitialization>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnDestroy();
		}

		[Register("onDestroy", "()V", "GetOnDestroyHandler")]
		public new virtual unsafe void OnDestroy()
		{
			_members.InstanceMethods.InvokeVirtualVoidMethod("onDestroy.()V", this, null);
		}

		static Delegate GetOnDialogCanceledHandler()
		{
			if (cb_onDialogCanceled == null)
				cb_onDialogCanceled = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_V(n_OnDialogCanceled));
			return cb_onDialogCanceled;
		}

		static void n_OnDialogCanceled(IntPtr jnienv, IntPtr native__this)
		{
			var __this = Java.Lang.Object.GetObject<MailProviInitialization>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnDialogCanceled();
		}

		[Register("onDialogCanceled", "()V", "GetOnDialogCanceledHandler")]
		public virtual unsafe void OnDialogCanceled()
		{
			_members.InstanceMethods.InvokeVirtualVoidMethod("onDialogCanceled.()V", this, null);
		}

		static Delegate GetOnPageFinish_Landroid_webkit_WebView_Ljava_lang_String_Handler()
		{
			if (cb_onPageFinish_Landroid_webkit_WebView_Ljava_lang_String_ == null)
				cb_onPageFinish_Landroid_webkit_WebView_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPLL_V(n_OnPageFinish_Landroid_webkit_WebView_Ljava_lang_String_));
			return cb_onPageFinish_Landroid_webkit_WebView_Ljava_lang_String_;
		}

		/// <summary>
		/// The WebView is wrapped and the URL string is copied into managed memory; neither JNI
		/// reference is freed here, since both belong to the Java caller.
		/// </summary>
		static void n_OnPageFinish_Landroid_webkit_WebView_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			var __this = Java.Lang.Object.GetObject<MailProviInitialization>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var p0 = Java.Lang.Object.GetObject<WebView>(native_p0, JniHandleOwnership.DoNotTransfer);
			var p1 = JNIEnv.GetString(native_p1, JniHandleOwnership.DoNotTransfer);
			__this.OnPageFinish(p0, p1);
		}

		[Register("onPageFinish", "(Landroid/webkit/WebView;Ljava/lang/String;)V", "GetOnPageFinish_Landroid_webkit_WebView_Ljava_lang_String_Handler")]
		public virtual unsafe void OnPageFinish(WebView p0, string p1)
		{
			// Creates a Java string local reference for the URL. The finally block deletes it, so
			// it is released even if the Java call throws.
			IntPtr native_p1 = JNIEnv.NewString(p1);
			try
			{
				JniArgumentValue* __args = stackalloc JniArgumentValue[2];
				__args[0] = new JniArgumentValue(p0 == null ? IntPtr.Zero : ((Java.Lang.Object)p0).Handle);
				__args[1] = new JniArgumentValue(native_p1);
				_members.InstanceMethods.InvokeVirtualVoidMethod("onPageFinish.(Landroid/webkit/WebView;Ljava/lang/String;)V", this, __args);
			}
			finally
			{
				JNIEnv.DeleteLocalRef(native_p1);
				// Keeps the WebView wrapper alive for the length of the Java call.
				GC.KeepAlive(p0);
			}
		}

		static Delegate GetOnPageStart_Landroid_webkit_WebView_Ljava_lang_String_Landroid_graphics_Bitmap_Handler()
		{
			if (cb_onPageStart_Landroid_webkit_WebView_Ljava_lang_String_Landroid_graphics_Bitmap_ == null)
				cb_onPageStart_Landroid_webkit_WebView_Ljava_lang_String_Landroid_graphics_Bitmap_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPLLL_V(n_OnPageStart_Landroid_webkit_WebView_Ljava_lang_String_Landroid_graphics_Bitmap_));
			return cb_onPageStart_Landroid_webkit_WebView_Ljava_lang_String_Landroid_graphics_Bitmap_;
		}

		static void n_OnPageStart_Landroid_webkit_WebView_Ljava_lang_String_Landroid_graphics_Bitmap_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
		{
			var __this = Java.Lang.Object.GetObject<MailProviInitialization>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var p0 = Java.Lang.Object.GetObject<WebView>(native_p0, JniHandleOwnership.DoNotTransfer);
			var p1 = JNIEnv.GetString(native_p1, JniHandleOwnership.DoNotTransfer);
			// The Bitmap may arrive as a null reference, and it is wrapped the same way as the
			// WebView.
			var p2 = Java.Lang.Object.GetObject<Bitmap>(native_p2, JniHandleOwnership.DoNotTransfer);
			__this.OnPageStart(p0, p1, p2);
		}

		[Register("onPageStart", "(Landroid/webkit/WebView;Ljava/lang/String;Landroid/graphics/Bitmap;)V", "GetOnPageStart_Landroid_webkit_WebView_Ljava_lang_String_Landroid_graphics_Bitmap_Handler")]
		public virtual unsafe void OnPageStart(WebView p0, string p1, Bitmap p2)
		{
			IntPtr native_p1 = JNIEnv.NewString(p1);
			try
			{
				JniArgumentValue* __args = stackalloc JniArgumentValue[3];
				__args[0] = new JniArgumentValue(p0 == null ? IntPtr.Zero : ((Java.Lang.Object)p0).Handle);
				__args[1] = new JniArgumentValue(native_p1);
				// The WebView and Bitmap are each passed as their JNI handle, or as IntPtr.Zero
				// when null, so Java sees null.
				__args[2] = new JniArgumentValue(p2 == null ? IntPtr.Zero : ((Java.Lang.Object)p2).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod("onPageStart.(Landroid/webkit/WebView;Ljava/lang/String;Landroid/graphics/Bitmap;)V", this, __args);
			}
			finally
			{
				JNIEnv.DeleteLocalRef(native_p1);
				// Both object wrappers are kept alive until the call ends. The string needs no
				// KeepAlive because its local reference was created and is deleted here.
				GC.KeepAlive(p0);
				GC.KeepAlive(p2);
			}
		}

		static Delegate GetOnPauseHandler()
		{
			if (cb_onPause == null)
				cb_onPause = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_V(n_OnPause));
			return cb_onPause;
		}

		static void n_OnPause(IntPtr jnienv, IntPtr native__this)
		{
			var __this = Java.Lang.Object.GetObject<MailProviInitialization>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnPause();
		}

		[Register("onPause", "()V", "GetOnPauseHandler")]
		public new virtual unsafe void OnPause()
		{
			_members.InstanceMethods.InvokeVirtualVoidMethod("onPause.()V", this, null);
		}

		static Delegate GetOnUriRequest_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Handler()
		{
			if (cb_onUriRequest_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_onUriRequest_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPLLL_V(n_OnUriRequest_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_));
			return cb_onUriRequest_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		}

		static void n_OnUriRequest_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
		{
			var __this = Java.Lang.Object.GetObject<MailProviInitialization>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Each of the three strings is copied into managed memory, and its JNI reference is
			// left with the caller.
			var p0 = JNIEnv.GetString(native_p0, JniHandleOwnership.DoNotTransfer);
			var p1 = JNIEnv.GetString(native_p1, JniHandleOwnership.DoNotTransfer);
			var p2 = JNIEnv.GetString(native_p2, JniHandleOwnership.DoNotTransfer);
			__this.OnUriRequest(p0, p1, p2);
		}

		[Register("onUriRequest", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V", "GetOnUriRequest_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Handler")]
		public virtual unsafe void OnUriRequest(string p0, string p1, string p2)
		{
			// All three Java strings are created before the call, and each is deleted in the
			// finally block.
			IntPtr native_p0 = JNIEnv.NewString(p0);
			IntPtr native_p1 = JNIEnv.NewString(p1);
			IntPtr native_p2 = JNIEnv.NewString(p2);
			try
			{
				JniArgumentValue* __args = stackalloc JniArgumentValue[3];
				__args[0] = new JniArgumentValue(native_p0);
				__args[1] = new JniArgumentValue(native_p1);
				__args[2] = new JniArgumentValue(native_p2);
				_members.InstanceMethods.InvokeVirtualVoidMethod("onUriRequest.(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V", this, __args);
			}
			finally
			{
				JNIEnv.DeleteLocalRef(native_p0);
				JNIEnv.DeleteLocalRef(native_p1);
				JNIEnv.DeleteLocalRef(native_p2);
			}
		}

		static Delegate GetSetSSLStatus_ZHandler()
		{
			if (cb_setSSLStatus_Z == null)
				cb_setSSLStatus_Z = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPZ_V(n_SetSSLStatus_Z));
			return cb_setSSLStatus_Z;
		}

		/// <summary>
		/// The JNI boolean (signature Z) arrives as a C# bool and is passed on unchanged.
		/// </summary>
		static void n_SetSSLStatus_Z(IntPtr jnienv, IntPtr native__this, bool p0)
		{
			var __this = Java.Lang.Object.GetObject<MailProviInitialization>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetSSLStatus(p0);
		}

		[Register("setSSLStatus", "(Z)V", "GetSetSSLStatus_ZHandler")]
		public virtual unsafe void SetSSLStatus(bool p0)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue[1];
			// Packs the bool into the single argument slot matching the "(Z)V" signature.
			__args[0] = new JniArgumentValue(p0);
			_members.InstanceMethods.InvokeVirtualVoidMethod("setSSLStatus.(Z)V", this, __args);
		}
	}
}
