/*
 * Checks whether any of the given addresses matches a rule, either by exact membership in a set of
 * addresses or by an ordinal, case-sensitive suffix match against rule domains.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BelriVo.Core.Data.Models.Tasks
{
    internal static class DistributionUtil
    {
        internal static bool IsMatchAddress(this string[] addresses, HashSet<string> ruleAddresses)
        {
            return addresses
                    .Any(ruleAddresses.Contains);
        }

        internal static bool IsMatchDomain(this string[] addresses, string[] ruleDomains)
        {
            return addresses
                    .Any(address => ruleDomains
                                    .Any(arg => address.EndsWith(arg, StringComparison.Ordinal)));
        }
    }
}
