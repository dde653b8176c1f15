using System;
using System.Collections.Generic;
using BelriVo.Core.DataStore;
using Xamarin.Forms;

namespace BelriVo.Core.UI.CustomViews
{
    /// <summary>
    /// What a message body web view loads: the renderer passes these to LoadDataWithBaseURL.
    /// </summary>
    public interface IMessageSource
    {
        string BaseUrl { get; }

        string Data { get; }

        string ContentType { get; }

        string Encoding { get; }

        IEnumerable<IAttachment> Attachments { get; }
    }

    public interface IMessageBodyWebViewSettings
    {
        bool IsBlockNetworkResources { get; }
    }

    /// <summary>
    /// A view whose scroll state the scroll indicators read.
    /// </summary>
    public interface IScrollParametersProvider
    {
        event Action<double, double> ScrollChangedEvent; // offset, contentHeight

        int ComputeHorizontalScrollExtent();

        int ComputeHorizontalScrollOffset();

        int ComputeHorizontalScrollRange();

        int ComputeVerticalScrollExtent();

        int ComputeVerticalScrollOffset();

        int ComputeVerticalScrollRange();
    }

    /// <summary>
    /// The platform web view behind a MessageBodyWebView.
    /// </summary>
    public interface INativeMessageBodyWebView
    {
        object SearchTag { get; }

        void SetHeaderAndFooterPadding(double headerHeight, double footerHeight, Action callback);

        int ComputeHorizontalScrollExtent();

        int ComputeHorizontalScrollOffset();

        int ComputeHorizontalScrollRange();

        int ComputeVerticalScrollExtent();

        int ComputeVerticalScrollOffset();

        int ComputeVerticalScrollRange();
    }

    /// <summary>
    /// The platform view behind a ScrollIndicatorsView.
    /// </summary>
    public interface INativeScrollIndicatorsView
    {
        bool AwakenScrollBars();
    }

    /// <summary>
    /// Gives the location of a view in the ancestor that shows the address popup.
    /// </summary>
    public delegate Point GetLocationInAncestorViewHandler();

    /// <summary>
    /// An entry inside an AddressEntryView that can ask for the suggestion popup at its place.
    /// </summary>
    public interface IAddressEntryView
    {
        bool IsRequestPopup(object item);

        Point GetLocationInAncestor();
    }
}
