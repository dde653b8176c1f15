/*
 * Helpers that pick a repeatable palette color for a piece of text and choose which addresses a
 * message's icon should show. The color comes from the MD5 digest of the text's UTF-8 bytes,
 * reduced modulo the palette size, so equal text always maps to the same entry.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using Unity;

namespace BelriVo.Core.UI.ProfileIcon
{
    public static class ProfileIconExtensions
    {
        /// <summary>
        /// Plus one this gives 35, the number of entries in COLORS, so the indices run from 0 to
        /// 34.
        /// </summary>
        private static readonly int COLOR_NUMBER_MAX_VALUE = 34;

        private static readonly string[] COLORS =
        {
            "7DCEF4", "01B4ED", "00A0E9", "0B56A7", "4774B9",
            "89A3D4", "718CC7", "94D0C0", "47BBAA", "01B08E",
            "009D4B", "50B879", "97CEA2", "C0DC8D", "9BCB60",
            "6EBA38", "FDD34E", "F6AB00", "F08200", "E29448",
            "C5702D", "A84525", "81282C", "E83421", "EB613B", "F0855D",
            "F5B090", "F19EC2", "EE86A1", "EA6188", "E6186F",
            "74228A", "92539D", "B077B1", "CFA7CD"
        };

        public static uint GetColorNumber(this string text)
        {
            var target = Encoding.UTF8.GetBytes(text);
            var md5Digest = DependencyManager.Instance.Container.Resolve<IMDUtil>().MakeMD5DigestAsBigInteger(target);
            // The remainder lies in 0..34, so the uint cast cannot overflow and the COLORS lookup
            // stays in range.
            var colorNumber = md5Digest % (COLOR_NUMBER_MAX_VALUE + 1);
            return (uint) colorNumber;
        }

        public static string GetHexColor(this string text)
        {
            var colorNumber = text.GetColorNumber();
            return COLORS[colorNumber];
        }

        public static IList<IAddress> GetAddressListForProfileIcon(this IMessage message, string ownAddress = "",
            bool isCallFromGroup = false)
        {
            var list = new List<IAddress>();
            // Group calls and Packaged or PGPJack messages collect the recipients, and for group
            // calls the sender as well. Every other message yields just the sender.
            if (isCallFromGroup || message.MessageKind == MessageKind.Packaged ||
                message.MessageKind == MessageKind.PGPJack)
            {
                if (isCallFromGroup) list.Add(message.From);
                foreach (var item in message.To) list.Add(item);
                foreach (var item in message.Cc) list.Add(item);
                foreach (var item in message.Bcc) list.Add(item);

                // The filter applies only to group calls, where it drops null entries, entries
                // with no formatted address and the owner's own address. Otherwise every collected
                // recipient passes, including nulls.
                return list.Where(arg => !isCallFromGroup || arg != null && arg.FormattedAddress != null &&
                                         arg.FormattedAddress != ownAddress).ToList();
            }

            list.Add(message.From);
            return list;
        }
    }
}
