using System.IO;
using System.Threading.Tasks;
using BelriVo.Core.DataStore;

namespace BelriVo.Core.Common.Utility
{
    /// <summary>
    /// Image resize Strategy.
    /// </summary>
    public interface IImageResizeStrategy
    {
        /// <summary>
        /// Target size that ResizeImage aims for.
        /// </summary>
        int TargetImageSize { get; set; }

        /// <summary>
        /// Resize image.
        /// </summary>
        Task<Stream> ResizeImage(IAttachment attachment);
    }
}
