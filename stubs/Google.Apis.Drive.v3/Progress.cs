// Stand-in for Google.Apis.Upload and Google.Apis.Download (progress of a media upload or download): not
// the real library.
using System;

namespace Google.Apis.Upload
{
    public enum UploadStatus
    {
        NotStarted,
        Starting,
        Uploading,
        Completed,
        Failed,
    }

    public interface IUploadProgress
    {
        UploadStatus Status { get; }
        long BytesSent { get; }
        Exception Exception { get; }
    }

    internal class UploadProgress : IUploadProgress
    {
        public UploadStatus Status { get; set; }
        public long BytesSent { get; set; }
        public Exception Exception { get; set; }
    }
}

namespace Google.Apis.Download
{
    public enum DownloadStatus
    {
        NotStarted,
        Downloading,
        Completed,
        Failed,
    }

    public interface IDownloadProgress
    {
        DownloadStatus Status { get; }
        long BytesDownloaded { get; }
        Exception Exception { get; }
    }

    internal class DownloadProgress : IDownloadProgress
    {
        public DownloadStatus Status { get; set; }
        public long BytesDownloaded { get; set; }
        public Exception Exception { get; set; }
    }
}
