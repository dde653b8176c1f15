/*
 * A WebView for message bodies that holds a bindable message source, settings, a loading flag and
 * a link command, plus a weak reference to a platform view that implements
 * INativeMessageBodyWebView. Padding changes, scroll metrics and SearchTag are forwarded to that
 * native view after it has been registered through SetNativeView. While no native view is alive
 * they become a no-op, 0 or null. OnScrollChanged and OnLinkClicked are public entry points that
 * raise ScrollChangedEvent or run the bound link command.
 */
using System;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Windows.Input;
using BelriVo.Core.DataStore;

namespace BelriVo.Core.UI.CustomViews
{
    /// <summary>
    /// Immutable holder for a message body, where every value is set once in the constructor.
    /// Nothing is validated, so null arguments are stored as given.
    /// </summary>
    public class MessageSource : IMessageSource
    {
        public string BaseUrl { get; }

        public string Data { get; }

        public string ContentType { get; }

        public string Encoding { get; }

        public IEnumerable<IAttachment> Attachments { get; }

        public MessageSource(string baseUrl, string data, string contentType, string encoding, IEnumerable<IAttachment> attachments)
        {
            BaseUrl = baseUrl;
            Data = data;
            ContentType = contentType;
            Encoding = encoding;
            Attachments = attachments;
        }
    }

    /// <summary>
    /// IsBlockNetworkResources is a plain auto-property, so changing it raises no change
    /// notification.
    /// </summary>
    public class MessageBodyWebViewSettings : IMessageBodyWebViewSettings
    {
        public bool IsBlockNetworkResources { get; set; }
    }

    public class MessageBodyWebView : WebView, IScrollParametersProvider
    {
        public static readonly BindableProperty MessageSourceProperty =
            BindableProperty.Create("MessageSource", typeof(IMessageSource), typeof(MessageBodyWebView));

        /// <summary>
        /// Defaults to true, so scroll bars are on unless a binding turns them off.
        /// </summary>
        public static readonly BindableProperty ScrollBarsEnabledProperty =
            BindableProperty.Create("ScrollBarsEnabled", typeof(bool), typeof(MessageBodyWebView), true);

        public static readonly BindableProperty SettingsProperty =
            BindableProperty.Create("Settings", typeof(IMessageBodyWebViewSettings), typeof(MessageBodyWebView));

        /// <summary>
        /// Binds two-way by default, so a value written through this property flows back to the
        /// bound source.
        /// </summary>
        public static readonly BindableProperty IsLoadingProperty =
            BindableProperty.Create("IsLoading", typeof(bool), typeof(MessageBodyWebView), false,
                BindingMode.TwoWay);

        /// <summary>
        /// Weak, so this view does not keep the native view alive. It starts with no target until
        /// SetNativeView is called.
        /// </summary>
        private readonly WeakReference<INativeMessageBodyWebView> _nativeViewRef =
          new WeakReference<INativeMessageBodyWebView>(null);

        public IMessageSource MessageSource
        {
            get => (IMessageSource) GetValue(MessageSourceProperty);
            set => SetValue(MessageSourceProperty, value);
        }

        public bool ScrollBarsEnabled
        {
            get => (bool) GetValue(ScrollBarsEnabledProperty);
            set => SetValue(ScrollBarsEnabledProperty, value);
        }

        public IMessageBodyWebViewSettings Settings
        {
            get => (IMessageBodyWebViewSettings) GetValue(SettingsProperty);
            set => SetValue(SettingsProperty, value);
        }

        public bool IsLoading
        {
            get => (bool)GetValue(IsLoadingProperty);
            set
            {
                // Any exception from SetValue is swallowed, and the property then keeps its
                // previous value.
                try
                {
                    SetValue(IsLoadingProperty, value);
                }
                catch (Exception)
                {
                    // ignored
                }
            }
        }

