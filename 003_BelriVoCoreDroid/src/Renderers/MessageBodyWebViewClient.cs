/*
 * Web client for the message body view. It routes every link tap to the Forms element instead of
 * navigating, serves "cid:" URLs from an in-memory table of inline attachments, and forwards page
 * start, finish and scale events to NativeMessageBodyWebView. The renderer fills the table through
 * SetInlineAttachments before loading the body, and ShouldInterceptRequest later looks entries up
 * by content id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.Webkit;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.CustomViews;

namespace BelriVo.Core.Droid.Renderers
{
	internal class MessageBodyWebViewClient : WebViewClient
	{
		#region Private fields

		private const string SchemeCid = "cid";

		private bool _disposed { get; set; }

		/// <summary>
		/// Keyed by ContentId; a later attachment with the same id replaces the earlier one.
		/// </summary>
		private readonly Dictionary<string, IAttachment> InlineAttachments = new Dictionary<string, IAttachment>();

		#endregion

		#region Constructor

		internal MessageBodyWebViewClient()
		{
		}

		#endregion

		#region Internal method

		[System.Security.SecuritySafeCritical]
		internal virtual MessageBodyWebView? GetFormsView(WebView? view)
		{
			// The cast requires the view to be a NativeMessageBodyWebView; a collected renderer
			// yields null.
			var nativeView = (NativeMessageBodyWebView)view!;
			return (MessageBodyWebView?)nativeView.GetRenderer()?.Element;
		}

		#endregion
		#region Public method

		[System.Security.SecuritySafeCritical]
		public override bool ShouldOverrideUrlLoading(WebView? view, IWebResourceRequest? request)
		{
			if (_disposed)
			{
				// Navigation stays cancelled even after disposal.
				return true;
			}

			Uri? uri;
			if (Uri.TryCreate(request!.Url!.ToString(), UriKind.Absolute, out var parsedUri))
			{
				uri = parsedUri;
			}
			else
			{
				// Relative or malformed URLs still reach OnLinkClicked, as null.
				uri = null;
			}

			GetFormsView(view)?.OnLinkClicked(uri);
			// Returning true means the WebView never navigates by itself; the element decides what
			// a link does.
			return true;
		}

		[System.Security.SecuritySafeCritical]
		public override void OnPageStarted(WebView? view, string? url, Bitmap? favicon)
		{
			if (_disposed)
			{
				return;
			}

			base.OnPageStarted(view, url, favicon);

			var webView = GetFormsView(view);
			if (webView != null)
			{
				((NativeMessageBodyWebView)view!).IsLoading = true;
			}

			// https://stackoverflow.com/questions/69379979/android-12-invalid-contentwidth-contentheight-for-webview
			// The workaround for ComputeVerticalScrollRange returns 0 in Android 12
			var fontScale = view!.Context!.Resources!.Configuration!.FontScale;
			// Apply the change in font size
			view.Settings.TextZoom = 100;
			// Example: a font scale of 1.3 gives TextZoom 130; setting 100 first means the final
			// assignment differs from the previous value unless the scale is 1.
			view.Settings.TextZoom = (int)(fontScale * 100);
			((NativeMessageBodyWebView)view!).OnPageStarted();
		}

		public override void OnPageFinished(WebView? view, string? url)
		{
			if (_disposed)
			{
				return;
			}

			base.OnPageFinished(view, url);
			((NativeMessageBodyWebView)view!).ClearCachedScrollPosition();
			((NativeMessageBodyWebView)view!).OnPageFinished();
		}

		public override void OnScaleChanged(WebView? view, float oldScale, float newScale)
		{
			if (_disposed)
			{
				return;
			}

			base.OnScaleChanged(view, oldScale, newScale);
			((NativeMessageBodyWebView)view!).OnScaleChanged(oldScale, newScale);
		}

		[System.Security.SecuritySafeCritical]
		internal void SetInlineAttachments(IEnumerable<IAttachment>? attachments)
		{
			// Null keeps the previous table; an empty sequence clears it.
			if (attachments == null)
			{
				return;
			}

			InlineAttachments.Clear();
			foreach (var attachemnt in attachments.Where(arg => arg.Type == AttachmentType.INLINE))
			{
				InlineAttachments[attachemnt.ContentId!] = attachemnt;
			}
		}

		public override WebResourceResponse? ShouldInterceptRequest(WebView? view, IWebResourceRequest? request)
		{
			if (_disposed)
			{
				return null;
			}

			var scheme = request!.Url!.Scheme;
			// The comparison is ordinal, so only a lowercase "cid" scheme is intercepted; other
			// requests return null and load normally.
			if (SchemeCid.Equals(scheme))
			{
				return CreateWebResourceResponseForAttachment(request.Url);
			}

			return null;
		}

		[System.Security.SecuritySafeCritical]
		private WebResourceResponse? CreateWebResourceResponseForAttachment(Android.Net.Uri uri)
		{
			// Example: "cid:image001" becomes "image001"; the prefix match ignores case.
			var cid = RemoveStartIgnoreCase(uri.ToString()!, "cid:");
			if (!InlineAttachments.ContainsKey(cid!))
			{
				return null;
			}

			var attachment = InlineAttachments[cid!];
			if (attachment == null)
			{
				return null;
			}

			var task = attachment.GetReadableStreamAsync();
			// Only an already completed read is used, so the WebView thread never blocks; a
			// pending read leaves that image unserved for this request.
			if (!task.IsCompleted)
			{
				return null;
			}

			try
			{
				var stream = task.Result;
				return new WebResourceResponse(attachment.MimeType, null, stream);
			}
			catch (AggregateException)
			{
			}
			// A faulted read lands here and serves nothing.
			return null;
		}

		private string? RemoveStartIgnoreCase(string str, string remove)
		{
			if (string.IsNullOrEmpty(str) || string.IsNullOrEmpty(remove))
			{
				return str;
			}

			if (str.StartsWith(remove, StringComparison.CurrentCultureIgnoreCase))
			{
				return str.Substring(remove.Length);
			}

			return str;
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
				// The finalizer path skips clearing the table.
				InlineAttachments.Clear();
			}

			base.Dispose(disposing);
		}

		~MessageBodyWebViewClient()
		{
			Dispose(false);
		}

		#endregion
	}
}
