using System;
using System.IO;
using Android.Content;
using Android.Provider;
using BelriVo.Core.Common.Files;
using Uri = Android.Net.Uri;

namespace BelriVo.Core.Droid.Files
{
    /// <summary>
    /// Copies the content behind a Uri (content or file scheme) to a temporary file in the cache
    /// folder, with the name, type and size the content resolver gives for it.
    /// </summary>
    public class FileExtractor
    {
        private readonly Context _context;

        public FileExtractor(Context context)
        {
            _context = context;
        }

        public FilePickResult ExtractFromUri(Uri uri)
        {
            var result = new FilePickResult { SourceUri = uri?.ToString() };
            try
            {
                var resolver = _context.ContentResolver;
                result.DisplayName = uri.LastPathSegment;
                using (var cursor = resolver.Query(uri, null, null, null, null))
                {
                    if (cursor != null && cursor.MoveToFirst())
                    {
                        var nameIndex = cursor.GetColumnIndex(OpenableColumns.DisplayName);
                        if (nameIndex >= 0 && !cursor.IsNull(nameIndex))
                            result.DisplayName = cursor.GetString(nameIndex);
                    }
                }
                result.ContentType = resolver.GetType(uri);

                var tempPath = Path.Combine(_context.CacheDir.AbsolutePath, Guid.NewGuid().ToString("N"));
                using (var input = resolver.OpenInputStream(uri))
                using (var output = File.Create(tempPath))
                {
                    input.CopyTo(output);
                }
                result.TemporaryPath = tempPath;
                result.Size = new FileInfo(tempPath).Length;
                result.ResultCode = FilePickResultCode.Ok;
            }
            catch (Java.Lang.SecurityException)
            {
                result.ResultCode = FilePickResultCode.PermissionDenial;
            }
            catch (Exception e) when (e is IOException || e is Java.IO.IOException)
            {
                result.ResultCode = FilePickResultCode.IoError;
            }
            return result;
        }
    }
}
