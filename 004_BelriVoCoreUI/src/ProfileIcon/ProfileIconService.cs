/*
 * Builds icon bytes for a set of addresses, using one drawer per distinct address. An address gets
 * its contact photo if there is one, then a registered defined icon file, and otherwise a colored
 * tile showing the first character of its display name. The painter then composes these drawers at
 * 100x100. Painting is queued on a TaskFactory bound to the synchronization context captured at
 * construction, and the caller blocks until the result is ready.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using BelriVo.Core.Common.Contacts;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Common.UpdateNotification.DefinedProfileIcon;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.UI.Utility;
using Plugin.NetStandardStorage.Abstractions.Interfaces;
using Unity;

namespace BelriVo.Core.UI.ProfileIcon
{
    internal class ProfileIconService : IProfileIconService
    {
        /// <summary>
        /// TaskScheduler.FromCurrentSynchronizationContext throws if the constructing thread has no
        /// synchronization context.
        /// </summary>
        private TaskFactory _taskFactory = new TaskFactory(TaskScheduler.FromCurrentSynchronizationContext());

        private IProfileIconPainter Painter { get; }

        private IDefinedProfileIconService DefinedProfileIconService { get; }

        /// <summary>
        /// Text elements skipped when choosing the initial. A display name that starts with a
        /// double quote therefore shows the letter after it.
        /// </summary>
        internal readonly string[] ForbiddenElements = {"\""};


        internal ProfileIconService(IProfileIconPainter painter, IDefinedProfileIconService definedIconService)
        {
            Painter = painter;
            DefinedProfileIconService = definedIconService;
        }

        public byte[] FindProfileIconData(IList<IAddress> addresses)
        {
            // Null entries and entries with no formatted address are dropped, and duplicates by
            // address keep their first entry. Sorting by address keeps the tile order stable. If
            // nothing is left, the painter returns null.
            var drawers =
                addresses.Where(arg => arg != null && arg.FormattedAddress != null)
                    .GroupBy(arg => arg.FormattedAddress)
                    .Select(arg => arg.First())
                    .OrderBy(arg => arg.FormattedAddress)
                    .Select(arg => CreateIconDrawer(arg))
                    .ToArray();

            var source = new TaskCompletionSource<byte[]>();
            _taskFactory.StartNew(() =>
            {
                try
                {
                    var data = Painter.GetIcon(100, 100, drawers);
                    source.SetResult(data);
                }
                catch (System.Exception e)
                {
                    source.SetException(e);
                }
            });

            // The caller waits here; an exception stored by SetException surfaces wrapped in an
            // AggregateException.
            return source.Task.Result;
        }

        internal Stream GetDefaultProfileIconStream()
        {
            return GetType().GetTypeInfo().Assembly
                .GetManifestResourceStream("BelriVo.Core.UI.Resources.Images.thumb_unregistered.png");
        }

        public byte[] GetDefaultProfileIconData()
        {
            using (var source = GetDefaultProfileIconStream())
            {
                // A missing resource stream gives null and no default icon.
                if (source == null) return null;
                // The resource image is drawn over a light gray fill.
                var drawer = new BitmapDrawer(ReadFromStream(source), "cccccc");

                var taskSource = new TaskCompletionSource<byte[]>();
                _taskFactory.StartNew(() =>
                {
                    var data = Painter.GetIcon(100, 100, new IconDrawer[] {drawer});
                    taskSource.SetResult(data);
                });

                return taskSource.Task.Result;
            }
        }

        internal virtual IconDrawer CreateIconDrawer(IAddress address)
        {
            // A contact is looked up only for mail-address formats; other formats go straight to
            // the text tile.
            var cache = DependencyManager.Instance.Container.Resolve<ContactsCache>();
            var contact = address.AddressFormat == AddressFormat.MAIL_ADDRESS
                ? cache.FindContactByMailAddress(address.FormattedAddress)
                : null;

            // A contact photo takes priority over any defined icon or text tile.
            using (var photoStream = contact?.GetPhotoStream())
            {
                if (photoStream != null)
                    return new BitmapDrawer(ReadFromStream(photoStream));
            }

            if (address.AddressFormat == AddressFormat.MAIL_ADDRESS)
            {
                // The asynchronous lookup is awaited synchronously through Result.
                var file = DefinedProfileIconService
                    .GetRegisteredDefinedProfileIconFileAsync(address.FormattedAddress).Result;
                if (file != null)
                {
                    try
                    {
                        using (var stream = file.Open(FileAccess.Read))
                        {
                            return new BitmapDrawer(ReadFromStream(stream));
                        }
                    }
                    catch (IOException)
                    {
                    }
                }
            }

            var text = GetDisplayName(address);
            // The color is keyed by the formatted address, not the display name, so an address
            // keeps its color when the name changes.
            var background = GetHexColor(address.FormattedAddress);
            var color = "ffffff";
            var label = GetFirstCharacter(text);

            return new TextIconDrawer(background, color, label);
        }

        internal static string GetDisplayName(IAddress address)
        {
            return MessageUtility.GetDisplayNameFromAddress(address);
        }

        internal virtual string GetHexColor(string text)
        {
            return text.GetHexColor();
        }

        /// <summary>
        /// Walks the NFC-normalized text by text element, so a letter with combining marks stays
        /// one unit. It returns the first element that is not in ForbiddenElements, or the very
        /// first element if all are forbidden, and an empty string for null or empty text.
        /// </summary>
        internal virtual string GetFirstCharacter(string text)
        {
            if (string.IsNullOrEmpty(text)) return string.Empty;
            var enumerator =
                StringInfo.GetTextElementEnumerator(DependencyManager.Instance.Container.Resolve<IStringUtil>()
                    .NormalizeAsFormC(text));
            var description = string.Empty;
            while (enumerator.MoveNext())
            {
                var current = enumerator.GetTextElement();
                if (description.Length == 0) description = current;
                if (System.Array.IndexOf(ForbiddenElements, current) < 0)
                    return current;
            }

            return description;
        }

        internal virtual byte[] ReadFromStream(Stream stream)
        {
            using (var memoryStream = new MemoryStream())
            {
                stream.CopyTo(memoryStream);
                return memoryStream.ToArray();
            }
        }
    }
}
