using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using BelriVo.Core.Common.DataStore;
using BelriVo.Core.Data;
using BelriVo.Core.DataStore;
using Plugin.NetStandardStorage.Abstractions.Interfaces;
using Plugin.NetStandardStorage.Abstractions.Types;

namespace BelriVo.Core.Common.UpdateNotification.DefinedProfileIcon
{
    /// <summary>
    /// Downloads the icons the update service names, keeps them as files and finds them by address.
    /// </summary>
    public class DefinedProfileIconService : IDefinedProfileIconService
    {
        readonly CommonDataStore _dataStore;
        readonly IDefinedProfileIconDownloader _downloader;
        readonly IDefinedProfileIconFileManager _fileManager;
        Dictionary<string, IFile> _cache;

        public DefinedProfileIconService()
            : this(new CommonDataStore(), new DefinedProfileIconDownloader(new WebRequestRequest()), new DefinedProfileIconFileManager())
        {
        }

        internal DefinedProfileIconService(CommonDataStore dataStore, IDefinedProfileIconDownloader downloader, IDefinedProfileIconFileManager fileManager)
        {
            _dataStore = dataStore;
            _downloader = downloader;
            _fileManager = fileManager;
        }

        /// <summary>
        /// An icon whose file is still there is kept; otherwise it is downloaded again. A failed
        /// download leaves the icon as it was.
        /// </summary>
        public async Task<IDefinedProfileIcon> SyncAndRegisterDefinedProfileIconAsync(IDefinedProfileIcon profileIconData)
        {
            if (profileIconData.LocalFileName != null && await _fileManager.GetDefinedProfileIconAsync(profileIconData.LocalFileName) != null)
            {
                return profileIconData;
            }

            var result = await _downloader.DownloadAsync(profileIconData);
            if (result.Code != ResultCode.Success)
            {
                return profileIconData;
            }

            string fileName;
            using (var stream = new MemoryStream(result.Data))
            {
                fileName = await _fileManager.CreateDefinedProfileIconFileAsync(stream);
            }
            return await _dataStore.RegisterDefinedProfileIconFileAsync(profileIconData.Address, fileName) ?? profileIconData;
        }

        public async Task CacheRegisteredDefinedProfileIconFileAsyncIfNeeded(bool force = false)
        {
            if (_cache != null && !force)
            {
                return;
            }

            var cache = new Dictionary<string, IFile>();
            foreach (var icon in await _dataStore.GetDefinedProfileIconListAsync())
            {
                var file = icon.LocalFileName == null ? null : await _fileManager.GetDefinedProfileIconAsync(icon.LocalFileName);
                if (file != null)
                {
                    cache[icon.Address] = file;
                }
            }
            _cache = cache;
        }

        public Task<IFile> GetRegisteredDefinedProfileIconFileAsync(string address)
        {
            IFile file = null;
            _cache?.TryGetValue(address, out file);
            return Task.FromResult(file);
        }

        public Task DeleteGarbageDefinedProfileIconFilesAsync()
        {
            return _fileManager.DeleteGarbageDefinedProfileIconFilesAsync(_dataStore);
        }
    }

    /// <summary>
    /// Fetches an icon's image from its server URL.
    /// </summary>
    internal class DefinedProfileIconDownloader : IDefinedProfileIconDownloader
    {
        readonly IRequest _request;

        internal DefinedProfileIconDownloader(IRequest request)
        {
            _request = request;
        }

        public async Task<DownloadResult> DownloadAsync(IDefinedProfileIcon data)
        {
            if (!Uri.IsWellFormedUriString(data.ServerUrl, UriKind.Absolute))
            {
                return new DownloadResult(ResultCode.InvalidUriError);
            }
            try
            {
                using (var response = await _request.GetResponseAsync(data.ServerUrl))
                using (var stream = response.GetResponseStream())
                using (var memory = new MemoryStream())
                {
                    await stream.CopyToAsync(memory);
                    return new DownloadResult(ResultCode.Success, memory.ToArray());
                }
            }
            catch (WebException)
            {
                return new DownloadResult(ResultCode.ServerAccessError);
            }
            catch (IOException)
            {
                return new DownloadResult(ResultCode.ServerAccessError);
            }
        }
    }

    internal class WebRequestRequest : IRequest
    {
        public Task<WebResponse> GetResponseAsync(string url)
        {
#pragma warning disable SYSLIB0014
            return WebRequest.Create(url).GetResponseAsync();
#pragma warning restore SYSLIB0014
        }
    }

    /// <summary>
    /// Keeps the icon images as files, each under a new name, in one folder of the local storage.
    /// </summary>
    internal class DefinedProfileIconFileManager : IDefinedProfileIconFileManager
    {
        const string FolderName = "DefinedProfileIcon";

        static Task<Plugin.NetStandardStorage.Abstractions.Interfaces.IFolder> GetFolderAsync() => LocalStorage.GetFolderAsync(LocalStorage.RootDirectory, FolderName, true);

        public async Task<IFile> GetDefinedProfileIconAsync(string fileName)
        {
            var folder = await GetFolderAsync();
            return folder.GetFiles().FirstOrDefault(file => file.Name == fileName);
        }

        public async Task<string> CreateDefinedProfileIconFileAsync(Stream dataStream)
        {
            var folder = await GetFolderAsync();
            var file = folder.CreateFile(Guid.NewGuid().ToString("N"), CreationCollisionOption.ReplaceExisting);
            using (var stream = file.Open(FileAccess.ReadWrite))
            {
                await dataStream.CopyToAsync(stream);
            }
            return file.Name;
        }

        public async Task<bool> DeleteDefinedProfileIconFileAsync(string fileName)
        {
            var file = await GetDefinedProfileIconAsync(fileName);
            if (file == null)
            {
                return false;
            }
            file.Delete();
            return true;
        }

        /// <summary>
        /// Deletes every file that no registered icon names.
        /// </summary>
        public async Task<bool> DeleteGarbageDefinedProfileIconFilesAsync(CommonDataStore dataStore)
        {
            var used = new HashSet<string>((await dataStore.GetDefinedProfileIconListAsync()).Select(icon => icon.LocalFileName).Where(name => name != null));
            var folder = await GetFolderAsync();
            foreach (var file in folder.GetFiles().Where(file => !used.Contains(file.Name)))
            {
                file.Delete();
            }
            return true;
        }
    }
}
