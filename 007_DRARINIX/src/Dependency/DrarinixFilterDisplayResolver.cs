/*
 * Gives built-in, non-editable filters a fixed sort position, a localized name and a default flag.
 * All three methods run the same checks in the same order: received message kind, sent message
 * kind, the contacts-registered condition, then the from-address condition. The first check that
 * matches decides the result. Editable filters, and non-editable filters that match none of the
 * checks, get int.MaxValue, their own FilterName and false. The check order has to stay the same
 * in every method, or a filter with several enabled conditions would get a key, name and default
 * status that don't agree.
 */
using BelriVo.Core;
using BelriVo.Core.UI.Dependency;
using DRARINIX.Resources;
using MessageKind = DRARINIX.Filter.MailMessageKind;

namespace DRARINIX.Dependency
{
    public class DrarinixFilterDisplayResolver : IFilterDisplayResolver
    {
        /// <summary>
        /// Returns 0 to 3 for the first condition that matches. For example, a non-editable filter
        /// with both the SENT and the contacts conditions enabled returns 1, because SENT is
        /// checked before contacts. int.MaxValue sorts every other filter after the defaults.
        /// </summary>
        public int GetDefaultFilterOrderKey(IFilter filter)
        {
            // Only non-editable filters can be defaults, so a user-editable filter with a REVEICE
            // condition still falls through to int.MaxValue.
            if (!filter.Editable)
            {
                if (FilterUtil.IsEnableMessageKindCondition(filter, MessageKind.REVEICE))
                {
                    return 0;
                }
                if (FilterUtil.IsEnableMessageKindCondition(filter, MessageKind.SENT))
                {
                    return 1;
                }
                if (FilterUtil.IsEnableIsContactsRegisteredCondition(filter))
                {
                    return 2;
                }
                if (FilterUtil.IsEnableFromAddressCondition(filter))
                {
                    return 3;
                }
            }
            return int.MaxValue;
        }

        /// <summary>
        /// Runs the same checks as GetDefaultFilterOrderKey and replaces the stored name with a
        /// resource string.
        /// </summary>
        public string GetDisplayName(IFilter filter)
        {
            if (!filter.Editable)
            {
                if (FilterUtil.IsEnableMessageKindCondition(filter, MessageKind.REVEICE))
                {
                    return DrarinixResources.FilterAllReceiveMessage;
                }
                if (FilterUtil.IsEnableMessageKindCondition(filter, MessageKind.SENT))
                {
                    return DrarinixResources.FilterAllSentMessage;
                }
                if (FilterUtil.IsEnableIsContactsRegisteredCondition(filter))
                {
                    return DrarinixResources.FilterNameContactsRegistered;
                }
                if (FilterUtil.IsEnableFromAddressCondition(filter))
                {
                    return DrarinixResources.FilterNameFromAuMail;
                }
            }
            // Editable or unmatched filters show the name they were saved with.
            return filter.FilterName;
        }

        /// <summary>
        /// Returns true in exactly the cases where GetDefaultFilterOrderKey returns a key below
        /// int.MaxValue.
        /// </summary>
        public bool IsDefaultFilter(IFilter filter)
        {
            if (!filter.Editable)
            {
                if (FilterUtil.IsEnableMessageKindCondition(filter, MessageKind.REVEICE))
                {
                    return true;
                }
                if (FilterUtil.IsEnableMessageKindCondition(filter, MessageKind.SENT))
                {
                    return true;
                }
                if (FilterUtil.IsEnableIsContactsRegisteredCondition(filter))
                {
                    return true;
                }
                if (FilterUtil.IsEnableFromAddressCondition(filter))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
