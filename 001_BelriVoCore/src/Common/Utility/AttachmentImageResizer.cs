/*
 * Shrinks a message's JPEG and PNG attachments so that all attachments together fit a size limit.
 * Attachments with a resize strategy that are larger than `_expectedFileSize` are resized from
 * smallest to largest, each to its share of the capacity left. Each result goes to a temp file.
 * Only when everything fits are the old attachment records in the data store replaced by new
 * records, with the temp file copied into each one's storage URL. Temp files are deleted on every
 * path, including exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core.Data;
using BelriVo.Core.DataStore;
using BelriVo.Core.Logging;
using BelriVo.Core.Protocol;

namespace BelriVo.Core.Common.Utility
{
    public class AttachmentImageResizer : IAttachmentImageResizer
    {
        /// <summary>
        /// This is the floor for any target size. The strategies' `TargetImageSize` setters clamp
        /// to it as well.
        /// </summary>
        public const int MinResizableImageSize = 51200;

        private const string LogTag = nameof(AttachmentImageResizer);

        private int _expectedFileSize { get; }

        private int _maxAttachmentsSize { get; }

        private long _messageId { get; }

        private AttachmentList _attachments { get; }

        private CommonDataStore _dataStore { get; }

        private IAccount _account { get; }

        /// <summary>
        /// The strategies are keyed by extension with a leading dot. Any attachment whose MIME type
        /// maps to another extension gets no strategy and is never resized. There is one instance
        /// per type, and its `TargetImageSize` is overwritten before each use.
        /// </summary>
        private Dictionary<string, IImageResizeStrategy> _imageResizeStorategyDict { get; }

        public AttachmentImageResizer(CommonDataStore dataStore, IMessage message, IAccount account, int maxAttachmentsSize)
        {
            _messageId = message.MessageId;
            _attachments = message.Attachment;
            _maxAttachmentsSize = maxAttachmentsSize;
            _dataStore = dataStore;
            _account = account;
            _imageResizeStorategyDict = new Dictionary<string, IImageResizeStrategy>
            {
                {".jpg", new JpegImageResizeStrategy()},
                {".png", new PngImageResizeStrategy()}
            };
        }

        /// <summary>
        /// In the tuple, `Item1` is the temp file path, `Item2` the resized byte count and `Item3`
        /// the original attachment. The new record copies the original metadata but sets both
        /// `Size` and `SourceSize` to the resized count.
        /// </summary>
        internal async Task<bool> ReplaceAttachment(Tuple<string, int, IAttachment> resizedItem)
        {
            if (resizedItem == null || string.IsNullOrEmpty(resizedItem.Item1))
            {
                return false;
            }

            var newAttachment = _dataStore.GetAttachmentBuilder(_account)
                .ContentId(resizedItem.Item3.ContentId)
                .FileName(resizedItem.Item3.FileName)
                .IsReceived(resizedItem.Item3.IsReceived)
                .IsSizeOver(resizedItem.Item3.IsSizeOver)
                .MimeType(resizedItem.Item3.MimeType)
                .Size(resizedItem.Item2)
                .SourceSize(resizedItem.Item2)
                .StorageType(resizedItem.Item3.StorageType)
                .Build();

            // The old record is removed before the new one is added. A failure while adding
            // therefore returns false after the old record is already gone.
            if (!await _dataStore.RemoveAttachmentAsync(_account, _messageId, new List<IAttachment>
                {
                    resizedItem.Item3
                }))
            {
                Logging.Logging.Error(LogTag, "Failed to remove an old attachment.");
                return false;
            }

            var newStoredAttachment =
                (await _dataStore.AddAttachmentAsync(_account, _messageId, new List<IAttachment> {newAttachment}))
                .FirstOrDefault();

            if (newStoredAttachment == null)
            {
                Logging.Logging.Error(LogTag, "Failed to add a new resized attachment.");
                return false;
            }

            // The method's result is whatever the copy of the temp file into the new record's
            // `Url` returns.
            return await LocalStorage.CopyFileAsync(resizedItem.Item1, newStoredAttachment.Url);
        }

        /// <summary>
        /// Writes the resized stream to "temp_resize" under the storage root, named after the
        /// attachment URL plus "_resized". The returned size is the number of bytes actually
        /// written, counted by `CountedStream`. Null input returns null, and the caller treats that
        /// the same as a failed resize.
        /// </summary>
        internal async Task<Tuple<string, int, IAttachment>> StoreResizedImage(Stream resizedStream, IAttachment attachment)
        {
            if (resizedStream == null || attachment == null)
            {
                return null;
            }

            var tempDir = await LocalStorage.GetFolderAsync(LocalStorage.RootDirectory, "temp_resize", true);
            if (tempDir == null)
            {
                Logging.Logging.Error(LogTag, "Failed to get or create temp folder.");
                return null;
            }
            var tempFilePath = tempDir.FullPath + "/" + attachment.Url + "_resized";

            var resultSize = -1;

            using (var writableStream = await LocalStorage.GetWritableStreamAsync(tempFilePath))
            using (var countedStream = new CountedStream(writableStream))
            {
                await resizedStream.CopyToAsync(countedStream);
                resultSize = countedStream.WrittenCount;
            }

            var readedResultSize = resizedStream.Length;

            return new Tuple<string, int, IAttachment>(tempFilePath, resultSize, attachment);
        }

        /// <summary>
        /// Entries with an empty path have no temp file, so they are skipped.
        /// </summary>
        internal async Task RemoveResizedImages(List<Tuple<string, int, IAttachment>> resizedItems)
        {
            foreach (var item in resizedItems)
            {
                if (!string.IsNullOrEmpty(item.Item1))
                {
                    await LocalStorage.DeleteFileAsync(item.Item1);
                }
            }
        }

        /// <summary>
        /// A null result means the MIME type has no strategy.
        /// </summary>
        internal IImageResizeStrategy GetImageResizeStorategy(IAttachment attachment)
        {
            var extension = MimeType.GuessExtensionFromMimeType(attachment.MimeType);
            _imageResizeStorategyDict.TryGetValue(extension, out var strategy);
            return strategy;
        }

        /// <summary>
        /// Any exception from the strategy or from storing is logged and turned into null. The
        /// caller then counts the image at its original size and leaves it unchanged.
        /// </summary>
        internal async Task<Tuple<string, int, IAttachment>> ResizeAttachment(IAttachment attachment, int targetImageSize)
        {
            var resizeStrategy = GetImageResizeStorategy(attachment);
            if (resizeStrategy == null)
            {
                return null;
            }

            Tuple<string, int, IAttachment> resizedItem = null;
            try
            {
                resizeStrategy.TargetImageSize = targetImageSize;
                using (var resizedStream = await resizeStrategy.ResizeImage(attachment))
                {
                    resizedItem = await StoreResizedImage(resizedStream, attachment);
                }
            } catch (Exception e)
            {
                Logging.Logging.Error(LogTag, $"Exception caught in reading stream or resizing image. [{e.ToString()}]");
                resizedItem = null;
            }

            return resizedItem;
        }

        /// <summary>
        /// Returns the resizable images sorted by ascending size, together with the total of all
        /// attachment sizes and the total of everything not resized. That second total also
        /// includes images that are too small or have no strategy.
        /// </summary>
        internal Tuple<IEnumerable<IAttachment>, int, int> GetResizableImageAttachments()
        {
            var totalOfAttachmentsSize = 0;
            var totalOfNonImageAttachmentsSize = 0;
            var resizableImageAttachments = new List<IAttachment>();
            foreach (var attachment in _attachments)
            {
                if (GetImageResizeStorategy(attachment) != null && attachment.Size > _expectedFileSize)
                {
                    resizableImageAttachments.Add(attachment);
                }
                else
                {
                    totalOfNonImageAttachmentsSize += attachment.Size;
                }
                totalOfAttachmentsSize += attachment.Size;
            }

            return Tuple.Create<IEnumerable<IAttachment>, int, int>(resizableImageAttachments.OrderBy(arg => arg.Size), totalOfAttachmentsSize, totalOfNonImageAttachmentsSize);
        }

        /// <summary>
        /// Returns `ExceededMaxSize` when the limit cannot be met, `NotResized` when nothing needed
        /// or allowed resizing, and `NoError` after all replacements succeed. Data store or copy
        /// failures surface as an `InvalidOperationException`, not as a code.
        /// </summary>
        public async Task<AttachmentImageResizerErrorCodes> ResizeAttachments()
        {
            var (resizableImages, totalOfAttachmentsSize, totalOfNonImageAttachmentsSize) =
                GetResizableImageAttachments();
            var resizableImagesList = resizableImages.ToList();

            // If the attachments that cannot be resized already exceed the limit, no amount of
            // image shrinking can help.
            if (totalOfNonImageAttachmentsSize > _maxAttachmentsSize)
            {
                return AttachmentImageResizerErrorCodes.ExceededMaxSize;
            }
            // Nothing is touched when there is nothing to resize or the total already fits.
            if (!resizableImagesList.Any() || totalOfAttachmentsSize <= _maxAttachmentsSize)
            {
                return AttachmentImageResizerErrorCodes.NotResized;
            }

            var totalOfResizedAttachments = 0;
            var totalOfImageAttachmentsSize = totalOfAttachmentsSize - totalOfNonImageAttachmentsSize;
            // This is the room left for images once the attachments that cannot be resized are
            // counted.
            var attachmentsCapacity = _maxAttachmentsSize - totalOfNonImageAttachmentsSize;
            var resizedItems = new List<Tuple<string, int, IAttachment>>();

            var errorCode = AttachmentImageResizerErrorCodes.NoError;
            try
            {
                try
                {
                    foreach (var attachment in resizableImagesList)
                    {
                        // Each image gets remaining capacity in proportion to its share of the images
                        // not yet sized; e.g. a capacity of 1 MB with a 300 KB image out of 1.2 MB of
                        // images gives 250 KB, but never below 51200.
                        var targetImageSize =
                            Math.Max(
                                (int) ((double) attachmentsCapacity * attachment.Size / totalOfImageAttachmentsSize),
                                MinResizableImageSize);
                        // Removing this image's original size keeps the next share in proportion
                        // to the images still waiting. For the last image the ratio is 1, so it
                        // receives all remaining capacity.
                        totalOfImageAttachmentsSize -= attachment.Size;

                        //Resize
                        var resizedItem =
                            await ResizeAttachment(attachment, targetImageSize);
                        // A failed resize keeps the original image, so its full size uses up
                        // capacity.
                        if (resizedItem == null)
                        {
                            totalOfResizedAttachments += attachment.Size;
                            attachmentsCapacity -= attachment.Size;
                        }
                        else
                        {
                            resizedItems.Add(resizedItem);

                            totalOfResizedAttachments += resizedItem.Item2;
                            attachmentsCapacity -= resizedItem.Item2;
                        }

                        // Capacity is checked after every image. Breaking here leaves later images
                        // unresized and skips every replacement, but the finally block still
                        // deletes the temp files.
                        if (attachmentsCapacity < 0)
                        {
                            Logging.Logging.Error(LogTag,
                                $"Exceeds total attachments size. [CurrentSize={totalOfResizedAttachments + totalOfNonImageAttachmentsSize} MaxAttachmentsSize={_maxAttachmentsSize}]");
                            errorCode = AttachmentImageResizerErrorCodes.ExceededMaxSize;
                            break;
                        }
                    }

                    // Replacements run in list order. When one fails, the exception stops the loop
                    // and the earlier replacements stay in the data store.
                    if (errorCode == AttachmentImageResizerErrorCodes.NoError)
                    {
                        foreach (var item in resizedItems)
                        {
                            if (!await ReplaceAttachment(item))
                            {
                                throw new InvalidOperationException("Failed to replace resized image to new attachment.");
                            }
                        }
                    }
                } catch (Exception e)
                {
                    // Every failure in resizing or replacing is logged and rethrown wrapped in an
                    // `InvalidOperationException`.
                    Logging.Logging.Error(LogTag,
                        $"Exception caught in replacing resized image to new attachment. [{e.ToString()}]");
                    throw new InvalidOperationException("Exception caught in replacing resized image to new attachment.", e);
                }
            }
            finally
            {
                // Temp files go away on success, on a size overrun and on an exception.
                await RemoveResizedImages(resizedItems);
                resizedItems.Clear();
            }

            return errorCode;
        }
    }
}
