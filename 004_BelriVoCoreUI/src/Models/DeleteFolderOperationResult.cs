/*
 * Describes a folder deletion's outcome as one of four integer codes plus the affected folders.
 * Construction rejects any code absent from the per-instance code-to-text map, and Message reads
 * its text from that same map.
 */
using System;
using System.Collections.Generic;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Resources;

namespace BelriVo.Core.UI.Models
{
    public class DeleteFolderOperationResult
    {
        public const int Success = 0;
        public const int TrashFoldlerNotFoundError = 1;
        public const int InCompletedMovingMessagesToTrashError = 2;
        public const int Cancel = 3;

        /// <summary>
        /// Its keys are the only accepted ErrorId values; Success and Cancel map to an empty
        /// string.
        /// </summary>
        private readonly Dictionary<int, string> _errorIdAndDescriptionMap = new Dictionary<int, string>
        {
            { Success, "" },
            { TrashFoldlerNotFoundError, AppResources.DeleteFolder_TrashFoldlerNotFoundError },
            { InCompletedMovingMessagesToTrashError, AppResources.DeleteFolder_InCompletedMovingMessagesToTrashError },
            { Cancel, "" }
        };

        public int ErrorId { get; }

        public IEnumerable<IFolder> Folders { get; }

        public string Message
        {
            get
            {
                // This lookup always finds the key, because the constructor already rejected
                // unknown ids.
                _errorIdAndDescriptionMap.TryGetValue(ErrorId, out var value);
                return value;
            }
        }

        /// <summary>
        /// Folders becomes an empty list, not null.
        /// </summary>
        public DeleteFolderOperationResult(int errorId)
            : this(errorId, new List<IFolder>())
        {
        }

        public DeleteFolderOperationResult(int errorId, IEnumerable<IFolder> folders)
        {
            // An id such as 4 throws here, before any property is set.
            CheckId(errorId);

            ErrorId = errorId;
            Folders = folders;
        }

        private void CheckId(int id)
        {
            if (!_errorIdAndDescriptionMap.ContainsKey(id))
            {
                throw new IndexOutOfRangeException();
            }
        }
    }
}
