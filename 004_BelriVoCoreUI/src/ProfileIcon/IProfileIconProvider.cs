/*
 * Declares a disposable source of Xamarin.Forms image sources for one or several addresses, plus
 * contact-observer registration that returns a provider.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

using BelriVo.Core.DataStore;

namespace BelriVo.Core.UI.ProfileIcon
{
    public interface IProfileIconProvider : IDisposable
    {
        ImageSource GetImageSource(IList<IAddress> address);

        ImageSource GetImageSource(IAddress address);

        IProfileIconProvider RegisterContactObserver();
    }
}
