/*
 * Provider that draws nothing: each image source wraps a stream factory that yields null, and
 * registering or disposing has no effect.
 */
using System;
using System.Collections.Generic;
using BelriVo.Core.DataStore;
using Xamarin.Forms;

namespace BelriVo.Core.UI.ProfileIcon
{
    public class NullProfileIconProvider : IProfileIconProvider, IDisposable
    {
        public ImageSource GetImageSource(IList<IAddress> address)
        {
            return ImageSource.FromStream(() => null);
        }

        public ImageSource GetImageSource(IAddress address)
        {
            return ImageSource.FromStream(() => null);
        }

        /// <summary>
        /// Returns itself so that callers can chain it in the same way as the real provider.
        /// </summary>
        public IProfileIconProvider RegisterContactObserver()
        {
            return this;
        }

        public void Dispose()
        {
        }
    }
}
