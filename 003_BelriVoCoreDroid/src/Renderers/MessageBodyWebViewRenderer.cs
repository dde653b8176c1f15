/*
 * Android renderer for MessageBodyWebView that builds a fresh NativeMessageBodyWebView when an
 * element is attached or its BindingContext becomes non-null, configures it, and loads the
 * element's MessageSource through one MessageBodyWebViewClient kept for the renderer's lifetime.
 * Later property changes reload the source, toggle scroll bars or re-apply network blocking.
 * Dispose detaches the client and the BindingContextChanged handler and removes all cookies held
 * by the app's CookieManager.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Webkit;
using BelriVo.Core.Common.Config;
using BelriVo.Core.Dependency;
using BelriVo.Core.UI.CustomViews;
using Unity;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace BelriVo.Core.Droid.Renderers
{
	public class MessageBodyWebViewRenderer : WebViewRenderer, IDisposable
	{
		#region Private fields

		private const string LogTag = "MessageBodyWebViewRdr";

		private MessageBodyWebViewClient? _webviewClient;

		#endregion

		#region Private properties

		/// <summary>
		/// Whether this instance is disposed
		/// </summary>
		private bool _disposed { get; set; }

		#endregion

		#region Constructor

		public MessageBodyWebViewRenderer(Context context)
			: base(context)
		{
		}

		#endregion

		#region Protected method

		[System.Security.SecuritySafeCritical]
		protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
		{
			if (_disposed)
			{
				return;
			}

			base.OnElementChanged(e);

			if (e.OldElement != null)
			{
				// Unsubscribing keeps a detached element from rebuilding native views on this
				// renderer.
				e.OldElement.BindingContextChanged -= Element_BindingContextChanged;
			}

			if (e.NewElement == null)
			{
				return;
			}

			InitNativeView();
			e.NewElement.BindingContextChanged += Element_BindingContextChanged;
		}

		private void Element_BindingContextChanged(object sender, EventArgs e)
		{
			if (Element!.BindingContext != null)
			{
				InitNativeView();
			}
		}

		private void InitNativeView()
		{
			if (Control != null)
			{
				// The old native view is stopped, unhooked from the shared client and destroyed
				// before its replacement is set.
				Control.StopLoading();
				Control.SetWebViewClient(null);
				Control.Destroy();
			}

			var nativeControl = new NativeMessageBodyWebView(Context, this);
			SetNativeControl(nativeControl);

			Control!.Settings.BuiltInZoomControls = true;
			Control.Settings.SetSupportZoom(true);
			Control.Settings.DisplayZoomControls = false;
			Control.Settings.JavaScriptEnabled = true;
			Control.Settings.AllowFileAccessFromFileURLs = false;
			Control.Settings.AllowUniversalAccessFromFileURLs = false;
			Control.Settings.UseWideViewPort = true;
			Control.Settings.LoadWithOverviewMode = true;
			Control.SetInitialScale(1);
			// Created once and reused by every rebuilt native view, so its attachment table
			// survives rebuilds.
			_webviewClient ??= new MessageBodyWebViewClient();
			Control.SetWebViewClient(_webviewClient);

			SetScrollBarsEnabled();
			SetSettings();
			SetFontSize();
			// Loading runs after the settings and font size are applied, so the first render uses
			// them.
			LoadFromSource();
		}

		[System.Security.SecuritySafeCritical]
		protected override void OnElementPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (_disposed)
			{
				return;
			}

			base.OnElementPropertyChanged(sender, e);
			switch (e.PropertyName)
			{
				// These literal names must match the element's property names, or changes are
				// ignored.
				case "MessageSource":
					LoadFromSource();
					break;

				case "ScrollBarsEnabled":
					SetScrollBarsEnabled();
					break;

				case "Settings":
					SetSettings();
					break;
			}
		}

		[System.Security.SecuritySafeCritical]
		internal void LoadFromSource()
		{
			// The direct cast requires Element to be a MessageBodyWebView.
			var source = ((MessageBodyWebView)Element).MessageSource;
			if (source != null)
			{
				// Attachments are set before loading so cid requests made during the load find
				// their entries.
				_webviewClient!.SetInlineAttachments(source.Attachments);
				Control!.LoadDataWithBaseURL(source.BaseUrl, source.Data, source.ContentType, source.Encoding, null);
			}
		}

		[System.Security.SecuritySafeCritical]
		private void SetScrollBarsEnabled()
		{
			var scrollBarsEnabled = ((MessageBodyWebView)Element).ScrollBarsEnabled;
			Control!.VerticalScrollBarEnabled = scrollBarsEnabled;
			Control.HorizontalScrollBarEnabled = scrollBarsEnabled;
		}

		[System.Security.SecuritySafeCritical]
		private void SetSettings()
		{
			// Unlike its neighbours, this tolerates a null Element or Control.
			var settings = ((MessageBodyWebView?)Element)?.Settings;
			if (settings == null)
			{
				return;
			}

			if (Control == null)
			{
				return;
			}

			var blockNetworkResources = settings.IsBlockNetworkResources;
			Control.Settings.BlockNetworkLoads = blockNetworkResources;
		}

		[System.Security.SecuritySafeCritical]
		private void SetFontSize()
		{
			var config = DependencyManager.Instance.Container.Resolve<IApplicationConfiguration>();
			// Without a configured value the WebView keeps its default font size.
			if (config.DefaultFontSize.HasValue)
			{
				Control!.Settings.DefaultFontSize = config.DefaultFontSize.Value;
			}
		}

		#endregion

		#region Dispose

		[System.Security.SecuritySafeCritical]
		protected override void Dispose(bool disposing)
		{
			if (_disposed)
			{
				return;
			}

			_disposed = true;
			if (disposing)
			{
				Control?.SetWebViewClient(null);
				// This clears cookies for the whole app's CookieManager, not only this view; Flush
				// persists the removal.
				CookieManager.Instance!.RemoveAllCookies(null);
				CookieManager.Instance.Flush();
				if (Element != null)
				{
					Element.BindingContextChanged -= Element_BindingContextChanged;
				}
			}

			base.Dispose(disposing);
		}

		~MessageBodyWebViewRenderer()
		{
			Dispose(false);
		}

		#endregion
	}
}
