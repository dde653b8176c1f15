// Stand-in for Google.Apis.Drive.v3 (DriveService, FilesResource and its requests): not the real library;
// the drive is a local folder: each file is kept as its content ("<id>") beside its metadata
// ("<id>.json"). Files are created, listed with the query forms below, downloaded and deleted for real.
// Queries: clauses joined by "and": name / mimeType with =, != or contains; 'id' in parents; trashed = false.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Google.Apis.Download;
using Google.Apis.Services;
using Google.Apis.Upload;
using File = Google.Apis.Drive.v3.Data.File;

namespace Google.Apis.Drive.v3
{
    public class DriveService : BaseClientService
    {
        public DriveService(Initializer initializer) : base(initializer)
        {
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "GoogleDrive");
            Directory.CreateDirectory(folder);
            Files = new FilesResource(this, folder);
        }

        public override string Name => "drive";

        public FilesResource Files { get; }
    }

    public class FilesResource
    {
        readonly DriveService _service;
        readonly string _folder;

        internal FilesResource(DriveService service, string folder)
        {
            _service = service;
            _folder = folder;
        }

        public ListRequest List() => new ListRequest(this);

        public CreateRequest Create(File body) => new CreateRequest(this, body);

        public CreateMediaUpload Create(File body, Stream stream, string contentType) => new CreateMediaUpload(this, body, stream, contentType);

        public GetRequest Get(string fileId) => new GetRequest(this, fileId);

        public DeleteRequest Delete(string fileId) => new DeleteRequest(this, fileId);

        string ContentPath(string id) => Path.Combine(_folder, id);

        string MetadataPath(string id) => Path.Combine(_folder, id + ".json");

        File Read(string id)
        {
            if (id.IndexOfAny(new[] { '/', '\\', '.' }) >= 0 || !System.IO.File.Exists(MetadataPath(id)))
                throw new GoogleApiException(_service.Name, $"File not found: {id}.");
            return JsonSerializer.Deserialize<File>(System.IO.File.ReadAllText(MetadataPath(id)));
        }

        File Write(File body, Stream content)
        {
            var file = new File
            {
                Id = Guid.NewGuid().ToString("N"),
                Name = body.Name,
                MimeType = body.MimeType,
                Parents = body.Parents?.ToList() ?? new List<string> { "root" },
            };
            using (var target = System.IO.File.Create(ContentPath(file.Id)))
                content?.CopyTo(target);
            file.Size = new FileInfo(ContentPath(file.Id)).Length;
            System.IO.File.WriteAllText(MetadataPath(file.Id), JsonSerializer.Serialize(file));
            return file;
        }

        static readonly Regex Clause = new Regex(
            @"\G\s*(?:(?<field>name|mimeType)\s*(?<op>=|!=|contains)\s*'(?<value>(?:[^'\\]|\\.)*)'|'(?<parent>(?:[^'\\]|\\.)*)'\s+in\s+parents|trashed\s*=\s*(?<trashed>true|false))\s*(?<and>and\b|$)",
            RegexOptions.IgnoreCase);

        static Func<File, bool> Parse(string q)
        {
            Func<File, bool> match = f => true;
            if (string.IsNullOrWhiteSpace(q))
                return match;
            for (var position = 0; position < q.Length;)
            {
                var m = Clause.Match(q, position);
                if (!m.Success || (m.Length == 0))
                    throw new GoogleApiException("drive", $"Invalid Value: {q}");
                position += m.Length;
                var previous = match;
                Func<File, bool> test;
                if (m.Groups["parent"].Success)
                {
                    var parent = Regex.Unescape(m.Groups["parent"].Value);
                    test = f => f.Parents != null && f.Parents.Contains(parent);
                }
                else if (m.Groups["trashed"].Success)
                {
                    var trashed = m.Groups["trashed"].Value.ToLowerInvariant() == "true";
                    test = f => !trashed;
                }
                else
                {
                    var value = Regex.Unescape(m.Groups["value"].Value);
                    var isName = m.Groups["field"].Value.Equals("name", StringComparison.OrdinalIgnoreCase);
                    var op = m.Groups["op"].Value.ToLowerInvariant();
                    test = f =>
                    {
                        var actual = (isName ? f.Name : f.MimeType) ?? "";
                        return op == "=" ? actual == value : op == "!=" ? actual != value : actual.Contains(value, StringComparison.OrdinalIgnoreCase);
                    };
                }
                match = f => previous(f) && test(f);
            }
            return match;
        }

        public class ListRequest
        {
            readonly FilesResource _files;

            internal ListRequest(FilesResource files)
            {
                _files = files;
            }

            public string Q { get; set; }
            public string Spaces { get; set; }
            public string Fields { get; set; }

            public Data.FileList Execute()
            {
                var match = Parse(Q);
                var found = Directory.GetFiles(_files._folder, "*.json")
                    .Select(p => _files.Read(Path.GetFileNameWithoutExtension(p)))
                    .Where(match)
                    .ToList();
                return new Data.FileList { Files = found };
            }

            public Task<Data.FileList> ExecuteAsync(CancellationToken cancellationToken = default) => Task.Run(Execute, cancellationToken);
        }

        public class CreateRequest
        {
            readonly FilesResource _files;
            readonly File _body;

            internal CreateRequest(FilesResource files, File body)
            {
                _files = files;
                _body = body;
            }

            public string Fields { get; set; }

            public File Execute() => _files.Write(_body, null);

            public Task<File> ExecuteAsync(CancellationToken cancellationToken = default) => Task.Run(Execute, cancellationToken);
        }

        public class CreateMediaUpload
        {
            readonly FilesResource _files;
            readonly File _body;
            readonly Stream _stream;

            internal CreateMediaUpload(FilesResource files, File body, Stream stream, string contentType)
            {
                _files = files;
                _body = body;
                _stream = stream;
                ContentType = contentType;
            }

            public string Fields { get; set; }
            public string ContentType { get; }
            public File ResponseBody { get; private set; }

            public IUploadProgress Upload()
            {
                try
                {
                    ResponseBody = _files.Write(_body, _stream);
                    return new UploadProgress { Status = UploadStatus.Completed, BytesSent = ResponseBody.Size ?? 0 };
                }
                catch (Exception ex)
                {
                    return new UploadProgress { Status = UploadStatus.Failed, Exception = ex };
                }
            }

            public Task<IUploadProgress> UploadAsync(CancellationToken cancellationToken = default) => Task.Run(Upload, cancellationToken);
        }

        public class GetRequest
        {
            readonly FilesResource _files;
            readonly string _fileId;

            internal GetRequest(FilesResource files, string fileId)
            {
                _files = files;
                _fileId = fileId;
            }

            public string Fields { get; set; }

            public File Execute() => _files.Read(_fileId);

            public Task<File> ExecuteAsync(CancellationToken cancellationToken = default) => Task.Run(Execute, cancellationToken);

            public IDownloadProgress Download(Stream stream)
            {
                try
                {
                    _files.Read(_fileId);
                    using var source = System.IO.File.OpenRead(_files.ContentPath(_fileId));
                    source.CopyTo(stream);
                    return new DownloadProgress { Status = DownloadStatus.Completed, BytesDownloaded = source.Length };
                }
                catch (Exception ex)
                {
                    return new DownloadProgress { Status = DownloadStatus.Failed, Exception = ex };
                }
            }

            public Task<IDownloadProgress> DownloadAsync(Stream stream, CancellationToken cancellationToken = default) => Task.Run(() => Download(stream), cancellationToken);
        }

        public class DeleteRequest
        {
            readonly FilesResource _files;
            readonly string _fileId;

            internal DeleteRequest(FilesResource files, string fileId)
            {
                _files = files;
                _fileId = fileId;
            }

            public string Execute()
            {
                _files.Read(_fileId);
                System.IO.File.Delete(_files.ContentPath(_fileId));
                System.IO.File.Delete(_files.MetadataPath(_fileId));
                return "";
            }

            public Task<string> ExecuteAsync(CancellationToken cancellationToken = default) => Task.Run(Execute, cancellationToken);
        }
    }
}
