/*
 * Builds the file names for backup output, maps folder types to short two-letter message-folder
 * codes, and checks whether a backup may start. VMG and ZIP names come from one private builder
 * that joins a "mail_" prefix, the given date-time text, an optional numeric suffix and the
 * extension. A separate helper derives an extra-file name from an existing VMG name. The
 * pre-backup check reads stored backup info and compares its size against the fixed limit.
 */
using System;
using System.Threading.Tasks;

using BelriVo.Core.DataStore;

namespace DRARINIX.Backup
{
    public static class BackupFileUtility
    {
        /// <summary>
        /// バックアップZIPファイルサイズの制限(2GB).
        /// </summary>
        private const long BackupFileSizeLimitation = 2147483648;

        /// <summary>
        /// A positive ex adds a counter suffix: MakeVmgFileName("T", 2) gives "mail_T_2.vmg", while
        /// ex 0 or any negative value gives "mail_T.vmg".
        /// </summary>
        public static string MakeVmgFileName(string dateTime, int ex = 0)
        {
            return MakeFileName(FileType.VMG, dateTime, ex);
        }

        public static string MakeZipFileName(string dateTime)
        {
            return MakeFileName(FileType.ZIP, dateTime);
        }

        private enum FileType
        {
            VMG,
            ZIP
        }

        private static string MakeFileName(FileType fileType, string dateTime, int ex = 0)
        {
            string fileName = "mail_" + dateTime;
            if (ex > 0)
            {
                fileName += "_" + ex;
            }
            switch (fileType)
            {
                case FileType.VMG:
                    fileName += ".vmg";
                    return fileName;
                case FileType.ZIP:
                    fileName += ".zip";
                    return fileName;
                default:
                    // Unreachable for the two named enum values; only a value cast from another
                    // integer lands here.
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Throws ArgumentException for null or for names not ending in ".vmg"; the ordinal
        /// comparison is case-sensitive, so ".VMG" is rejected. "mail_T.vmg" with ex 3 becomes
        /// "mail_T_ex_3.vmg", and with ex 0 it becomes "mail_T_ex.vmg".
        /// </summary>
        public static string MakeExtFileNameFromVmgName(string vmgFileName, int ex = 0)
        {

            if (vmgFileName != null && vmgFileName.EndsWith(".vmg", StringComparison.Ordinal))
            {
                var num = (ex > 0) ? "_" + ex : "";
                // LastIndexOf strips only the final ".vmg", so "a.vmg.vmg" keeps its first ".vmg".
                return vmgFileName.Substring(0, vmgFileName.LastIndexOf(".vmg", StringComparison.Ordinal)) // 末尾の .vmg を削除し、
                   + "_ex" + num + ".vmg"; // _exN.vmg を追加する
            }
            else
            {
                throw new ArgumentException();
            }
        }

        public static string GetVMessageFolderName(this IFolder folder, MessageKind messageKind = MessageKind.ReceivedOrDraft)
        {
            return GetVMessageFolderName(folder.FolderType, messageKind);
        }

        /// <summary>
        /// Inbox and ReservedInbox share "RE". For Other, the code comes from messageKind. Any
        /// unmatched combination returns an empty string rather than throwing.
        /// </summary>
        public static string GetVMessageFolderName(this FolderType folderType, MessageKind messageKind = MessageKind.ReceivedOrDraft)
        {
            var folderName = "";
            switch (folderType)
            {
                case FolderType.ReservedInbox:
                case FolderType.Inbox:
                    folderName = "RE";
                    break;
                case FolderType.Outbox:
                    folderName = "SE";
                    break;
                case FolderType.Drafts:
                    folderName = "DR";
                    break;
                case FolderType.Junk:
                    folderName = "LO";
                    break;
                case FolderType.Other:
                    switch (messageKind)
                    {
                        case MessageKind.Sent:
                            folderName = "SE";
                            break;
                        case MessageKind.ReceivedOrDraft:
                            folderName = "RE";
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }

            return folderName;
        }

        /// <summary>
        /// バックアップ開始前チェック
        /// </summary>
        public static async Task<bool> CanBackupAsync()
        {
            IBackupInfo backupInfo = await new CommonDataStore().GetBackupInfoAsync();
            // A missing backup info gives false. The size must be strictly below the limit, so
            // exactly 2147483648 bytes is refused.
            return backupInfo != null && backupInfo.BackupSize < BackupFileSizeLimitation;
        }
    }
}
