/*
 * Resize task whose source bytes come from an attachment's stored file: LoadData resolves the
 * attachment URL to a local path and reads the image from there.
 */
using BelriVo.Core.Data;
using BelriVo.Core.DataStore;
using SkiaSharp;
using System;
using System.IO;
using System.Threading.Tasks;

namespace BelriVo.Core.Utility.Image
{
    public class AttachmentImageResizeTask : ImageResizeTask
    {
        IAttachment _attachment { get; }

        public AttachmentImageResizeTask(IAttachment attachment, float scale, ResizedImageFormat format) : base(scale, format)
        {
            _attachment = attachment;
        }

        public AttachmentImageResizeTask(IAttachment attachment, int requestWidth, int requestHeight, ResizedImageFormat format) : base(requestWidth, requestHeight, format)
        {
            _attachment = attachment;
        }

        protected internal override SKData LoadData()
        {
            // A null URL is reported the same way as a failed path lookup, with
            // FileNotFoundException.
            if (_attachment.Url == null)
            {
                throw new FileNotFoundException("");
            }

            try
            {
                // Blocks on the asynchronous path lookup through Task.Run(...).Result. Any failure
                // arrives wrapped in AggregateException and is rethrown as FileNotFoundException,
                // with the original exception as the inner one.
                return SKData.Create(Task.Run(async () =>
                {
                    return await LocalStorage.GetFilePathAsync(_attachment.Url, false);
                }).Result);
            }
            catch (AggregateException e)
            {
                throw new FileNotFoundException("", e);
            }
        }
    }
}
