/*
 * Parameter holders for protocol tasks: a UID for automatic receiving, a message with an
 * attachment index, and a folder for body-structure fetching. The first two are structs and are
 * copied on assignment. ReceiveBodyStructureParams is a class.
 */
using BelriVo.Core.Common.Utility;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.Error;
using BelriVo.Core.Utility;
using Unity;

namespace BelriVo.Core.Protocol
{
    /// <summary>
    /// Protocol Taskが使用するパラメータ
    /// </summary>
    public struct AutoReceiveParams
    {
        public long SignalUid { get; set; }
    }

    /// <summary>
    /// AttachmentTaskが使用するパラメータ
    /// </summary>
    public struct ReceiveAttachmentParams
    {
        public IMessage Message { get; set; }
        public int AttachmentIndex { get; set; }
    }

    /// <summary>
    /// BodyStructureTaskが使用するパラメータ
    /// </summary>
    public class ReceiveBodyStructureParams
    {
        /// <summary>
        /// FetchBodyStructure sets only this property when it queues the next batch.
        /// </summary>
        public IFolder Folder { get; set; }
    }
}
