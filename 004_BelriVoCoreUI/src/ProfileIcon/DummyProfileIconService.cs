/*
 * Serves fixed icons from embedded assembly resources. Each method opens a manifest resource
 * stream and copies all of it into a new byte array.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BelriVo.Core.DataStore;

namespace BelriVo.Core.UI.ProfileIcon
{
    internal class DummyProfileIconService : IProfileIconService
    {
        internal Stream FindProfileIconStream()
        {
            return GetType().GetTypeInfo().Assembly
                .GetManifestResourceStream("BelriVo.Core.UI.Resources.Images.unknown_image.png");
        }

        /// <summary>
        /// The addresses are ignored, so every call returns the same embedded image.
        /// </summary>
        public byte[] FindProfileIconData(IList<IAddress> addresses)
        {
            using (var source = FindProfileIconStream())
            {
                var memoryStream = new MemoryStream();
                source.CopyTo(memoryStream);
                return memoryStream.ToArray();
            }
        }

        internal Stream GetDefaultProfileIconStream()
        {
            return GetType().GetTypeInfo().Assembly
                .GetManifestResourceStream("BelriVo.Core.UI.Resources.Images.thumb_unregistered.png");
        }

        public byte[] GetDefaultProfileIconData()
        {
            using (var stream = GetDefaultProfileIconStream())
            {
                var memoryStream = new MemoryStream();
                stream.CopyTo(memoryStream);
                return memoryStream.ToArray();
            }
        }
    }
}
