/*
 * Exposes a list of AttachmentData as a sequence of IAttachment, creating a new LocalAttachment
 * for every indexer read and enumeration step. The constructor keeps the caller's list by
 * reference.
 */
using System.Collections;
using System.Collections.Generic;
using BelriVo.Core.Data;

namespace BelriVo.Core.DataStore
{
    public class AttachmentList : IEnumerable<IAttachment>
    {
        private List<AttachmentData> _attachmentList { get; }

        public AttachmentList(List<AttachmentData> list)
        {
            _attachmentList = list;
        }
        
        public IAttachment this[int i]
        {
            get { return new LocalAttachment(_attachmentList[i]); }
        }

        public int Count()
        {
            return _attachmentList.Count;
        }

        #region Implements of IEnumerable<IAttachment>

        /// <summary>
        /// Looping by index rather than with the List enumerator means changes to the list during
        /// iteration are not detected.
        /// </summary>
        public IEnumerator<IAttachment> GetEnumerator()
        {
            for (var i = 0; i < _attachmentList.Count; i++)
            {
                yield return new LocalAttachment(_attachmentList[i]);
            }
        }

        /// <summary>
        /// The non-generic enumerator reuses the generic one, so both yield the same wrappers.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
