/*
 * Plain result holders for folder operations: per-folder unread and total counts, and a deletion
 * result whose folder and message id lists start empty.
 */
using System.Collections.Generic;
using Realms.Exceptions;
using BelriVo.Core.Data.Models;

namespace BelriVo.Core.Data
{
    public class FolderMessageData
    {
        public long FolderId { get; set; }

        public int UnreadCount { get; set; }

        public int MessageCount { get; set; }
    }

    public class DeleteFolderResult
    {
        public List<long> FolderIds { get; internal set; } = new List<long>();
        public List<long> MessageIds { get; internal set; } = new List<long>();
    }
}
