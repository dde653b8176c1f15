// Stand-in for Google.Apis.Drive.v3.Data (File, FileList): not the real library; the metadata of a file or
// folder of the local drive.
using System.Collections.Generic;

namespace Google.Apis.Drive.v3.Data
{
    public class File
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string MimeType { get; set; }
        public IList<string> Parents { get; set; }
        public long? Size { get; set; }
    }

    public class FileList
    {
        public IList<File> Files { get; set; }
        public string NextPageToken { get; set; }
    }
}
