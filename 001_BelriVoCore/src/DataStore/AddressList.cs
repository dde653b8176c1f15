/*
 * Wraps a list of AddressData records and exposes it as a read-only sequence of IAddress, creating
 * a new LocalAddress wrapper on every indexer access or enumeration step. Count, Any and All pass
 * straight through to the backing list, with predicates over the raw AddressData rather than
 * IAddress. The static Equals compares two lists element by element, in order, after FlagConverter
 * turns AddressListComparerFlags into AddressDataComparerFlags, so only the chosen fields are
 * compared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BelriVo.Core.Data;

namespace BelriVo.Core.DataStore
{
    public class AddressList : IEnumerable<IAddress>
    {
        /// <summary>
        /// Holds the caller's list by reference, not a copy, so later changes to that list show
        /// through this wrapper.
        /// </summary>
        private List<AddressData> _addressList { get; }

        public AddressList(List<AddressData> list)
        {
            _addressList = list;
        }

        /// <summary>
        /// Each read builds a fresh LocalAddress, so two reads of the same index give different
        /// wrapper objects; an out-of-range index throws from the List indexer.
        /// </summary>
        public IAddress this[int i]
        {
            get { return new LocalAddress(_addressList[i]); }
        }

        public int Count()
        {
            return _addressList.Count;
        }

        public bool Any()
        {
            return _addressList.Any();
        }

        public bool Any(Func<AddressData, bool> func)
        {
            return _addressList.Any(func);
        }

        public bool All(Func<AddressData, bool> func)
        {
            return _addressList.All(func);
        }

        /// <summary>
        /// A single null argument gives false, while two nulls or the same instance give true
        /// without any field being compared.
        /// </summary>
        public static bool Equals(AddressList x, AddressList y, AddressListComparerFlags flags)
        {
            if(ReferenceEquals(x, y))
            {
                return true;
            }

            if(x == null && y == null)
            {
                return true;
            }

            if(x == null || y == null)
            {
                return false;
            }

            return Equals(x._addressList, y._addressList, FlagConverter(flags));
        }

        /// <summary>
        /// SequenceEqual needs equal counts and matching elements at each position, so the same
        /// addresses in a different order compare unequal.
        /// </summary>
        private static bool Equals(List<AddressData> xList, List<AddressData> yList, AddressDataComparerFlags flags)
        {
            return xList.SequenceEqual(yList, new AddressDataComparer(flags));
        }

        #region Implements of IEnumerable<IAddress>.

        public IEnumerator<IAddress> GetEnumerator()
        {
            // Indexing instead of the List enumerator means changes to the list during iteration
            // raise no InvalidOperationException, though a removal can skip an item.
            for (var i = 0; i < _addressList.Count; i++)
            {
                yield return new LocalAddress(_addressList[i]);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            for (var i = 0; i < _addressList.Count; i++)
            {
                yield return new LocalAddress(_addressList[i]);
            }
        }

        #endregion

        /// <summary>
        /// Each set list flag maps to the data flag of the same name, and bits with no mapping are
        /// dropped; for example ADDRESS | DISPLAY_NAME becomes ADDRESS | DISPLAY_NAME, and no flags
        /// gives NONE.
        /// </summary>
        private static AddressDataComparerFlags FlagConverter(AddressListComparerFlags flags)
        {
            var result = AddressDataComparerFlags.NONE;
            if (flags.HasFlag(AddressListComparerFlags.ADDRESS))
            {
                result |= AddressDataComparerFlags.ADDRESS;
            }

            if (flags.HasFlag(AddressListComparerFlags.ADDRESS_FORMAT))
            {
                result |= AddressDataComparerFlags.ADDRESS_FORMAT;
            }

            if (flags.HasFlag(AddressListComparerFlags.ADDRESS_TYPE))
            {
                result |= AddressDataComparerFlags.ADDRESS_TYPE;
            }

            if (flags.HasFlag(AddressListComparerFlags.DISPLAY_NAME))
            {
                result |= AddressDataComparerFlags.DISPLAY_NAME;
            }

            if (flags.HasFlag(AddressListComparerFlags.FORMATED_ADDRESS))
            {
                result |= AddressDataComparerFlags.FORMATED_ADDRESS;
            }

            return result;
        }
    }
}