        public const string HeaderPaddingDivId = "detail_body_header_padding_div";
        public const string FooterPaddingDivId = "detail_body_footer_padding_div";
        /// <summary>
        /// The doubled braces are escapes for string.Format, and {0} and {1} take the header and
        /// footer heights in pixels. The element ids are written out literally, so they must match
        /// HeaderPaddingDivId and FooterPaddingDivId.
        /// </summary>
        public const string SetHeaderAndFooterPaddingScript =
                "new function() {{ document.getElementById('detail_body_header_padding_div').style.height='{0}px'; " +
                "document.getElementById('detail_body_footer_padding_div').style.height='{1}px'; }};";

        public static string GetSetHeaderAndFooterPaddingScript(double headerHeight, double footerHeight)
        {
            // The casts truncate toward zero, so heights of 12.9 and 30.2 produce '12px' and
            // '30px'.
            int headerInt32 = (int)headerHeight;
            int footerInt32 = (int)footerHeight;
            return string.Format(SetHeaderAndFooterPaddingScript, headerInt32, footerInt32);
        }

        public void SetHeaderAndFooterPadding(double headerHeight, double footerHeight)
        {
            // Does nothing when no native view is registered or the native view has been
            // collected. The third argument is always passed as null.
            GetNativeView()?.SetHeaderAndFooterPadding(headerHeight, footerHeight, null);
        }

        public int ComputeHorizontalScrollExtent()
        {
            // Each scroll metric returns 0 while no native view is available.
            return GetNativeView()?.ComputeHorizontalScrollExtent() ?? 0;
        }

        public int ComputeHorizontalScrollOffset()
        {
            return GetNativeView()?.ComputeHorizontalScrollOffset() ?? 0;
        }

        public int ComputeHorizontalScrollRange()
        {
            return GetNativeView()?.ComputeHorizontalScrollRange() ?? 0;
        }

        public int ComputeVerticalScrollExtent()
        {
            return GetNativeView()?.ComputeVerticalScrollExtent() ?? 0;
        }

        public int ComputeVerticalScrollOffset()
        {
            return GetNativeView()?.ComputeVerticalScrollOffset() ?? 0;
        }

        public int ComputeVerticalScrollRange()
        {
            return GetNativeView()?.ComputeVerticalScrollRange() ?? 0;
        }

        public event Action<double, double> ScrollChangedEvent; // offset, contentHeight

        /// <summary>
        /// Raises ScrollChangedEvent with the offset and content height it is given, and does
        /// nothing when there are no subscribers.
        /// </summary>
        public void OnScrollChanged(double top, double contentHeight)
        {
            if (ScrollChangedEvent != null)
            {
                ScrollChangedEvent(top, contentHeight);
            }
        }

        public static BindableProperty OnLinkClickedCommandProperty =
          BindableProperty.Create("OnLinkClickedCommand", typeof(ICommand), typeof(MessageBodyWebView));

        public ICommand OnLinkClickedCommand
        {
            get => (ICommand)GetValue(OnLinkClickedCommandProperty);
            set => SetValue(OnLinkClickedCommandProperty, value);
        }

        public virtual void OnLinkClicked(Uri uri)
        {
            // The command runs only if one is bound and CanExecute returns true for the URI. With
            // no command bound, the click is ignored.
            if (OnLinkClickedCommand?.CanExecute(uri) ?? false)
            {
                OnLinkClickedCommand.Execute(uri);
            }
        }

        /// <summary>
        /// Is null while no native view is available.
        /// </summary>
        public object SearchTag => GetNativeView()?.SearchTag;

        /// <summary>
        /// Replaces any earlier target, and passing null clears it.
        /// </summary>
        public void SetNativeView(INativeMessageBodyWebView nativeView)
        {
            _nativeViewRef.SetTarget(nativeView);
        }

        private INativeMessageBodyWebView GetNativeView()
        {
            INativeMessageBodyWebView nativeView;
            return _nativeViewRef.TryGetTarget(out nativeView) ? nativeView : null;
        }
    }
}
