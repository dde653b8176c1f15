/*
 * Persists a mail folder keyed by FolderId, with its name, type, remote unread count, owning
 * account, UID validity and group-mode flag, plus message and field-condition lists and a Date
 * value. The constructor and ToFolderData copy only the scalar fields between FolderData and this
 * object; the lists and Date are not converted. RemoveFromRealm deletes the folder's field
 * conditions, then the folder.
 */
using Realms;
using System;
using System.Collections;
using System.Collections.Generic;
using BelriVo.Core.Data.Models;
using Unity;

namespace BelriVo.Core.Data
{
    [Preserve(AllMembers = true)]
    class FolderObject : RealmObject
    {
        [PrimaryKey]
        [Preserve]
        internal Int64 FolderId { get; set; }

        [Preserve]
        internal String FolderName { get; set; }

        [Preserve]
        internal Int32 FolderType { get; set; }

        [Preserve]
        internal Int32 RemoteUnreadCount { get; set; }

        [Preserve]
        internal Int32 AccountId { get; set; }

        [Preserve]
        internal Int64 UidValidity { get; set; }

        [Preserve]
        internal Boolean IsMailGroupMode { get; set; }

        [Preserve]
        public IList<MessageObject> Messages { get; }

        [Preserve]
        internal IList<FieldConditionObject> FieldConditionList { get; }

        [Preserve]
        internal Int64 Date { get; set; }

        public FolderObject() { }

        /// <summary>
        /// A null data fails at the first property read with a NullReferenceException.
        /// </summary>
        internal FolderObject(FolderData data)
        {
            FolderId = data.FolderId;
            FolderName = data.FolderName;
            FolderType = data.FolderType;
            RemoteUnreadCount = data.RemoteUnreadCount;
            AccountId = data.AccountId;
            UidValidity = data.UidValidity;
            IsMailGroupMode = data.IsMailGroupMode;
        }

        internal FolderData ToFolderData()
        {
            return new FolderData
            {
                FolderId = FolderId,
                FolderName = FolderName,
                FolderType = FolderType,
                RemoteUnreadCount = RemoteUnreadCount,
                AccountId = AccountId,
                UidValidity = UidValidity,
                IsMailGroupMode = IsMailGroupMode,
            };
        }

        internal void RemoveFromRealm(RealmWrapper realm)
        {
            // Enumerates a copy of the list so that removals, which update the live Realm list, do
            // not change the collection being looped over.
            foreach (FieldConditionObject fieldCondition in new List<FieldConditionObject>(FieldConditionList))
            {
                realm.Remove(fieldCondition);
            }
            // Messages in the list are not removed here; only the conditions and the folder itself
            // are deleted.
            realm.Remove(this);
        }
    }
}
