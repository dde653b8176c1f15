/*
 * Derives share metadata for an attachment. The MIME type is inferred by the registered IMimeUtils
 * from the file name and the stored type, and a missing file name is replaced by one built from
 * the MIME type for the current resource culture.
 */
using BelriVo.Core.Common.Utility;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.Protocol;
using BelriVo.Core.Resources;
using Unity;

namespace BelriVo.Core.Common.Files
{
    public static class AttachmentFileExtension
    {
        public static string GetMimeTypeForShare(this IAttachment self) =>
            DependencyManager.Instance.Container.Resolve<IMimeUtils>().inferMimeType(self.FileName, self.MimeType);

        public static string GetFileNameForShare(this IAttachment self) =>
            self.FileName ?? MimeType.GetFileNameFromMimeType(AppCoreResources.Culture, self.MimeType);
        
    }
}
